/*
 * Mutable data holder for a report file: its own path, a model path, its report type and a
 * modifiability setting.
 */
using Zendeza.Controls.Reporting.Types;

namespace Zendeza.Controls.Reporting.Objects
{
    public sealed class RepElement
    {
        /// <summary>
        /// Assigns all four properties in one step. The parameterless constructor leaves them at
        /// their defaults: null strings and the default enum values.
        /// </summary>
        public RepElement(string filepath, string modelpath, RepType reptype, RepExamFileCanModify modifiable)
        {
            FilePath = filepath;
            ModelPath = modelpath;
            RepType = reptype;
            Modifiable = modifiable;
        }

        public RepElement()
        {
        }

        public string FilePath
        {
            get;
            set;
        }

        public string ModelPath
        {
            get;
            set;
        }

        public RepType RepType
        {
            get;
            set;
        }

        public RepExamFileCanModify Modifiable
        {
            get;
            set;
        }
    }
}
