/*
 * Runs the trimmer COM object's indexing-only pass on a background task and reports its progress.
 * When the .inx file already exists, Indexing goes straight to 100. Otherwise it configures the
 * trimmer through IModuleConfig with parameter Guids, starts it, and polls the progress value
 * every half second. The OnStop and OnError callbacks end the polling by setting completed, and
 * OnError also leaves the message that Indexing then throws.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AVITRIMMERCOMLib;

namespace Zendeza.Services.VideoTrim
{
    /// <summary>
    /// Builds the index of a video file (the companion file &lt;video&gt;.inx that trimming needs) with the AVI
    /// trimmer module, reporting the progress from 0 to 100. An index already present is kept.
    /// </summary>
    public class VideoTrimService : ITrimmerObjControlCB
    {
        /// <summary>
        /// Parameter keys of the trimmer's configuration, passed by reference to IModuleConfig.
        /// </summary>
        private static readonly Guid ParamCallback = new Guid("DA1ED33F-9EF4-4c98-BCA5-66FF917FFCBE");
        private static readonly Guid ParamInputFile = new Guid("04890910-6B0B-465D-B507-2568710565FD");
        private static readonly Guid ParamIndexFile = new Guid("534D4154-5F46-696C-6554-6F496E646578");
        private static readonly Guid ParamIndexingOnly = new Guid("534D4154-5f53-7461-7274-496e64657861");
        private static readonly Guid ParamProgress = new Guid("AE82DE01-D84B-4EE5-90AA-052B108C4380");

        /// <summary>
        /// Volatile so that the polling loop sees a write made by a callback on another thread.
        /// </summary>
        private volatile bool completed;
        private string error;

        public Task Indexing(string path, Action<int> progress)
        {
            return Task.Run(() =>
            {
                string indexFile = path + ".inx";
                if (File.Exists(indexFile))
                {
                    progress?.Invoke(100);
                    return;
                }

                var trimmer = new TrimmerObjControlClass();
                var config = (IModuleConfig)trimmer;
                // Reset before Start, because both fields belong to the instance and keep their
                // values from an earlier call.
                completed = false;
                error = null;
                // Registers this object as the callback sink, so that OnStop and OnError reach the
                // fields above.
                SetValue(config, ParamCallback, this);
                SetValue(config, ParamInputFile, path);
                SetValue(config, ParamIndexFile, indexFile);
                SetValue(config, ParamIndexingOnly, true);
                trimmer.Start();

                while (!completed)
                {
                    Guid param = ParamProgress;
                    config.GetValue(ref param, out object value);
                    progress?.Invoke(Convert.ToInt32(value));
                    Thread.Sleep(500);
                }

                if (error != null)
                {
                    throw new InvalidOperationException(error);
                }
                progress?.Invoke(100);
            });
        }

        void ITrimmerObjControlCB.OnError(int hr, string val)
        {
            // error is written before the volatile completed, so the loop that sees completed also
            // sees the message.
            error = val;
            completed = true;
        }

        void ITrimmerObjControlCB.OnStart()
        {
        }

        void ITrimmerObjControlCB.OnPause()
        {
        }

        void ITrimmerObjControlCB.OnStop()
        {
            completed = true;
        }

        private static void SetValue(IModuleConfig config, Guid param, object value)
        {
            config.SetValue(ref param, ref value);
        }
    }
}
