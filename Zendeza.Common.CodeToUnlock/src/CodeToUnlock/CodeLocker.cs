/*
 * Binds an application to one Ethernet adapter of the machine through an encrypted unlock code
 * stored in a settings file. GetCodeToUnlock packs the application code, version, hardware address
 * and an eight-byte parameter into 32 bytes and encrypts them to Base64. IsUnlocked decrypts the
 * stored code and checks it against the stored address, the adapters now installed and the
 * application code. Both internal properties write through to the settings file on every set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Zendeza.Common.CodeLocker;
using System.Reflection;
using System.IO;

namespace Zendeza.Common.CodeToUnlock
{
    public class CodeLocker
    {
        /// <summary>
        /// The same key and IV strings are used for encryption and decryption, so a code only
        /// decrypts with this pair.
        /// </summary>
        private const string stringKey = "CHANGE_ME_KEY_16";

        // 16 bytes = 128 bits
        private const string stringIv = "CHANGE_ME_IV__16";

        private ZendezaApplicationCode _applicationCode;
        private string _applicationVersion;
        private XmlDataContext dc;

        /// <summary>
        /// Each set rewrites the whole file, including the stored address, so setting the code
        /// throws while that address is still null.
        /// </summary>
        internal string UnlockedCode
        {
            get
            {
                return dc.UnlockCode;
            }
            set
            {
                dc.UnlockCode = value;
                dc.SaveSettings();
            }
        }

        internal byte[] MacAddress
        {
            get
            {
                return dc.MacAddress;
            }
            set
            {
                dc.MacAddress = value;
                dc.SaveSettings();
            }
        }
        public bool IsUnlocked()
        {
            // An empty code, as loaded when the file has no license element, means locked without
            // attempting decryption.
            if (UnlockedCode == string.Empty) return false;

            byte[] responseBytes;
            try
            {
                // Any exception from decryption counts as locked rather than propagating.
                responseBytes = Crypting.DecryptFromStringBase64(UnlockedCode, stringKey, stringIv);
            }
            catch (Exception)
            {
                return false;
            }


            // Unlike a bad code, a stored address that is missing, not six bytes or no longer
            // installed throws, so callers must handle ArgumentException.
            byte[] registryMacAddress = MacAddress;
            if (registryMacAddress == null || registryMacAddress.Length != 6)
                throw new ArgumentException("Mac Address not found or incorrect!");

            if (!IsMacAddressPresent(registryMacAddress))
                throw new ArgumentException("Mac Address no more present!");
            
            ResponseCodeUnlocked response = new ResponseCodeUnlocked(responseBytes);
            // Only the application code and the address are compared with the stored values here;
            // the version and parameter bytes are not checked by this method.
            if (response.ApplicationCode == _applicationCode && response.MacAddress.SequenceEqual(MacAddress))
                return true;
            else
                return false;
        }

        private bool IsMacAddressPresent(byte[] mac)
        {
            // Matches against every Ethernet adapter, whatever its operational status.
            var macs = GetMacAddresses();
            foreach (var m in macs)
            {
                if (m.Value.SequenceEqual(mac)) return true;
            }

            return false;
        }
        public CodeLocker(ZendezaApplicationCode applicationCode, string applicationVersion)
        {
            this._applicationCode = applicationCode;
            this._applicationVersion = applicationVersion;
            dc = new XmlDataContext(fullPathProgramData);
        }

        public List<MacAddress> GetMacAddresses()
        {
            List<MacAddress> macAddresses = new List<MacAddress>();
            foreach (NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())            
            {
                if (IsEthernet(nic.NetworkInterfaceType))
                {
                    // Builds a display line such as "00-1A-2B-3C-4D-5E 'Local Area Connection' -
                    // adapter description [Up]".
                    string s = String.Format("{0} '{1}' - {2} [{3}]"    , BitConverter.ToString(nic.GetPhysicalAddress().GetAddressBytes())
                                                                        , nic.Name
                                                                        , nic.Description
                                                                        , nic.OperationalStatus);

                    macAddresses.Add(new MacAddress( nic.GetPhysicalAddress().GetAddressBytes(), s));
                }
            }
            return macAddresses;
        }

        /// <summary>
        /// Only wired Ethernet types count, so wireless, loopback and tunnel adapters are left out
        /// of both the listing and the presence check.
        /// </summary>
        private bool IsEthernet(NetworkInterfaceType networkInterfaceType)
        {
            switch (networkInterfaceType)
            {
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Ethernet3Megabit:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.GigabitEthernet:
                    return true;
                default:
                    return false;
            }
        }

        public string GetCodeToUnlock(byte[] mac, byte[] param)
        {
            if (mac == null || mac.Length != 6)
                throw new ArgumentException("Mac Address incorrect!");

            if (param == null || param.Length != 8)
                throw new ArgumentException("'param' must be byte["+((short)8).ToString()+"]");
           
            // Plain text layout is 32 bytes: 0-1 application code, 2-17 version, 18-23 address,
            // 24-31 parameter.
            byte[] byteApplicationCode = new byte[2];
            byte[] byteApplicationVersion = Enumerable.ToArray(Enumerable.Repeat<byte>(0, 16));

            // The short's bytes come in machine byte order, which is little-endian on common
            // hardware.
            byteApplicationCode = BitConverter.GetBytes((short)_applicationCode);

            if (_applicationVersion == null)
                throw new ArgumentNullException("ApplicationVersion");

            // The version is padded with spaces or cut to exactly 16 characters, so "1.2" becomes
            // "1.2" followed by 13 spaces; ASCII encoding turns non-ASCII characters into '?',
            // which keeps the length at 16 bytes.
            byteApplicationVersion = Encoding.ASCII.GetBytes(_applicationVersion.PadRight(16).Substring(0,16));

            
            byte[] input = new byte[byteApplicationCode.Length + byteApplicationVersion.Length + mac.Length + param.Length];
            Buffer.BlockCopy(byteApplicationCode, 0, input, 0, byteApplicationCode.Length);
            Buffer.BlockCopy(byteApplicationVersion, 0, input, byteApplicationCode.Length, byteApplicationVersion.Length);
            Buffer.BlockCopy(mac, 0, input, byteApplicationCode.Length + byteApplicationVersion.Length, mac.Length);
            Buffer.BlockCopy(param, 0, input, byteApplicationCode.Length + byteApplicationVersion.Length + mac.Length , param.Length);
            return Crypting.EncryptToStringBase64(input, stringKey, stringIv);
        }

        public bool ShowForm(IWin32Window windowOwner)
        {

            // The dialog receives the stored address, which is null when the file has none or it
            // did not parse.
            UnlockForm uf = new UnlockForm(this, _applicationCode, _applicationVersion, MacAddress);
            return uf.ShowDialog(windowOwner) == DialogResult.OK;
        }

        /// <summary>
        /// Computed once on first use of the class from the entry assembly's file name with an xml
        /// extension, so App.exe maps to App.xml in a fixed subfolder.
        /// </summary>
        static string subFolderAndFilename = Path.Combine("Zendeza", Path.ChangeExtension(Path.GetFileName(Assembly.GetEntryAssembly().Location),"xml"));
        /// <summary>
        /// Must stay after subFolderAndFilename, because static initializers run in textual order
        /// and this one reads it.
        /// </summary>
        static string fullPathProgramData = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), subFolderAndFilename);
    }
}
