/*
 * Wraps native routines that spread values known at a set of coordinates over a square grid. Each
 * public method allocates a matrixWidth × matrixWidth float buffer and passes it, with the
 * coordinate arrays, to Zendeza.Framework.InterpolationCpp. It then returns the buffer that call
 * fills.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Zendeza.Controls.Map.InternalControls
{
    internal class Interpolation
    {
        public float[] NearestNeighboors(int matrixWidth, Tuple<float[], float[]> coordinates, float[] eegValues, int orderInterpolation_M, int nbOfNeighboor_K)
        {
            // One float per grid cell; a matrixWidth of 64 gives 4096 values.
            var values = new float[matrixWidth * matrixWidth];
            // The coordinate count comes from the X array alone, so the Y array must be at least
            // as long. A null coordinates tuple throws before the native call.
            Zendeza.Framework.InterpolationCpp.Knn(values, coordinates.Item1, coordinates.Item2, coordinates.Item1.Count(), eegValues, matrixWidth, orderInterpolation_M, nbOfNeighboor_K);
            return values;
        }

        public float[] PlanarSpline(int matrixWidth, Tuple<float[], float[]> coordinates, float[] eegValues, int orderInterpolation_M)
        {
            var values = new float[matrixWidth * matrixWidth];
            Zendeza.Framework.InterpolationCpp.PlanarSpline(values, coordinates.Item1, coordinates.Item2, coordinates.Item1.Count(), eegValues, matrixWidth, orderInterpolation_M);
            return values;
        }

        /// <summary>
        /// Follows the same pattern with a third coordinate array for 3D points; the count still
        /// comes from Item1.
        /// </summary>
        public float[] SphericalSpline(int matrixWidth, Tuple<float[], float[], float[]> coordinates, float[] eegValues, int orderInterpolation_M)
        {
            var values = new float[matrixWidth * matrixWidth];
            Zendeza.Framework.InterpolationCpp.SphericalSpline(values, coordinates.Item1, coordinates.Item2, coordinates.Item3, coordinates.Item1.Count(), eegValues, matrixWidth, orderInterpolation_M);
            return values;
        }

        /// <summary>
        /// These are Cdecl entry points in the native library. [In, Out] on outputValues marshals
        /// the caller's buffer both ways, so values written by the native code come back in the
        /// managed array.
        /// </summary>
        [DllImport("Zendeza.Framework.InterpolationCpp.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Knn([In, Out] float[] outputValues, float[] coordinates_X, float[] coordinates_Y, int nbOfCoordinates, float[] eegValues, int matrixWidth, int orderInterpolation_M, int nbOfNeighboor_K);

        [DllImport("Zendeza.Framework.InterpolationCpp.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarSpline([In, Out] float[] outputValues, float[] coordinates_X, float[] coordinates_Y, int nbOfCoordinates, float[] eegValues, int matrixWidth, int orderInterpolation_M);

        [DllImport("Zendeza.Framework.InterpolationCpp.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SphericalSpline([In, Out] float[] outputValues, float[] coordinates_X, float[] coordinates_Y, float[] coordinates_Z, int nbOfCoordinates, float[] eegValues, int matrixWidth, int orderInterpolation_M);
    }
}
