/*
 * Shared math for the filter classes: Butterworth prototype poles, expansion of root lists into
 * real polynomial coefficients, and the Bessel-type series the Kaiser window divides by. A caller
 * fills poles from the prototype, transforms them in place, then turns them into coefficients
 * here.
 */
using System;
using System.Linq;
using System.Numerics;

namespace Zendeza.Framework.Filtering
{
  internal static class ButterworthHelper
  {
      /// <summary>
      /// Fills s[0..N-1], which must hold at least N entries, with poles on the unit circle at
      /// angle π·(0.5 + (2k+1)/(2N)). For N=2 that gives 0.75π and 1.25π, a conjugate pair.
      /// </summary>
      internal static void ButterworthReferenceAnalogPrototypeFilter( int N, Complex[] s )
      {
          int k;
          for ( k = 0; k < N; k++ )
          {
              var A = 0.5 + ( 2.0 * k + 1 ) / ( 2 * N );
              s[k] = Complex.Exp( new Complex( 0, Math.PI * A ) );
          }
      }

      internal static void CalculateFdtCoefficients( int N, double coeffK, Complex[] z, Complex[] p, out double[] coeffNum,
          out double[] coeffDen )
      {
          coeffNum = Poly( N, z.ToArray() );
          coeffDen = Poly( N, p.ToArray() );
          for ( var i = 0; i <= N; i++ )
          {
              coeffNum[i] = coeffNum[i] * coeffK;
          }
      }

      /// <summary>
      /// Expands the product of (1 - z[i]·z⁻¹) in place, with p[k] as the z⁻ᵏ coefficient. j runs
      /// downward so p[j-1] still holds its old value; roots -1 and -1 give [1, 2, 1]. Only real
      /// parts are returned, which relies on the roots coming in conjugate pairs.
      /// </summary>
      internal static double[] Poly( int N, Complex[] z )
      {
          var p = new Complex[N + 1];
          int i;
          for ( i = 0; i <= N; i++ )
          {
              p[i] = Complex.Zero;
          }
          p[0] = Complex.One;
          for ( i = 0; i < N; i++ )
          {
              int j;
              for ( j = N; j >= 1; j-- )
              {
                  p[j] = p[j] - z[i] * p[j - 1];
              }
          }
          var output = new double[N + 1];
          for ( i = 0; i <= N; i++ )
          {
              output[i] = p[i].Real;
          }
          return output;
      }

      /// <summary>
      /// Two polynomial fits split at |x| = 3.75. Only |x| or x² is used, so the result is even,
      /// and x = 0 gives 1.
      /// </summary>
      internal static double BesselJ0( double x )
      {
          var ax = Math.Abs( x );
          double y;
          if ( ax < 3.75 )
          {
              var asq = x / 3.75;
              asq *= asq;
              y = 1.0 + asq * ( 3.5156229 + asq * ( 3.0899424 + asq * ( 1.2067492 + asq * ( 0.2659732 + asq * ( 0.0360768 + asq * 0.0045813 ) ) ) ) );
          }
          else
          {
              var asq = 3.75 / ax;
              y = Math.Exp( ax ) / Math.Sqrt( ax ) * ( 0.39894228 + asq * ( 0.01328592 + asq * ( 0.00225319 + asq * ( -0.00147565 + asq * ( 0.00916281 + asq * ( -0.02057706 + asq * ( 0.02635537 + asq * ( -0.01647633 + asq * 0.00392377 ) ) ) ) ) ) ) );
          }
          return y;
      }
  }
}
