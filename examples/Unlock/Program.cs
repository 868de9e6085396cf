// Example of the licence library: checks whether this program is unlocked on this PC and, when it
// is not, shows the unlock form (request code for the chosen network card, unlock code entry).
using System;
using System.Windows.Forms;
using Zendeza.Common;
using Zendeza.Common.CodeToUnlock;

namespace Unlock
{
    static class Program
    {
        [STAThread]
        static int Main()
        {
            var locker = new CodeLocker(ZendezaApplicationCode.BrainQuickLight, "1.0");
            bool unlocked;
            try
            {
                unlocked = locker.IsUnlocked();
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
                unlocked = false;
            }
            Console.WriteLine(unlocked ? "Unlocked" : "Locked");
            if (!unlocked)
                unlocked = locker.ShowForm(null);
            return unlocked ? 0 : 1;
        }
    }
}
