/*
 * Carries the session files found added, changed and removed; each list starts empty, and its
 * reference cannot be replaced.
 */
using System.Collections.Generic;

namespace Zendeza.EegReviewX.Services.Session
{
    public class SessionsChangedEventArgs
    {
        public readonly List<SessionFile> Added = new List<SessionFile>();
        public readonly List<SessionFile> Changed = new List<SessionFile>();
        public readonly List<SessionFile> Removed = new List<SessionFile>();
    }
}
