/*
 * Turns a complex spectrum into a one-sided, scaled power spectrum or cross-spectrum magnitude,
 * and measures beat-to-beat intervals in a signal fed in blocks. Psd is stateless, and
 * PsdArrayLength gives the length its two methods return for a given input length. Tachogram must
 * have Init called before Process. Its smoothing buffer, a peak search still in progress and the
 * last peak position carry over between Process calls, so an interval can span two blocks. Max,
 * Min and Avg describe only the intervals closed during the latest Process call.
 */
using System;
using System.Numerics;

namespace Zendeza.Framework.Calculations.Analysis
{
    //  Computa il Power Spectral Density di x(n)
    //      X(k)=rfft(x)
    //      x=x(1:fix(end/2)+1);
    //  	PSD  = abs(X).^2
    //  	psd(2:end-1)=2*psd(2:end-1); % psd utile
    public static class Psd
    {
        /// <summary>
        /// Number of non-negative frequency bins, ceil((n+1)/2): n=8 gives 5 (DC to Nyquist), n=7
        /// gives 4.
        /// </summary>
        public static int PsdArrayLength(int xArrayLength)
        {
            return (int)Math.Ceiling((decimal)(xArrayLength + 1) / 2);
        }

        /// <summary>
        /// x is taken as an already computed spectrum; only its first ceil((n+1)/2) bins are read,
        /// and the result has that length.
        /// </summary>
        public static double[] Process(Complex[] x, double fSampling)
        {
            int xLength = x.Length;
            // Same formula as PsdArrayLength, so callers can size buffers with it.
            int xscaleFactor = (int)Math.Ceiling((decimal) (xLength + 1) / 2); //  usabile spettro periodo positivo lunghezza

            double[] psd = new double[xscaleFactor];

            for (int i = 0; i < xscaleFactor; i++)
                psd[i] = (x[i].Real * x[i].Real) + (x[i].Imaginary * x[i].Imaginary); // = abs(X)^2

            // tx is the record length in seconds and ttx the sample period, so fScale reduces to
            // 1/(fSampling*n); for fSampling=100 and n=8 that is 0.0001/0.08 = 0.00125.
            double tx = xLength/fSampling;
            double ttx = tx/xLength;
            double fScale = (ttx*ttx)/(tx);

            for (int i = 0; i < xscaleFactor; i++)
                psd[i] *= fScale;

            // Folding the negative frequencies doubles every bin except DC and, for even n,
            // Nyquist: n=8 doubles bins 1 to 3 and leaves 0 and 4, while n=7 doubles bins 1 to 3
            // and leaves only 0.
            int iterations = (xLength%2 != 0) ? xscaleFactor : xscaleFactor - 1;

            for (int i = 1; i < iterations; i ++)
                psd[i] *= 2;

            return psd;
        }

        /// <summary>
        /// y is indexed with x's bin count, so it needs at least as many bins as x uses.
        /// </summary>
        public static double[] ProcessCrossSpectrum(Complex[] x, Complex[] y, double fSampling)
        {
            int xLength = x.Length;
            int xscaleFactor = (int) Math.Ceiling((decimal) (xLength + 1)/2);
            double[] psd = new double[xscaleFactor];

            // Stores only the magnitude of X·conj(Y), so the phase of the cross spectrum is
            // dropped.
            for (int i = 0; i < xscaleFactor; i++)
                psd[i] = Complex.Abs(Complex.Multiply(x[i],Complex.Conjugate(y[i]))); //Re(XY*) + i Im (XY*)

            // Same 1/(fSampling*n) scaling and one-sided doubling as Process.
            double tx = xLength/fSampling;
            double ttx = tx/xLength;
            double fScale = (ttx*ttx)/(tx);

            for (int i = 0; i < xscaleFactor; i++)
                psd[i] *= fScale;

            int iterations = (xLength%2 != 0) ? xscaleFactor : xscaleFactor - 1;

            for (int i = 1; i < iterations; i++)
                psd[i] *= 2;

            return psd;
        }


    }


    //      %  SI ITERA SULL'ARRAY X
    //      %  Ricerca i picchi di ampiezza di X e ne calcola la variabilita'
    //      %  OUTPUT
    //      %  Max  = valore massimo della durata (in secondi) fra due intervalli consecutivi 
    //      %  Min  = valore minimo
    //      %  Avg  = valore medio
    public class Tachogram
    {
        /// <summary>
        /// Per-call results in seconds; Avg holds a running sum until the end of Process divides
        /// it.
        /// </summary>
        private double _max, _min, _avg;
        private int _smoothLength;
        private int _campInterBeat;

        /// <summary>
        /// True while the smoothed signal stays above threshold; it can remain true from one
        /// Process call to the next.
        /// </summary>
        private bool _exceedThreshold;
        /// <summary>
        /// Absolute sample index of the last accepted peak; zero means no peak has been seen yet.
        /// </summary>
        private long _previousCampPeak;

        private long _peakCamp;
        private double _peakValue;

        /// <summary>
        /// Running sum of _smoothArray, updated by subtracting the slot being overwritten and
        /// adding its new value, so the moving average costs O(1) per sample.
        /// </summary>
        private double _smoothSum;

        private double _ecgMaxValue;
        private long _ecgMaxCamp;

        /// <summary>
        /// _smoothArray is the circular moving-average window; _ecgOriginalArray holds
        /// _smoothLength samples of ecgOriginal copied when a threshold crossing begins.
        /// </summary>
        private double[] _smoothArray, _ecgOriginalArray;
        private int _smoothIndex, _indexOriginalEcg, _indexBeginOriginalEcgAbsolute;

        // Properties
        public double Max { get { return _max; } }
        public double Min { get { return _min; } }
        public double Avg { get { return _avg; } }

        // Methods
        public void Init(int smoothLength, int campInterBeat)
        {
            // smoothLength is both the moving-average width and the peak-search window length;
            // campInterBeat is the minimum peak distance, in samples, for an interval to count.
            _smoothLength = smoothLength;
            _campInterBeat = campInterBeat;
            _smoothArray = new double[smoothLength];
            Array.Clear(_smoothArray,0,_smoothArray.Length);

            _ecgOriginalArray = new double[smoothLength];
            Array.Clear(_ecgOriginalArray, 0, _ecgOriginalArray.Length);

            _smoothSum = 0;
            _smoothIndex = 0;

            _exceedThreshold = false;
            _indexOriginalEcg = 0;
            _indexBeginOriginalEcgAbsolute = 0;

            _ecgMaxCamp = 0;
            _ecgMaxValue = 0;


            _previousCampPeak = 0;

            _peakValue = 0;
            _peakCamp = 0;
        }

        /// <summary>
        /// x and ecgOriginal are read at block-relative indices 0..N-1, and currentStartCamp is
        /// this block's absolute sample offset.
        /// </summary>
        public void Process(double[] x, double[] ecgOriginal, int N, int currentStartCamp, int fSampling)
        {
            int i, j;
            double[] diffArray, squareArray;
            double threshold, val;

            int campPositionWithinTheTrack = currentStartCamp;

            // Min starts at 100 seconds, so it stays 100 if no interval is found.
            _min = 100;
            _max = 0;
            _avg = 0;

            diffArray = new double[N];
            squareArray = new double[N];

            for (i = 0; i < N - 1; i++) // calcolo le differenze elemento per elemento 
                diffArray[i] = x[i + 1] - x[i];

            // The last slot holds the raw sample, not a difference, because there is no next
            // sample in this block.
            diffArray[N - 1] = x[N - 1];

            //calcolo la soglia in maniera iterativa
            threshold = 0;
            for (i = 0; i < N; i++)
            {
                squareArray[i] = diffArray[i] * diffArray[i];
                // _smoothIndex keeps growing across calls, and the modulo wraps it into the
                // circular window.
                var arrayToWriteIndex = _smoothIndex % _smoothLength;
                //***smooth sul quadrato*****
                _smoothSum -= _smoothArray[arrayToWriteIndex];
                _smoothArray[arrayToWriteIndex] = squareArray[i];
                _smoothSum += _smoothArray[arrayToWriteIndex];
                _smoothIndex++;

                squareArray[i] = _smoothSum / Convert.ToDouble(_smoothLength);
                
                // Summing value/N gives this block's mean of the smoothed signal, so the threshold
                // adapts per block even though smoothing continues across blocks.
                threshold += squareArray[i] / Convert.ToDouble(N);
            }

            threshold *= 4;

            int indiceNbeat = 0;
            for (i = 0; i < N; i++)
            {
                if (squareArray[i] > threshold)
                {
                    try
                    {
                        // On the first sample above threshold, a window of _smoothLength samples
                        // is centred on i when possible; with L=8, N=100 and start 1000, i=2 gives
                        // 1002, i=50 gives 1046 and i=95 gives 1092.
                        if (!_exceedThreshold)
                        {
                            //inizio singolo puntamento
                            _exceedThreshold = true;
                            campPositionWithinTheTrack = currentStartCamp;
                            _indexOriginalEcg = 0;

                            //calcolo _indexBeginOriginalEcgAbsolute assoluto e comincio a memorizzare _smoothLength punti
                            if (i - _smoothLength/2 < 0)
                                _indexBeginOriginalEcgAbsolute = i + campPositionWithinTheTrack;
                            else
                            {
                                if (i + _smoothLength >= N) //smoothLength su Squared
                                    _indexBeginOriginalEcgAbsolute = N - _smoothLength + campPositionWithinTheTrack;
                                else
                                    _indexBeginOriginalEcgAbsolute = i - _smoothLength/2 + campPositionWithinTheTrack; //smoothLength su Squared
                            }

                            for (j = 0; j < _smoothLength; j++)
                                _ecgOriginalArray[j] = ecgOriginal[j + _indexBeginOriginalEcgAbsolute - campPositionWithinTheTrack];

                            // The search starts from the window's first sample, and _ecgMaxCamp is
                            // kept as an absolute index so it can be compared across blocks.
                            _ecgMaxValue = ecgOriginal[_indexBeginOriginalEcgAbsolute - campPositionWithinTheTrack];
                            _ecgMaxCamp = _indexBeginOriginalEcgAbsolute + _indexOriginalEcg;

                        }
                        else // _exceedThreshold tiene traccia se sto già all'interno di un singolo puntamento
                            if (_indexOriginalEcg < _smoothLength - 1)
                            {
                                // Each later sample above threshold advances one step through the
                                // copied window and keeps the largest value; at most
                                // _smoothLength-1 steps are taken.
                                if (_ecgMaxValue < _ecgOriginalArray[_indexOriginalEcg])
                                {
                                    _ecgMaxValue = _ecgOriginalArray[_indexOriginalEcg];
                                    _ecgMaxCamp = _indexBeginOriginalEcgAbsolute + _indexOriginalEcg;
                                }
                                _indexOriginalEcg++;
                            }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else //sono sotto la _threshold
                    if (_exceedThreshold) //ad indicare che prima ero sopra la soglia
                    {
                        // La N e' composta sempre, viene calcolata quando il segnale sale sopra soglia per la prima volta
                        if (_previousCampPeak != 0)
                        {
                            // Peaks closer than _campInterBeat samples are ignored and
                            // _previousCampPeak keeps its old value. With fSampling=250 and peaks
                            // at 1000 and 1200, the interval is 200/250 = 0.8 s.
                            if (_ecgMaxCamp - _previousCampPeak > _campInterBeat)
                            {
                                //calcolo il nuovo beat

                                val = Convert.ToDouble(_ecgMaxCamp - _previousCampPeak) / Convert.ToDouble(fSampling);
                                // abbiamo letto un nuovo beat, aggiorniamo il nuovo indice
                                _previousCampPeak = _ecgMaxCamp;

                                if (_max < val)
                                    _max = val;
                                if (_min > val)
                                    _min = val;

                                // Both branches amount to a sum, since _avg was reset to zero at
                                // the start of the call.
                                if (_avg == 0)
                                    _avg = val;
                                else
                                    _avg += val;

                                indiceNbeat++;

                            }
                        }
                        else
                            _previousCampPeak = _ecgMaxCamp;

                        // Leaving the region above threshold ends the search, whether or not a
                        // beat was counted.
                        _exceedThreshold = false;
                        campPositionWithinTheTrack = currentStartCamp;

                        _ecgMaxValue = 0;
                        _ecgMaxCamp = 0;

                    }
            }

            // Turns the sum into a mean over the intervals closed in this call, or leaves 0 when
            // there were none.
            if(indiceNbeat == 0)
                _avg = 0;
            else
                _avg /= indiceNbeat;


        }
    }
}
