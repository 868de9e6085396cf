/*
 * Builds the displayed montage lines from per-electrode sample arrays. Process first derives a
 * shared reference signal for the montage's reference type: the average of the IsInAvg electrodes,
 * the mean of the A1 and A2 electrodes, none at all, or a source-derivation matrix looked up by
 * ID. It then computes each line according to its derivation type. data and activeElectrodes are
 * parallel lists, so an electrode's position in activeElectrodes selects its array in data. The
 * per-line arrays and the reference array are kept in fields and reused across calls through
 * GetMemoryCache, so InitializeMatrixes must run before any SRC montage is processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Framework.Utility;

namespace Zendeza.Services.Eeg
{
    /// <summary>
    /// Holds buffers that every Process call overwrites, so results from one call stay valid only
    /// until the next call on the same instance.
    /// </summary>
    public sealed class LineMounter
    {
        /// <summary>
        /// One slot per montage line, index-aligned with montage.MontageLines; this list object
        /// itself is what Process returns.
        /// </summary>
        List<double[]> outputLines;
        List<SrcMatrix> srcMatrixes;
        SrcMatrix currentSrcMatrix;
        /// <summary>
        /// Reference signal for AVG and A1A2 montages, reused as the buffer for the next
        /// calculation; it is null for G2 and SRC, and when no usable reference electrodes exist.
        /// </summary>
        double[] referenceCache;

        /// <summary>
        /// Stores the list as given; SRC processing searches it by matrix ID, so it must be set
        /// before an SRC montage is processed.
        /// </summary>
        public void InitializeMatrixes(List<SrcMatrix> srcMatrixList)
        {
            srcMatrixes = srcMatrixList;
        }

        /// <summary>
        /// Returns outputLines itself, not a copy, and a later call refills its arrays in place
        /// whenever the lengths match. begin and digitalTriggerOnGeneratedMarkerPositions are used
        /// only by GeneratedMarker lines.
        /// </summary>
        public List<double[]> Process(Montage montage, Guid sourceMatrixID, List<double[]> data, List<Electrode> activeElectrodes, DateTime? begin = null, List<DateTime> digitalTriggerOnGeneratedMarkerPositions = null)
        {
            // The list is rebuilt only when the line count changes; otherwise the existing arrays
            // stay in their slots so the per-line methods can reuse them as caches. A different
            // montage with the same line count therefore reuses arrays by position.
            if (outputLines == null || outputLines.Count != montage.MontageLines.Count)
            {
                outputLines = new List<double[]>(montage.MontageLines.Count);
                for (int i = 0; i < montage.MontageLines.Count; i++)
                    outputLines.Add(null);
            }

            switch (montage.ReferenceType)
            {
                // G2 has no computed reference, so referenced lines below fall back to the plain
                // or negated electrode signal.
                case ReferenceType.G2:
                    referenceCache = null;
                    break;
                case ReferenceType.AVG:
                    // The previous reference array is passed in so it can be refilled instead of
                    // reallocated.
                    referenceCache = CalculateAvgReference(data, activeElectrodes, referenceCache);
                    break;
                case ReferenceType.A1A2:
                    referenceCache = CalculateA1A2Reference(data, activeElectrodes, referenceCache);
                    break;
                case ReferenceType.SRC:
                    // SRC lines use per-electrode matrix weights instead of one shared reference,
                    // so the cached reference is dropped.
                    referenceCache = null;
                    // If InitializeMatrixes was never called, this lookup runs on a null list and
                    // throws; an ID not in the list throws just below.
                    currentSrcMatrix = srcMatrixes.FirstOrDefault(m => m.ID == sourceMatrixID);
                    if (currentSrcMatrix == null)
                        throw new InvalidOperationException(string.Format("undefined Source Derivation matrix: ID {0} not found", sourceMatrixID));
                    break;
                default:
                    throw new InvalidOperationException(string.Format("undefined referenceCache type {0} - cannot process montage", montage.ReferenceType));
            }
            for (int curLine = 0; curLine < montage.MontageLines.Count; curLine++)
            {
                MontageLine line = montage.MontageLines[curLine];
                switch (line.DerivationType)
                {
                    case DerivationType.NotPresent:
                    case DerivationType.ReferenceReference:
                        // Such lines carry no samples, and a fresh empty array is stored on every
                        // call.
                        outputLines[curLine] = new double[0];
                        break;
                    // NotInv electrode minus the reference; under SRC the matrix row of the NotInv
                    // electrode is used instead.
                    case DerivationType.ReferenceNotInv:
                        if (montage.ReferenceType == ReferenceType.SRC)
                            outputLines[curLine] = GetSingleLineSrcNotInv(currentSrcMatrix, line, data, activeElectrodes, outputLines[curLine]);
                        else
                            outputLines[curLine] = GetSingleLineReferenceNotInv(referenceCache, line, data, activeElectrodes, outputLines[curLine]);
                        break;
                    // Reference minus the Inv electrode; under SRC the Inv electrode's matrix row
                    // is used, with its sign inverted.
                    case DerivationType.InvReference:
                        if (montage.ReferenceType == ReferenceType.SRC)
                            outputLines[curLine] = GetSingleLineInvSrc(currentSrcMatrix, line, data, activeElectrodes, outputLines[curLine]);
                        else
                            outputLines[curLine] = GetSingleLineInvReference(referenceCache, line, data, activeElectrodes, outputLines[curLine]);
                        break;
                    // Bipolar line between two electrodes; it needs no reference.
                    case DerivationType.InvNotInv:
                        outputLines[curLine] = GetSingleLineInvNotInv(line, data, activeElectrodes, outputLines[curLine]);
                        break;
                    // Synthetic sync and trigger line that uses no electrode pair.
                    case DerivationType.GeneratedMarker:
                        outputLines[curLine] = GetSingleLineGeneratedMarker(data, activeElectrodes, outputLines[curLine], begin, digitalTriggerOnGeneratedMarkerPositions);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("undefined derivation type {0} - cannot mount line", montage.MontageLines[curLine].DerivationType));
                }
            }
            return outputLines;
        }

        /// <summary>
        /// Computes NotInv minus Inv sample by sample, so NotInv 12.0 and Inv 5.0 give 7.0. Both
        /// electrodes must be in activeElectrodes; otherwise IndexOf returns -1 and the data lookup
        /// throws. The length comes from the Inv channel, so the NotInv channel must be at least
        /// that long.
        /// </summary>
        double[] GetSingleLineInvNotInv(MontageLine line, List<double[]> data, List<Electrode> activeElectrodes, double[] outputLineCache)
        {
            #region Check Null
            if (line == null)
                throw new ArgumentNullException("line");

            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Count == 0)
                throw new ArgumentException("data is empty");

            if (activeElectrodes == null)
                throw new ArgumentNullException("activeElectrodes");
            if (activeElectrodes.Count == 0)
                throw new ArgumentException("activeElectrodes is empty");
            #endregion

            double[] dataInv = data[activeElectrodes.IndexOf(line.ElectrodeInv)];
            double[] dataNotInv = data[activeElectrodes.IndexOf(line.ElectrodeNotInv)];
            // No clearing is needed because the loop writes every element.
            double[] output = GetMemoryCache(outputLineCache, dataInv.Length);

            for (int i = 0; i < dataInv.Length; i++)
                output[i] = dataNotInv[i] - dataInv[i];

            return output;
        }

        /// <summary>
        /// The output is NotInv minus the reference, so a sample of 30.0 with a reference of 8.0
        /// gives 22.0.
        /// </summary>
        double[] GetSingleLineReferenceNotInv(double[] reference, MontageLine line, List<double[]> data, List<Electrode> activeElectrodes, double[] outputLineCache)
        {
            #region Check Null
            if (line == null)
                throw new ArgumentNullException("line");

            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Count == 0)
                throw new ArgumentException("data is empty");

            if (activeElectrodes == null)
                throw new ArgumentNullException("activeElectrodes");
            if (activeElectrodes.Count == 0)
                throw new ArgumentException("activeElectrodes is empty");
            #endregion

            double[] dataNotInv = data[activeElectrodes.IndexOf(line.ElectrodeNotInv)];
            double[] output = GetMemoryCache(outputLineCache, dataNotInv.Length);

            // With no reference (G2, or AVG/A1A2 without suitable electrodes) or on a non-EEG
            // channel, the signal is copied unchanged.
            if (reference == null || line.ChannelType != ChannelType.Eeg)
            {
                for (int i = 0; i < dataNotInv.Length; i++)
                    output[i] = dataNotInv[i];
            }
            else
            {
                for (int i = 0; i < dataNotInv.Length; i++)
                    output[i] = dataNotInv[i] - reference[i];
            }

            return output;
        }

        /// <summary>
        /// The output is the reference minus Inv, so the Inv electrode appears with inverted sign:
        /// Inv 6.0 and reference 2.0 give -4.0.
        /// </summary>
        double[] GetSingleLineInvReference(double[] reference, MontageLine line, List<double[]> data, List<Electrode> activeElectrodes, double[] outputLineCache)
        {
            #region Check Null
            if (line == null)
                throw new ArgumentNullException("line");

            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Count == 0)
                throw new ArgumentException("data is empty");

            if (activeElectrodes == null)
                throw new ArgumentNullException("activeElectrodes");
            if (activeElectrodes.Count == 0)
                throw new ArgumentException("activeElectrodes is empty");
            #endregion

            double[] dataInv = data[activeElectrodes.IndexOf(line.ElectrodeInv)];
            double[] output = GetMemoryCache(outputLineCache, dataInv.Length);

            // Without a reference, or on non-EEG channels, only the negated Inv signal remains.
            if (reference == null || line.ChannelType != ChannelType.Eeg)
            {
                for (int i = 0; i < dataInv.Length; i++)
                    output[i] = -dataInv[i];
            }
            else
            {
                for (int i = 0; i < dataInv.Length; i++)
                    output[i] = reference[i] - dataInv[i];
            }

            return output;
        }

        /// <summary>
        /// Builds the line as a weighted sum of channels, using the matrix row found for the second
        /// item of InvNotInvElectrodeIDs. For example, weight 1.0 on the electrode at 10.0 plus
        /// weight -0.25 on four neighbours at 4.0 each gives 10.0 - 4.0 = 6.0.
        /// </summary>
        double[] GetSingleLineSrcNotInv(SrcMatrix srcMatrix, MontageLine line, List<double[]> data, List<Electrode> activeElectrodes, double[] outputLineCache)
        {
            #region Check Null
            if (srcMatrix == null)
                throw new ArgumentNullException("srcMatrix");

            if (line == null)
                throw new ArgumentNullException("line");

            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Count == 0)
                throw new ArgumentException("data is empty");

            if (activeElectrodes == null)
                throw new ArgumentNullException("activeElectrodes");
            if (activeElectrodes.Count == 0)
                throw new ArgumentException("activeElectrodes is empty");
            #endregion

            // Cleared because the sum below accumulates with +=, and a reused buffer would
            // otherwise add to the previous call's values. The buffer is sized from data[0], so
            // every summed channel is expected to share that length.
            double[] output = GetMemoryCache(outputLineCache, data[0].Length, true);
            SrcMatrixLine matrixLine = srcMatrix.Lines.Find(l => l.ElectrodeID == line.InvNotInvElectrodeIDs.Item2);

            // With no matrix row for this electrode, the line falls back to the raw NotInv signal.
            if (matrixLine == null)
            {
                double[] dataNotInv = data[activeElectrodes.IndexOf(line.ElectrodeNotInv)];
                for (int i = 0; i < dataNotInv.Length; i++)
                    output[i] = dataNotInv[i];
            }
            else
            {
                // Zero weights are skipped since they add nothing to the sum.
                foreach (var weightedElectrode in matrixLine.MatrixWeights.FindAll(w => w.Weight != 0).ToList())
                {
                    Electrode electrode = activeElectrodes.Find(e => e.ID == weightedElectrode.ElectrodeID);
                    // Weighted electrodes that are not active are left out, and the sum then uses
                    // only the remaining weights.
                    if (electrode == null)
                        continue;
                    double[] currentElectrodeData = data[activeElectrodes.IndexOf(electrode)];
                    double weight = weightedElectrode.Weight;
                    for (int i = 0; i < currentElectrodeData.Length; i++)
                        output[i] += weight * currentElectrodeData[i];
                }
            }

            return output;
        }

        /// <summary>
        /// Mirrors GetSingleLineSrcNotInv for the Inv side. It uses the row of the first item of
        /// InvNotInvElectrodeIDs and subtracts each weighted channel, so the result is the negated
        /// source derivation.
        /// </summary>
        double[] GetSingleLineInvSrc(SrcMatrix srcMatrix, MontageLine line, List<double[]> data, List<Electrode> activeElectrodes, double[] outputLineCache)
        {
            #region Check Null
            if (srcMatrix == null)
                throw new ArgumentNullException("srcMatrix");

            if (line == null)
                throw new ArgumentNullException("line");

            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Count == 0)
                throw new ArgumentException("data is empty");

            if (activeElectrodes == null)
                throw new ArgumentNullException("activeElectrodes");
            if (activeElectrodes.Count == 0)
                throw new ArgumentException("activeElectrodes is empty");
            #endregion

            // Cleared because the loop below accumulates with -=.
            double[] output = GetMemoryCache(outputLineCache, data[0].Length, true);
            SrcMatrixLine matrixLine = srcMatrix.Lines.Find(l => l.ElectrodeID == line.InvNotInvElectrodeIDs.Item1);

            if (matrixLine == null)
            {
                // With no matrix row, the line falls back to the negated raw Inv signal, matching
                // the non-SRC Inv case.
                double[] dataInv = data[activeElectrodes.IndexOf(line.ElectrodeInv)];
                for (int i = 0; i < dataInv.Length; i++)
                    output[i] = -dataInv[i];
            }
            else
            {
                foreach (var weightedElectrode in matrixLine.MatrixWeights.FindAll(w => w.Weight != 0).ToList())
                {
                    Electrode electrode = activeElectrodes.Find(e => e.ID == weightedElectrode.ElectrodeID);
                    if (electrode == null)
                        continue;
                    double[] currentElectrodeData = data[activeElectrodes.IndexOf(electrode)];
                    double weight = weightedElectrode.Weight;
                    for (int i = 0; i < currentElectrodeData.Length; i++)
                        output[i] -= weight * currentElectrodeData[i];
                }
            }

            return output;
        }
        /// <summary>
        /// Generates a square wave of +50 and -50 with a one-second period, high for the first half
        /// of each second. It can also overwrite single samples with the first electrode's
        /// PhysicMax at digital trigger times.
        /// </summary>
        double[] GetSingleLineGeneratedMarker(List<double[]> data, List<Electrode> activeElectrodes, double[] outputLineCache, DateTime? begin = null, List<DateTime> digitalTriggerOnGeneratedMarkerPositions = null)
        {
			if (data == null)
				throw new ArgumentNullException("data");
			if (data.Count == 0)
				throw new ArgumentException("data is empty");

			if (activeElectrodes == null)
				throw new ArgumentNullException("activeElectrodes");
			if (activeElectrodes.Count == 0)
				throw new ArgumentException("activeElectrodes is empty");

			// The length is that of the longest channel; when every channel is empty, the result
			// is an empty line.
			int length = data.Max(d => d.Length);
			if (length == 0)
				return new double[0];

			// The sample rate of the first active electrode drives the wave and the trigger
			// positions.
			int sampleFrequency = activeElectrodes.First().SampleFrequency;
			int synchPeriod = sampleFrequency / 2;
			double[] output = GetMemoryCache(outputLineCache, length);
			int offset = 0;

			// The offset aligns the wave's phase to whole seconds of begin, using only its
			// millisecond part. At 256 Hz and 250 ms the offset is 250*256/1000 = 64, so the first
			// 64 samples (j 64..127) are +50 and the wave drops to -50 at j 128.
			if (begin.HasValue)
				offset = begin.Value.Millisecond * sampleFrequency / 1000;

			// calculates synch signal
			for (long i = 0, j = offset; i < length; i++, j++)
			{
				if (j % sampleFrequency < synchPeriod)
					output[i] = 50.0D;
				else
					output[i] = -50.0D;
			}

			// calculates synch signal for digital trigger
			if (digitalTriggerOnGeneratedMarkerPositions != null)
			{
				// Triggers are placed only when a begin time is known, since positions are
				// measured from it.
				if (digitalTriggerOnGeneratedMarkerPositions.Count != 0 && begin != null)
				{
					double max = (double)activeElectrodes.First().PhysicMax;

					// compute positions
					var datapos = digitalTriggerOnGeneratedMarkerPositions.Select(p => (p - begin.Value).ToSamples(sampleFrequency)).ToList();

					// Each trigger time is now a sample index relative to begin; positions before
					// begin or past the line's end are ignored.
					foreach (var pos in datapos)
					{
						if (pos >= 0 && pos < length)
							output[pos] = max;
					}
				}
			}

			return output;
		}

        /// <summary>
        /// Averages, sample by sample, the channels of electrodes flagged IsInAvg, so values 2.0,
        /// 4.0 and 9.0 give 5.0. Returns null when no electrode is flagged, which makes referenced
        /// lines use the unreferenced signal.
        /// </summary>
        double[] CalculateAvgReference(List<double[]> data, List<Electrode> activeElectrodes, double[] reference)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Count == 0)
                throw new ArgumentException("data is empty");

            if (activeElectrodes == null)
                throw new ArgumentNullException("activeElectrodes");
            if (activeElectrodes.Count == 0)
                throw new ArgumentException("activeElectrodes is empty");

            int[] avgElectrodesIndices = activeElectrodes.Where(e => e.IsInAvg).Select(e => activeElectrodes.IndexOf(e)).ToArray();

            if (avgElectrodesIndices.Length == 0)
                return null;

            // The passed buffer is reused only if its length matches data[0]; a reused buffer must
            // be zeroed before the sums start.
            if (reference == null || reference.Length != data[0].Length)
            {
                reference = new double[data[0].Length];
            }
            else
            {
                for (int i = 0; i < reference.Length; i++)
                    reference[i] = 0;
            }

            // Each averaged channel must be at least as long as data[0], since the inner loop runs
            // over the reference length.
            for (int i = 0; i < avgElectrodesIndices.Length; i++)
            {
                double[] electrodeData = data[avgElectrodesIndices[i]];

                for (int j = 0; j < reference.Length; j++)
                    reference[j] += electrodeData[j];
            }

            double divider = avgElectrodesIndices.Length;
            for (int i = 0; i < reference.Length; i++)
                reference[i] = reference[i] / divider;

            return reference;
        }

        /// <summary>
        /// Mean of the two ear electrodes, so A1 at 10.0 and A2 at 20.0 give 15.0. The reference
        /// exists only when exactly two active electrodes carry IsA1 or IsA2. None, one or three
        /// such electrodes yield null, and referenced lines then fall back to the unreferenced
        /// signal.
        /// </summary>
        double[] CalculateA1A2Reference(List<double[]> data, List<Electrode> activeElectrodes, double[] reference)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Count == 0)
                throw new ArgumentException("data is empty");

            if (activeElectrodes == null)
                throw new ArgumentNullException("activeElectrodes");
            if (activeElectrodes.Count == 0)
                throw new ArgumentException("activeElectrodes is empty");

            int[] avgElectrodesIndices = activeElectrodes.Where(e => e.IsA1 || e.IsA2).Select(e => activeElectrodes.IndexOf(e)).ToArray();

            if (avgElectrodesIndices.Length == 2)
            {
                if (reference == null || reference.Length != data[0].Length)
                {
                    reference = new double[data[0].Length];
                }
                else
                {
                    for (int i = 0; i < reference.Length; i++)
                        reference[i] = 0;
                }

                for (int i = 0; i < avgElectrodesIndices.Length; i++)
                {
                    double[] electrodeData = data[avgElectrodesIndices[i]];

                    for (int j = 0; j < reference.Length; j++)
                        reference[j] += electrodeData[j];
                }

                double divider = avgElectrodesIndices.Length;
                for (int i = 0; i < reference.Length; i++)
                    reference[i] = reference[i] / divider;
            }
            else
            {
                reference = null;
            }

            return reference;
        }

        /// <summary>
        /// Returns the given array when its length matches, otherwise a new zero-filled array of
        /// cacheLength. A reused array keeps its old contents unless clearMemory is set, so callers
        /// that accumulate must ask for clearing, while callers that overwrite every element need
        /// not.
        /// </summary>
        static double[] GetMemoryCache(double[] cache, int cacheLength, bool clearMemory = false)
        {
            if(cache == null || cache.Length!=cacheLength)
                return new double[cacheLength];

            if (clearMemory)
                Array.Clear(cache, 0, cache.Length);

            return cache;
        }
    }
}
