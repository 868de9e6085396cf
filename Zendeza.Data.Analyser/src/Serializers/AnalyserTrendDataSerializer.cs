/*
 * Reads and appends fixed-size sample records of trend and index values in a data area that starts
 * at dataOffset within a SafeStream. Each record is multiplexer bytes of doubles: the values of
 * every trend in allTrends, then those of every index in allIndexes, each taking trendSamples[k]
 * doubles in that order. Deserialize maps a time window, measured from datarec in steps of
 * samplingPeriod, to a range of records. Serialize appends one record built from the first value
 * of each item passed. Dispose disposes the stream, so the serializer owns it once constructed.
 */
namespace Zendeza.Data.Analyser.Serializers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Zendeza.Domain.ComplexTypes;
    using Zendeza.Domain.Entities;
    using Zendeza.Framework.Utility;
    
    using global::Common.Logging;

    class AnalyserTrendDataSerializer : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        
        private readonly SafeStream stream;
        private readonly long dataOffset;
        private readonly long multiplexer;
        private readonly TimeSpan samplingPeriod;
        /// <summary>
        /// Deserialize indexes this list with one running counter over both lists, so it needs one
        /// entry for each trend followed by one for each index.
        /// </summary>
        private readonly List<int> trendSamples;
        private readonly int numberOfTrends;
        private readonly DateTime datarec;
        private readonly List<AnalyserTrendDefinition> allTrends;
        private readonly List<AnalyserIndexDefinition> allIndexes;

        public AnalyserTrendDataSerializer(SafeStream stream, long dataoffset, long multiplexer, 
                                           TimeSpan samplingperiod, List<int> trendSamples,
                                           DateTime dataRec, List<AnalyserTrendDefinition> allTrends,
                                           List<AnalyserIndexDefinition> allIndexes)
        {
            this.stream = stream;
            this.dataOffset = dataoffset;
            this.multiplexer = multiplexer;
            this.samplingPeriod = samplingperiod;
            this.trendSamples = trendSamples;
            this.datarec = dataRec;
            this.allTrends = allTrends;
            this.allIndexes = allIndexes;
            this.numberOfTrends = this.allTrends.Count + this.allIndexes.Count;
        }

        /// <summary>
        /// Reads all samples based on begin time and duration.
        /// </summary>
        public List<AnalyserTrendData> Deserialize(DateTime begin, TimeSpan duration)
        {
            // not having a stream will try to access to.
            if (this.stream == null)
            {
                return new List<AnalyserTrendData>();
            }

            var results = new List<AnalyserTrendData>();

            // samples offset from begin on given sample rate.
            var offset = (begin - this.datarec).ToSamples(this.samplingPeriod);

            // the number of samples based on duration, adding one more reading last value.
            var samples = duration.ToSamples(this.samplingPeriod) + 1;
            // the last value of the file has no following one to read
            samples = Math.Min(samples, (this.stream.Length - this.dataOffset) / this.multiplexer - offset);

            // Example: with 240 bytes after dataOffset and a multiplexer of 24 there are 10
            // records, so starting at record 7 leaves at most 3 to read.
            var buffer = new byte[samples * this.multiplexer];
            this.stream.SafeRead(this.dataOffset + offset * this.multiplexer, buffer, buffer.Length);

            // Fixes all data by type of array of double number.
            var doubles = GetDoubles(buffer);

            // Loads all trends (except Index chosen FFT)
            long index = 0;
            var toAdd = 0;        
            foreach (var item in this.allTrends)
            {
                var current = new AnalyserTrendData(item, samples);
                for (long j = 0; j < samples; j++)
                {
                    var array = new double[this.trendSamples[toAdd]];
                    for (long i = 0; i < this.trendSamples[toAdd]; i++)
                    {
                        // Record j starts at double j*multiplexer/8, and this trend's block begins
                        // index doubles into that record. For example, a multiplexer of 24 with
                        // trendSamples [1,2] puts the second trend at doubles 3j+1 and 3j+2.
                        array[i] = doubles[index + i + j * this.multiplexer / 8];
                    }
                    
                    current.Values[j] = array;
                }

                // Moves past this trend's block, so the next trend reads the following doubles;
                // after the last trend, the first index does.
                index = index + this.trendSamples[toAdd];
                results.Add(current);
                toAdd++;
            }

            // Loads all indexes (FFT chosen values)
            foreach (var item in this.allIndexes)
            {
                var current = new AnalyserTrendData(item, samples);
                for (long j = 0; j < samples; j++)
                {
                    var array = new double[this.trendSamples[toAdd]];
                    for (long i = 0; i < this.trendSamples[toAdd]; i++)
                    {
                        array[i] = doubles[index + i + j * this.multiplexer / 8];
                    }

                    current.Values[j] = array;
                }

                index = index + this.trendSamples[toAdd];
                results.Add(current);
                toAdd++;
            }

            return results;
        }

        private static byte[] GetBytes(double[] values)
        {
            var data = new byte[values.Length * 8];
            Buffer.BlockCopy(values, 0, data, 0, data.Length);
            return data;
        }

        private static double[] GetDoubles(byte[] values)
        {
            // Copies raw memory in the machine's byte order; trailing bytes that do not make up a
            // full double are dropped.
            var data = new double[values.Length / 8];
            Buffer.BlockCopy(values, 0, data, 0, data.Length * 8);
            return data;
        }

        public void Serialize(List<AnalyserTrendData> analyserTrendData)
        {
            // Seek.
            this.stream.Seek(0, SeekOrigin.End);
            // When the stream ends before the data area, writing starts at dataOffset so that the
            // first record lands where Deserialize reads record 0.
            if (this.stream.Position < this.dataOffset)
            {
                this.stream.Seek(this.dataOffset, SeekOrigin.Begin);
            }

            // Writes
            foreach (var item in analyserTrendData)
            {
                // Only Values[0] is written, so each item contributes one record's worth of its
                // values. Items must come in the trends-then-indexes order the reader expects.
                var data = GetBytes(item.Values[0]);

                this.stream.Write(data, 0, data.Length);
                this.stream.Flush();
            }
        }

        public void Dispose()
        {
            this.stream.Dispose();
        }
    }
}
