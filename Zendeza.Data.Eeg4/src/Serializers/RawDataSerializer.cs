/*
 * Reads and appends EEG samples stored as interleaved frames after dataOffset: each frame holds
 * one value of sampleSizeBytes bytes per channel, in channel order. Time requests are mapped to
 * samples through the section list, split into one piece per overlapping section and joined, so
 * gaps are padded rather than read. Raw reads return stored integers, and decoded reads return
 * (raw − logical ground) × a per-channel factor. The append methods write at the stream's end and,
 * for decoded data, apply the inverse conversion with clamping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal sealed class RawDataSerializer : StreamSerializerBase
    {
        /// <summary>
        /// Used for every time-to-sample conversion.
        /// </summary>
        private readonly int samplingFrequency;
        /// <summary>
        /// Byte position of the first frame; every read and the total sample count are measured
        /// from it.
        /// </summary>
        private readonly long dataOffset;
        private readonly int sampleSizeBytes;
        /// <summary>
        /// Frame size in bytes, numberOfChannels × sampleSizeBytes; for example, 19 channels of 2
        /// bytes give 38.
        /// </summary>
        private readonly int multiplexer;
        private readonly int numberOfChannels;
        /// <summary>
        /// Raw value that decodes to zero for each channel, and the fill value for raw padding.
        /// </summary>
        private readonly int[] logicalGrounds;
        /// <summary>
        /// Physical units per raw step for each channel.
        /// </summary>
        private readonly double[] kRawToDoubles;
        /// <summary>
        /// PhysicMax lowered by one step, used as the upper clamp when encoding.
        /// </summary>
        private readonly double[] physicMax;
        private readonly double[] physicMin;
        /// <summary>
        /// Reused by DeserializeDataDecoded for every chunk load; the loads and the decoding from
        /// it run inside lock(stream).
        /// </summary>
        private readonly byte[] buffer = new byte[bufferSize];
        private const long bufferSize = 1024 * 1024;

        public RawDataSerializer(SafeStream stream, long dataOffset, int samplingFrequency, int sampleSizeBytes, List<Electrode> activeElectrodes)
            : base(stream)
        {
            this.dataOffset = dataOffset;
            this.sampleSizeBytes = sampleSizeBytes;
            this.samplingFrequency = samplingFrequency;
            numberOfChannels = activeElectrodes.Count;
            multiplexer = numberOfChannels * sampleSizeBytes;
            logicalGrounds = new int[numberOfChannels];
            kRawToDoubles = new double[numberOfChannels];
            physicMax = new double[numberOfChannels];
            physicMin = new double[numberOfChannels];

            for (int i = 0; i < numberOfChannels; i++)
            {
                // The count includes both ends and is done in long arithmetic; for example,
                // −32768..32767 gives 65536.
                long rangeDigits = activeElectrodes[i].LogicMax - (long)activeElectrodes[i].LogicMin + 1;
                // For example, a physical span of −3276.8..3276.8 over 65536 steps gives 0.1 per
                // step.
                kRawToDoubles[i] = (double)((activeElectrodes[i].PhysicMax - activeElectrodes[i].PhysicMin) / rangeDigits);
                logicalGrounds[i] = activeElectrodes[i].LogicGnd;
                physicMax[i] = (double)activeElectrodes[i].PhysicMax - kRawToDoubles[i];
                physicMin[i] = (double)activeElectrodes[i].PhysicMin;
            }
        }

        /// <summary>
        /// Returns the stored frame bytes, undecoded, for the interval, taken from the continuous
        /// data area without splitting by section.
        /// </summary>
        public byte[] DeserializeDataBuffer(DateTime begin, TimeSpan duration, List<Section> sections)
        {
            // Relies on the list being ordered, first section earliest and last section latest.
            var beginOfFile = sections.First().StartTime;
            var endOfFile = sections.Last().EndTime;

            // Only an interval lying wholly outside the file throws; a partial overlap is clipped
            // later.
            if (begin >= endOfFile) throw new ArgumentOutOfRangeException("the requested interval is totally beyond the end of file");
            if (begin + duration <= beginOfFile) throw new ArgumentOutOfRangeException(" the requested interval is totally before the begin of file");

            long startSample = sections.GetSampleFromAbsoluteTime(begin, samplingFrequency);
            long numberOfSamples = duration.ToSamples(samplingFrequency);

            // The total comes from the stream length, so the read can't go past the data actually
            // present.
            return DeserializeDataBufferInternal(startSample, numberOfSamples, GetTotalSamples());
        }

        /// <summary>
        /// Reads the samples from <paramref name="begin"/> on for <paramref name="duration"/>, the gaps between sections excluded.
        /// </summary>
        [Obsolete]
        public List<int[]> DeserializeCompressed(DateTime begin, TimeSpan duration, List<Section> sections)
        {
            // Reads the data area as one run, with no padding for gaps between sections.
            return DeserializeDataRaw(sections.GetSampleFromAbsoluteTime(begin, samplingFrequency), duration.ToSamples(samplingFrequency), GetTotalSamples());
        }

        public List<int[]> DeserializeRaw(DateTime begin, TimeSpan duration, List<Section> sections)
        {
            // Sections that overlap the half-open interval [begin, begin + duration).
            var tmpList = sections.FindAll(e => e.EndTime > begin && e.StartTime < begin + duration);

            // With no overlapping section, the whole interval comes back at logical ground.
            if (tmpList.Count == 0)
            {
                //missing sections: return a flat line
                return DeserializeFlatLines(begin, duration);
            }

            // Sorted so the pieces are joined in time order.
            tmpList.Sort((e1, e2) => e1.StartTime.CompareTo(e2.StartTime));
            var result = new List<int[]>();
            var splitTimeBegin = begin;

            for (int i = 0; i < tmpList.Count; i++)
            {
                DateTime splitTimeEnd;
                // Each piece runs until the next section starts, and the last piece until the end
                // of the request. For example, a 10 s request over section A (ending at 4 s) and
                // section B (starting at 6 s) gives a 0–6 s piece from A, whose last 2 s are
                // ground-filled, and a 6–10 s piece from B.
                if (i == tmpList.Count - 1) splitTimeEnd = begin + duration;
                else splitTimeEnd = tmpList[i + 1].StartTime;

                var res = DeserializeDataInternal(tmpList[i], splitTimeBegin, splitTimeEnd - splitTimeBegin);
                result = result.Count == 0 ? res : result.ConcatenateArrays(res);

                splitTimeBegin = splitTimeEnd;
            }

            return result;
        }

        public List<double[]> DeserializeDecoded(DateTime begin, TimeSpan duration, List<Section> sections, List<double[]> cache = null)
        {
            // Same splitting as DeserializeRaw, but pieces are decoded to physical values.
            var tmpList = sections.FindAll(e => e.EndTime > begin && e.StartTime < begin + duration);

            if (tmpList.Count == 0)
            {
                //missing sections: return a flat line
                return DeserializeFlatLinesDecoded(begin, duration);
            }

            tmpList.Sort((e1, e2) => e1.StartTime.CompareTo(e2.StartTime));
            var result = new List<double[]>();
            var splitTimeBegin = begin;

            for (int i = 0; i < tmpList.Count; i++)
            {
                DateTime splitTimeEnd;
                if (i == tmpList.Count - 1) splitTimeEnd = begin + duration;
                else splitTimeEnd = tmpList[i + 1].StartTime;

                // The cache is offered to every piece, and DeserializeDataDecoded reuses it only
                // when its shape matches that piece.
                var res = DeserializeDataDecoded(tmpList[i], splitTimeBegin, splitTimeEnd - splitTimeBegin, cache);
                result = result.Count == 0 ? res : result.ConcatenateArrays(res);

                splitTimeBegin = splitTimeEnd;
            }

            return result;
        }

        private List<double[]> DeserializeFlatLinesDecoded(DateTime begin, TimeSpan duration)
        {
            // Zero-filled arrays, which is what a sample at logical ground decodes to.
            List<double[]> result = new List<double[]>(numberOfChannels);

            long numberOfSamples = duration.ToSamples(samplingFrequency);
            for (int i = 0; i < numberOfChannels; i++)
            {
                result.Add(new double[numberOfSamples]);
            }

            return result;
        }

        private List<int[]> DeserializeFlatLines(DateTime begin, TimeSpan duration)
        {
            // Each channel is filled with its own logical ground, so it decodes to zero.
            List<int[]> result = new List<int[]>(numberOfChannels);

            long numberOfSamples = duration.ToSamples(samplingFrequency);
            for (int i = 0; i < numberOfChannels; i++)
            {
                var channel = new int[numberOfSamples];
                for (long j = 0; j < numberOfSamples; j++)
                    channel[j] = logicalGrounds[i];
                result.Add(channel);
            }

            return result;
        }

        private List<int[]> DeserializeDataInternal(Section section, DateTime begin, TimeSpan duration)
        {
            // The piece must overlap the section; DeserializeRaw only passes pieces that do.
            if (begin >= section.StartTime + section.Duration) throw new ArgumentOutOfRangeException("the requested interval is totally beyond the end of section");
            if (begin + duration <= section.StartTime) throw new ArgumentOutOfRangeException(" the requested interval is totally before the begin of section");

            // Negative when the piece starts before the section, which DeserializeDataRaw pads.
            long dataOffset = (begin - section.StartTime).ToSamples(samplingFrequency);
            long totalSamplesInSection = section.Duration.ToSamples(samplingFrequency);
            long numberOfSamples = duration.ToSamples(samplingFrequency);

            // The section's relative start, in samples, locates its first frame in the data area.
            return DeserializeDataRaw(dataOffset, numberOfSamples, totalSamplesInSection, section.StartTimeRelative.ToSamples(samplingFrequency));
        }

        /// <summary>
        /// Returns fully populated list of channels. The list sizes are numberOfSamples. Extreme positions
        /// in the array that can't be read from the stream are filled with the channel's logical ground.
        /// </summary>
        /// <param name="startSample">This can be negative but actual start of deserialize buffer
        /// will be == 0 </param>
        /// <param name="numberOfSamples">This function can't deserialize more than numberOfTotalCandidateSamples - startSample
        /// samples so sample buffer will be not filled in some area for this issue, last sample <b>values will be padded </b>
        ///  </param>
        /// <param name="numberOfTotalCandidateSamples">Total samples in stream</param>
        private List<int[]> DeserializeDataRaw(long startSample, long numberOfSamples, long numberOfTotalCandidateSamples, long sectionStartSample = 0)
        {
            // For example, with startSample −3, 10 samples and 100 in total, 3 leading values are
            // padded and 7 are read from sample 0. With startSample 95, 5 are read and the last 5
            // are padded.
            long beginSampleFill, nSamples, samplesToRead;
            if (startSample < 0) //happens only if requested a sample before the beginning of section
            {
                beginSampleFill = 0;
                nSamples = -startSample;
                samplesToRead = numberOfSamples - nSamples; //reduce the number of samples to deserialize from stream
            }
            else //normal case: dataOffset >= 0
            {
                beginSampleFill = startSample;
                nSamples = 0;
                samplesToRead = numberOfSamples;
            }

            // Clips the read to the samples present, so the tail is padded instead.
            if (beginSampleFill + samplesToRead > numberOfTotalCandidateSamples)
            {
                // cut request length: avoid crash when reading from stream
                samplesToRead = numberOfTotalCandidateSamples - beginSampleFill;
            }

            var result = new List<int[]>(numberOfChannels);
            for (int i = 0; i < numberOfChannels; i++)
                result.Add(new int[numberOfSamples]);

            // A fresh buffer is sized to exactly the frames read, in bytes.
            byte[] buffer = null;
            if (buffer == null || buffer.Length != (samplesToRead * multiplexer))
                buffer = new byte[samplesToRead * multiplexer];

            // Byte position = dataOffset + (section start sample + first sample) × frame size.
            stream.SafeRead(dataOffset + (sectionStartSample + beginSampleFill) * multiplexer, buffer, buffer.Length);

            switch (sampleSizeBytes)
            {
                // One-byte samples are read as unsigned values 0..255.
                case 1:
                    for (int i = 0; i < numberOfChannels; i++)
                    {
                        var out_i = result[i];
                        for (long j = nSamples, bufferIndex = i; j < nSamples + samplesToRead; ++j, bufferIndex += multiplexer)
                            out_i[j] = buffer[bufferIndex];
                    }
                    break;
                case 2:
                    // The two increments inside the expression move the index one byte, so adding
                    // multiplexer − 1 reaches the same channel in the next frame. For example,
                    // with 4 channels of 2 bytes, channel 1 reads bytes 2–3, then 10–11.
                    var extraShiftForConversionTo16bit = multiplexer - 1;
                    for (int i = 0; i < numberOfChannels; ++i)
                    {
                        var outI = result[i];
                        // Byte order follows the host's, and the bytes are combined without sign
                        // extension, so values lie in 0..65535.
                        if (BitConverter.IsLittleEndian)
                        {
                            for (long j = nSamples, bufferIndex = i * 2; j < nSamples + samplesToRead; ++j, bufferIndex += extraShiftForConversionTo16bit)
                                outI[j] = buffer[bufferIndex++] + (buffer[bufferIndex] << 8);
                        }
                        else
                        {
                            for (long j = nSamples, bufferIndex = i * 2; j < nSamples + samplesToRead; ++j, bufferIndex += extraShiftForConversionTo16bit)
                                outI[j] = (buffer[bufferIndex++] << 8) + buffer[bufferIndex];
                        }
                    }
                    break;
                case 4:
                    // Three in-expression increments, so the stride adds multiplexer − 3.
                    var extraShiftForConversionTo32bit = multiplexer - 3;
                    for (int i = 0; i < numberOfChannels; i++)
                    {
                        var outI = result[i];
                        if (BitConverter.IsLittleEndian)
                        {
                            for (long j = nSamples, bufferIndex = i * 4; j < nSamples + samplesToRead; ++j, bufferIndex += extraShiftForConversionTo32bit)
                                outI[j] = buffer[bufferIndex++] + (buffer[bufferIndex++] << 8) +
                                          (buffer[bufferIndex++] << 16) + (buffer[bufferIndex] << 24);
                        }
                        else
                        {
                            for (long j = nSamples, bufferIndex = i * 4; j < nSamples + samplesToRead; ++j, bufferIndex += extraShiftForConversionTo32bit)
                                outI[j] = (buffer[bufferIndex++] << 24) + (buffer[bufferIndex++] << 16) +
                                          (buffer[bufferIndex++] << 8) + buffer[bufferIndex];
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException("bad file format (sample size byte is wrong");
            }

            // Padding before and after the read part uses each channel's logical ground, as the
            // summary states.
            for (int i = 0; i < numberOfChannels; i++)
            {
                var out_i = result[i];

                var logicalGround = logicalGrounds[i];

                if (nSamples > 0)
                {
                    for (long j = 0; j < nSamples; ++j)
                        out_i[j] = logicalGround;
                }
                for (long j = nSamples + samplesToRead; j < out_i.Length; ++j)
                    out_i[j] = logicalGround;
            }
            return result;
        }

        /// <summary>
        /// Reads the section's frames in chunks of at most bufferSize bytes into the shared buffer
        /// and decodes them straight into the output arrays.
        /// </summary>
        private unsafe List<double[]> DeserializeDataDecoded(Section section, DateTime begin, TimeSpan duration, List<double[]> cacheDataDecoded = null)
        {
            if (begin >= section.StartTime + section.Duration) throw new ArgumentOutOfRangeException("the requested interval is totally beyond the end of section");
            if (begin + duration <= section.StartTime) throw new ArgumentOutOfRangeException(" the requested interval is totally before the begin of section");

            // Here positions are absolute sample indices in the data area: dataOffset is the
            // section's first sample and startFileSample the requested first sample.
            long dataOffset = section.StartTimeRelative.ToSamples(samplingFrequency);
            long startFileSample = (begin - section.StartTime + section.StartTimeRelative).ToSamples(samplingFrequency);
            long totalSamplesInSection = section.Duration.ToSamples(samplingFrequency);
            long numberOfSamples = duration.ToSamples(samplingFrequency);
            long startSection, nSamples, endSection;
            // endSection is a count of samples to read, not an index. For example, with a section
            // starting at sample 1000 and a request from 990 for 100, reading starts at 1000, 10
            // values are padded and 90 are read.
            if (startFileSample < dataOffset)
            {
                startSection = dataOffset;
                nSamples = dataOffset - startFileSample;
                endSection = numberOfSamples - nSamples;
            }
            else
            {
                startSection = startFileSample;
                nSamples = 0;
                endSection = numberOfSamples;
            }

            // Keeps the read inside the section's own samples.
            if (startSection + endSection > dataOffset + totalSamplesInSection)
            {
                // cut request length: avoid crash when reading from stream
                endSection = dataOffset + totalSamplesInSection - startSection;
            }

            // The cache is reused only when the channel count and the first channel's length
            // match; otherwise new zeroed arrays are made.
            if (cacheDataDecoded == null || cacheDataDecoded.Count != numberOfChannels || cacheDataDecoded[0].Length != numberOfSamples)
            {
                cacheDataDecoded = new List<double[]>(numberOfChannels);
                for (int i = 0; i < numberOfChannels; ++i)
                    cacheDataDecoded.Add(new double[numberOfSamples]);
            }

            // With nothing to read, every channel is zeroed.
            if (endSection > 0)
            {
                long dataEnd = nSamples + endSection;
                // Whole frames per chunk, for example 1048576 / 38 = 27594. The last chunk takes
                // the remainder: 60000 samples need 2 full loads plus 4812.
                int samplesPerBuffer = (int)(bufferSize / multiplexer);
                int numberOfLoads = (int)(endSection / samplesPerBuffer);
                int numberOfSamplesInLastLoad = (int)(endSection % samplesPerBuffer);
                if (numberOfSamplesInLastLoad > 0) numberOfLoads++;

                // The field dataOffset, not the local one, gives the byte start of the data area.
                long startPosInFile = this.dataOffset + startSection * multiplexer;
                int offsetInBuffer = 0;

                // Keeps the shared buffer and the stream position consistent between threads that
                // lock the same stream.
                lock (stream)
                {
                    for (var l = 0; l < numberOfLoads; l++)
                    {
                        int nSampleToLoad = samplesPerBuffer;
                        if (l == numberOfLoads - 1 && numberOfSamplesInLastLoad > 0)
                        {
                            // last piece should be only partially loaded
                            nSampleToLoad = numberOfSamplesInLastLoad;
                        }

                        // Bytes loaded this round; the same value later advances the file
                        // position.
                        offsetInBuffer = nSampleToLoad * multiplexer;
                        stream.SafeRead(startPosInFile, buffer, offsetInBuffer);
                        //now fill from buffer
                        fixed (byte* bufferPtrStart = &buffer[0])
                        {
                            var nSamples_t = nSamples;
                            // The frame layout puts channel i of frame f at element i + f ×
                            // numberOfChannels. Each value decodes as (raw − ground) × factor; for
                            // example, raw 2058 with ground 2048 and factor 0.1 gives 1.0.
                            switch (sampleSizeBytes)
                            {
                                case 1:
                                    var bufferPtr = bufferPtrStart;
                                    for (int i = 0; i < numberOfChannels; i++)
                                    {
                                        var multiplicationFactor = kRawToDoubles[i];
                                        var gndShift = logicalGrounds[i];
                                        var outDecoded = cacheDataDecoded[i];
                                        var step = i;
                                        for (long j = nSamples_t; j < nSamples_t + nSampleToLoad; ++j, step += numberOfChannels)
                                        {
                                            outDecoded[j] = (*(bufferPtr + step) - gndShift) * multiplicationFactor;
                                        }
                                    }
                                    break;
                                case 2:
                                    // Two- and four-byte values are read through pointers in host
                                    // byte order, as UInt16 and int.
                                    var shortBuffPtr = (UInt16*)bufferPtrStart;
                                    for (int i = 0; i < numberOfChannels; ++i)
                                    {
                                        var multiplicationFactor = kRawToDoubles[i];
                                        var gndShift = logicalGrounds[i];
                                        var outDecoded = cacheDataDecoded[i];
                                        var step = i;
                                        for (var j = nSamples_t; j < nSamples_t + nSampleToLoad; ++j, step += numberOfChannels)
                                            outDecoded[j] = (*(shortBuffPtr + step) - (double)gndShift) * multiplicationFactor;
                                    }
                                    break;
                                case 4:
                                    var intBuffPtr = (int*)bufferPtrStart;
                                    for (int i = 0; i < numberOfChannels; ++i)
                                    {
                                        var multiplicationFactor = kRawToDoubles[i];
                                        var gndShift = logicalGrounds[i];
                                        var outDecoded = cacheDataDecoded[i];
                                        var step = i;
                                        for (var j = nSamples_t; j < nSamples_t + nSampleToLoad; ++j, step += numberOfChannels)
                                            outDecoded[j] = (*(intBuffPtr + step) - (double)gndShift) * multiplicationFactor;
                                    }
                                    break;
                                default:
                                    throw new InvalidOperationException("bad file format (sample size byte is wrong");
                            }
                        }

                        // Advancing by a full chunk is exact because only the last load can be
                        // partial.
                        nSamples += samplesPerBuffer;
                        startPosInFile += offsetInBuffer;
                    }
                }

                // Leading values before the section repeat each channel's first read value.
                if (startFileSample < dataOffset)
                {
                    var beginData = dataOffset - startFileSample;
                    foreach (var cacheChannel in cacheDataDecoded)
                    {
                        var data = cacheChannel[beginData];
                        for (int j = 0; j < beginData; j++)
                        {
                            cacheChannel[j] = data;
                        }
                    }
                }

                // past the end of the section: zero, as in a new cache
                foreach (var cacheChannel in cacheDataDecoded)
                    Array.Clear(cacheChannel, (int)dataEnd, (int)(numberOfSamples - dataEnd));
            }
            else
            {
                for (int i = 0; i < numberOfChannels; i++)
                    Array.Clear(cacheDataDecoded[i], 0, cacheDataDecoded[i].Length);
            }

            return cacheDataDecoded;
        }

        /// <summary>
        /// Unlike DeserializeDataRaw, there is no padding: parts before sample 0 or past the end
        /// are dropped, so the result can be shorter than requested.
        /// </summary>
        private byte[] DeserializeDataBufferInternal(long startSample, long numberOfSamples, long numberOfTotalCandidateSamples)
        {
            long beginSampleFill, nSamples;
            if (startSample < 0) //happens only if requested a sample before the beginning of section
            {
                beginSampleFill = 0;
                nSamples = -startSample;
                numberOfSamples -= nSamples; //reduce the number of samples to deserialize from stream
            }
            else //normal case: dataOffset >= 0
            {
                beginSampleFill = startSample;
                nSamples = 0;
            }

            // numberOfSamples is already reduced by the leading part, so the clip concerns only
            // the tail.
            if (beginSampleFill + numberOfSamples > numberOfTotalCandidateSamples)
            {
                // cut request length: avoid crash when reading from stream
                numberOfSamples = numberOfTotalCandidateSamples - beginSampleFill;
            }

            byte[] result = new byte[numberOfSamples * multiplexer];

            // Reads from the start of the data area with no section offset.
            stream.SafeRead(dataOffset + beginSampleFill * multiplexer, result, result.Length);

            return result;
        }

        /// <summary>
        /// Bytes are appended as given, so the caller must supply whole frames.
        /// </summary>
        public void SerializeAppendDataBuffer(byte[] dataBuffer)
        {
            stream.SafeWrite(stream.Length, dataBuffer, dataBuffer.Length);
        }

        public void SerializeAppendRawData(List<int[]> rawData)
        {
            // Every channel must be present and the same length before anything is written.
            if (rawData == null) throw new ArgumentNullException(nameof(rawData));
            if (rawData.Count != numberOfChannels) throw new InvalidOperationException($"{nameof(rawData)}.Count != {nameof(numberOfChannels)}");
            for (int i = 0; i < rawData.Count; ++i)
                if (rawData[i] == null || rawData[i].Length != rawData.First().Length)
                    throw new InvalidOperationException($"all {nameof(rawData)} arrays must be not null and have same size");

            var numberOfSamples = rawData.First().Length;

            // Values are written frame by frame, one SafeWrite per value at the current end,
            // matching the read layout. Casts keep only the low 8 or 16 bits, and BitConverter
            // uses host byte order.
            switch (sampleSizeBytes)
            {
                case 1:
                    for (int sample = 0; sample < numberOfSamples; ++sample)
                        for (int channel = 0; channel < numberOfChannels; ++channel)
                            stream.SafeWrite(stream.Length, new[] { (byte)rawData[channel][sample] }, 1);
                    break;
                case 2:
                    for (int sample = 0; sample < numberOfSamples; ++sample)
                        for (int channel = 0; channel < numberOfChannels; ++channel)
                            stream.SafeWrite(stream.Length,
                                BitConverter.GetBytes((Int16)rawData[channel][sample]), 2);
                    break;
                case 4:
                    for (int sample = 0; sample < numberOfSamples; ++sample)
                        for (int channel = 0; channel < numberOfChannels; ++channel)
                            stream.SafeWrite(stream.Length,
                                BitConverter.GetBytes(rawData[channel][sample]), 4);
                    break;
                default:
                    throw new InvalidOperationException("bad file format (sample size byte is wrong");
            }
        }

        /// <summary>
        /// Inverse of decoding: each value is clamped to [physicMin, physicMax], divided by the
        /// factor, shifted by the ground, and the cast truncates it. For example, 1.0 with factor
        /// 0.1 and ground 2048 gives 2058.
        /// </summary>
        public void SerializeAppendDecodedData(List<double[]> decodedData)
        {
            if (decodedData == null) throw new ArgumentNullException(nameof(decodedData));
            if (decodedData.Count != numberOfChannels) throw new InvalidOperationException($"{nameof(decodedData)}.Count != {nameof(numberOfChannels)}");
            for (int i = 0; i < decodedData.Count; ++i)
                if (decodedData[i] == null || decodedData[i].Length != decodedData.First().Length)
                    throw new InvalidOperationException($"all {nameof(decodedData)} arrays must be not null and have same size");

            var numberOfSamples = decodedData.First().Length;

            // Two-byte values are cast to UInt16 here, while SerializeAppendRawData uses Int16.
            switch (sampleSizeBytes)
            {
                case 1:
                    for (int sample = 0; sample < numberOfSamples; ++sample)
                        for (int channel = 0; channel < numberOfChannels; ++channel)
                            stream.SafeWrite(stream.Length,
                                new byte[] { (byte)(decodedData[channel][sample].CoerceValue(physicMin[channel], physicMax[channel]) / kRawToDoubles[channel] + logicalGrounds[channel]) }, 1);
                    break;
                case 2:
                    for (int sample = 0; sample < numberOfSamples; ++sample)
                        for (int channel = 0; channel < numberOfChannels; ++channel)
                            stream.SafeWrite(stream.Length,
                                BitConverter.GetBytes((UInt16)(decodedData[channel][sample].CoerceValue(physicMin[channel], physicMax[channel]) / kRawToDoubles[channel] + logicalGrounds[channel])), 2);
                    break;
                case 4:
                    for (int sample = 0; sample < numberOfSamples; ++sample)
                        for (int channel = 0; channel < numberOfChannels; ++channel)
                            stream.SafeWrite(stream.Length,
                                BitConverter.GetBytes((int)(decodedData[channel][sample].CoerceValue(physicMin[channel], physicMax[channel]) / kRawToDoubles[channel] + logicalGrounds[channel])), 4);
                    break;
                default:
                    throw new InvalidOperationException("bad file format (sample size byte is wrong");
            }
        }

        private long GetTotalSamples()
        {
            // Integer division drops a trailing partial frame.
            return (Math.Abs(stream.Length - dataOffset)) / multiplexer;
        }
    }

}
