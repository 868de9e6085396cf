namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// The user logged on in the host program, with the rights read from the role bits it sends.
    /// </summary>
    public class UserManagerService
    {
        /// <summary>
        /// Position, in the role bits string ('1' = granted), of the right to reduce EEG and video
        /// by hand.
        /// </summary>
        private const int reduceEegAndVideoManuallyBit = 0;

        private readonly string rolesBits;

        public UserManagerService(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech,
            string rolesBits, string passwordResource, string passwordMontage, string passwordReport)
        {
            LogonEnabled = logonEnabled;
            Username = username;
            Lastname = lastname;
            Firstname = firstname;
            IntExt = intExt;
            DocTech = docTech;
            this.rolesBits = rolesBits ?? string.Empty;
            PasswordResource = passwordResource;
            PasswordMontage = passwordMontage;
            PasswordReport = passwordReport;
        }

        /// <summary>
        /// The service used when the host has no logon: no user, every right granted.
        /// </summary>
        public static UserManagerService DisableLogon()
        {
            return new UserManagerService(false, string.Empty, string.Empty, string.Empty, false, false, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        public bool LogonEnabled { get; private set; }
        public string Username { get; private set; }
        public string Lastname { get; private set; }
        public string Firstname { get; private set; }
        public bool IntExt { get; private set; }
        public bool DocTech { get; private set; }
        public string PasswordResource { get; private set; }
        public string PasswordMontage { get; private set; }
        public string PasswordReport { get; private set; }

        public bool CanReduceEegAndVideoManually
        {
            get { return HasRight(reduceEegAndVideoManuallyBit); }
        }

        private bool HasRight(int bit)
        {
            if (!LogonEnabled)
            {
                return true;
            }
            return bit < rolesBits.Length && rolesBits[bit] == '1';
        }
    }
}
