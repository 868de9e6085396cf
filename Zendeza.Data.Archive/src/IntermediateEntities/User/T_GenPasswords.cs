/*
 * Holds a row of thirty password strings under one integer key. Three are named for report,
 * montage and resource, and Gen4 through Gen30 continue the numbering. Every password column
 * carries the same two attributes, so a change to the length limit has to be repeated on each of
 * them.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User
{
    using System.ComponentModel.DataAnnotations;
    
    public class T_GenPasswords
    {
        /// <summary>
        /// The row's only key; nothing here limits the table to a single row.
        /// </summary>
        [Key]
        public int ID_GenPasswds { get; set; }

        /// <summary>
        /// Required rejects null and, by default, the empty string. StringLength(64) rejects longer
        /// values, so a 65-character password fails DataAnnotations validation.
        /// </summary>
        [Required]
        [StringLength(64)]
        public string Report_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Montage_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Resource_Passwd { get; set; }

        /// <summary>
        /// Numbering picks up at 4 after the three named password fields, so GenN is the Nth
        /// password property of the row.
        /// </summary>
        [Required]
        [StringLength(64)]
        public string Gen4_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen5_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen6_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen7_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen8_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen9_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen10_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen11_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen12_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen13_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen14_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen15_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen16_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen17_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen18_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen19_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen20_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen21_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen22_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen23_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen24_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen25_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen26_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen27_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen28_Passwd { get; set; }

        [Required]
        [StringLength(64)]
        public string Gen29_Passwd { get; set; }

        /// <summary>
        /// This is the last slot. Adding a Gen31 means adding a property here and, for a mapped
        /// table, a matching column.
        /// </summary>
        [Required]
        [StringLength(64)]
        public string Gen30_Passwd { get; set; }
    }
}
