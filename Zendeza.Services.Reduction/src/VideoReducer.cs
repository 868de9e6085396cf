using Zendeza.Domain.Entities;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Zendeza.Services.Reduction
{
    /// <summary>
    /// Common plugin interface
    /// </summary>
    public abstract class VideoReducer
    {
        /// <summary>
        /// Log system
        /// </summary>
        public static readonly Logger LOG = LogManager.GetLogger("video");
        /// <summary>
        /// System logger
        /// </summary>
        private static readonly Logger sysLOG = LogManager.GetLogger("system");

        /// <summary>
        /// Plugin display name
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Query if the reducer supports a given video type
        /// </summary>
        /// <param name="videoPath">Video file path to query</param>
        /// <returns>True if the reducer supports the given video format</returns>
        public abstract bool IsSupported(string videoPath);

        /// <summary>
        /// Does the actual video trimming 
        /// </summary>
        /// <exception cref="EegReducerException">The location of the exception will vary depending on the error occurred</exception>
        public abstract bool ExecuteVideoPlan(VideoPlan plan, ProgressWithState<double, int> progress, CancellationToken token);

        /// <summary>
        /// Plugin Exception for an unknown error (codes of the Video Reducer plugin: 500-599)
        /// </summary>
        /// <param name="inner">Inner exception</param>
        /// <returns></returns>
        public static EegReducerException UnknownError(Exception inner = null) {
            return new EegReducerException(500, "Unknown Video Reducer Error" + (inner == null ? "" : ":" + inner.Message));
        }

        /// <summary>
        /// Range given has a minimum greater than the maximum value
        /// </summary>
        /// <returns></returns>
        public static EegReducerException IntervalInvalid() {
            return new EegReducerException(501, "Video interval Min is greater than Max");
        }

        /// <summary>
        /// Video is null
        /// </summary>
        /// <returns></returns>
        public static EegReducerException IsNull() {
            return new EegReducerException(502, "Video is null");
        }

        /// <summary>
        /// Video file is missing
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns></returns>
        public static EegReducerException FileNotFound(string path) {
            return new EegReducerException(503, "Video file (\"" + path + "\") not found");
        }

        /// <summary>
        /// Video source path is null
        /// </summary>
        /// <param name="videoNumber">Video number</param>
        /// <returns></returns>
        public static EegReducerException SourceIsNull(long videoNumber) {
            return new EegReducerException(504, string.Format("Video (#{0}) source is null", videoNumber));
        }

        /// <summary>
        /// Video format is unsupported
        /// </summary>
        /// <returns></returns>
        public static EegReducerException UnsupportedFormat() {
            return new EegReducerException(505, "Unsupported video format");
        }

        /// <summary>
        /// Video file extension is invalid
        /// </summary>
        /// <returns></returns>
        public static EegReducerException InvalidExtension() {
            return new EegReducerException(506, "Invalid video file extension");
        }

        /// <summary>
        /// Internal error
        /// </summary>
        /// <param name="inner"></param>
        /// <returns></returns>
        public static EegReducerException TrimmerFailed(Exception inner = null) {
            return new EegReducerException(507, "Video timmer failed" + (inner == null ? "" : ": " + inner.Message));
        }

        /// <summary>
        /// No plug-in found
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns></returns>
        public static EegReducerException NoPluginFound(string path)
        {
            return new EegReducerException(508, "No Video Reducer plug-in for file \"" + path + "\" was found");
        }

        /// <summary>
        /// Video reduction error
        /// </summary>
        /// <param name="inner"></param>
        /// <returns></returns>
        public static EegReducerException UnknownReductionError(Exception inner = null)
        {
            return new EegReducerException(511, "An unknown error has occured during the video reduction phase" + (inner == null ? "" : ": " + inner.Message));
        }

        /// <summary>
        /// Finds the plugin capable of handling the data and return it
        /// </summary>
        /// <param name="videoReducers">List of available plugins</param>
        /// <param name="path">path of the video source file</param>
        /// <returns></returns>
        /// <exception cref="EegReducerException">No plugin found</exception>
        public static VideoReducer FindPlugin(List<VideoReducer> videoReducers, string path)
        {
            VideoReducer plugin = null;

            videoReducers.ForEach(r => {
                if (r.IsSupported(path))
                {
                    sysLOG.Debug(r.Name + ".IsSupported = true");
                    if (plugin == null)
                        plugin = r;
                }
                else
                    sysLOG.Debug(r.Name + ".IsSupported = false");
            });

            if (plugin == null)
            {
                sysLOG.Error("No plugin found.");
                throw NoPluginFound(path);
            }
            return plugin;
        }
    }
}
