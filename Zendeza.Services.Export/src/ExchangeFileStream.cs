/*
 * Reads and writes a binary file whose header fields sit at fixed byte offsets, followed by a
 * table of up to 1024 derivations and then sample data stored as 8-byte doubles. Each header
 * property reads or writes the file on every access, so nothing is cached, and setting a property
 * changes the file at once. The two structs convert a derivation entry and a patient block to and
 * from their fixed-size byte form. Sample data is stored row by row, one double per derivation for
 * each sample index; WriteData appends rows in that form and ReadData finds them the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Zendeza.Services.Export
{
	/// <summary>
	/// Derivation table entry of 20 bytes: a 16-byte ASCII label, then two 16-bit ids in
	/// BitConverter byte order.
	/// </summary>
	public struct ExchangeDerivation
	{
		internal const int Size=20;
		internal const int offsetLABEL=0;
		internal const int lengthLABEL=16;
		public char[] Label;

		internal const int offsetINVERTINGID = 16;
		public UInt16 InvertingID;

		internal const int offsetNONINVERTINGID = 18;
		public UInt16 NonInvertingID;

		/// <summary>
		/// input must hold at least 20 bytes; each label byte becomes one char.
		/// </summary>
		public ExchangeDerivation(byte[] input)
		{
			Label = Encoding.ASCII.GetChars(input,0,16);
			InvertingID = BitConverter.ToUInt16(input,16);
			NonInvertingID=BitConverter.ToUInt16(input,offsetNONINVERTINGID);
		}

		public byte[] ToByteArray()
		{
			byte[] output = new byte[Size];
			output.CopyFrom(Label,0,0,16);
			output.CopyFrom(BitConverter.GetBytes(InvertingID),0,16,2);
			output.CopyFrom(BitConverter.GetBytes(NonInvertingID),0,offsetNONINVERTINGID,2);
			return output;
		}
	}

	/// <summary>
	/// The 69-byte patient block stored at file offset 50 holds a 22-byte surname, a 20-byte name,
	/// an 8-byte DOB value at 42 and 19 reserved bytes at 50, so 22+20+8+19 = 69.
	/// </summary>
	public struct ExchangePatientData
	{
		internal const int Size=69;
		internal const int offsetPATIENT_SURNAME=0;
		internal const int lengthPATIENT_SURNAME=22;
		public char[] Surname;

		internal const int offsetPATIENT_NAME=22;
		internal const int lengthPATIENT_NAME=20;
		public char[] Name;

		internal const int offsetPATIENT_DOB=42;
		public Int64 DOB;

		internal const int offsetPATIENT_RESERVED = 50;
		internal const int lengthPATIENT_RESERVED = 19;
		public char[] Reserved;

		public ExchangePatientData(byte[] input)
		{
			Surname=Encoding.ASCII.GetChars(input,0,22);
			Name=Encoding.ASCII.GetChars(input,22,lengthPATIENT_NAME);
			DOB=BitConverter.ToInt64(input,offsetPATIENT_DOB);
			Reserved=Encoding.ASCII.GetChars(input,offsetPATIENT_RESERVED,lengthPATIENT_RESERVED);
		}

		/// <summary>
		/// Writes each field back at the offset the constructor reads it from, so a block that is
		/// read and written again keeps its layout.
		/// </summary>
		public byte[] ToByteArray()
		{
			byte[] output = new byte[ExchangePatientData.Size];
			output.CopyFrom(Surname,0,offsetPATIENT_SURNAME,lengthPATIENT_SURNAME);
			output.CopyFrom(Name,0,offsetPATIENT_NAME,lengthPATIENT_NAME);
			output.CopyFrom(BitConverter.GetBytes(DOB),0,offsetPATIENT_DOB,8);
			output.CopyFrom(Reserved,0,offsetPATIENT_RESERVED,lengthPATIENT_RESERVED);
			return output;
		}
	}

	public class ExchangeFileStream:IDisposable
	{
		#region Constants
		private const int MAX_DERIVATION = 1024;

		private const int offsetFILE_DESCRIPTOR = 0;
		private const int lengthFILE_DESCRIPTOR = 32;
		private const int offsetID = 32;
		/// <summary>
		/// The ID field is 16 bytes long and occupies bytes 32 to 47.
		/// </summary>
		private const int lengthID = ExchangeDerivation.Size-4;
		private const int offsetVERSION = 48;
		private const int offsetRECORDING_DATETIME =119;
		private const int offsetSAMPLE_LENGTH = 127;
		private const int offsetDERIVATION_NUMBER = 129;
		private const int offsetSAMPLING_FREQUENCY = 131;
		private const int offsetPATIENT_DATA = 50;
        private const int offsetDERIVATIONS = 133;
		/// <summary>
		/// Data starts after a derivation table sized for the maximum count, 133 + 1024 × 20 =
		/// 20613, whatever the actual number of derivations.
		/// </summary>
		private const int offsetDATA = 20613;
		#endregion

		#region Public Methods

		// Returns the estimated file size in bytes
		public static UInt64 EstimateFileSize(int derivations,int samples)
		{
			// Header plus 8 bytes per sample per derivation; 4 derivations × 1000 samples give
			// 20613 + 32000 = 52613 bytes. The product is formed in long, so large counts don't
			// overflow int.
			return (UInt64)(offsetDATA+(long)derivations*samples*8);
		}
		#endregion

		#region Persistent Members
		/// <summary>
		/// The single stream that every property and method works on; the constructor opens it and
		/// Dispose closes it.
		/// </summary>
		FileStream stream;
		public char[] FileDescriptor
		{
			get
			{
				char[] value = new char[lengthFILE_DESCRIPTOR];
				stream.Read(ref value,offsetFILE_DESCRIPTOR,lengthFILE_DESCRIPTOR);
				return value;
			}
			set
			{
				stream.Write(value,0,offsetFILE_DESCRIPTOR,lengthFILE_DESCRIPTOR);
			}
		}

		/// <summary>
		/// This is  the offset 32 to 47 of the file
		/// </summary>
		public byte[] ID
		{
			get
			{
				byte[] value=new byte[lengthID];
				stream.Read(ref value,offsetID,lengthID);
				return value;
				
			}
			set
			{
				stream.Write(value,0,offsetID,lengthID);
			}
		}

		/// <summary>
		/// This is  the offset 48 to 49 of the file
		/// </summary>
		public UInt16 Version
		{
			get
			{
				ushort value=0;
				stream.Read(ref value,offsetVERSION);
				return value;
				
			}
			set
			{
				stream.Write(value,offsetVERSION);
			}
		}


		/// <summary>
		/// This is  the offset 119 to 126 of the file
		/// </summary>
		public Int64 RecordingDateTime
		{
			get
			{
				Int64 value = 0;
				stream.Read(ref value,offsetRECORDING_DATETIME);
				return value;
			}
			set
			{
				stream.Write(value,offsetRECORDING_DATETIME);
			}
		}

		/// <summary>
		/// This is  the offset 127 to 128 of the file
		/// </summary>
		public UInt16 SampleLength
		{
			get
			{
				ushort value = 0;
				stream.Read(ref value,offsetSAMPLE_LENGTH);
				return value;
			}
			set
			{
				stream.Write(value,offsetSAMPLE_LENGTH);
			}
		}

		/// <summary>
		/// This is  the offset 129 to 130 of the file
		/// </summary>
		public UInt16 DerivationNumber
		{
			get
			{
				ushort value=0;
				stream.Read(ref value,offsetDERIVATION_NUMBER);
				return value;
			}
			set
			{
				stream.Write(value,offsetDERIVATION_NUMBER);
			}
		}

		/// <summary>
		/// This is  the offset 131 to 132 of the file
		/// </summary>
		public UInt16 SamplingFrequency
		{
			get
			{
				ushort value=0;
				stream.Read(ref value,offsetSAMPLING_FREQUENCY);
				return value;
			}
			set
			{
				stream.Write(value,offsetSAMPLING_FREQUENCY);
			}
		}

		public ExchangeDerivation[] Derivations
		{
			//  Max Derivations is 1024
			get
			{
				// The entry count comes from the DerivationNumber field in the file and is read
				// again on each loop test; entry i sits at 133 + 20 × i.
				ExchangeDerivation[] derivations = new ExchangeDerivation[DerivationNumber];
				for(int index=0;index<DerivationNumber;index++)
				{
					byte[] value=new byte[ExchangeDerivation.Size];   
					stream.Read(ref value,offsetDERIVATIONS+(index*ExchangeDerivation.Size),ExchangeDerivation.Size);
					derivations[index]=new ExchangeDerivation(value);
				}
				return derivations;
			}
			set
			{
				// The setter writes entries only and leaves DerivationNumber unchanged, so callers
				// set that field separately for the getter to return the new entries.
				if (value.Length>MAX_DERIVATION)
					throw new InvalidOperationException("Maximum allowed Derivations is "+ MAX_DERIVATION.ToString() + ".");

				for(int index=0;index<value.Length;index++)
				{
					stream.Write(value[index].ToByteArray(),0,offsetDERIVATIONS+(index*ExchangeDerivation.Size),ExchangeDerivation.Size);
				}
			}
		}


		/// <summary>
		/// This is  the offset 50 to 118 of the file
		/// </summary>
		public ExchangePatientData PatientData
		{
			get
			{
				byte[] value = new byte[ExchangePatientData.Size];;
				stream.Read(ref value,offsetPATIENT_DATA,ExchangePatientData.Size);
				return new ExchangePatientData(value);			
			}
			set
			{
				stream.Write(value.ToByteArray(),0,offsetPATIENT_DATA,ExchangePatientData.Size);
			}
		}

		/// <summary>
		/// This method clears the stream up to the start of the first derivation
		/// </summary>
		/// <returns>false if failed, true if success</returns>
		public bool ClearData()
		{
			// Truncating to 20613 keeps the header and the whole derivation table and drops all
			// samples.
			try
			{
				//  Seek Spot and Truncate File
				stream.Seek(offsetDATA,SeekOrigin.Begin);
				stream.SetLength(offsetDATA);
			}
			catch
			{		
				return false;
			}
           
			return true;
		}
		public bool WriteData(List<Double[]> data)
		{
			// Writing resumes after the existing data, or at the data start when the file is no
			// longer than the header and table.
			if (stream.Length<=offsetDATA)
				stream.Seek(offsetDATA,SeekOrigin.Begin);
			else
				stream.Seek(0,SeekOrigin.End);

			// There are as many rows as the longest array has samples, and shorter arrays get 0.0
			// for their missing samples: lengths 3 and 5 give five rows, with zeros in the first
			// array's last two. An empty list makes Max throw.
			int samples = data.Max(d => d.Length);
			for(int sample=0;sample<samples;sample++)
			{
				List<byte> buffer = new List<byte>();
				foreach(Double[] derivation in data)
				{
					if (derivation.Length <= sample)
						buffer.AddRange(BitConverter.GetBytes((Double)0));
					else
						buffer.AddRange(BitConverter.GetBytes(derivation[sample]));
				}
				// Each row is data.Count doubles wide, while ReadData steps through rows by
				// DerivationNumber, so the two line up only when these counts are equal.
				stream.Write(buffer.ToArray(),0,buffer.Count);			
			}
			return true;
		}
		// sampleEnd is not inclusive
		public bool ReadData(out List<Double[]> data,int sampleStart, int sampleEnd)
		{
			bool _success;

			int sampleSize;

			_success = true;

			// No data
			sampleSize = sampleEnd-sampleStart;

			if(sampleSize<=0)
				_success=false;

			data = new List<Double[]>(DerivationNumber);

			try
			{
				for(int derivation=0;derivation<DerivationNumber;derivation++)
				{
					data.Add(new Double[sampleSize]);
				}

				for(int sample=sampleStart;sample<sampleEnd && _success;sample++)
				{
					byte[] buffer = new byte[DerivationNumber*8];

					// A row's offset is the data start plus 8 bytes per derivation per sample;
					// with 3 derivations, sample 10 is at 20613 + 240 = 20853.
					stream.Seek(offsetDATA+((long)data.Count*8*sample),SeekOrigin.Begin);
					// A short read at the end of the file stops the loop and returns false,
					// leaving earlier samples filled and later ones zero.
					if (stream.Read(buffer,0,buffer.Length)<buffer.Length)
					{
						_success = false;
						break;
					}

					for(int derivation=0;derivation<data.Count;derivation++)
					{
						data[derivation][sample - sampleStart] = BitConverter.ToDouble(buffer,derivation*8);
					}
				}
			}
			catch
			{
				_success = false;
			}
			return _success;
		}

		#endregion

		/// <summary>
		/// OpenOrCreate opens an existing file as it is or creates an empty one; nothing is written
		/// until a property or method writes it.
		/// </summary>
		public ExchangeFileStream(String path)
		{
			stream = File.Open(path,FileMode.OpenOrCreate);
		}

		public void Dispose()
		{
			stream.Close();
			stream.Dispose();
		}

	}
}
