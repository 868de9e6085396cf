/*
 * Pairs a raw network hardware address with a display string, and ToString returns that string so
 * that lists of these objects show the description.
 */
namespace Zendeza.Common.CodeLocker
{
    public class MacAddress
    {
        public MacAddress(byte[] data, string s)
        {
            this.Value = data;
            this.Description = s;
        }

        public byte[] Value
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
