using System.Text;
using System.Collections.Generic;
using System.IO;
using System;
using System.Globalization;
using System.Linq;

namespace Zendeza.Services.Export
{
    public class BDFFile : IDisposable
    {
        /// <summary>
        /// Stores the version of BDF file format, the only one the Version setter accepts.
        /// </summary>
        private string _version = Encoding.GetEncoding(28591).GetString(new byte[] { 255, (byte)'B', (byte)'I', (byte)'O', (byte)'S', (byte)'E', (byte)'M', (byte)'I' });

        /// <summary>
        /// An object that represents the local patient identification information of a BDF file.
        /// </summary>
        private BDFPatientIdentification _patientID = new BDFPatientIdentification();

        /// <summary>
        /// An object that represents the local recording identification information of a BDF file.
        /// </summary>
        private BDFRecordingIdentification _recordingID = new BDFRecordingIdentification();

        /// <summary>
        /// Holds the recording start date and time of the Biosemi Data Format 
        /// </summary>
        private DateTime _recordingDateTime = DateTime.MinValue;

        /// <summary>
        /// Field that is available for use as extra text but is not part of any required specification.
        /// </summary>
        /// <remarks>
        /// (aka the reserved field in the BDF header).
        /// This field might show "EDF+D" in case the recording was discontinuous.  WARNING: 
        /// it can be left empty or contain other text, younger EDF code won't recognize "EDF+D" files as discontinuous!
        /// </remarks>
        private string _headerReserved = "";

        /// <summary>
        /// Total number of 256 ASCII characters for each signal
        /// </summary>
        private List<BDFSignal> _signals = new List<BDFSignal>();

        private static global::Common.Logging.ILog LOG =
           global::Common.Logging.LogManager.GetLogger("filelogger");

        public readonly BDFSignal AnnotationSignal = new BDFSignal()
        {
            //NOTE: THESE SETTINGS ARE DOCUMENTED IN THE EDFplus SPECIFICATION
            //Documentation lacks information on the setting of Physical Units. Files I have examined use this setting.
            Unit = "",
            Label = "BDF Annotations",
            Type = "",
            DigitalMinimum = -8388608,
            DigitalMaximum = 8388607,
            PhysicalMinimum = -1,
            PhysicalMaximum = 1,
            Prefilter = "",
            Samples = 60,
            Reserved = ""
        };

        /// <summary>
        /// Holds the access mode for the file stream
        /// </summary>
        private FileAccess _mode = FileAccess.ReadWrite;

        private FileStream _stream = null;

        private int dataRecords = -1;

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
        internal const int lengthNS = 4;

        public BDFFile() { }

        public string Version
        {
            get => _version; set
            {
                value = value.Trim();

                if (value != Encoding.GetEncoding(28591).GetString(new byte[] { 255, (byte)'B', (byte)'I', (byte)'O', (byte)'S', (byte)'E', (byte)'M', (byte)'I' }))
                {
                    throw new ArgumentOutOfRangeException("Version not supported.");
                }

                _version = value;
            }
        }

        public BDFPatientIdentification PatientID
        {
            get => _patientID; set =>
                    _patientID = value;
        }

        public BDFRecordingIdentification RecordingID
        {
            get => _recordingID; set => _recordingID = value;
        }

        public DateTime RecordingDateTime
        {
            get => _recordingDateTime; set => _recordingDateTime = value;
        }

        public string HeaderReserved
        {
            get => _headerReserved; set
            {
                value = value.Trim();
                _headerReserved = value;
            }
        }

        public List<BDFSignal> Signals
        {
            get => _signals; set
            {
                //an annotation signal must always be the last signal in the list
                if (!value.Contains(AnnotationSignal))
                {
                    value.Add(AnnotationSignal);
                }
                _signals = value;
            }
        }

        /// <summary>
        /// Prepares the BDF file with the requested specifications and opens a stream to the specified file.
        /// </summary>
        /// <param name="path">Path to store a file to.</param>
        /// <returns></returns>
        public bool StartWrite(string path)
        {
            var opened = false;
            try
            {
                if (_mode != FileAccess.ReadWrite)
                {
                    throw new InvalidOperationException("The previous session must be terminated first.");
                }

                _stream = File.Open(path, FileMode.OpenOrCreate);//creates a stream with exclusive write access to an open or new file.
                opened = true;
                _mode = FileAccess.Write;

                //header values are stored as simple char values
                _stream.Write(Encoding.GetEncoding(28591).GetBytes(this.Version), 32, offsetVERSION, lengthVERSION);

                _stream.Write(this.PatientID.ToString().ToCharArray(), 32, offsetPATIENT_ID, lengthPATIENT_ID);
                _stream.Write(this.RecordingID.ToString().ToCharArray(), 32, offsetRECORDING_ID, lengthRECORDING_ID);

                // the recording time is accepted in local time.
                if (RecordingDateTime.Year < 1984)
                {
                    throw new Exception("RecordingDateTime outside of allowable range.");
                }
                _stream.Write(RecordingDateTime.ToString("dd.MM.yy", CultureInfo.InvariantCulture).ToCharArray(), 32, offsetSTARTDATE, lengthSTARTDATE);
                _stream.Write(RecordingDateTime.ToString("HH.mm.ss", CultureInfo.InvariantCulture).ToCharArray(), 32, offsetSTARTTIME, lengthSTARTTIME);

                _stream.Write(HeaderReserved.ToCharArray(), 32, offsetHEADER_RESERVED, lengthHEADER_RESERVED);

                //BDF+ uses fixed 1 second DAta Record time
                _stream.Write("1".ToCharArray(), 32, offsetDR_DURATION, lengthDR_DURATION);
                _stream.Write(Signals.Count.ToString().ToCharArray(), 32, offsetNS, lengthNS);

                int offset = 256;//header size without signal information is 256 bytes
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Label.ToCharArray(), 32, offset, BDFSignal.lengthLABEL);
                    offset += BDFSignal.lengthLABEL;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Type.ToCharArray(), 32, offset, BDFSignal.lengthTYPE);
                    offset += BDFSignal.lengthTYPE;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Unit.ToCharArray(), 32, offset, BDFSignal.lengthUNIT);
                    offset += BDFSignal.lengthUNIT;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].PhysicalMinimum.ToString(CultureInfo.InvariantCulture).ToCharArray(), 32, offset, BDFSignal.lengthP_MIN);
                    offset += BDFSignal.lengthP_MIN;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].PhysicalMaximum.ToString(CultureInfo.InvariantCulture).ToCharArray(), 32, offset, BDFSignal.lengthP_MAX);
                    offset += BDFSignal.lengthP_MAX;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].DigitalMinimum.ToString().ToCharArray(), 32, offset, BDFSignal.lengthD_MIN);
                    offset += BDFSignal.lengthD_MIN;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].DigitalMaximum.ToString().ToCharArray(), 32, offset, BDFSignal.lengthD_MAX);
                    offset += BDFSignal.lengthD_MAX;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Prefilter.ToCharArray(), 32, offset, BDFSignal.lengthPREFILTER);
                    offset += BDFSignal.lengthPREFILTER;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Samples.ToString().ToCharArray(), 32, offset, BDFSignal.lengthSAMPLES);
                    offset += BDFSignal.lengthSAMPLES;
                }
                for (int i = 0; i < Signals.Count; i++)
                {
                    _stream.Write(Signals[i].Reserved.ToString().ToCharArray(), 32, offset, BDFSignal.lengthRESERVED);
                    offset += BDFSignal.lengthRESERVED;
                }

                //Header Size now becomes known.  Stored in a field that is 8 bytes wide.
                _stream.Write(offset.ToString().ToCharArray(), 32, offsetHEADERSIZE, lengthHEADERSIZE);
            }
            catch
            {
                if (opened)
                {
                    _stream.Dispose();
                    _stream = null;
                    _mode = FileAccess.ReadWrite;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepares the stream to write waveform data to create a BDF file. 
        /// </summary>
        /// <returns>True, if the stream is in the correct mode to write data to the BDF file. 
        /// False, otherwise.
        /// </returns>
        /// <remarks>
        /// This method reserves the space needed for the Data Records. 256 length of the file header, 256 length for each Signal. 
        /// Then seeks to the position in the file where Data Records should be written.
        /// </remarks>
        public bool StartWriteDataRecords()
        {
            try
            {
                if (_mode != FileAccess.Write)
                {
                    throw new InvalidOperationException("StartWrite must be called first.");
                }

                _stream.SetLength(256 + Signals.Count * 256);
                dataRecords = 0;
                _stream.Write(dataRecords.ToString().ToCharArray(), 32, offsetDR_NUMBER, lengthDR_NUMBER);
                _stream.Seek(256 + Signals.Count * 256, SeekOrigin.Begin);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a single Data Record to the stream
        /// </summary>
        /// <param name="data">Each array in the List represents a Signal in the same order the Signals were defined in the header.</param>
        /// <param name="offset"></param>
        /// <param name="annotation"></param>
        /// <returns></returns>
        /// <remarks>
        /// A convinience method for writing annotations with the least amount of parameters. If annotations are needed in an
        /// EDF+ file, it must have an Annotation Signal, so the file likely had it defined anyway. Too broad of a
        /// write method might create a file that is not CAW (EDF) compliant even though it "seems" to work.
        /// Writes from a list of arrays. This is to support a collection of signals.
        /// </remarks>
        public bool WriteDataRecord(List<int[]> data, int? offset = null, string annotation = "")
        {
            try
            {
                if(dataRecords == -1)
                {
                    throw new InvalidOperationException("You must call StartWritingDataRecords first.");
                }

                if (_mode != FileAccess.Write)
                {
                    throw new InvalidOperationException("StartWrite must be called first.");
                }

                if (data.Count != Signals.Count - 1)
                {//If a user doesn't provide a Single value for each Signal, throw an error!
                    throw new IndexOutOfRangeException("Number of signals in the passed data record doesn't match the number of signals.");
                }

                if (Enumerable.Range(0, data.Count).Any(s => data[s].Length != Signals[s].Samples))
                {
                    throw new IndexOutOfRangeException("The number of samples inside the passed data record doesn't match the samples for this signal.");
                }

                for (var signal = 0; signal < data.Count; signal++)
                {
                    if (data[signal].Length != Signals[signal].Samples)
                    {
                        throw new IndexOutOfRangeException("The number of samples inside the passed data record doesn't match the samples for this signal.");
                    }

                    for (var sample = 0; sample < data[signal].Length; sample++)
                    {
                        var currentSample = BitConverter.GetBytes(data[signal][sample]);
                        _stream.Write(currentSample, 0, 3);
                    }
                }

                offset = offset ?? dataRecords;
                if (offset != null)
                {//EDF+ files (sometimes referenced by CWA guidelines) require an annotation.
                    //While this method doesn't validate this signal exists, there is only one read path that reaches this part.
                    for (var signal = 0; signal < _signals.Count; signal++)
                    {
                        if (_signals[signal] == AnnotationSignal)
                        {
                            //Annotations as per the requirements for EDF+ Files
                            //Formed as TAL (Time Annotation Lists)
                            var edfAnnotatefield = (offset >= 0 ? "+" : "-") + offset.Value.ToString().TrimStart('-') + ((char)0x14).ToString() + ((char)0x14).ToString(); //EDF says offset field should be last, GUYS LIE, the tal is offset + annotations detected by a conversion from prpx.

                            int maxAnnotationLength = (int)AnnotationSignal.Samples * 3 - (edfAnnotatefield.Length + 2);
                            if (annotation == "")
                            {//if empty pad to the annotation sample length * 3 bytes
                                edfAnnotatefield = edfAnnotatefield.PadRight((int)AnnotationSignal.Samples * 3, '\0');
                            }
                            else if (annotation.Length > maxAnnotationLength)
                            {
                                annotation = annotation.Substring(0, maxAnnotationLength) + (char)0x14 + "\0";
                            }
                            else
                            {
                                annotation = (annotation + ((char)0x14).ToString()).PadRight(maxAnnotationLength + 2, '\0');
                            }

                            edfAnnotatefield += annotation;

                            var output = Encoding.ASCII.GetBytes(edfAnnotatefield);

                            _stream.Write(output, 0, output.Length);
                        }
                    }
                }

                dataRecords++;
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool WriteDataRecords(List<List<int[]>> data)
        {
            var success = true;
            foreach (var record in data)
            {
                success = WriteDataRecord(record) && success;
            }

            return success;
        }

        public bool EndWriteDataRecords()
        {
            try
            {
                if (_mode != FileAccess.Write)
                {
                    throw new InvalidOperationException("StartWrite must be called first.");
                }

                _stream.Write(dataRecords.ToString().ToCharArray(), 32, offsetDR_NUMBER, lengthDR_NUMBER);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool EndWrite()
        {
            try
            {
                if (_mode != FileAccess.Write)
                {
                    throw new InvalidOperationException("StartWrite must be called first.");
                }

                _stream.Flush();
                _stream.Dispose();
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

        public bool StartRead(string path)
        {
            var opened = false;
            try
            {
                if (_mode != FileAccess.ReadWrite)
                {
                    throw new InvalidOperationException("The previous session must be terminated first.");
                }

                //we must retrieve all the header data so we know
                _stream = File.Open(path, FileMode.Open);//creates a stream with exclusive access to a file
                opened = true;
                _mode = FileAccess.Read;

                var data = new char[8];
                _stream.Read(ref data, 0, 8);
                Version = new string(data);

                data = new char[80];
                _stream.Read(ref data, offsetPATIENT_ID, 80);
                PatientID = new BDFPatientIdentification(new string(data));

                data = new char[80];
                _stream.Read(ref data, offsetRECORDING_ID, 80);
                RecordingID = new BDFRecordingIdentification(new string(data));

                var subseconds = "";
                var seconds = "";

                data = new char[8];
                _stream.Read(ref data, offsetSTARTDATE, 8);
                subseconds = new string(data);

                data = new char[8];
                _stream.Read(ref data, offsetSTARTTIME, 8);
                seconds = new string(data);

                RecordingDateTime = DateTime.ParseExact(subseconds + " " + seconds, "dd.MM.yy HH.mm.ss", CultureInfo.InvariantCulture);

                //obtain all the values for each channel in the BDF
                var numSignals = 0;
                data = new char[4];
                _stream.Read(ref data, offsetNS, 4);
                numSignals = int.Parse(new string(data));

                Signals.Clear();
                int tmpoffset;
                for (var signal = 0; signal < numSignals; signal++)
                {
                    double d = 0;
                    int i = 0;
                    uint ui = 0;
                    tmpoffset = 256;//the ASCII data starts after the header data
                    var newSignal = new BDFSignal();

                    data = new char[BDFSignal.lengthLABEL];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthLABEL * signal, BDFSignal.lengthLABEL);
                    newSignal.Label = new string(data);

                    tmpoffset += numSignals * BDFSignal.lengthLABEL;
                    data = new char[80];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthTYPE * signal, BDFSignal.lengthTYPE);
                    newSignal.Type = new string(data);

                    tmpoffset += numSignals * BDFSignal.lengthTYPE;
                    data = new char[8];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthUNIT * signal, BDFSignal.lengthUNIT);
                    newSignal.Unit = new string(data);

                    tmpoffset += numSignals * BDFSignal.lengthUNIT;
                    data = new char[8];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthP_MIN * signal, BDFSignal.lengthP_MIN);
                    if (double.TryParse(new string(data), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        newSignal.PhysicalMinimum = d;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(data) + "\" for Physical Minimum on Signal " + newSignal.Label);
                    }

                    tmpoffset += numSignals * BDFSignal.lengthP_MIN;
                    data = new char[8];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthP_MAX * signal, BDFSignal.lengthP_MAX);
                    if (double.TryParse(new string(data), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        newSignal.PhysicalMaximum = d;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(data) + "\" for Physical Maximum on Signal " + newSignal.Label);
                    }

                    tmpoffset += numSignals * BDFSignal.lengthP_MAX;
                    data = new char[8];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthD_MIN * signal, BDFSignal.lengthD_MIN);
                    if (int.TryParse(new string(data), out i))
                    {
                        newSignal.DigitalMinimum = i;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(data) + "\" for Digital Minimum on Signal " + newSignal.Label);
                    }

                    tmpoffset += numSignals * BDFSignal.lengthD_MIN;
                    data = new char[8];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthD_MAX * signal, BDFSignal.lengthD_MAX);
                    if (int.TryParse(new string(data), out i))
                    {
                        newSignal.DigitalMaximum = i;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(data) + "\" for Digital Maximum on Signal " + newSignal.Label);
                    }

                    tmpoffset += numSignals * BDFSignal.lengthD_MAX;
                    data = new char[80];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthPREFILTER * signal, BDFSignal.lengthPREFILTER);
                    newSignal.Prefilter = new string(data);

                    tmpoffset += numSignals * BDFSignal.lengthPREFILTER;
                    data = new char[8];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthSAMPLES * signal, BDFSignal.lengthSAMPLES);
                    if (uint.TryParse(new string(data), out ui))
                    {
                        newSignal.Samples = ui;
                    }
                    else
                    {
                        throw new FormatException("Unable to parse \"" + new string(data) + "\" for Samples on Signal " + newSignal.Label);
                    }

                    tmpoffset += numSignals * BDFSignal.lengthSAMPLES;
                    data = new char[32];
                    _stream.Read(ref data, tmpoffset + BDFSignal.lengthRESERVED * signal, BDFSignal.lengthRESERVED);
                    newSignal.Reserved = new string(data);

                    tmpoffset += numSignals * BDFSignal.lengthRESERVED;

                    Signals.Add(newSignal);
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
                if (opened)
                {
                    _stream.Dispose();
                    _stream = null;
                    _mode = FileAccess.ReadWrite;
                }
                return false;
            }
            return true;
        }

        public bool EndRead()
        {
            try
            {
                if (_mode != FileAccess.Read)
                {
                    throw new InvalidOperationException("StartRead must be called first.");
                }

                _stream.Flush();
                _stream.Dispose();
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

        #region IDisposable Implementation
        public void Dispose()
        {
            if (_stream != null)//this isn't an ideal way to check if the object is in use.  Mode can return to read write, and the file would still be in use.
            {
                _stream.Dispose();
            }
        }
        #endregion
    }
}
