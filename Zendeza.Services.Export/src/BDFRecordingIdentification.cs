using System;
using System.Globalization;

namespace Zendeza.Services.Export
{
    /// <summary>
    /// <para>The local recording identification record should contain the following fields separated by spaces:</para>
    /// <para>Field 1 the fixed text “Startdate”</para>
    /// <para>Field 2 the startdate of the recording in format dd-MMM-yyyy using the English 3-character abbreviations of the month in capitals. E.g. 02-AUG-2002. If the startdate is unknown,
    /// it must contain a single ‘X’ character</para>
    /// <para>Field 3 the hospital administration code of the investigation, i.e. EEG number or PSG number (‘X’ if unknown)</para>
    /// <para>Field 4 a subfield that contains the code (e.g. the abbreviation) of the investigator, technician or responsible physician (‘X’ if unknown)</para>
    /// <para>Field 5 a subfield that contains the code (e.g. registration-number) or the manufacturer of the and amplifier type. Also used to indicate whether or not line frequency filters
    /// have been set during recording (‘X’ if unknown)</para>
    /// <para>Field 6 this field is optional and can contain additional information about the investigation</para>
    /// <para>Example: “Startdate 02-AUG-2002 EEG-2345 Dr._MCH X BEL-1234”</para>
    /// </summary>

    public class BDFRecordingIdentification
    {
        private string _code = "";
        private string _technician = "";
        private string _equipment = "";
        private string _other = "";
        private DateTime _startdate;

        public BDFRecordingIdentification() { }

        public BDFRecordingIdentification(DateTime startdate, string code, string technician, string equipment, string other = "")
        {
            this.StartDate = startdate;
            this.Code = code;
            this.Technician = technician;
            this.Equipment = equipment;
            this.Other = other;
        }

        /// <summary>
        /// Parse a string into a BDFRecordingIdentification object
        /// </summary>
        /// <param name="input"></param>
        public BDFRecordingIdentification(string input)
        {
            var mysplit = input.Trim().Split(' ');

            if (mysplit.Length < 5) throw new FormatException("Input string is not the correct format. Not enough fields.");
            if (mysplit[0].ToLower() != "startdate") throw new FormatException("Input string is not the correct format. Not enough fields.");

            if (mysplit[1] != "X" && !DateTime.TryParseExact(mysplit[1], "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _startdate))
                throw new Exception("StartDate field is not the correct format.");

            _code = mysplit[2];
            _technician = mysplit[3];
            _equipment = mysplit[4];

            if (mysplit.Length > 5)
            {
                for (int i = 5; i < mysplit.Length; i++)
                {
                    _other += mysplit[i] + " ";
                }
            }
        }

        public DateTime StartDate
        {
            get => _startdate;
            set => _startdate = value;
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

        public string Technician
        {
            get
            {
                return _technician.Replace('_', ' ');
            }
            set
            {
                if (value == null) value = "";
                value = value.Trim();
                value = value.Replace(' ', '_');
                _technician = value;
            }
        }

        public string Equipment
        {
            get
            {
                return _equipment.Replace('_', ' ');
            }
            set
            {
                if (value == null) value = "";
                value = value.Trim();
                value = value.Replace(' ', '_');
                _equipment = value;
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
                "Startdate " +
                (_startdate == DateTime.MinValue ? "X" : _startdate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture).ToUpper()) + " " +
                (_code == null || _code == "" ? "X" : _code) + " " +
                (_technician == null || _technician == "" ? "X" : _technician) + " " +
                (_equipment == null || _equipment == "" ? "X" : _equipment) + " " +
                (_other == null || _other == "" ? "" : _other);
        }
    }
}
