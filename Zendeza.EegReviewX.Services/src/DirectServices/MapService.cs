/*
 * Produces per-electrode map data from EEG trace samples: filtered amplitudes at cursor times, and
 * power spectra or band powers averaged over time. Each path reads raw samples for the electrodes
 * flagged IsInMap through the trace data service and runs them through one of two multi-line IIR
 * filter banks, which the matching Initialize method sizes to the map electrode count first. The
 * spectral paths cut a span into one-minute chunks and split each chunk into half-overlapping
 * epochs zero-padded to a power-of-two number of seconds. Each epoch goes through an FFT and a
 * PSD, and the spectrum is resampled back onto the requested resolution when padding changed the
 * bin spacing. Both banks are instance state reused across calls.
 */
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Calculations;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.Calculations.Fourier;
using Zendeza.Framework.Filtering;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Domain.Types;

namespace Zendeza.EegReviewX.Services.DirectServices
{
	public class MapService
	{
		/// <summary>
		/// Static, so this one lock serializes the epoch-result adds in ProcessPsd across every
		/// instance and every thread.
		/// </summary>
		private static Mutex mutex = new Mutex();
		private readonly int samplingFrequency;
		private readonly EegService visitService;
		private readonly TraceDataService traceDataService;
		/// <summary>
		/// Resolved from the service container during field initialization, before the constructor
		/// body runs.
		/// </summary>
		private readonly ISettingsService settingsService
			= IocServiceContainer.GetService<ISettingsService>();        
		private readonly MultiLineFilterBank mapAmplitudeMultiLineFilterBank = new MultiLineFilterBank();
		private readonly MultiLineFilterBank mapFrequencyMultiLineFilterBank = new MultiLineFilterBank();
		/// <summary>
		/// Chunk length for spectral reads: spans are fetched and filtered one minute at a time,
		/// and the last chunk is clipped to the span end.
		/// </summary>
		private TimeSpan durationOfSingleSegment = TimeSpan.FromMinutes(1);
		

		public MapService(EegService visitService, int windowId)
		{
			this.visitService = visitService;
			this.traceDataService = visitService.GetTraceDataService(windowId);
			// Read once here and used for every filter setting, sample offset and epoch size in
			// this instance.
			samplingFrequency = visitService.GetMultiExamInfoTrace().MainSamplingFrequency;
		}

		#region Filters

		/// <summary>
		/// One identical setting per map electrode, so line i of the bank filters electrode i of
		/// GetMapElectrodes; with no map electrodes the bank is left as it was.
		/// </summary>
		public void InitializeAmplitudeMapFilters(MapAmplitudeSettings settings)
		{
			int numberOfMapLines = GetMapElectrodes().Count;
			if (numberOfMapLines == 0)
			{
				return;
			}

			var filterSettings =
				new List<FilterBankSetting>(numberOfMapLines);

			var notchFrequency = this.settingsService.GetNotchFilterFrequency();

			for (int i = 0; i < numberOfMapLines; i++)
			{
				filterSettings.Add(new FilterBankSetting(samplingFrequency, FilterType.Iir,
				                                  (double)settings.LowPassFilter, (double)settings.HighPassFilter,
				                                  notchFrequency,
				                                  NotchType.Iir, settings.UseNotchFilter));
			}

			mapAmplitudeMultiLineFilterBank.Initialize(filterSettings);
		}

		/// <summary>
		/// Same setup as the amplitude filters, but it fills the bank that both spectral methods
		/// use, so call it before them.
		/// </summary>
		public void InitializeFrequencyMapFilters(
			MapFrequencySettings settings)
		{
			int numberOfMapLines = GetMapElectrodes().Count;
			if (numberOfMapLines == 0)
			{
				return;
			}

			var filterSettings =
				new List<FilterBankSetting>(numberOfMapLines);

			var notchFrequency = this.settingsService.GetNotchFilterFrequency();

			for (int i = 0; i < numberOfMapLines; i++)
			{
				filterSettings.Add(new FilterBankSetting(samplingFrequency, FilterType.Iir,
				                                  (double)settings.LowPassFilter, (double)settings.HighPassFilter,
				                                  notchFrequency,
				                                  NotchType.Iir, settings.UseNotchFilter));
			}

			mapFrequencyMultiLineFilterBank.Initialize(filterSettings);
		}
		#endregion        

		/// <summary>
		/// Keeps the ActiveElectrodes order. The spectral methods size their per-line arrays from
		/// this count, so it has to match the number of lines the trace data service returns.
		/// </summary>
		public List<Electrode> GetMapElectrodes()
		{
			if (visitService == null)
			{
				throw new InvalidOperationException("visitService is null");
			}
			return
				visitService.ConnectService
					.GetConnect().ActiveElectrodes
					.Where(x => x.IsInMap).ToList();
		}

		#region Operations

		[Obsolete]
		public List<double[]> GetAmplitudeMapDataFiltered(List<DateTime> dates,
			MapAmplitudeSettings settings)
		{
			if (visitService == null)
			{
				throw new InvalidOperationException("visitService is null");
			}

			var settlingTime = mapAmplitudeMultiLineFilterBank.TotalFiltersSettlingTime;
			var startDate = dates[0];
			var totalDuration = DefineTotalDuration(dates);

			var eegDataRaw = traceDataService.GetMapRawData(startDate, totalDuration);
			// Builds its own filters on each call instead of using the instance bank.
			var eegData = FilterEegData(eegDataRaw, samplingFrequency, settings);

			return eegData; // List of arrays of eeg data. every electrode in it's own list
		}

		public List<Tuple<DateTime, float[]>> GetAmplitudeMapData(List<DateTime> cursorPositions)
		{
			if (visitService == null)
			{
				throw new InvalidOperationException("visitService is null");
			}

			// Reading starts one settling time before the first cursor, and the duration grows by
			// the same amount. For example, a 2 s settling time with cursors at 10 s and 13 s
			// reads from 8 s for 4 s + 2 s = 6 s.
			var startDate = cursorPositions[0] - mapAmplitudeMultiLineFilterBank.TotalFiltersSettlingTime;
			var totalDuration = DefineTotalDuration(cursorPositions) + mapAmplitudeMultiLineFilterBank.TotalFiltersSettlingTime;

			var eegDataRaw = traceDataService.
				GetMapRawData(startDate, totalDuration).Select(d => d.Data). // проекция
				ToList();

			var filteredData = mapAmplitudeMultiLineFilterBank.ProcessWithSettlingTime(eegDataRaw);

			var data = new List<Tuple<DateTime, float[]>>();

			// Each cursor gets one value per electrode, taken at the cursor's offset from the
			// first cursor.
			foreach (var date in cursorPositions)
			{
				var datePoint = new Tuple<DateTime, float[]>(date,
					PrepareAmplitudeData(filteredData, samplingFrequency, date, cursorPositions[0]));

				data.Add(datePoint);
			}

			return data;
		}

		private float[] PrepareAmplitudeData(List<double[]> filteredData,
			int samplingFrequency, DateTime currentDate, DateTime firstDate)
		{
			// Offsets are counted from the first cursor, so the filtered arrays are indexed as if
			// sample 0 lies at that cursor; cursor positions must not precede the first one.
			long individualSegmentOffsetInSamples =
				(currentDate-firstDate).ToSamples(samplingFrequency);

			var result = new float[filteredData.Count];

			for (int i = 0; i < filteredData.Count; i++)
			{
				// An offset past the end of a line leaves that electrode's value at 0.
				if (individualSegmentOffsetInSamples < filteredData[i].Length)
				{
					result[i] =
						(float)filteredData[i][
							individualSegmentOffsetInSamples];
				}
			}

			return result;
		}

		/// <param name="frequencyResolution">Frequency resolution</param>
		public List<float[]> CalculatePsdPowerSpectrum(DateTime begin, TimeSpan duration,
			decimal frequencyResolution, ReferenceType referenceType,
			Guid sourceReferenceMatrixId, bool applyDetrending, bool applyTapering)
		{
			if (visitService == null)
			{
				throw new InvalidOperationException("visitService is null");
			}

			int numberOfMapLines = GetMapElectrodes().Count;
			// The epoch length in whole seconds is the reciprocal of the resolution, truncated:
			// 0.5 Hz gives 2 s and 0.25 Hz gives 4 s.
			int epochFftInSeconds =
				(int)(new decimal(1) / frequencyResolution);

			float[][] result = new float[numberOfMapLines][];

			for (int i = 0; i < numberOfMapLines; i++)
			{
				// One row per map electrode with samplingFrequency·epoch/2 bins; for example, 256
				// Hz and 2 s give 256 bins.
				result[i] = new float[samplingFrequency * epochFftInSeconds / 2];
			}

			// For example, 150 s gives 3 chunks of 60, 60 and 30 s, and the last one is clipped to
			// the end of the span.
			int count =
				(int)Math.Ceiling(duration.TotalSeconds / this.durationOfSingleSegment.TotalSeconds);

			for (int chunk = 0; chunk < count; chunk++)
			{
				DateTime currentBegin =
					begin.AddSeconds(chunk * this.durationOfSingleSegment.TotalSeconds);

				TimeSpan currentDuration =
					durationOfSingleSegment < begin + duration - currentBegin ? durationOfSingleSegment : begin + duration - currentBegin;

				var eegDataRaw =
					traceDataService.GetMapRawDataReferenced(referenceType, sourceReferenceMatrixId, currentBegin, currentDuration)
					.Select(d => d.Data).ToList(); // проекция массивов выбранных каналов

				// Each chunk goes through the bank's settling-time processing; the bank is not
				// reset between chunks here.
				var filteredData = mapFrequencyMultiLineFilterBank.ProcessWithSettlingTime(eegDataRaw);

				for (int map = 0; map < filteredData.Count; map++)
				{
					int epochsProcessed;
					List<double[]> psdData =
						ProcessPsd(filteredData[map], samplingFrequency, epochFftInSeconds, applyDetrending, applyTapering,
							out epochsProcessed);
					List<double> powerData = SumPsd(psdData);

					for (int fft = 0; fft < powerData.Count; fft++)
					{
						// Each chunk adds the sum of its epoch spectra divided by the chunk count,
						// so the result averages per-chunk sums, not single epochs.
						result[map][fft] += (float)(powerData[fft] / count);
					}
				}
			}

			return result.ToList();
		}

		public async Task<List<float[]>> CalculatePsdPowerInBandsAsync(
			List<Tuple<DateTime, DateTime>> intervals, 
			List<Tuple<decimal, decimal>> frequencyBands,
			decimal frequencyResolution, ReferenceType referenceType,
			Guid sourceReferenceMatrixId, bool applyDetrending, bool applyTapering,
			IProgress<int> progress,
			CancellationToken cancellationToken)
		{
			if (visitService == null)
			{
				throw new InvalidOperationException("visitService is null");
			}

			Stopwatch stopwatch = Stopwatch.StartNew();
			cancellationToken.ThrowIfCancellationRequested();

			int numberOfMapLines = GetMapElectrodes().Count;

			int epochFftSeconds =
				(int)(new decimal(1) / frequencyResolution);

			// Indexed band first, then electrode: result[band][line].
			float[][] result = new float[frequencyBands.Count][];

			for (int i = 0; i < result.Length; i++)
			{
				result[i] = new float[numberOfMapLines];
			}

			await Task.Run(() =>
			{
				progress?.Report(0);
				// This first pass only counts chunks for the progress percentage. An interval
				// shorter than one epoch is stretched to one epoch, so even an empty interval
				// counts one chunk.
				int totalPowerOfTwoEpochs = 0;

				foreach (var interval in intervals)
				{
					var begin = interval.Item1;
					var duration = interval.Item2 - interval.Item1;
					var totalDuration = TimeSpan.FromSeconds(Math.Max(duration.TotalSeconds, epochFftSeconds));
					totalPowerOfTwoEpochs +=
						(int)Math.Ceiling(totalDuration.TotalSeconds / this.durationOfSingleSegment.TotalSeconds);
				}

				int chunk = 0;
				int totalEpochsProcessed = 0;
				var sumFftOutput = new List<double[]>();

				for (int eqMapLineIdx = 0; eqMapLineIdx < numberOfMapLines; eqMapLineIdx++)
				{
					// Running per-line sums of epoch spectra across every interval and chunk,
					// sized samplingFrequency·epoch.
					sumFftOutput.Add(new double[samplingFrequency * epochFftSeconds]);
				}

				foreach (var interval in intervals)
				{
					// Reset per interval so filter state does not carry across the gap between
					// intervals; chunks inside one interval continue the bank's state without
					// settling time.
					mapFrequencyMultiLineFilterBank.Reset();

					var begin = interval.Item1;
					var duration = interval.Item2 - interval.Item1;
					var totalDuration = TimeSpan.FromSeconds(Math.Max(duration.TotalSeconds, epochFftSeconds));
					int count =
						(int)Math.Ceiling(totalDuration.TotalSeconds / this.durationOfSingleSegment.TotalSeconds);

					for (int idx = 0; idx < count; idx++)
					{
						Console.WriteLine(@"processing % {0}", (int)(100d * (chunk + 1) / totalPowerOfTwoEpochs));

						// On cancellation the lambda returns early and the method still returns
						// result, whose values are all zero because bands are written only after
						// every chunk.
						if (cancellationToken.IsCancellationRequested)
						{
							Console.WriteLine(@"processing cancelled");
							progress?.Report(100);
							return false;
						}

						DateTime currentBegin =
							begin.AddSeconds(idx * this.durationOfSingleSegment.TotalSeconds);

						// Clipped to the real interval end, not the stretched duration, so a short
						// interval reads only its own span.
						var leftSpan = interval.Item2 - currentBegin;
						TimeSpan currentDuration =
							durationOfSingleSegment < leftSpan ? durationOfSingleSegment : leftSpan;

						var eegDataRaw =
							traceDataService.GetMapRawDataReferenced(referenceType, sourceReferenceMatrixId, currentBegin, currentDuration)
							.Select(d => d.Data).ToList(); // проекция массивов выбранных каналов

						var filteredData = mapFrequencyMultiLineFilterBank.ProcessWithoutSettlingTime(eegDataRaw);

						int chunkCount = 0;
						for (int mlIdx = 0; mlIdx < filteredData.Count; mlIdx++)
						{
							// chunkCount is overwritten for each line, so the value kept is the
							// epoch count of the last line in the chunk.
							foreach (double[] psdEpoch in ProcessPsd(filteredData[mlIdx], samplingFrequency, epochFftSeconds, applyDetrending, applyTapering, out chunkCount))
							{
								for (int eIdx = 0; eIdx < psdEpoch.Length; eIdx++)
								{
									sumFftOutput[mlIdx][eIdx] += psdEpoch[eIdx];
								}
							}
						}

						// Epochs are counted once per chunk, not once per line, so dividing the
						// per-line sums by this total gives each line's mean spectrum.
						totalEpochsProcessed += chunkCount;

						if (progress != null)
						{
							progress.Report((int)(100d * (chunk + 1) / totalPowerOfTwoEpochs));
						}
						++chunk;
					}
				}

				// convert cumulative sum->mean before macro epoch process
				foreach (var line in sumFftOutput)
				{
					for (int epIdx = 0; epIdx < line.Length; epIdx++)
					{
						line[epIdx] /= totalEpochsProcessed;
					}
				}

				for (int idx = 0; idx < numberOfMapLines; idx++)
				{
					var bands =
						CalculateChannelBandsPower(sumFftOutput[idx], epochFftSeconds, frequencyBands);
					for (int bandIdx = 0; bandIdx < frequencyBands.Count; bandIdx++)
					{
						result[bandIdx][idx] = bands[bandIdx];
					}
				}

				return true;
			});

			Console.WriteLine(@"CalculatePsdPowerInBandsAsync elapsed={0}ms", stopwatch.ElapsedMilliseconds);
			return result.ToList();
		}
		#endregion

		#region Internal methods

		/// <summary>
		/// Span from the first to the last date plus one second: 10:00:00 and 10:00:05 give 6 s,
		/// and a single date gives 1 s. The last date is assumed to be the latest.
		/// </summary>
		private TimeSpan DefineTotalDuration(List<DateTime> dates)
		{
			if (dates.Count == 1)
			{
				return new TimeSpan(0, 0, 1);
			}
			return dates[dates.Count - 1] - dates[0] + new TimeSpan(0, 0, 1);
		}

		[Obsolete]
		private List<double[]> FilterEegData(List<ElectrodeData> eegDataRaw,
			int samplingFrequency, MapAmplitudeSettings settings)
		{
			// The same three filter instances process every electrode in turn, in the order
			// low-pass, high-pass, notch.
			var filterLPF =
				new IirLowPass(samplingFrequency, (double)settings.LowPassFilter);
			var filterHPF = new IirHighPass(samplingFrequency,
				(double)settings.HighPassFilter);
			var filterNotch = new NotchFilter(samplingFrequency, 50);

			if (settings.UseNotchFilter)
			{
				filterNotch.Enabled = true;
			}
			else
			{
				filterNotch.Enabled = false;
			}

			var result = new List<double[]>(eegDataRaw.Count);

			for (int i = 0; i < eegDataRaw.Count; i++)
			{
				double[] dataOfEletrode = filterLPF.ProcessSamples(eegDataRaw[i].Data);
				dataOfEletrode = filterHPF.ProcessSamples(dataOfEletrode);
				dataOfEletrode = filterNotch.ProcessSamples(dataOfEletrode);
				result.Add(dataOfEletrode);
			}

			return result;
		}

		private List<double[]> ProcessPsd(double[] filteredArray, int samplingFrequency,
			int epochFftSeconds, bool detrending, bool tapering, 
			out int epochsProcessed)
		{
			// Epochs of epochFftSeconds start every half epoch. For example, a 60 s line with 4 s
			// epochs gives 60/2 = 30 epochs starting at 0, 2, …, 58 s. The last epoch is cut at
			// the line end, and the rest of its padded buffer stays zero.
			int durationInSample = filteredArray.Length;
			int durationInSeconds =
				(int)Math.Round((double)durationInSample / samplingFrequency, MidpointRounding.AwayFromZero);

			// Rounds the epoch up to a power of two in seconds: 3 s becomes 4, and 4 s stays 4.
			int nextPow2Epoch =
				(int)Math.Pow(2, Math.Ceiling(Math.Log(epochFftSeconds) / Math.Log(2)));

			List<double[]> psdData = new List<double[]>();

			epochsProcessed = durationInSeconds / (epochFftSeconds / 2);

			// Epochs run in parallel and are appended under the mutex in completion order, so the
			// list is unordered; callers only sum it.
			Parallel.For(
				0, epochsProcessed,
				index => {
					int epochBegin = index * (epochFftSeconds / 2) * samplingFrequency;
					int epochEndMin = epochBegin + epochFftSeconds * samplingFrequency;
					int epochEndMax = epochBegin + (durationInSample - epochBegin);
					int epochEnd = epochEndMin < durationInSample ? epochEndMin : epochEndMax;

					// init to next pow2 to not bother about copying data
					double[] epochData = new double[nextPow2Epoch * samplingFrequency];

					for (var i = 0; i < epochEnd - epochBegin; i++)
					{
						epochData[i] = filteredArray[epochBegin + i];
					}

					var result = ProcessEpoch(epochData, samplingFrequency, epochFftSeconds, detrending, tapering);

					mutex.WaitOne();
					psdData.Add(result);
					mutex.ReleaseMutex();

					return;
				});

			return psdData;
		}

		/// <summary>
		/// Detrending and tapering run over the whole padded buffer, trailing zeros included.
		/// Because the FFT length is the padded length, dur equals the power-of-two epoch in
		/// seconds, and the spectrum is resampled only when that differs from the requested epoch.
		/// </summary>
		private double[] ProcessEpoch(double[] x, int samplingFrequency, int epochFFT, bool detrending, bool tapering)
		{
			if (detrending)
			{
				Detrending.Process(x, x.Length);
			}

			if (tapering)
			{
				Tapering.Process(x, x.Length);
			}

			var fft = new Fft(x.Length);
			Complex[] dftOutput = fft.DftOttimaTab(x);
			var dur = (double)x.Length / samplingFrequency;
			if (dur != epochFFT)
			{
				return CorrectZeroPaddingResolution(Psd.Process(dftOutput, samplingFrequency), epochFFT * samplingFrequency, (int)dur * samplingFrequency);
			}

			return Psd.Process(dftOutput, samplingFrequency);
		}

		private List<double> SumPsd(List<double[]> psdData)
		{
			List<double> result = new List<double>();

			// Needs at least one epoch, since the bin count comes from the first spectrum; each
			// bin is summed across all epochs.
			for (int j = 0; j < psdData[0].Count(); j++)
			{
				double fftSum = 0;

				for (int i = 0; i < psdData.Count; i++)
				{
					fftSum += psdData[i][j];
				}

				result.Add(fftSum);
			}

			return result;
		}

		private float[] CalculateChannelBandsPower(double[] psdPower, int epochFftInSeconds,
			List<Tuple<decimal, decimal>> frequencyBands)
		{
			float[] bands = new float[frequencyBands.Count];

			for (int bandIdx = 0; bandIdx < frequencyBands.Count; bandIdx++)
			{
				float sum = 0;
				// Bin i stands for i/epoch Hz, so a band covers bins low·epoch through high·epoch
				// inclusive, with low truncated. For example, 8–12 Hz with 2 s epochs sums bins 16
				// to 24 and divides by 2.
				for (int i = (int)(frequencyBands[bandIdx].Item1 * epochFftInSeconds); i <=
						 frequencyBands[bandIdx].Item2 * epochFftInSeconds; i++)
				{
					sum += (float)psdPower[i];
				}

				bands[bandIdx] = sum / epochFftInSeconds;
			}

			return bands;
		}

		private double[] CorrectZeroPaddingResolution(double[] meanedPsd, int originalSize, int pow2size)
		{
			// We need to restore original PSD from the zero-padded data.
			// Let's remember the algorithm of zero padding data
			// to get next power of two number:
			//
			//   1) calculate Greatest common divisor for two numbers:
			//      number of samples (original, not zero-padded) and
			//      next power of two number (zero-padded number);
			//   2) divide the original number by GCD;
			//   3) divide the next power of two number by GCD;
			//   4) interpolate data from the original number to get
			//      procedure (2) result;
			//   5) decimate previously interpolated data to get the
			//      procedure (3) result.

			int gcd = GCD(pow2size, originalSize);
			// For example, a 3 s epoch padded to 4 s at 256 Hz gives originalSize 768 and pow2size
			// 1024, so the GCD is 256, interpolationFactor is 4 and decimationFactor is 3. As
			// passed below, the spectrum is interpolated by 3 and decimated by 4, going from 0.25
			// Hz bins through 1/12 Hz to 1/3 Hz bins.
			int interpolationFactor = pow2size / gcd;
			int decimationFactor = originalSize / gcd;

			List<double> interpolatedData =
				InterpolateData(meanedPsd, decimationFactor);
			List<double> decimatedData =
				DecimateData(interpolatedData, interpolationFactor);

			return decimatedData.ToArray();
		}

		/// <summary>
		/// Greatest Common Divisor
		/// </summary>
		private int GCD(int num1, int num2)
		{
			// Euclid's algorithm: GCD(1024, 768) → 1024 % 768 = 256 → GCD(768, 256) → remainder 0
			// → 256.
			int remainder = num1 % num2;

			return (remainder == 0) ? num2 : GCD(num2, remainder);
		}
		private double[] Hamming(int sizeOfWindow)
		{
			double[] hamming = new double[sizeOfWindow];

			for (int i = 0; i < sizeOfWindow; i++)
			{
				// For example, N = 4 gives 0.08, 0.54, 1.0, 0.54.
				hamming[i] =
					0.54 - 0.46 * Math.Cos((2 * Math.PI * i) / sizeOfWindow);
			}

			return hamming;
		}

		/// <summary>
		/// Interpolate PSD data
		/// </summary>
		/// <param name="psdData">
		///  PSD chart data
		/// </param>
		/// <param name="interpolationFactor">
		/// At this range Y-data counts
		/// </param>
		/// <returns>
		/// Interpolated data where frequency resolution
		/// is calculated as
		/// psdData.Length * interpolationFactor / fftResolution
		/// </returns>
		private List<double> InterpolateData(double[] psdData, int interpolationFactor)
		{
			var interpolatedData =
				new List<double>();

			// Each adjacent pair yields factor points from the first value toward the second,
			// excluding the second. N inputs therefore give (N−1)·factor outputs and the final
			// input is dropped; for example, 0 and 3 with factor 3 give 0, 1, 2.
			for (int i = 1; i < psdData.Length; i++)
			{
				double sampleStart =
					psdData[i - 1];
				double sampleEnd = psdData[i];

				for (int j = 0; j < interpolationFactor; j++)
				{
					float coefficient =
						(float) j/(float) interpolationFactor;

					interpolatedData.Add(
						(1 - coefficient)*sampleStart
						+ coefficient*sampleEnd);
				}
			}

			return interpolatedData;
		}

		/// <summary>
		/// Decimate PSD data
		/// </summary>
		/// <param name="interpolatedData">
		/// PSD data with interpolated data inside
		/// </param>
		private List<double> DecimateData(
			List<double> interpolatedData, 
			int decimationFactor)
		{
			var decimatedData = new List<double>();
			// Keeps indices 0, factor, 2·factor and so on, so M points give ceil(M/factor).
			for (int i = 0; i < interpolatedData.Count; i += decimationFactor)
			{
				decimatedData.Add(interpolatedData[i]);
			}

			return decimatedData;
		}

		#endregion

		#region Diagnostics

		private void DumpPsdInBands(List<Electrode> electrodes, List<float[]> result)
		{
			var sb = new StringBuilder();
			// Overwrites psd_in_bands.txt in the working directory. It writes a header of
			// electrode labels, then one row per result array, with each field padded to 10
			// characters and values shown to one decimal place.
			using (var sw = new StreamWriter("psd_in_bands.txt"))
			{
				foreach (var e in electrodes)
				{
					sb.Append(e.NotInvertingInputLabel.PadRight(10));
				}
				sw.WriteLine(sb.ToString());

				foreach (var f in result)
				{
					sb.Clear();
					for (int i = 0; i < f.Length; i++)
					{
						sb.Append(f[i].ToString("F1").PadRight(10));
					}
					sw.WriteLine(sb.ToString());
				}
			}
		}
		#endregion
	}
}
