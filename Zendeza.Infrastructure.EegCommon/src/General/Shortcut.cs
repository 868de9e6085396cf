/*
 * Describes one shortcut entry, pairing a key and its descriptions with a category and the command
 * to run, plus a flag for whether it is active.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Zendeza.Infrastructure.EegCommon.General
{
    public class Shortcut
    {
        public ShortcutCategoryType Category { get; set; }

        public string Key { get; set; }

        public string KeyDescription { get; set; }

        public string ShortDescription { get; set; }

        public string LongDescription { get; set; }

        public ICommand Command { get; set; }

        /// <summary>
        /// The attribute only records the default for serializers and designers; the initializer is
        /// what actually starts the flag at true.
        /// </summary>
        [DefaultValue(true)]
        public bool IsActive { get; set; } = true;
    }

    public enum ShortcutCategoryType
    {
        Navigation,
        Visualization,
        Montage,
        MouseWheel,
        Miscellaneous
    }
}
