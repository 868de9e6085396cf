/*
 * Reads and writes files in the EDF layout. The layout is a 256-byte fixed header, then 256 bytes
 * of fields for each signal, then data records of 16-bit samples, each record ending in an
 * annotation block. A private mode field acts as a small state machine: ReadWrite means no session
 * is open, StartWrite or StartRead opens the file and switches to Write or Read, and EndWrite or
 * EndRead closes it and switches back. Writing must run StartWrite, StartWriteDataRecords, any
 * number of WriteDataRecord or WriteDataRecords calls, EndWriteDataRecords, then EndWrite. The
 * Start, Write and End methods report failure by returning false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Common.Logging;

namespace Zendeza.Services.Export
{
	/// <summary>
	/// <para>EDFFile is a class used to Read and Write a file using the EDF specification.</para>
	/// </summary>
	public class EDFFile: IDisposable
	{
        /// <summary>
        /// Shared logger; only StartRead uses it, to record the exception that made it fail.
        /// </summary>
        private static ILog log = LogManager.GetLogger("filelogger");

		private FileStream _stream;

        internal const int offsetVERSION = 0;
        internal const int lengthVERSION = 8;
        
        internal const int offsetPATIENT_ID = 8;
        internal const int lengthPATIENT_ID = 80;

        internal const int offsetRECORDING_ID = 88;
        internal const int lengthRECORDING_ID = 80;

        internal const int offsetSTARTDATE = 168;
        internal const int lengthSTARTDATE = 8;

        internal const int offsetSTARTTIME = 176;
        internal const int lengthSTARTTIME = 8;

        internal const int offsetHEADERSIZE = 184;
        internal const int lengthHEADERSIZE = 8;

        internal const int offsetHEADER_RESERVED = 192;
        internal const int lengthHEADER_RESERVED = 44;

        internal const int offsetDR_NUMBER = 236;
        internal const int lengthDR_NUMBER = 8;

        internal const int offsetDR_DURATION = 244;
        internal const int lengthDR_DURATION = 8;

        internal const int offsetNS = 252;
        internal const int lengthNS =4;

        /// <summary>
        /// The Signals setter appends this signal, and WriteDataRecord looks for it to place the
        /// annotation text; its 60 samples give 120 bytes of text per data record, and its digital
        /// range spans all of short.
        /// </summary>
        public readonly EDFSignal AnnotationSignal = new EDFSignal
        {
            DigitalMinimum = short.MinValue,
            DigitalMaximum = short.MaxValue,
            PhysicalMinimum = -1,
            PhysicalMaximum = 1,
            Label = "EDF Annotations",
            Prefilter = "",
            Samples = 60,
            Unit = "",
            Type = "",
            Reserved = "",
        };

        /// <summary>
        /// Session state: ReadWrite means no file is open, while Write and Read mark an active
        /// write or read session; every Start and End method checks it first.
        /// </summary>
        private FileAccess _mode = FileAccess.ReadWrite;

        /// <summary>
        /// Count of data records written so far; -1 means StartWriteDataRecords has not run in this
        /// session, and EndWrite and EndRead put it back to -1.
        /// </summary>
        private int dataRecords = -1;
		private string _version = "0";
		private EDFPatientIdentification _patientID = new EDFPatientIdentification();
		private EDFRecordingIdentification _recordingID = new EDFRecordingIdentification();
		private DateTime _recordingDateTime = DateTime.MinValue;
		private string _headerReserved = "";
        private List<EDFSignal> _signals = new List<EDFSignal>();

        /// <summary>
        /// Constructor
        /// </summary>
		public EDFFile()
		{
		}

        /// <summary>
        /// Gets and Sets the _version portion of the EDF file.
        /// </summary>
		public string Version
		{
			get 
			{
				return _version;
			}
			set 
			{
				// Trimmed first so that the space-padded 8-character field read from a file
				// compares equal to "0"; any other version makes the setter throw, which makes
				// StartRead fail.
				value=value.Trim();
                if(value!="0")
                {
                    throw new ArgumentOutOfRangeException("Version 0 supported only.");
                }
				_version = value;
			}
		}

        /// <summary>
        /// Gets and Sets the <seealso cref="EDFPatientIdentification"/> of the EDF file.
        /// </summary>
		public EDFPatientIdentification PatientID
		{
			get 
			{
				return _patientID;
			}
			set 
			{
				_patientID=value;					
			}
		}

        /// <summary>
        /// Gets and Sets the <seealso cref="EDFRecordingIdentification"/> of the EDF file.
        /// </summary>
		public EDFRecordingIdentification RecordingID
		{
			get 
			{
				return _recordingID;
			}
			set 
			{
				_recordingID=value;					
			}
		}

        /// <summary>
        /// Gets and Sets the _recordingDateTime portion of the EDF file.
        /// </summary>
		public DateTime RecordingDateTime
		{
			get 
			{
				return _recordingDateTime;
			}
			set 
			{
				_recordingDateTime=value;
			}
		}

        /// <summary>
        /// Gets and Sets the Reserved _headerReserved portion of the EDF file.
        /// </summary>
		public string HeaderReserved
		{
			get 
			{
				return _headerReserved;
			}
			set 
			{
				value=value.Trim();
				_headerReserved=value;
			}
		}

        /// <summary>
        /// Gets and Sets the <seealso cref="EDFSignal"/>s of the EDF file.
        /// </summary>
		public List<EDFSignal> Signals
		{
			get 
			{
				return _signals;
			}
			set 
			{
                // When it is absent, the annotation signal is appended to the caller's own list,
                // so it comes after the data signals; WriteDataRecord relies on this, pairing
                // data[i] with Signals[i] for every signal before the last.
                if (!value.Contains(AnnotationSignal))
                {
                    value.Add(AnnotationSignal);
                }
                _signals=value;
			}
		}

        /// <summary>
        /// Opens a stream to write.
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns>False if failed, true if success</returns>
		public bool StartWrite(string path)
		{
			// Records whether the file was opened, so the catch block closes only a stream that
			// this call created.
			bool opened = false;
			try
			{
                // Refuses to start while a read or write session is still open.
                if (_mode != FileAccess.ReadWrite) { throw new InvalidOperationException("The previous session must be terminated first."); }

                // OpenOrCreate keeps any older bytes beyond the header; StartWriteDataRecords
                // trims the file to the header length before records are written.
                _stream = File.Open(path, FileMode.OpenOrCreate);                
                opened = true;
                _mode = FileAccess.Write;

                // Each header field is written at its fixed offset and width, with a space passed
                // as the fill byte for the rest of the field.
                _stream.Write(Version.ToCharArray(), (byte)' ', offsetVERSION, lengthVERSION);
                _stream.Write(PatientID.ToString().ToCharArray(), (byte)' ', offsetPATIENT_ID, lengthPATIENT_ID);
                _stream.Write(RecordingID.ToString().ToCharArray(), (byte)' ', offsetRECORDING_ID, lengthRECORDING_ID);
                // The exception from an early year reaches the catch below, which closes the file
                // and returns false.
                if(RecordingDateTime.Year<1984) { throw new Exception("RecordingDateTime outside of allowable range.");}
                // Date and time use the invariant culture, so the digits don't depend on the
                // machine's locale: two-digit day, month and year, then hour, minute and second,
                // each separated by dots.
                _stream.Write(RecordingDateTime.ToString("dd.MM.yy", CultureInfo.InvariantCulture).ToCharArray(), (byte)' ', offsetSTARTDATE, lengthSTARTDATE);
                _stream.Write(RecordingDateTime.ToString("HH.mm.ss", CultureInfo.InvariantCulture).ToCharArray(), (byte)' ', offsetSTARTTIME, lengthSTARTTIME);
                _stream.Write(HeaderReserved.ToCharArray(), (byte)' ', offsetHEADER_RESERVED, lengthHEADER_RESERVED);
                // Every data record is declared to last 1 in the record-duration field.
                _stream.Write("1".ToCharArray(), (byte)' ' , offsetDR_DURATION, lengthDR_DURATION);
                // The signal count includes the annotation signal whenever the Signals setter
                // added it.
                _stream.Write(Signals.Count.ToString().ToCharArray(), (byte)' ', offsetNS, lengthNS);

                // The per-signal fields start right after the 256-byte fixed header; each field is
                // stored for all signals before the next field begins, so the label block takes 16
                // × signal count bytes, then the type block 80 × signal count, and so on.
                int offset = 256;
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Label.ToCharArray(), (byte)' ', offset, 16);
                    offset += 16;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Type.ToCharArray(), (byte)' ', offset, 80);
                    offset += 80;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Unit.ToCharArray(), (byte)' ', offset, 8);
                    offset += 8;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].PhysicalMinimum.ToString(CultureInfo.InvariantCulture).ToCharArray(), (byte)' ', offset, 8);
                    offset += 8;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].PhysicalMaximum.ToString(CultureInfo.InvariantCulture).ToCharArray(), (byte)' ', offset, 8);
                    offset += 8;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].DigitalMinimum.ToString().ToCharArray(), (byte)' ', offset, 8);
                    offset += 8;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].DigitalMaximum.ToString().ToCharArray(), (byte)' ', offset, 8);
                    offset += 8;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Prefilter.ToCharArray(), (byte)' ', offset, 80);
                    offset += 80;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Samples.ToString().ToCharArray(), (byte)' ', offset, 8);
                    offset += 8;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Reserved.ToString().ToCharArray(), (byte)' ', offset, 32);
                    offset += 32;
                }

                // After the ten loops the offset equals the header size. Each signal adds
                // 16+80+8+8+8+8+8+80+8+32 = 256 bytes, so 3 signals give 256 + 768 = 1024, which
                // is stored in the header-size field.
                _stream.Write(offset.ToString().ToCharArray(), (byte)' ', offsetHEADERSIZE, lengthHEADERSIZE);

			}
			catch
			{
                // Closing the stream and resetting the mode lets a new session start after a
                // failed one.
                if (opened) { _stream.Close(); _stream = null; _mode = FileAccess.ReadWrite; }
				return false;
			}

			return true;
		}

        /// <summary>
        /// Second step of writing: trims anything beyond the header, sets the record count in the
        /// header to 0, and positions the stream where the first data record goes.
        /// </summary>
        public bool StartWriteDataRecords()
        {
            try
            {
                if (_mode != FileAccess.Write) { throw new InvalidOperationException("StartWrite must be called first."); }

                // The header length is 256 plus 256 per signal, the same value StartWrite computed
                // and stored in the header-size field.
                _stream.SetLength(256 + Signals.Count * 256);
                dataRecords = 0;
                _stream.Write(dataRecords.ToString().ToCharArray(), (byte)' ', offsetDR_NUMBER, lengthDR_NUMBER);
                // The explicit seek puts the first sample at the end of the header, whatever
                // position the record-count write left behind.
                _stream.Seek(256 + Signals.Count * 256,SeekOrigin.Begin);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one data record: for each data signal its samples in order as 16-bit values,
        /// then the 120-byte annotation block. The offset argument is the time stamp written into
        /// the annotation; when it is null, the running record count is used.
        /// </summary>
        public bool WriteDataRecord(List<short[]> data, int? offset = null, string annotation = "")
        {
            try
            {
                if (dataRecords == -1) { throw new InvalidOperationException("You must call StartWritingDataRecords first."); }
                if (_mode != FileAccess.Write) { throw new InvalidOperationException("StartWrite must be called first."); }
                // data leaves out the annotation signal, so it holds one array fewer than Signals;
                // two data signals plus the annotation signal need data.Count == 2.
                if (data.Count != Signals.Count-1) { throw new IndexOutOfRangeException("Number of signals in the passed data record doesn't match the number of signals."); }
                // All lengths are checked before anything is written, so a mismatched array leaves
                // the file unchanged.
                for (int i = 0; i < data.Count; i++) { if (data[i].Length != Signals[i].Samples) { throw new IndexOutOfRangeException("The number of samples inside the passed data record doesn't match the samples for this signal."); } }
                for (int i = 0; i < data.Count; i++)
                {
                    if (data[i].Length != Signals[i].Samples) { throw new IndexOutOfRangeException("The number of samples inside the passed data record doesn't match the samples for this signal."); }
                    for (int j = 0; j < data[i].Length; j++)
                    {
                        // Each sample becomes two bytes in BitConverter's machine byte order.
                        byte[] currentvalue = BitConverter.GetBytes(data[i][j]);
                        _stream.Write(currentvalue, 0, currentvalue.Length);
                    }
                }
                // After this line the offset is never null, so every record gets an annotation
                // block; without an argument the stamps run 0, 1, 2 and so on.
                offset = offset ?? dataRecords;
                if(offset != null)
                {
                    for (int i = 0; i < _signals.Count; i++)
                    {
                        // Only the signal that is this instance's AnnotationSignal receives the
                        // text; if Signals lacks it, no annotation bytes are written for the
                        // record.
                        if (_signals[i] == AnnotationSignal)
                        {
                            // The time stamp has an explicit sign and two character-20 separators;
                            // offset 5 gives "+5" followed by two 20s, 4 characters in all.
                            string writeString = (offset >= 0 ? "+" : "-") + offset.ToString() + ((char)20).ToString() + ((char)20).ToString();
                            // Room left for annotation text in the 120-byte block after the stamp
                            // and two closing characters; with the 4-character stamp that is 120 −
                            // 6 = 114.
                            int paddingLength = (int)(AnnotationSignal.Samples * 2) - (writeString.Length + 2);
                            // All three branches yield exactly 120 characters. An empty annotation
                            // pads the stamp itself with zero characters. A longer text is cut to
                            // 114 and closed with a 20 and a 0, giving 4 + 116. A shorter text
                            // gets a 20 and is zero-padded to 116.
                            if (annotation == "")
                            {
                                writeString = writeString.PadRight((int)AnnotationSignal.Samples*2, '\0');
                            }
                            else if (annotation.Length > paddingLength)
                            {
                                annotation = annotation.Substring(0, paddingLength) + ((char)20).ToString() + ((char)0).ToString();                                
                            }
                            else
                            {
                                annotation = (annotation + ((char)20).ToString()).PadRight(paddingLength + 2, '\0');
                            }
                            writeString += annotation;
                            // ASCII encoding turns any character above 127 into '?', keeping one
                            // byte per character so the block stays 120 bytes long.
                            byte[] currentvalue = Encoding.ASCII.GetBytes(writeString);
                            _stream.Write(currentvalue, 0, currentvalue.Length);
                        }
                    }
                }
                // The counter advances only after the samples and annotation were written without
                // an exception.
                dataRecords++;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes each record with the default time stamp. The call sits before &amp;&amp; so every
        /// record is attempted even after one fails, and the result is false if any record failed.
        /// </summary>
        public bool WriteDataRecords(List<List<short[]>> data)
        {
            bool success = true;
            foreach (List<short[]> dataRecord in data)
            {
                success = WriteDataRecord(dataRecord) && success;
            }
            return success;
        }

        /// <summary>
        /// Stores the final record count in the header; until this runs, the count field still
        /// holds the 0 written by StartWriteDataRecords, and EndWrite does not update it.
        /// </summary>
        public bool EndWriteDataRecords()
        {
            try
            {
                if (_mode != FileAccess.Write) { throw new InvalidOperationException("StartWrite must be called first."); }

                _stream.Write(dataRecords.ToString().ToCharArray(), (byte)' ', offsetDR_NUMBER, lengthDR_NUMBER);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ends the Write Session, and closes the file.
        /// </summary>
        /// <returns>false if failed, true if success</returns>
		public bool EndWrite()
		{
			try
			{
                // Flushes and closes the file, then clears the mode and counter so that a new
                // session can start.
                if (_mode != FileAccess.Write) { throw new InvalidOperationException("StartWrite must be called first."); }

                _stream.Flush();
                _stream.Close();
                _stream = null;
                _mode = FileAccess.ReadWrite;
                dataRecords = -1;
			}
			catch
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// Opens Stream to read.
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns>false if failed, true if success</returns>
		public bool StartRead(string path)
		{
			// Lets the catch block close the stream only when this call opened it.
			bool opened = false;
			try
			{
                if (_mode != FileAccess.ReadWrite) { throw new InvalidOperationException("The previous session must be terminated first."); }

                // FileMode.Open fails for a missing file, which makes this method return false.
                _stream = File.Open(path, FileMode.Open);
                opened = true;
                _mode = FileAccess.Read;

                // Each header field is read into a buffer of its exact width; the Version setter
                // rejects anything but "0".
                char[] temp = new char[lengthVERSION];
				_stream.Read(ref temp, offsetVERSION, lengthVERSION);
				Version = new string(temp);

                temp = new char[lengthPATIENT_ID];
				_stream.Read(ref temp, offsetPATIENT_ID, lengthPATIENT_ID);
				PatientID = new EDFPatientIdentification(new string(temp));
                
                temp = new char[lengthRECORDING_ID];
                _stream.Read(ref temp, offsetRECORDING_ID, lengthRECORDING_ID);
				RecordingID = new EDFRecordingIdentification(new string(temp));

                string StartDateString = "";
                string StartTimeString = "";

                temp = new char[lengthSTARTDATE];
                _stream.Read(ref temp, offsetSTARTDATE, lengthSTARTDATE);
                StartDateString = new string(temp);

                temp = new char[lengthSTARTTIME];
                _stream.Read(ref temp, offsetSTARTTIME, lengthSTARTTIME);
                StartTimeString = new string(temp);

                // The date and time fields are joined and parsed with the exact pattern StartWrite
                // produces; a field in any other form throws, and the read fails.
                RecordingDateTime = DateTime.ParseExact(StartDateString + " " + StartTimeString, @"dd.MM.yy HH.mm.ss", CultureInfo.InvariantCulture);
                
                int NumberofSignals = 0;

                temp = new char[lengthNS];
				_stream.Read(ref temp, offsetNS, lengthNS);
                // int.Parse accepts the leading and trailing spaces of the padded field.
                NumberofSignals = int.Parse(new string(temp));

                // Clears the existing list in place, so a list previously passed to the Signals
                // setter is emptied too.
                Signals.Clear();
                for(int i=0;i<NumberofSignals;i++)
                {
                    double tempDouble = 0;
                    Int32 tempInt = 0;
                    UInt32 tempUInt = 0;
                    // The offset restarts at the end of the fixed header for every signal. Each
                    // field sits at the start of its block plus width × i, and the block start
                    // then moves on by width × signal count. With 3 signals, signal 1's type is
                    // read at 256 + 48 + 80 = 384.
                    int offset = 256;

                    EDFSignal tempSignal = new EDFSignal();

                    temp = new char[16];
                    _stream.Read(ref temp, offset + 16 * i, 16);
                    tempSignal.Label = new string(temp);
                    offset += NumberofSignals*16;
                    
                    temp = new char[80];
                    _stream.Read(ref temp, offset + 80 * i, 80);
                    tempSignal.Type = new string(temp);
                    offset += NumberofSignals*80;
                   
                    temp = new char[8];
                    _stream.Read(ref temp, offset + 8 * i, 8);
                    tempSignal.Unit = new string(temp);
                    offset += NumberofSignals*8;
                    
                    temp = new char[8];
                    _stream.Read(ref temp, offset + 8 * i, 8);
                    // Physical limits are parsed as floating point in the invariant culture, the
                    // same culture StartWrite writes them in; an unparsable value throws a
                    // FormatException that ends the read.
                    if( double.TryParse(new string(temp), NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        tempSignal.PhysicalMinimum = tempDouble;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(temp) + "\" for Physical Minimum on Signal "+tempSignal.Label);
                    }
                    offset += NumberofSignals * 8;
                    
                    temp = new char[8];
                    _stream.Read(ref temp, offset + 8 * i, 8);
                    if (double.TryParse(new string(temp), NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        tempSignal.PhysicalMaximum = tempDouble;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(temp) + "\" for Physical Maximum on Signal " + tempSignal.Label);
                    }
                    offset += NumberofSignals * 8;
                    
                    temp = new char[8];
                    _stream.Read(ref temp, offset + 8 * i, 8);
                    // Digital limits must parse as int; non-numeric text or a value outside the
                    // int range fails the read.
                    if (int.TryParse(new string(temp), out tempInt))
                    {
                        tempSignal.DigitalMinimum = tempInt;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(temp) + "\" for Digital Minimum on Signal " + tempSignal.Label);
                    }
                    offset += NumberofSignals * 8;
                    
                    temp = new char[8];
                    _stream.Read(ref temp, offset + 8 * i, 8);
                    if (int.TryParse(new string(temp), out tempInt))
                    {
                        tempSignal.DigitalMaximum = tempInt;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(temp) + "\" for Digital Maximum on Signal " + tempSignal.Label);
                    }
                    offset += NumberofSignals * 8;
                    
                    temp = new char[80];
                    _stream.Read(ref temp, offset + 80 * i, 80);
                    tempSignal.Prefilter = new string(temp);
                    offset += NumberofSignals * 80;
                    
                    temp = new char[8];
                    _stream.Read(ref temp, offset + 8 * i, 8);
                    // Sample counts must parse as an unsigned 32-bit integer, so a negative value
                    // fails the read.
                    if (UInt32.TryParse(new string(temp), out tempUInt))
                    {
                        tempSignal.Samples = tempUInt;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(temp) + "\" for Samples on Signal " + tempSignal.Label);
                    }
                    offset += NumberofSignals * 8;

                    temp = new char[32];
                    _stream.Read(ref temp, offset + 32 * i, 32);
                    tempSignal.Reserved = new string(temp);
                    offset += NumberofSignals * 32;
                    // A signal is added only after all ten of its fields were read, so a failure
                    // never leaves a half-filled signal in the list; signals read before the
                    // failure remain.
                    Signals.Add(tempSignal);
                }
                

			}
			catch (Exception ex)
			{
                // Logs the cause, then closes the stream and resets the mode so the instance can
                // start a new session.
                log.Error(ex);
                if (opened) { _stream.Close(); _stream = null; _mode = FileAccess.ReadWrite; }
				return false;
			}
			return true;
		}

        /// <summary>
        /// Ends Reading session, and closes the file.
        /// </summary>
        /// <returns>false if failed, true if success</returns>
		public bool EndRead()
		{
			try
			{
                // Only a read session can be ended here; values read into the properties are kept
                // after the file closes.
                if (_mode != FileAccess.Read) { throw new InvalidOperationException("StartRead must be called first."); }
                _stream.Flush();
                _stream.Close();
                _stream = null;
                _mode = FileAccess.ReadWrite;
                dataRecords = -1;
			}
			catch
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// Closes any stream still open from an unfinished session; the mode field is left as it
        /// was.
        /// </summary>
        public void Dispose()
        {
            if(_stream!=null)
            {
                _stream.Close();
                _stream.Dispose();
            }
        }
    }
}
