/*
 * Exposes the exam's video records and works out how long one video frame lasts, falling back to a
 * 40 ms default whenever the rate cannot be read.
 */
using Common.Logging;
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;

namespace Zendeza.EegReviewX.Services.Services
{
    public class VideoService
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;

        /// <summary>
        /// Default: 25fps = 1/25 = 0,04 s = 40 ms
        /// </summary>
        private TimeSpan defaultFrameDuration = TimeSpan.FromMilliseconds(1000.0 / 25.0);

        public VideoService(MultiExamEegUnitOfWork multiExamUnitOfWork)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
        }

        public List<VideoInfo> GetAllVideoInfos()
        {
            return multiExamUnitOfWork.VideoRepository.GetAll();
        }

        /// <summary>
        /// Only the first video record is inspected. An empty list, a null source, a failed shell
        /// read, or a missing or zero frame rate each return the default.
        /// </summary>
        public TimeSpan GetFrameDuration()
        {
            var allVideoInfos = multiExamUnitOfWork.VideoRepository.GetAll();

            if (allVideoInfos.Count == 0)
            {
                return defaultFrameDuration;
            }

            var videoSource = allVideoInfos[0].Source;

            if (videoSource == null)
            {
                return defaultFrameDuration;
            }

            uint? fps;

            try
            {
                ShellFile shellFile = ShellFile.FromFilePath(videoSource.LocalPath);
                // Casting to IDisposable disposes the shell file if it implements that interface
                // and does nothing otherwise.
                using (shellFile as IDisposable)
                {
                    fps = shellFile.Properties.System.Video.FrameRate.Value;
                }
            }
            catch (Exception ex)
            {
                log.TraceFormat("VideoService.GetFrameDuration failed: {0}", ex.ToString());

                return defaultFrameDuration;
            }

            if (fps == null || fps <= 0)
            {
                return defaultFrameDuration;
            }

            // The result is 1000 divided by the property value, in seconds, so a value of 25000
            // gives 0.04 s, equal to the default.
            return TimeSpan.FromSeconds(1000.0 / fps.Value);
        }
    }
}
