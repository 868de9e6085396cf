/*
 * Cuts a time window out of a video file with SMMVideoTrimmer, after checking that the file is one
 * the cutter handles. IsSupported accepts only .mp4 or .avi files whose content cutAvi classifies
 * as MPEG. ExecuteVideoPlan validates the plan and turns its range into an offset from the
 * source's start and a length in milliseconds. It then runs the blocking cut while a background
 * task polls the trimmer's progress every 100 ms and forwards changes. A CancellationTokenSource
 * owned by the call is cancelled in finally, which ends that task once the cut returns.
 */
using System;
using System.Threading;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Data.Common;
using Zendeza.Data.Event;
using Zendeza.Data.Event4;
using Zendeza.Data.Eeg4;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using BravoRia.Helpers;
using Zendeza.Services.Reduction;

namespace BravoRia
{
    public class AVIVideoReducer : VideoReducer
    {
        #region Properties

        #region Implementation of ReducerBase
        public override string Name
        {
            get { return "Zendeza AVI Video Reducer"; }
        }
        #endregion

        #endregion

        #region Methods

        #region Implementation of ReducerBase
        /// <summary>
        /// A missing file throws rather than returning false; the extension is lowercased first, so
        /// ".AVI" qualifies too.
        /// </summary>
        public override bool IsSupported(string videoPath)
        {
            LOG.Trace("Begin");
            try
            {
                FileInfo fi = new FileInfo(videoPath);
                if (!fi.Exists)
                {
                    throw FileNotFound(videoPath);
                }

                LOG.Debug(string.Format("FileInfo(\"{0}\").Extension = {1}", videoPath, fi.Extension.ToLower()));
                switch (fi.Extension.ToLower())
                {
                    case ".mp4":
                    case ".avi": 
                        // The extension only selects candidates and the content type decides, so
                        // an .avi holding non-MPEG video returns false.
                        cutAvi.VideoTypes vt = cutAvi.GetVideoFileType(videoPath);
                        LOG.Debug(string.Format("GetVideoFileType(\"{0}\") = {1}", videoPath, vt));
                        if (vt == cutAvi.VideoTypes.MPEG)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }; 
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
        /// Returns false when the token is already cancelled, when the trimmer reports failure, or
        /// when cancellation arrived during the cut; an invalid plan throws instead.
        /// </summary>
        public override bool ExecuteVideoPlan(VideoPlan plan, ProgressWithState<Double, Int32> progress, CancellationToken token)
        {
            LOG.Trace("Begin");

            // Stops the polling task once the cut is over; it is cancelled in finally so the task
            // does not outlive this call.
            CancellationTokenSource cts = new CancellationTokenSource();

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

            // Equal Min and Max pass this check and request a zero-length cut.
            if (plan.Range.Max < plan.Range.Min)
            {
                throw IntervalInvalid();
            }

            SMMVideoTrimmer smmT = null;
            try
            {
                // Example: a source beginning at 10:00:00 with a range of 10:00:05 to 10:00:35
                // gives a start of 5000 ms and a duration of 30000 ms; the int casts below drop
                // fractional milliseconds.
                double start_milliseconds = plan.Range.Min.Subtract(plan.Source.Begin).TotalMilliseconds;
                double total_duration_milliseconds = plan.Range.Max.Subtract(plan.Range.Min).TotalMilliseconds;

                smmT = new SMMVideoTrimmer();

                Task.Run(() =>
                {
                    // Progress is reported only when the trimmer's value changes, so a stalled cut
                    // sends no repeated reports.
                    var last_reported_progress = 0;

                    while (cts.Token.IsCancellationRequested == false
                        && token.IsCancellationRequested == false)
                    {
                        if (last_reported_progress != smmT.Progress)
                        {
                            last_reported_progress = smmT.Progress;
                            progress?.Report(last_reported_progress);
                        }
                        System.Threading.Thread.Sleep(100); // wait 100 milliseconds
                    }

                    // if the cancellation requestion has come from the controller token, then stop the video reduction
                    if (token.IsCancellationRequested)
                    {
                        // the native trimmer may not exist yet, so keep trying until the cut ends
                        while (!cts.Token.IsCancellationRequested)
                        {
                            try
                            {
                                smmT.Stop();
                                break;
                            }
                            catch (Exception)
                            {
                                // A throwing Stop is swallowed and retried after 100 ms; the loop
                                // also ends when finally cancels cts.
                                System.Threading.Thread.Sleep(100);
                            }
                        }
                    }
                }, cts.Token);

                // SMMVideoTrimmer does not accept Uri path
                if (!smmT.CutMpeg2(plan.Source.Source.LocalPath, plan.DestinationPath, (int)start_milliseconds, (int)total_duration_milliseconds))
                {
                    // since we won't know exactly what caused the video trimmer
                    // to return false, we should return.  Clean-up will be performed
                    // by the finally statement.
                    return false;
                }

                // so even if the class successfully executed, if the cancellation Token has been requested
                // we should still act accordingly by returning false.
                if (token.IsCancellationRequested)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                // Only exceptions raised inside the try are wrapped; the validation exceptions
                // thrown above it propagate unchanged.
                throw UnknownReductionError(exc);
            }
            finally
            {
                // Running in finally covers every exit path, including early returns and throws,
                // so both the polling loop and the Stop retry loop terminate.
                cts.Cancel();
                LOG.Trace("End");
            }
        }
        #endregion

        #endregion
    }
}
