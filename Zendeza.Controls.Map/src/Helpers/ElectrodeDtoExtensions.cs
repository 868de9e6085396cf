/*
 * Converts an electrode's map latitude and longitude, given in degrees, into positions. One is a
 * point on a unit sphere whose top pole is latitude 0. The other is a flat map position from an
 * equidistant projection around that pole.
 */
using System;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.Map.Helpers
{
    internal static class ElectrodeDtoExtensions
    {
        public static Tuple<double, double, double> ToCartesianCoordinates(this Electrode electrode, int radius)
        {
            GetMapCoordinatesInRadians(electrode, out double latitude, out double longitude);

            double x = Math.Sin(latitude) * Math.Cos(longitude);
            double y = Math.Sin(latitude) * Math.Sin(longitude);
            double z = Math.Cos(latitude);

            // Acos(z) recovers the angle from the pole; scaling x and y by a over sin(a) makes the
            // flat distance from the centre equal to that angle. The pole itself is placed at the
            // centre to avoid dividing by zero.
            var a = Math.Acos(z);

            if (Math.Abs(a) < 1e-16)
            {
                y = 0.0;
                x = 0.0;
            }
            else
            {
                y = a / Math.Sin(a) * y;
                x = a / Math.Sin(a) * x;
            }

            // An angle of 90 degrees lands radius units from the centre, and y is flipped to
            // screen rows. Example: radius 100, latitude 90, longitude 0 gives (200, 100).
            var newX = radius + (radius * 2 / Math.PI * x);
            var newY = radius - (radius * 2 / Math.PI * y);

            return new Tuple<double, double, double>(newX, newY, z);
        }

        public static Tuple<double, double, double> To3DCoordinates(this Electrode electrode)
        {
            GetMapCoordinatesInRadians(electrode, out double latitude, out double longitude);
            double x = Math.Sin(latitude) * Math.Cos(longitude);
            double y = Math.Sin(latitude) * Math.Sin(longitude);
            double z = Math.Cos(latitude);

            return new Tuple<double, double, double>(x, y, z);
        }

        private static void GetMapCoordinatesInRadians(this Electrode electrode, out double latitudeRadian, out double longitudeRadian)
        {
            latitudeRadian = electrode.MapLatitude * (Math.PI / 180.0);
            longitudeRadian = electrode.MapLongitude * (Math.PI / 180.0);
        }
    }
}
