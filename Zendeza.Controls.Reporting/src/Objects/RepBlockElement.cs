/*
 * Plain data holder that pairs a file path with a block type; both properties are set after
 * construction.
 */
using Zendeza.Controls.Reporting.Types;

namespace Zendeza.Controls.Reporting.Objects
{
    public sealed class RepBlockElement
    {
        public string FilePath
        {
            get;
            set;
        }

        public RepBlockType RepBlockType
        {
            get;
            set;
        }
    }
}
