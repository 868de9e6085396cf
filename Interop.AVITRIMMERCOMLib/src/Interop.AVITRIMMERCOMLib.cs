using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace AVITRIMMERCOMLib {

	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IXTransformEvents_SinkHelper : _IXTransformEvents {

		public _IXTransformEvents_OnStartEventHandler m_OnStartDelegate;

		public _IXTransformEvents_OnStopEventHandler m_OnStopDelegate;

		public _IXTransformEvents_OnCompleteEventHandler m_OnCompleteDelegate;

		public _IXTransformEvents_OnErrorEventHandler m_OnErrorDelegate;

		public int m_dwCookie;

		public void OnStart() {
			if ((m_OnStartDelegate != null)) {
				m_OnStartDelegate();
			}
		}

		public void OnStop() {
			if ((m_OnStopDelegate != null)) {
				m_OnStopDelegate();
			}
		}

		public void OnComplete() {
			if ((m_OnCompleteDelegate != null)) {
				m_OnCompleteDelegate();
			}
		}

		public void OnError(int a, string b) {
			if ((m_OnErrorDelegate != null)) {
				m_OnErrorDelegate(a, b);
			}
		}

		internal _IXTransformEvents_SinkHelper() {
			m_dwCookie = 0;
			m_OnStartDelegate = null;
			m_OnStopDelegate = null;
			m_OnCompleteDelegate = null;
			m_OnErrorDelegate = null;
		}
	}

	/// <summary>
	/// Interface IModuleCallback
	/// </summary>
	/// <remarks>
	/// auto generated
	/// </remarks>
	[ComImport()]
	[Guid("486F726E-4D45-49B9-8A0C-C22A2B0524E8")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IModuleCallback {

		/// <summary>
		/// Method OnModuleNotify
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnModuleNotify([In()] int cParams, [In()] ref System.Guid pParamIDs);
	}

	/// <summary>
	/// Interface IModuleConfig
	/// </summary>
	/// <remarks>
	/// auto generated
	/// </remarks>
	[ComImport()]
	[Guid("486F726E-4D43-49B9-8A0C-C22A2B0524E8")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IModuleConfig : IPersistStream {

		/// <summary>
		/// Method GetClassID
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetClassID(out System.Guid pClassID);

		/// <summary>
		/// Method IsDirty
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void IsDirty();

		/// <summary>
		/// Method Load
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In()][MarshalAs(UnmanagedType.Interface)] IStream pstm);

		/// <summary>
		/// Method Save
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In()][MarshalAs(UnmanagedType.Interface)] IStream pstm, [In()] int fClearDirty);

		/// <summary>
		/// Method GetSizeMax
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetSizeMax(out _ULARGE_INTEGER pcbSize);

		/// <summary>
		/// Method SetValue
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetValue([In()] ref System.Guid pParamID, [In()][MarshalAs(UnmanagedType.Struct)] ref object pValue);

		/// <summary>
		/// Method GetValue
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetValue([In()] ref System.Guid pParamID, [MarshalAs(UnmanagedType.Struct)] out object pValue);

		/// <summary>
		/// Method GetParamConfig
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetParamConfig([In()] ref System.Guid pParamID, [MarshalAs(UnmanagedType.Interface)] out IParamConfig pValue);

		/// <summary>
		/// Method IsSupported
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsSupported([In()] ref System.Guid pParamID);

		/// <summary>
		/// Method SetDefState
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDefState();

		/// <summary>
		/// Method EnumParams
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumParams([In()][Out()] ref int pNumParams, [In()][Out()] ref System.Guid pParamIDs);

		/// <summary>
		/// Method CommitChanges
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CommitChanges([MarshalAs(UnmanagedType.Struct)] out object pReason);

		/// <summary>
		/// Method DeclineChanges
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DeclineChanges();

		/// <summary>
		/// Method SaveToRegistry
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SaveToRegistry([In()] uint hKeyRoot, [In()][MarshalAs(UnmanagedType.BStr)] string pszKeyName, [In()] int bPreferReadable);

		/// <summary>
		/// Method LoadFromRegistry
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LoadFromRegistry([In()] uint hKeyRoot, [In()][MarshalAs(UnmanagedType.BStr)] string pszKeyName, [In()] int bPreferReadable);

		/// <summary>
		/// Method RegisterForNotifies
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RegisterForNotifies([In()][MarshalAs(UnmanagedType.Interface)] IModuleCallback pModuleCallback);

		/// <summary>
		/// Method UnregisterFromNotifies
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UnregisterFromNotifies([In()][MarshalAs(UnmanagedType.Interface)] IModuleCallback pModuleCallback);
	}

	/// <summary>
	/// Interface IModuleConfigForVB
	/// </summary>
	/// <remarks>
	/// auto generated
	/// </remarks>
	[ComImport()]
	[Guid("D211F479-B5F2-469F-9EB9-F0CD7EB202D9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IModuleConfigForVB {

		/// <summary>
		/// Method SetValueVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetValueVB([In()][MarshalAs(UnmanagedType.BStr)] string pParamID, [In()][MarshalAs(UnmanagedType.Struct)] ref object pValue);

		/// <summary>
		/// Method GetValueVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetValueVB([In()][MarshalAs(UnmanagedType.BStr)] string pParamID, [MarshalAs(UnmanagedType.Struct)] out object pValue);

		/// <summary>
		/// Method GetParamConfigVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetParamConfigVB([In()][MarshalAs(UnmanagedType.BStr)] string pParamID, [MarshalAs(UnmanagedType.Struct)] out object pValue);

		/// <summary>
		/// Method IsSupportedVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsSupportedVB([In()][MarshalAs(UnmanagedType.BStr)] string pParamID);

		/// <summary>
		/// Method SetDefStateVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDefStateVB();

		/// <summary>
		/// Method EnumParamsVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumParamsVB([In()][Out()] ref int pNumParams, [In()][Out()] ref System.Guid pParamIDs);

		/// <summary>
		/// Method CommitChangesVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CommitChangesVB([MarshalAs(UnmanagedType.Struct)] out object pReason);

		/// <summary>
		/// Method DeclineChangesVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DeclineChangesVB();

		/// <summary>
		/// Method SaveToRegistryVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SaveToRegistryVB([In()] uint hKeyRoot, [In()][MarshalAs(UnmanagedType.BStr)] string pszKeyName, [In()] int bPreferReadable);

		/// <summary>
		/// Method LoadFromRegistryVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LoadFromRegistryVB([In()] uint hKeyRoot, [In()][MarshalAs(UnmanagedType.BStr)] string pszKeyName, [In()] int bPreferReadable);

		/// <summary>
		/// Method RegisterForNotifiesVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RegisterForNotifiesVB([In()][MarshalAs(UnmanagedType.Interface)] IModuleCallback pModuleCallback);

		/// <summary>
		/// Method UnregisterFromNotifiesVB
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UnregisterFromNotifiesVB([In()][MarshalAs(UnmanagedType.Interface)] IModuleCallback pModuleCallback);

		/// <summary>
		/// Method ConvertREFTIMEtoREFERENCETIME
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ConvertREFTIMEtoREFERENCETIME([In()] double dVal, [MarshalAs(UnmanagedType.Struct)] out object pValue);
	}

	/// <summary>
	/// Interface IParamConfig
	/// </summary>
	/// <remarks>
	/// auto generated
	/// </remarks>
	[ComImport()]
	[Guid("486F726E-5043-49B9-8A0C-C22A2B0524E8")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IParamConfig {

		/// <summary>
		/// Method SetValue
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetValue([In()][MarshalAs(UnmanagedType.Struct)] ref object pValue, [In()] int bSetAndCommit);

		/// <summary>
		/// Method GetValue
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetValue([MarshalAs(UnmanagedType.Struct)] out object pValue, [In()] int bGetCommitted);

		/// <summary>
		/// Method SetVisible
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetVisible(int bVisible);

		/// <summary>
		/// Method GetVisible
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetVisible(ref int bVisible);

		/// <summary>
		/// Method GetParamID
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetParamID(ref System.Guid pParamID);

		/// <summary>
		/// Method GetName
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetName([MarshalAs(UnmanagedType.BStr)] out string pName);

		/// <summary>
		/// Method GetReadOnly
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetReadOnly(ref int bReadOnly);

		/// <summary>
		/// Method GetFullInfo
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetFullInfo([MarshalAs(UnmanagedType.Struct)] out object pValue, [MarshalAs(UnmanagedType.BStr)] out string pMeaning, [MarshalAs(UnmanagedType.BStr)] out string pName, out int bReadOnly, out int pVisible);

		/// <summary>
		/// Method GetDefValue
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDefValue([MarshalAs(UnmanagedType.Struct)] out object pValue);

		/// <summary>
		/// Method GetValidRange
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetValidRange([MarshalAs(UnmanagedType.Struct)] out object pMinValue, [MarshalAs(UnmanagedType.Struct)] out object pMaxValue, [MarshalAs(UnmanagedType.Struct)] out object pDelta);

		/// <summary>
		/// Method EnumValidValues
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumValidValues([In()][Out()] ref int pNumValidValues, [In()][Out()][MarshalAs(UnmanagedType.Struct)] ref object pValidValues, [In()][Out()][MarshalAs(UnmanagedType.BStr)] ref string pValueNames);

		/// <summary>
		/// Method ValueToMeaning
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ValueToMeaning([In()][MarshalAs(UnmanagedType.Struct)] ref object pValue, [MarshalAs(UnmanagedType.BStr)] out string pMeaning);

		/// <summary>
		/// Method MeaningToValue
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void MeaningToValue([In()][MarshalAs(UnmanagedType.BStr)] string pMeaning, [MarshalAs(UnmanagedType.Struct)] out object pValue);
	}

	/// <summary>
	/// Interface IPersist
	/// </summary>
	/// <remarks>
	/// auto generated
	/// </remarks>
	[ComImport()]
	[Guid("0000010C-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPersist {

		/// <summary>
		/// Method GetClassID
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetClassID(out System.Guid pClassID);
	}

	/// <summary>
	/// Interface IPersistStream
	/// </summary>
	/// <remarks>
	/// auto generated
	/// </remarks>
	[ComImport()]
	[Guid("00000109-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPersistStream : IPersist {

		/// <summary>
		/// Method GetClassID
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetClassID(out System.Guid pClassID);

		/// <summary>
		/// Method IsDirty
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsDirty();

		/// <summary>
		/// Method Load
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Load([In()][MarshalAs(UnmanagedType.Interface)] IStream pstm);

		/// <summary>
		/// Method Save
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save([In()][MarshalAs(UnmanagedType.Interface)] IStream pstm, [In()] int fClearDirty);

		/// <summary>
		/// Method GetSizeMax
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetSizeMax(out _ULARGE_INTEGER pcbSize);
	}

	/// <summary>
	/// Interface ISequentialStream
	/// </summary>
	/// <remarks>
	/// auto generated
	/// </remarks>
	[ComImport()]
	[Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ISequentialStream {

		/// <summary>
		/// Method RemoteRead
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoteRead(out byte pv, [In()] uint cb, out uint pcbRead);

		/// <summary>
		/// Method RemoteWrite
		/// </summary>
		/// <remarks>
		/// auto generated
		/// </remarks>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoteWrite([In()] ref byte pv, [In()] uint cb, out uint pcbWritten);
	}
}
