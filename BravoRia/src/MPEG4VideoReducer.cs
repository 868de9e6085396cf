/*
 * Cuts MP4 and AVI videos through DiviCutMp4. IsSupported accepts a .mp4 or .avi file only when
 * cutAvi reports its content as CompatAVI. ExecuteVideoPlan validates the plan and turns its range
 * into a millisecond offset from the source video's begin plus a duration, then hands both to
 * CutMp4 with a callback that watches the cancellation token. A failed cut deletes any destination
 * file and rethrows the error wrapped.
 */
using System;
using System.IO;

using Zendeza.Services.Reduction;
using Zendeza.Domain.Core.Common.Types;

using BravoRia.Helpers;

namespace BravoRia
{
	public class MPEG4VideoReducer
		: VideoReducer
	{
		public override string Name => "Zendeza MPEG-4 Video Reducer";

		public override bool IsSupported( string videoPath )
		{
			LOG.Trace( "Begin" );
			try
			{
				FileInfo info = new FileInfo( videoPath );
				if( !info.Exists )
					throw FileNotFound( videoPath );

				LOG.Debug( "FileInfo(\"" + videoPath + "\").Extension = " + info.Extension.ToLower() );
				// Both extensions share one branch, where the file's content check, not its
				// extension, decides.
				switch( info.Extension.ToLower() )
				{
					case ".mp4":
					case ".avi":
					{
						cutAvi.VideoTypes videoType = cutAvi.GetVideoFileType( videoPath );
						LOG.Debug( $"GetVideoFileType(\"{videoPath}\") = {videoType}" );
						if( videoType == cutAvi.VideoTypes.CompatAVI )
							return true;
						return false;
					}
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

			if( token.IsCancellationRequested )
				return false;

			if( plan == null || plan.Source == null )
				throw IsNull();
			if( plan.Source.Source == null )
				throw SourceIsNull( plan.Source.VideoNumber );
			if( plan.Range.Max < plan.Range.Min )
				throw IntervalInvalid();

			// The offset is relative to the source video's start: a range beginning 90 s after
			// plan.Source.Begin and lasting 30 s gives from = 90000 and duration = 30000, with
			// sub-millisecond parts truncated.
			long from = (long)plan.Range.Min.Subtract( plan.Source.Begin ).TotalMilliseconds;
			long duration = (long)plan.Range.Max.Subtract( plan.Range.Min ).TotalMilliseconds;

			// Answers true while the token is not cancelled and false once it is; the callback's
			// argument is ignored.
			DiviCutMp4.DiviCutMp4_Progress progressFunc = a =>
				{
					return !token.IsCancellationRequested;
				};

			try
			{
				// from and duration are passed by reference, so the cutter may write back to them;
				// their values are not read afterwards.
				return DiviCutMp4.CutMp4(plan.Source.Source.LocalPath, plan.DestinationPath, ref from, ref duration, false, progressFunc);
			}
			catch( Exception ex )
			{
				// Removes any partial output before the error is rethrown.
				if( plan != null && File.Exists( plan.DestinationPath ) )
					File.Delete( plan.DestinationPath );
				throw UnknownReductionError( ex );
			}
			finally
			{
				LOG.Trace( "End" );
			}
		}
	}
}
