/*
 * Trims Windows Media files (.wmv, .asf) to a plan's time range by re-encoding them with
 * Expression Encoder. IsSupported selects files by extension. ExecuteVideoPlan turns the plan's
 * absolute range into offsets within the source file, sets them as the clip's start and end, and
 * encodes into the destination path while reporting encoder progress.
 */
using System;
using System.IO;
using Microsoft.Expression.Encoder;
using Zendeza.Services.Reduction;

namespace BravoRia
{
    public class VC1VideoReducer : VideoReducer
    {
        /// <summary>
        /// Wraps any MediaItem construction failure in code 520; the underlying exception is only
        /// logged.
        /// </summary>
        public static EegReducerException MediaItemConstructorFailed()
        {
            return new EegReducerException(520, "MediaItem failed to create, check logs for more details.");
        }

        public override string Name
        {
            get
            {
               return "Zendeza VC-1 Video Reducer"; 
            } 
        }

        /// <summary>
        /// Throws when the file does not exist rather than returning false. The extension match
        /// ignores case, so .WMV also qualifies.
        /// </summary>
        public override bool IsSupported(string videoPath)
        {
            LOG.Trace("Begin");
            try
            {
                var file = new FileInfo(videoPath);
                if (!file.Exists)
                {
                    throw FileNotFound(videoPath);
                }
                LOG.Debug("FileInfo(\"" + videoPath + "\").Extension = " + file.Extension.ToLower());
                switch (file.Extension.ToLower())
                {
                    case ".wmv":
                    case ".asf":
                        return true;
                    default:
                        return false;
                }
            }
            finally
            {
                LOG.Trace("End");
            }
        }


        /// <summary>
        /// Cancellation is checked only on entry; once encoding starts the token is not consulted.
        /// Returns true after a successful encode.
        /// </summary>
        public override bool ExecuteVideoPlan(VideoPlan plan, ProgressWithState<double, int> progress, System.Threading.CancellationToken token)
        {
            LOG.Trace("Begin");
           
            if (token.IsCancellationRequested)
            {
                return false;
            }
            if (plan == null || plan.Source == null)
            {
                throw IsNull();
            }
            if (plan.Source.Source == null)
            {
                throw SourceIsNull(plan.Source.VideoNumber);
            }
            if (plan.Range.Max < plan.Range.Min)
            {
                throw IntervalInvalid();
            }

            // Offsets are relative to the recording's start: with Source.Begin 10:00:00 and a
            // range of 10:05:00 to 10:07:30, the clip runs from 5:00 to 7:30.
            var start = plan.Range.Min.Subtract(plan.Source.Begin);
            var stop = plan.Range.Max.Subtract(plan.Source.Begin);

            MediaItem media;
            try
            {
                media = new MediaItem(plan.Source.Source.LocalPath);
            }
            catch (Exception e)
            {
                LOG.Error(e);
                throw MediaItemConstructorFailed();
            }
            finally
            {
                LOG.Trace("End");
            }
            var profile = media.OutputFormat.VideoProfile;
            profile.Size = media.CropRect.Size;

            media.Sources[0].Clips[0].StartTime = start;
            // The end is clamped to the file's length, so a range reaching past the recording
            // keeps everything up to the end of the file.
            if (stop > media.FileDuration)
            {
                stop = media.FileDuration;
            }
            media.Sources[0].Clips[0].EndTime = stop;

            var job = new Job();
            try
            {
                job.MediaItems.Add(media);
                job.EncodeProgress += (s, a) =>
                {
                    progress.Report(a.Progress);
                };
                job.OutputDirectory = Path.GetDirectoryName(plan.DestinationPath);
                job.DefaultMediaOutputFileName = Path.GetFileName(plan.DestinationPath);
                job.CreateSubfolder = false;
                job.Encode();

                return true;
            }
            catch (Exception e)
            {
                // A partially written output is removed before the failure is rethrown as a
                // reduction error.
                if (plan != null && File.Exists(plan.DestinationPath))
                {
                    File.Delete(plan.DestinationPath);
                }
                throw UnknownReductionError(e);
            }
            finally
            {
                job.Dispose();
                LOG.Trace("End");
            }

            
        }
    }
}
