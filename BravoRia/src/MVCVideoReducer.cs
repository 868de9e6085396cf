/*
 * Declares an MVC reducer that accepts no video. IsSupported throws when the file is missing and
 * otherwise answers false, logging a warning only for a .mvc extension. ExecuteVideoPlan logs the
 * same warning and returns false without reading its arguments.
 */
using System;
using System.IO;

using Zendeza.Domain.Core.Common.Types;
using Zendeza.Services.Reduction;

namespace BravoRia
{
	public class MVCVideoReducer
		: VideoReducer
	{
		public override string Name => "Zendeza MVC Video Reducer";

		public override bool IsSupported( string videoPath )
		{
			LOG.Trace( "Begin" );
			try
			{
				FileInfo info = new FileInfo( videoPath );
				if( !info.Exists )
					throw FileNotFound( videoPath );
				LOG.Debug( "FileInfo(\"" + videoPath + "\").Extension = " + info.Extension.ToLower() );
				// Lower-casing the extension makes the .mvc match case-insensitive.
				if( info.Extension.ToLower() == ".mvc" )
				{
					LOG.Warn( "Reduction of this video file type has not been implemented." );
					return false;
				}
				return false;
			}
			finally
			{
				LOG.Trace( "End" );
			}
		}

		public override bool ExecuteVideoPlan( VideoPlan plan, ProgressWithState<double, int> progress, System.Threading.CancellationToken token )
		{
			LOG.Trace( "Begin" );
			try
			{
				LOG.Warn( "Reduction of this video file type has not been implemented." );
				return false;
			}
			finally
			{
				LOG.Trace( "End" );
			}
		}
	}
}
