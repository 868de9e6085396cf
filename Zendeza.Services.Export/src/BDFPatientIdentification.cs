using System;
using System.Globalization;

namespace Zendeza.Services.Export
{
    /// <summary>
    /// <para>Field 1 this field contains the code by which the patient is known in the hospital / recording site. This field must not contain any spaces. If this field is empty, it must contain a single ‘X’ character</para>
    /// <para>Field 2 this field must contain a single character: ‘M’ for male, ‘F’ for female, ‘X’ if the gender is unknown</para>
    /// <para>Field 3 this field must contain the birthdate of the patient in format dd-MMM-yyyy using the English 3-character abbreviations of the month in capitals. E.g. 02-AUG-1951. If the
    /// birthdate is unknown, it must contain a single ‘X’ character</para>
    /// <para>Field 4 this field contains the patient’s name. This field must not contain any spaces. If this field is empty, it must contain a single ‘X’ character</para>
    /// <para>Field 5 this field is optional and can contain additional patient information. If this field is missing, the subfield separator(s) between Field 4 and Field 5 may also be dropped</para>
    /// <para>Example: “MCH-0234567 F 02-AUG-1951 Haagse_Harry”</para>
    /// </summary>
    public class BDFPatientIdentification
    {
        private string _code = "";
        private bool _gender = default;
        private DateTime _birthdate = DateTime.MinValue;
        private string _name = "";
        private string _other = "";

        public BDFPatientIdentification() { }

        /// <summary>
        /// Instantiate a new BDFPatientIdentification object using this constructor. It requires the four core fields these records are mandatory for use.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="gender"></param>
        /// <param name="birthdate"></param>
        /// <param name="name"></param>
        /// <param name="other"></param>
        public BDFPatientIdentification(string code, bool gender, DateTime birthdate, string name, string other = "")
        {
            this.Code = code;
            this.Gender =  gender;
            this.Birthdate = birthdate;
            this.Name = name;
            this.Other = other;
        }

        /// <summary>
        /// Parse a string into a BDFPatientIdentification object
        /// </summary>
        /// <param name="input"></param>
        public BDFPatientIdentification(string input)
        {
            var mysplit = input.Trim().Split(' ');

            if (mysplit.Length < 4) throw new FormatException("Input string is not the correct format. Not enough fields.");

            _code = mysplit[0];

            mysplit[1] = mysplit[1].Replace("M", Boolean.TrueString);
            mysplit[1] = mysplit[1].Replace("F", Boolean.FalseString);
            // X (unknown) keeps the defaults: Gender has no unknown value, and Birthdate MinValue is written back as X
            if (mysplit[1] != "X" && !Boolean.TryParse(mysplit[1], out _gender))
                throw new Exception("Gender field is not in the correct format.");

            if (mysplit[2] != "X" && !DateTime.TryParseExact(mysplit[2], "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _birthdate))
                throw new Exception("Birthdate field is not the correct format.");

            _name = mysplit[3];

            if (mysplit.Length > 4)
            {
                for (int i = 4; i < mysplit.Length; i++)
                {
                    _other += mysplit[i] + " ";
                }
            }
        }

        public string Code
        {
            get
            {
                return _code.Replace('_', ' ');
            }
            set
            {
                if (value == null) value = "";
                value = value.Trim();
                value = value.Replace(' ', '_');
                _code = value;
            }
        }

        public bool Gender
        {
            get => _gender;
            set => _gender = value;
        }

        public DateTime Birthdate
        {
            get => _birthdate;
            set => _birthdate = value;
        }

        public string Name
        {
            get
            {
                return _name.Replace('_', ' ');
            }
            set
            {
                if (value == null) value = "";
                value = value.Trim();
                value = value.Replace(' ', '_');
                _name = value;
            }
        }

        public string Other
        {
            get => _other;
            set
            {
                if (value == null) value = "";
                value = value.Trim();
                _other = value;
            }
        }

        public override string ToString()
        {
            return "" +
            (_code == null || _code == "" ? "X" : _code) + " " +
            (_gender == true ? "M" : "F") + " " +
            (_birthdate == DateTime.MinValue ? "X" : _birthdate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture).ToUpper()) + " " +
            (_name == null || _name == "" ? "X" : _name) + " " +
            (_other != "" ? _other : "");
        }

    }
}
