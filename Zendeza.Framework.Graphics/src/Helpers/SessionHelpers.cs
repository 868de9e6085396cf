using System;
using System.Diagnostics;

namespace Zendeza.Framework.Graphics.Helpers
{
    public static class SessionHelpers
    {
        /// <summary>
        /// Name of the user logged on in a session, prefixed with the domain when asked. Only the
        /// session of this process is known here; another session gives an empty name.
        /// </summary>
        public static string GetUsernameBySessionId(int sessionId, bool prependDomain)
        {
            if (sessionId != Process.GetCurrentProcess().SessionId)
            {
                return string.Empty;
            }
            return prependDomain ? Environment.UserDomainName + "\\" + Environment.UserName : Environment.UserName;
        }
    }
}
