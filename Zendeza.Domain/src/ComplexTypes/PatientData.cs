/*
 * Holds a patient's first name, last name and birth date.
 */
using System;

namespace Zendeza.Domain.ComplexTypes
{
    public sealed class PatientData
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime BirthDate { get; set; }

        /// <summary>
        /// Joins the parts with spaces and formats the date with the current culture's short date
        /// pattern; a null name becomes an empty string.
        /// </summary>
        public override string ToString()
        {
            return FirstName + " " + LastName + " " + BirthDate.ToShortDateString();
        }
    }
}
