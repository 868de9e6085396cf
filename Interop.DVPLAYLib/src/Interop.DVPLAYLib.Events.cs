// The player type library's event interface that DvPlayClass names and the interop file does not hold.
using System.Runtime.InteropServices;

namespace DVPLAYLib
{
    [ComVisible(false)]
    public interface _DDvPlayEvents_Event
    {
    }
}
