/*
 * Defines a fixed 34-byte unlock record holding a MAC address, application code, space-padded
 * ASCII version, license type and parameter block, in that order. One constructor parses a
 * received buffer into the properties, and the other packs given values into CodeUnlocked only,
 * leaving the parsed properties unset. Both derive every field offset from the length constants,
 * so changing one length shifts all later fields. RequestCodeToUnlock only declares field lengths
 * and is not used here.
 */
using System;
using System.Text;

namespace Zendeza.Common
{
    public enum ZendezaApplicationCode : short
    {
        MicAlarm = 1,
        MicCameraControl,
        MicEventReceiverServer,
        BackgroundTransfer,
        BrainQuickLight
    }

    public enum ZendezaLicenseType : short
    {
        Full = 1,
        Trial
    }

    public static class RequestCodeToUnlock
    {
        public const short lenghtApplicationCode = 2;
        public const short lenghtApplicationVersion = 16;
        public const short lenghtMacAddress = 6;
        public const short lengthParam = 8;
    }

    public class ResponseCodeUnlocked
    {
        public const short lengthMacAddress = 6;
        public const short lengthApplicationCode = 2;
        public const short lengthApplicationVersion = 16;
        public const short lengthLicenseType = 2;
        public const short lengthParam = 8;
        /// <summary>
        /// Sums to 6 + 2 + 16 + 2 + 8 = 34 bytes, the size of every CodeUnlocked array.
        /// </summary>
        public const short lengthTotal = ResponseCodeUnlocked.lengthMacAddress + ResponseCodeUnlocked.lengthApplicationCode + ResponseCodeUnlocked.lengthApplicationVersion + ResponseCodeUnlocked.lengthLicenseType + ResponseCodeUnlocked.lengthParam;

        public byte[] CodeUnlocked { get; private set; }

        public ResponseCodeUnlocked(byte[] codeUnlocked)
        {
            this.CodeUnlocked = new byte[lengthTotal];
            // The input must hold at least 34 bytes or BlockCopy throws; any bytes past 34 are
            // ignored.
            Buffer.BlockCopy(codeUnlocked, 0, this.CodeUnlocked, 0, lengthTotal);

            this.MacAddress = new byte[lengthMacAddress];
            Buffer.BlockCopy(codeUnlocked, 0, this.MacAddress, 0, this.MacAddress.Length);

            // Reads only the first of the two code bytes; on a little-endian machine
            // BrainQuickLight (5) is packed as 05 00, so the low byte carries the whole value.
            this.ApplicationCode = (ZendezaApplicationCode)codeUnlocked[lengthMacAddress];

            byte[] applicationVersionByte = new byte[lengthApplicationVersion];
            Buffer.BlockCopy(codeUnlocked, lengthMacAddress + lengthApplicationCode, applicationVersionByte, 0, applicationVersionByte.Length);
            // Trim strips the spaces that the packing constructor adds through PadRight.
            this.ApplicationVersion = Encoding.ASCII.GetString(applicationVersionByte).Trim();

            this.LicenseType = (ZendezaLicenseType)codeUnlocked[lengthMacAddress + lengthApplicationCode + lengthApplicationVersion];

            this.Param = new byte[lengthParam];
            Buffer.BlockCopy(codeUnlocked, lengthMacAddress + lengthApplicationCode + lengthApplicationVersion + lengthLicenseType, Param, 0, Param.Length);
        }

        public ResponseCodeUnlocked(byte[] macAddress, ZendezaApplicationCode applicationCode, string applicationVersion, ZendezaLicenseType licenseType, byte[] param)
        {
            this.CodeUnlocked = new byte[lengthTotal];

            // macAddress must supply at least 6 bytes; only the first 6 are copied.
            Buffer.BlockCopy(macAddress, 0, this.CodeUnlocked, 0, lengthMacAddress);

            byte[] applicationCodeByte = new byte[lengthApplicationCode];
            applicationCodeByte = BitConverter.GetBytes((short)applicationCode);

            Buffer.BlockCopy(applicationCodeByte, 0, this.CodeUnlocked, lengthMacAddress, lengthApplicationCode);

            byte[] applicationVersionByte = new byte[lengthApplicationVersion];
            // Pads with spaces and then cuts to 16 characters, so "1.2" becomes "1.2" plus 13
            // spaces and a longer version is truncated.
            applicationVersionByte = Encoding.ASCII.GetBytes(applicationVersion.PadRight(lengthApplicationVersion).Substring(0, lengthApplicationVersion));

            Buffer.BlockCopy(applicationVersionByte, 0, this.CodeUnlocked, lengthMacAddress + lengthApplicationCode, lengthApplicationVersion);

            byte[] licenseTypeByte = new byte[lengthLicenseType];
            licenseTypeByte = BitConverter.GetBytes((short)licenseType);

            Buffer.BlockCopy(licenseTypeByte, 0, this.CodeUnlocked, lengthMacAddress + lengthApplicationCode + lengthApplicationVersion, lengthLicenseType);

            // Copies param.Length bytes, so more than 8 makes BlockCopy throw, while fewer leave
            // the remaining bytes zero.
            Buffer.BlockCopy(param, 0, this.CodeUnlocked,
                lengthMacAddress + lengthApplicationCode + lengthApplicationVersion + lengthLicenseType,
                param.Length);
        }    
    
        public byte[] MacAddress  { get; private set; }
        public ZendezaApplicationCode ApplicationCode { get; private set; }
        public string ApplicationVersion { get; private set; }
        public ZendezaLicenseType  LicenseType { get; private set; }
        public byte[] Param { get; private set; }
   }
}
