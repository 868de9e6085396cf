/*
 * Drives a native COM trimming module to cut a time window out of an MPEG-2 file in two phases:
 * indexing into a companion .inx file, then trimming into the destination. Settings are pushed to
 * the module as GUID-keyed values through IModuleConfig. The module reports back through the
 * ITrimmerObjControlCB callbacks, which set the Completed and ErrorOccured flags. WaitForStop
 * polls those flags and the module's progress value every half second, so CutMpeg2 blocks until
 * each phase ends. Progress maps indexing to 0–25 and trimming to 25–100.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using AVITRIMMERCOMLib;

namespace BravoRia.Helpers
{
    public class SMMVideoTrimmer : ITrimmerObjControlCB
    {
        /// <summary>
        /// Set by the OnStop and OnError callbacks and by a failed progress read; WaitForStop loops
        /// until it is true.
        /// </summary>
        private bool Completed { get; set; }

        private TrimmerObjControl trimmer;
        private IModuleConfig moduleConfig;

        private bool ErrorOccured
        {
            get;
            set;
        }

        public int Progress
        {
            get;
            private set;
        }

        /// <summary>
        /// Any module error ends the current wait and makes CutMpeg2 return false; the HRESULT and
        /// message are discarded.
        /// </summary>
        void ITrimmerObjControlCB.OnError(int hr, string val)
        {
            Completed = true;
            ErrorOccured = true;
        }

        void ITrimmerObjControlCB.OnStart()
        {
        }

        void ITrimmerObjControlCB.OnPause()
        {
        }

        void ITrimmerObjControlCB.OnStop()
        {
            Completed = true;
        }

        /// <summary>
        /// Any exception from the module is turned into false; most callers ignore the result.
        /// </summary>
        private bool SetValue(Guid param, object val)
        {
            try
            {
                moduleConfig.SetValue(ref param, ref val);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        
        /// <summary>
        /// Cette fonction est quasi Thread Unsafe
        /// </summary>
        /// <param name="startPos">unité en msec</param>
        /// <param name="endPos">unité en msec</param>
        public bool CutMpeg2(string videoSrc, string videoDes, int startPos, int endPos)
        {
            // Blocks until both phases end and shares fields with the callbacks, so an instance
            // handles one cut at a time. Every exception becomes a false result.
            try
            {
                Progress = 0;
                ErrorOccured = false;

                // Only a failure to register this object as the callback aborts here; the
                // remaining engine settings are applied without checking.
                if (!SetEngine())
                {
                    return false;
                }

                SetInputFile(videoSrc);

                bool indexExisted = File.Exists(videoSrc + ".inx");
                StartIndexing(videoSrc);

                // If the .inx file already exists, StartIndexing has set Completed, so this wait
                // returns at once and indexing is skipped.
                WaitForStop(0, 25);

                if (ErrorOccured)
                {
                    if (!indexExisted)
                    {
                        File.Delete(videoSrc + ".inx");
                    }
                    return false;
                }

                SetIndexingFile(videoSrc);
                SetOutputFile(videoDes);
                StartTrimming(startPos, endPos);

                WaitForStop(25, 100);

                if (ErrorOccured)
                {
                    return false;
                }

                Progress = 100;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Requires a prior CutMpeg2 call, since trimmer is null until SetEngine creates it.
        /// </summary>
        public void Stop()
        {
            ErrorOccured = true;
            trimmer.Stop();
        }

        private bool SetEngine()
        {
            //créer un module Trimmer
            trimmer = new TrimmerObjControlClass();
            moduleConfig = (IModuleConfig)trimmer;

            Guid param;
            object val;

            //définir l'objet de rappel
            param = new Guid("DA1ED33F-9EF4-4c98-BCA5-66FF917FFCBE");
            val = this;
            if (!SetValue(param, val))
            {
                return false;
            }

            //définir le graphe (définir comme MPEG2)
            param = new Guid("17B25796-46AB-44a6-BBF4-9A3A160E63FB");
            val = @"dmx<type:MPEG2>_EL__mux<type:MPEG2>_EL__enc<type:AVC>_EL__enc<type:MPEG2>_EL__dec<type:AVC>_EL__dec<type:MPEG2>_EL__ixr<type:MPEG2>_EL__dmx<type:MP4>_SM__mux<type:MP4>_SM";
            SetValue(param, val);

            val = @"CLSID\{FE92C5CC-75AA-47B4-B80A-4180BDB7E130}\Components";
            param = new Guid("2e83b26b-65b3-4609-95b5-e918a96ae151");
            SetValue(param, val);

            val = @"{9ebb4739-7222-102b-a11c-0007e91ae68f}";
            param = new Guid("69F77066-D77C-4c8e-A39B-966E5BD4D17F");
            SetValue(param, val);

            return true;
        }

        private void SetInputFile(string videoSrc)
        {
            //まずビデオを設定
            Guid param;
            object val;

            param = new Guid("04890910-6B0B-465D-B507-2568710565FD");
            val = videoSrc;
            SetValue(param, val);

            //ビデオのGraphのタイプを取得
            param = new Guid("534D4154-5F47-6574-4669-6C6554797065");
            SMM_Defs.SMM_OutputTypes mode;
            moduleConfig.GetValue(ref param, out val);
            mode = (SMM_Defs.SMM_OutputTypes)val;

            //出力先を取得
            param = new Guid("D206760E-C900-4A94-BB3D-4C1998BBE120");
            moduleConfig.GetValue(ref param, out val);
        }

        /// <summary>
        /// Reuses an existing index: when videoFile.inx is present it only marks the phase
        /// complete; otherwise it clears Completed and sets the index file name and indexing-only
        /// mode.
        /// </summary>
        private void StartIndexing(string videoFile)
        {
            //Trimmの前に、ビデオのインデックスを生成する必要がある

            //もう、Indx Fileがある場合
            if (File.Exists(videoFile + ".inx"))
            {
                Completed = true;
                return;
            }

            Completed = false;
            Guid param;
            object val;
            //set the file name of indexing file
            param = new Guid("534D4154-5F46-696C-6554-6F496E646578");
            val = videoFile + ".inx";
            SetValue(param, val);

            //set indexing only
            param = new Guid("534D4154-5f53-7461-7274-496e64657861");
            val = true;
            SetValue(param, val);
        }

        private void WaitForStop(int startProgress, int endProgress)
        {
            // Polls every 500 ms; a failed progress read counts as completion with an error.
            while (!Completed)
            {
                Guid param;
                object val;
                param = new Guid("AE82DE01-D84B-4EE5-90AA-052B108C4380");
                try
                {
                    moduleConfig.GetValue(ref param, out val);
                }
                catch (Exception)
                {
                    val = 100;
                    Completed = true;
                    ErrorOccured = true;
                }

                try
                {
                    // Scales the module's 0–100 value into this phase's band: with val 40, the
                    // indexing band 0–25 gives 10 and the trimming band 25–100 gives 55. A
                    // non-integer value makes the cast throw, and Progress keeps its previous
                    // value.
                    Progress = (int)(startProgress + ((int)val * (endProgress - startProgress) / 100.0));
                }
                catch (Exception)
                {

                }

                Thread.Sleep(500);
            }
        }
  
        /// <summary>
        /// Points the trimming phase at the same videoFile.inx name that StartIndexing uses.
        /// </summary>
        private void SetIndexingFile(string videoFile)
        {
            //set the file name of indexing file
            string indexFile;
            Guid param;
            object val;

            indexFile = videoFile + ".inx";

            param = new Guid("1ade47b6-bb44-4820-a077-6116f861775b");
            val = indexFile;
            SetValue(param, val);

        }

        private void SetOutputFile(string videoDest)
        {
            Guid param;
            object val;

            param = new Guid("b45c2624-07e5-4905-A1A5-23DDD26EFC13");
            val = videoDest;
            SetValue(param, val);
        }

        /// <summary>
        /// The second argument is added to the start to form the stop position, and both are scaled
        /// by 10000 from milliseconds to 100-nanosecond units: 2000 and 5000 give 20,000,000 and
        /// 70,000,000.
        /// </summary>
        private void StartTrimming(long startPosMsec, long lenVideoMsec)
        {
            // Completed must be cleared before Start so the following WaitForStop does not return
            // on the indexing phase's flag.
            Completed = false;
            //こっちは100ナノ秒単位で来る為、mSec単位を100ナノ秒に変換
            long nanoSecSPos = startPosMsec * 10000;
            long nanoSecEPos = (startPosMsec + lenVideoMsec) * 10000;

            InitEngine(nanoSecSPos, nanoSecEPos);

            //start the trimmer
            trimmer.Start();
        }

        private void InitEngine(long llstart, long llend)
        {
            Guid param;
            object val;
            //modeの設定
            param = new Guid("a5e6000d-52d9-4f41-9091-11c4fdae990b");
            val = SMM_Defs.SMM_TaskType.SMM_Task_Type_Trimming;
            SetValue(param, val);

            //トリミングListのセット
            SMM_Defs.TrimInfoList trimlist;
            trimlist.nListSize = 1;
            SMM_Defs.__TSTrimInfo[] trimInfos = new SMM_Defs.__TSTrimInfo[1];
            trimInfos[0].nPieceNum = 0;
            trimInfos[0].llStartPos = llstart;
            trimInfos[0].llStopPos = llend;
            // The module receives a single-entry list; the list structure is copied to unmanaged
            // memory, which is released right after SetValue returns.
            GCHandle trimHandle = GCHandle.Alloc(trimInfos, GCHandleType.Pinned);
            trimlist.trim_list = trimHandle.AddrOfPinnedObject();

            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(trimlist));
            Marshal.StructureToPtr(trimlist, ptr, true);
            val = ptr;

            param = new Guid("C1D0F958-4489-4322-80CD-898089A220C1");
            SetValue(param, val);

            Marshal.DestroyStructure(ptr, trimlist.GetType());
            Marshal.FreeHGlobal(ptr);


            //GOPにしない。
            param = new Guid("4B07D80A-0FA6-4d69-8438-159CB1BC749F");
            val = SMM_Defs.SMM_TrimmAccuracyType.SMM_TrimmAccuracyType_Frame;
            SetValue(param, val);

            //トリミング実行スレッド数
            val = Convert.ToInt32(1);
            param = new Guid("29363113-BA9E-4fa4-8034-D65EACA4E76D");
            SetValue(param, val);

            //「適用する」ボタンと同じ効果。設定済のデータをエンジン部に送る
            moduleConfig.CommitChanges(out val);            
            trimHandle.Free();
        }
    }
}
