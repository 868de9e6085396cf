// Stand-in for the trimmer coclass of the AVI trimming COM module and for the SMM SDK definitions that go with it
// (the module and its SDK are not available here). Only what BravoRia's SMMVideoTrimmer uses. The module is not
// registered on this machine, so creating the trimmer fails as an unregistered COM class does.
using System;
using System.Runtime.InteropServices;

namespace AVITRIMMERCOMLib
{
	public interface TrimmerObjControl
	{
		void Start();
		void Stop();
	}

	public class TrimmerObjControlClass : TrimmerObjControl
	{
		public TrimmerObjControlClass()
		{
			throw new COMException("The AVI trimmer module is not registered on this machine.", unchecked((int)0x80040154));
		}

		public void Start() { }

		public void Stop() { }
	}

	public interface ITrimmerObjControlCB
	{
		void OnError(int hr, string val);
		void OnStart();
		void OnPause();
		void OnStop();
	}

	public static class SMM_Defs
	{
		public enum SMM_OutputTypes { }

		public enum SMM_TaskType { SMM_Task_Type_Trimming }

		public enum SMM_TrimmAccuracyType { SMM_TrimmAccuracyType_Frame }

		[StructLayout(LayoutKind.Sequential)]
		public struct TrimInfoList
		{
			public int nListSize;
			public IntPtr trim_list;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct __TSTrimInfo
		{
			public int nPieceNum;
			public long llStartPos;
			public long llStopPos;
		}
	}
}
