/*
 * Declares the ADODB Error interface for COM interop, so managed code can read a data access
 * error's text through Description, its default member at dispatch ID 0.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ADODB
{
    //------ ADODB.Error interface
    //      Summary:
    //          Contains details about data access errors

    [ComImport, Guid("00000500-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("Description")]
    public interface Error
    {
        [DispId(0)]
        string Description
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
