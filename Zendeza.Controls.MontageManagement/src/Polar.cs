/*
 * Holds an immutable pair of angles in degrees, latitude 0 to 90 and longitude 0 to 360, checked
 * when constructed. It maps them to a point inside an ellipse centred at (semiAxisX, semiAxisY),
 * so the ellipse's bounding box starts at the origin.
 */
using System;
using System.Windows;

namespace Zendeza.Controls.MontageManagement
{
    class Polar : IEquatable<Polar>
    {
        private readonly double latitude;
        private readonly double longitude;

        private const double halfPi = Math.PI / 2;

        public Polar(double latitude, double longitude)
        {
            if (latitude <0 || latitude >90)
                throw new ArgumentOutOfRangeException("latitude must be from 0 to 90");

            if (longitude < 0 || longitude > 360)
                throw new ArgumentOutOfRangeException("longitude must be from 0 to 360");

            this.latitude = latitude;
            this.longitude = longitude;
        }


        public double Latitude { get=> latitude; }
        public double Longitude { get => longitude; }

        public bool Equals(Polar other)
        {
            return latitude == other.latitude && longitude == other.longitude;
        }

        public Point ToPoint(double semiAxisX, double semiAxisY)
        {

            var latitudeRadians = latitude * Math.PI / 180;
            var longitudeRadians = longitude * Math.PI / 180;


            // Latitude sets the distance from the centre linearly: 0 gives the centre and 90
            // reaches the ellipse edge. Y is subtracted so that positive sines move up the screen.
            // For example, latitude 45 and longitude 90 give 0.5 of each semi-axis, which lands at
            // about (semiAxisX, semiAxisY / 2).
            return new Point
                (
                semiAxisX + semiAxisX * latitudeRadians * Math.Cos(longitudeRadians) / halfPi,
                semiAxisY - latitudeRadians * semiAxisY * Math.Sin(longitudeRadians) / halfPi
                );
        }


    }
}
