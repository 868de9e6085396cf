/*
 * Declares an MPEG-1 reducer that accepts no video. IsSupported throws when the file is missing
 * and otherwise answers false, logging a warning only for a .mpg extension. ExecuteVideoPlan
 * returns false whether or not cancellation was requested.
 */
using System;
using System.IO;
using System.Threading;

using Zendeza.Domain.Core.Common.Types;
using Zendeza.Services.Reduction;


namespace BravoRia
{
	public class MPEG1VideoReducer
		: VideoReducer
	{
		public override string Name => "Zendeza MPEG-1 Video Reducer";
		
		public override bool IsSupported( string videoPath )
		{
			LOG.Trace( "Begin" );
			try
			{
				FileInfo info = new FileInfo( videoPath );
				if( !info.Exists )
					throw FileNotFound( videoPath );
				LOG.Debug( "FileInfo(\"" + videoPath + "\").Extension = " + info.Extension.ToLower() );
				// The extension is lower-cased first, so .MPG and .Mpg also reach the warning.
				if( info.Extension.ToLower() == ".mpg" )
				{
					LOG.Warn( "Reduction of this video file type has not been implemented." );
					return false;
				}
				return false;
			}
			finally
			{
				// The end trace is logged even when FileNotFound is thrown.
				LOG.Trace( "End" );
			}
		}

		public override bool ExecuteVideoPlan( VideoPlan plan, ProgressWithState<double, int> progress, CancellationToken token )
		{
			LOG.Trace( "Begin" );

			CancellationTokenSource cts = new CancellationTokenSource();

			if( token.IsCancellationRequested )
				return false;

			LOG.Warn( "Reduction of this video file type has not been implemented." );
			return false;
		}
	}
}
