/*
 * Declares the ADOX catalog interop types this program uses: the column data type codes and the
 * Append methods of the Columns and Tables collections. Both collections extend _Collection and
 * have Item as their default member. The methods have no managed body. InternalCall together with
 * the DispId attributes sends each call through COM to the provider.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ADOX
{
    #region enumerations

    /// <summary>
    /// The values are ADO type codes passed unchanged through COM, so they must not be renumbered.
    /// The members are not listed in numeric order.
    /// </summary>
    public enum DataTypeEnum
    {
        adEmpty = 0,
        adTinyInt = 16,
        adSmallInt = 2,
        adInteger = 3,
        adBigInt = 20,
        adUnsignedTinyInt = 17,
        adUnsignedSmallInt = 18,
        adUnsignedInt = 19,
        adUnsignedBigInt = 21,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDecimal = 14,
        adNumeric = 131,
        adBoolean = 11,
        adError = 10,
        adUserDefined = 132,
        adVariant = 12,
        adIDispatch = 9,
        adIUnknown = 13,
        adGUID = 72,
        adDate = 7,
        adDBDate = 133,
        adDBTime = 134,
        adDBTimeStamp = 135,
        adBSTR = 8,
        adChar = 129,
        adVarChar = 200,
        adLongVarChar = 201,
        adWChar = 130,
        adVarWChar = 202,
        adLongVarWChar = 203,
        adBinary = 128,
        adVarBinary = 204,
        adLongVarBinary = 205,
        adChapter = 136,
        adFileTime = 64,
        adPropVariant = 138,
        adVarNumeric = 139
    }

    #endregion

    [Guid("0000061D-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("Item")]
    [ComImport]
    public interface Columns : _Collection
    {
        /// <summary>
        /// Item is marshaled as a VARIANT. A caller that omits the optional arguments appends with
        /// adVarWChar (202) and DefinedSize 0, because C# fills those defaults in at the call site.
        /// </summary>
        [DispId(1610809345)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Append([In, MarshalAs(UnmanagedType.Struct)] object Item, [In] DataTypeEnum Type = DataTypeEnum.adVarWChar, [In] int DefinedSize = 0);
    }

    [DefaultMember("Item")]
    [Guid("00000611-0000-0010-8000-00AA006D2EA4")]
    [ComImport]
    public interface Tables : _Collection
    {
        /// <summary>
        /// Unlike Columns.Append, it takes only the item, marshaled as a VARIANT. It uses the same
        /// DispId, which does not clash because dispatch IDs belong to each interface.
        /// </summary>
        [DispId(1610809345)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Append([In, MarshalAs(UnmanagedType.Struct)] object Item);
    }
}
