// Stand-in: the product hides stored resource passwords with its own encryption, which is not reproduced here.
// ToSecureString/ToInsecureString are real conversions; EncryptString/DecryptString refuse to work,
// so only resources with an empty password can be used.
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Zendeza.Framework.Utility
{
    public static class Encrypting
    {
        public static SecureString ToSecureString(string input)
        {
            var secure = new SecureString();
            foreach (var c in input ?? string.Empty)
                secure.AppendChar(c);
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
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        public static string EncryptString(SecureString input)
        {
            throw new NotSupportedException("stored resource passwords are not readable here");
        }

        public static SecureString DecryptString(string encryptedData)
        {
            throw new NotSupportedException("stored resource passwords are not readable here");
        }
    }
}
