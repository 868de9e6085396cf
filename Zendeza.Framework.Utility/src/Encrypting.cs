/*
 * Converts passwords between SecureString, plain strings and stored text. EncryptString and
 * DecryptString are inverses on the same machine, passing through UTF-8 and base64.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Stored resource passwords: protected with the machine's data-protection key (any user of this computer can read them back)
    /// and kept as base64 text.
    /// </summary>
    public static class Encrypting
    {
        public static SecureString ToSecureString(string input)
        {
            var secure = new SecureString();
            foreach (var c in input ?? string.Empty)
                secure.AppendChar(c);
            // Made read-only so that callers cannot append to the result.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(SecureString input)
        {
            if (input == null)
                return string.Empty;
            var ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // Runs even if the copy fails and zeroes the unmanaged copy; the returned string
                // stays in managed memory.
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        public static string EncryptString(SecureString input)
        {
            var data = Encoding.UTF8.GetBytes(ToInsecureString(input));
            // No extra entropy is given, so only the machine key is needed to unprotect.
            return Convert.ToBase64String(ProtectedData.Protect(data, null, DataProtectionScope.LocalMachine));
        }

        public static SecureString DecryptString(string encryptedData)
        {
            // Bad base64, or data protected on another machine, throws instead of returning.
            var data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), null, DataProtectionScope.LocalMachine);
            return ToSecureString(Encoding.UTF8.GetString(data));
        }
    }
}
