// Managed replacement for the native Zendeza.Framework.InterpolationCpp.dll (cdecl exports Knn, PlanarSpline,
// SphericalSpline), which is not in the sources. Same arguments as the native entry points: each fills a
// matrixWidth x matrixWidth grid (row by row) from the values at the electrodes. 2-D electrode coordinates are
// map pixels of a 200 x 200 square centred on (100, 100) (Controls.Map MapHelper, radius 100); 3-D ones lie on the
// unit sphere and the grid is its azimuthal equidistant projection, the one the 2-D coordinates use.
using System;

namespace Zendeza.Framework
{
    public static class InterpolationCpp
    {
        private const double MapRadius = 100.0;

        /// <summary>Inverse distance weighting over the k nearest electrodes, weight 1/d^m.</summary>
        public static void Knn(float[] outputValues, float[] coordinates_X, float[] coordinates_Y, int nbOfCoordinates, float[] eegValues, int matrixWidth, int orderInterpolation_M, int nbOfNeighboor_K)
        {
            int k = Math.Max(1, Math.Min(nbOfNeighboor_K, nbOfCoordinates));
            var distances = new double[nbOfCoordinates];
            var order = new int[nbOfCoordinates];
            for (int row = 0; row < matrixWidth; row++)
            {
                for (int col = 0; col < matrixWidth; col++)
                {
                    double px = PixelToMap(col, matrixWidth), py = PixelToMap(row, matrixWidth);
                    for (int i = 0; i < nbOfCoordinates; i++)
                    {
                        double dx = px - coordinates_X[i], dy = py - coordinates_Y[i];
                        distances[i] = Math.Sqrt(dx * dx + dy * dy);
                        order[i] = i;
                    }
                    Array.Sort((double[])distances.Clone(), order);
                    double sum = 0, weights = 0;
                    for (int n = 0; n < k; n++)
                    {
                        int i = order[n];
                        if (distances[i] < 1e-9)
                        {
                            sum = eegValues[i];
                            weights = 1;
                            break;
                        }
                        double w = 1.0 / Math.Pow(distances[i], Math.Max(1, orderInterpolation_M));
                        sum += w * eegValues[i];
                        weights += w;
                    }
                    outputValues[row * matrixWidth + col] = (float)(sum / weights);
                }
            }
        }

        /// <summary>Planar (thin plate) spline of order m: kernel r^(2m-2) log r plus a polynomial of degree m-1.</summary>
        public static void PlanarSpline(float[] outputValues, float[] coordinates_X, float[] coordinates_Y, int nbOfCoordinates, float[] eegValues, int matrixWidth, int orderInterpolation_M)
        {
            int m = Math.Max(2, orderInterpolation_M);
            // Lower the polynomial degree until the system stays determined by the electrodes.
            while (m > 2 && (m * (m + 1)) / 2 > nbOfCoordinates)
                m--;
            int terms = (m * (m + 1)) / 2;
            var x = new double[nbOfCoordinates];
            var y = new double[nbOfCoordinates];
            for (int i = 0; i < nbOfCoordinates; i++)
            {
                x[i] = coordinates_X[i] / MapRadius - 1;
                y[i] = coordinates_Y[i] / MapRadius - 1;
            }

            int size = nbOfCoordinates + terms;
            var a = new double[size, size];
            var b = new double[size];
            for (int i = 0; i < nbOfCoordinates; i++)
            {
                for (int j = 0; j < nbOfCoordinates; j++)
                    a[i, j] = PlanarKernel(x[i] - x[j], y[i] - y[j], m);
                var p = Monomials(x[i], y[i], m);
                for (int t = 0; t < terms; t++)
                {
                    a[i, nbOfCoordinates + t] = p[t];
                    a[nbOfCoordinates + t, i] = p[t];
                }
                b[i] = eegValues[i];
            }
            var c = Solve(a, b);

            for (int row = 0; row < matrixWidth; row++)
            {
                for (int col = 0; col < matrixWidth; col++)
                {
                    double px = PixelToMap(col, matrixWidth) / MapRadius - 1, py = PixelToMap(row, matrixWidth) / MapRadius - 1;
                    double value = 0;
                    for (int i = 0; i < nbOfCoordinates; i++)
                        value += c[i] * PlanarKernel(px - x[i], py - y[i], m);
                    var p = Monomials(px, py, m);
                    for (int t = 0; t < terms; t++)
                        value += c[nbOfCoordinates + t] * p[t];
                    outputValues[row * matrixWidth + col] = (float)value;
                }
            }
        }

        /// <summary>Spherical spline of order m (Legendre series kernel) plus a constant, over electrodes on the unit sphere.</summary>
        public static void SphericalSpline(float[] outputValues, float[] coordinates_X, float[] coordinates_Y, float[] coordinates_Z, int nbOfCoordinates, float[] eegValues, int matrixWidth, int orderInterpolation_M)
        {
            int m = Math.Max(2, orderInterpolation_M);
            var ex = new double[nbOfCoordinates];
            var ey = new double[nbOfCoordinates];
            var ez = new double[nbOfCoordinates];
            for (int i = 0; i < nbOfCoordinates; i++)
            {
                double norm = Math.Sqrt(coordinates_X[i] * coordinates_X[i] + coordinates_Y[i] * coordinates_Y[i] + coordinates_Z[i] * coordinates_Z[i]);
                if (norm < 1e-12)
                    norm = 1;
                ex[i] = coordinates_X[i] / norm;
                ey[i] = coordinates_Y[i] / norm;
                ez[i] = coordinates_Z[i] / norm;
            }

            int size = nbOfCoordinates + 1;
            var a = new double[size, size];
            var b = new double[size];
            for (int i = 0; i < nbOfCoordinates; i++)
            {
                for (int j = 0; j < nbOfCoordinates; j++)
                    a[i, j] = SphericalKernel(ex[i] * ex[j] + ey[i] * ey[j] + ez[i] * ez[j], m);
                a[i, nbOfCoordinates] = 1;
                a[nbOfCoordinates, i] = 1;
                b[i] = eegValues[i];
            }
            var c = Solve(a, b);

            for (int row = 0; row < matrixWidth; row++)
            {
                for (int col = 0; col < matrixWidth; col++)
                {
                    // Inverse of the azimuthal equidistant projection: the distance from the centre is the angle
                    // from the pole, MapRadius pixels being 90 degrees; screen rows run against y.
                    double dx = (PixelToMap(col, matrixWidth) - MapRadius) / MapRadius * Math.PI / 2;
                    double dy = (MapRadius - PixelToMap(row, matrixWidth)) / MapRadius * Math.PI / 2;
                    double angle = Math.Sqrt(dx * dx + dy * dy);
                    double px = 0, py = 0, pz = 1;
                    if (angle > 1e-12)
                    {
                        px = Math.Sin(angle) * dx / angle;
                        py = Math.Sin(angle) * dy / angle;
                        pz = Math.Cos(angle);
                    }
                    double value = c[nbOfCoordinates];
                    for (int i = 0; i < nbOfCoordinates; i++)
                        value += c[i] * SphericalKernel(px * ex[i] + py * ey[i] + pz * ez[i], m);
                    outputValues[row * matrixWidth + col] = (float)value;
                }
            }
        }

        /// <summary>Centre of pixel index on the 0..2*MapRadius map axis.</summary>
        private static double PixelToMap(int index, int matrixWidth)
        {
            return (index + 0.5) * 2 * MapRadius / matrixWidth;
        }

        private static double PlanarKernel(double dx, double dy, int m)
        {
            double r2 = dx * dx + dy * dy;
            if (r2 < 1e-24)
                return 0;
            // r^(2m-2) log r = (r^2)^(m-1) * log(r^2) / 2
            return Math.Pow(r2, m - 1) * Math.Log(r2) / 2;
        }

        /// <summary>x^i y^j for i + j below m.</summary>
        private static double[] Monomials(double x, double y, int m)
        {
            var p = new double[(m * (m + 1)) / 2];
            int t = 0;
            for (int degree = 0; degree < m; degree++)
                for (int j = 0; j <= degree; j++)
                    p[t++] = Math.Pow(x, degree - j) * Math.Pow(y, j);
            return p;
        }

        /// <summary>g(cos) = 1/(4 pi) sum over n of (2n+1) / (n(n+1))^m P_n(cos).</summary>
        private static double SphericalKernel(double cosine, int m)
        {
            cosine = Math.Max(-1, Math.Min(1, cosine));
            double p0 = 1, p1 = cosine, sum = 0;
            for (int n = 1; n <= 50; n++)
            {
                sum += (2 * n + 1) / Math.Pow(n * (n + 1.0), m) * p1;
                double p2 = ((2 * n + 1) * cosine * p1 - n * p0) / (n + 1);
                p0 = p1;
                p1 = p2;
            }
            return sum / (4 * Math.PI);
        }

        /// <summary>Gaussian elimination with partial pivoting; a singular column gives a zero coefficient.</summary>
        private static double[] Solve(double[,] a, double[] b)
        {
            int n = b.Length;
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < n; row++)
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                        pivot = row;
                if (pivot != col)
                {
                    for (int k = 0; k < n; k++)
                    {
                        var tmp = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = tmp;
                    }
                    var tb = b[col]; b[col] = b[pivot]; b[pivot] = tb;
                }
                if (Math.Abs(a[col, col]) < 1e-12)
                    continue;
                for (int row = col + 1; row < n; row++)
                {
                    double f = a[row, col] / a[col, col];
                    if (f == 0)
                        continue;
                    for (int k = col; k < n; k++)
                        a[row, k] -= f * a[col, k];
                    b[row] -= f * b[col];
                }
            }
            var x = new double[n];
            for (int row = n - 1; row >= 0; row--)
            {
                if (Math.Abs(a[row, row]) < 1e-12)
                    continue;
                double s = b[row];
                for (int k = row + 1; k < n; k++)
                    s -= a[row, k] * x[k];
                x[row] = s / a[row, row];
            }
            return x;
        }
    }
}
