/*
 * Loads and saves an XML settings file that holds an unlock code and a hardware address. If the
 * file is missing, the constructor creates its folder and a file with only the root element. It
 * then reads the first license and mac elements, and any failure while reading leaves the code
 * empty or the address null. SaveSettings rewrites the whole file from the two properties, so
 * callers set them first and then save.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace Zendeza.Common.CodeLocker
{
    public class XmlDataContext
    {
        
        private const int tcpPortDefault = 1234;
        private const string currentVersion = "1.0";

        /// <summary>
        /// Document parsed by the constructor; SaveSettings builds a fresh document rather than
        /// editing this one.
        /// </summary>
        private XDocument doc;

        public string UnlockCode
        {
            get;
            set;
        }

        public byte[] MacAddress
        {
            get;
            set;
        }

        private string settingFilename;
        public XmlDataContext(string settingFilename)
        {
            try
            {
                this.settingFilename = settingFilename;
                
                if (!File.Exists(settingFilename))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(settingFilename));
                    CreateEmptySetting(settingFilename);
                }

                doc = XDocument.Load(settingFilename);
            }
            catch (FileNotFoundException e)
            {
                throw new Exception(settingFilename + " file not found!", e);
            }


            try
            {
                var serialCode = from s in doc.Descendants("license")
                                 select s;
                // Only the first license element anywhere in the document is used; with none,
                // First throws and the code falls back to empty.
                UnlockCode = serialCode.First().Value;
            }
            catch
            {
                UnlockCode = string.Empty;
            }

            try
            {
                var macAddress = from s in doc.Descendants("mac")
                                 select s;
                var bStringMac = macAddress.First().Value;
                // The address is stored as dash-separated hex pairs, as BitConverter.ToString
                // writes them; for example "00-1A-2B-3C-4D-5E" parses to six bytes 0x00 through
                // 0x5E, and any bad pair yields null.
                var listStringMac = bStringMac.Split('-');
                MacAddress = listStringMac.Select(b => Convert.ToByte(b,16)).ToArray();
            }
            catch (Exception)
            {
                MacAddress = null;
            }            
        }

        private void CreateEmptySetting(string settingFilename)
        {
            XElement header = new XElement("ConfigurationSettings"
                    , new XAttribute("Version", currentVersion));

            XDocument newDoc = new XDocument();
            newDoc.Add(header);
            newDoc.Save(settingFilename);
        }

        public void SaveSettings()
        {
            XElement header = new XElement("ConfigurationSettings"
                                        , new XAttribute("Version", currentVersion));

            XElement generalSettings = new XElement("GeneralSettings");

            generalSettings.Add(new XElement("license", this.UnlockCode));
            // BitConverter.ToString throws on a null array, so MacAddress must be set before
            // saving, even when only the unlock code changed.
            generalSettings.Add(new XElement("mac", BitConverter.ToString(this.MacAddress)));
           
            header.Add(generalSettings);
            XDocument xDoc = new XDocument();
            xDoc.Add(header);
            xDoc.Save(settingFilename);
        }
    }
}
