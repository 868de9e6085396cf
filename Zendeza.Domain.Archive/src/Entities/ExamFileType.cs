/*
 * Describes one kind of exam file, with its ordering, visibility and file-naming fields, and
 * recognises the patient-marker type by comparing Type with the PATMKR constant.
 */
using System;
using ComUserType = Zendeza.Domain.Archive.Types;

namespace Zendeza.Domain.Archive.Entities
{
    public sealed class ExamFileType : ICloneable
    {
        public const string strPatMkr = "PATMKR";
        public int ID { get; set; }
        public string Type { get; set; }
        public bool Primary { get; set; }
        public byte Priority { get; set; }
        public bool IsVisible { get; set; }
        public string File_Exclude { get; set; }
        public string File_App { get; set; }
        public string Prefix { get; set; }
        public string Extension { get; set; }

        public override string ToString()
        {
            return (Type);
        }

        public bool IsPatientMarker()
        {
            // Ordinal, case-sensitive match, so a Type of "patmkr" is not treated as a marker.
            return (this.Type == strPatMkr);
        }

        public static string GetPatientMarker()
        {
            return strPatMkr;
        }

        public object Clone()
        {
            // MemberwiseClone is shallow, but every field is a value type or an immutable string,
            // so the copy is independent.
            return this.MemberwiseClone();
        }

        public ExamFileType GetCopy()
        {
            return (ExamFileType)this.Clone();
        }
    }
}
