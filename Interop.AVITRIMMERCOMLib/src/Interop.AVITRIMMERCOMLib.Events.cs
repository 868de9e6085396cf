// Declarations of the trimming module's type library that the interop files use and do not hold:
// the event source interface, its handler delegates and the stream types of IPersistStream.
using System;
using System.Runtime.InteropServices;

namespace AVITRIMMERCOMLib
{
	[ComImport()]
	[Guid("DC2117FE-3CCE-476A-992A-CAF7DED33764")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IXTransformEvents
	{
		[DispId(1)] void OnStart();
		[DispId(2)] void OnStop();
		[DispId(3)] void OnComplete();
		[DispId(4)] void OnError(int a, [MarshalAs(UnmanagedType.BStr)] string b);
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(_IXTransformEvents), typeof(_IXTransformEvents_EventProvider))]
	public interface _IXTransformEvents_Event
	{
	}

	[ComVisible(false)]
	public delegate void _IXTransformEvents_OnStartEventHandler();

	[ComVisible(false)]
	public delegate void _IXTransformEvents_OnStopEventHandler();

	[ComVisible(false)]
	public delegate void _IXTransformEvents_OnCompleteEventHandler();

	[ComVisible(false)]
	public delegate void _IXTransformEvents_OnErrorEventHandler(int a, string b);

	[ComImport()]
	[Guid("0000000C-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IStream : ISequentialStream
	{
	}

	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct _ULARGE_INTEGER
	{
		public ulong QuadPart;
	}
}
