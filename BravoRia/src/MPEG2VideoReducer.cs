using System;
using System.IO;

using BravoRia.Helpers;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Services.Reduction;

namespace BravoRia
{
	public class MPEG2VideoReducer
		: VideoReducer
	{
		public override string Name => "Zendeza MPEG-2 Video Reducer";

		public override bool IsSupported( string videoPath )
		{
			LOG.Trace( "Begin" );
			try
			{
				FileInfo info = new FileInfo( videoPath );
				if( !info.Exists )
					throw FileNotFound( videoPath );

				LOG.Debug( "FileInfo(\"" + videoPath + "\").Extension = " + info.Extension.ToLower() );
				string ext = info.Extension.ToLower();
				if( ext == ".mts" ||
				    ext == ".mpe" ||
				    ext == ".264"
				)
				{
					return true;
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

			string tempVideoPath = "";
			System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();

			if( token.IsCancellationRequested )
				return false;

			if( plan == null || plan.Source == null )
				throw IsNull();
			if( plan.Source.Source == null )
				throw SourceIsNull( plan.Source.VideoNumber );
			if( plan.Range.Max < plan.Range.Min )
				throw IntervalInvalid();

			try
			{
				string copyPath = Path.ChangeExtension( plan.Source.Source.LocalPath, "mpg" );

				double from = plan.Range.Min.Subtract( plan.Source.Begin ).TotalMilliseconds; // - Process source and save into destination
				double duration = plan.Range.Max.Subtract( plan.Range.Min ).TotalMilliseconds;

				// Create copy of video we want to trim into a temporary location, to avoid trimming same video file multiple times. Could probably be avoided if we used some other way of finding what directories are being used.
				File.Copy( plan.Source.Source.LocalPath, copyPath );
				tempVideoPath = copyPath;

				SMMVideoTrimmer vTrimmer = new SMMVideoTrimmer();
				System.Threading.Tasks.Task.Run( () =>
				{
					int prevProgress = 0;
					while( cts.Token.IsCancellationRequested == false && token.IsCancellationRequested == false )
					{
						// Latest progress does not match the latest vTrimmer.Progress, so modify the progress bar again.
						if( vTrimmer.Progress != prevProgress )
						{
							prevProgress = vTrimmer.Progress;
							progress?.Report(prevProgress);
						}
						System.Threading.Thread.Sleep( 100 );
					}
					// The caller cancelled the reduction, so tell the trimmer to stop
					// the native trimmer may not exist yet, so keep trying until the cut ends
					while( token.IsCancellationRequested && !cts.Token.IsCancellationRequested )
					{
						try
						{
							vTrimmer.Stop();
							break;
						}
						catch( Exception )
						{
							System.Threading.Thread.Sleep( 100 );
						}
					}
				}, cts.Token );
				bool ret = vTrimmer.CutMpeg2( tempVideoPath, plan.DestinationPath, (int)from, (int)duration );
				if( token.IsCancellationRequested ) return false;
				return ret;
			}
			catch( Exception ex )
			{
				if( plan != null && File.Exists( plan.DestinationPath ) )
					File.Delete( plan.DestinationPath );
				throw UnknownReductionError( ex );
			}
			finally
			{
				cts.Cancel();
				if( File.Exists( tempVideoPath ) )
					File.Delete( tempVideoPath );
				LOG.Trace( "End" );
			}
		}
	}
}
