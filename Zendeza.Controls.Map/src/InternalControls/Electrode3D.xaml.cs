/*
 * Builds a small 3D sphere that marks an electrode. The constructor stores the label, angles and
 * unit, then LoadModel turns the two angles into a point 100 units from the origin. CreateSphere
 * meshes a radius-7 sphere centred on that point, and the result is copied into mainMesh and
 * wrapped in a public GeometryModel3D. Visible hides the marker by swapping that model's materials
 * rather than removing it, so it needs the model that LoadModel creates in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Zendeza.Controls.Map.InternalControls
{
    /// <summary>
    /// Logica di interazione per Electrode3D.xaml
    /// </summary>
    public partial class Electrode3D : UserControl
    {
        public string Label { get; private set; }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public string Unit { get; private set; }

        public GeometryModel3D GeometryModel3D { get; private set; }

        /// <summary>
        /// Alpha 192 of 255 makes the marker white and partly see-through.
        /// </summary>
        Material whiteMaterial = new DiffuseMaterial(new SolidColorBrush(Color.FromArgb(192, 255, 255, 255)));

        /// <summary>
        /// Alpha 0 draws nothing while the model stays in the scene.
        /// </summary>
        Material transparentMaterial = new DiffuseMaterial(new SolidColorBrush(Color.FromArgb(0, 255, 255, 255)));

        bool visible = true;

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
                if (value)
                {
                    // Front and back materials are both set, so the sphere looks the same
                    // whichever side of its triangles faces the camera.
                    GeometryModel3D.Material = GeometryModel3D.BackMaterial = whiteMaterial;
                }
                else
                {
                    GeometryModel3D.Material = GeometryModel3D.BackMaterial = transparentMaterial;
                }
            }
        }

        public Electrode3D(string label, double latitude, double longitude, string unit)
        {
            InitializeComponent();
            Label = label;
            Latitude = latitude;
            Longitude = longitude;
            Unit = unit;
            LoadModel(latitude, longitude);
        }

        private void LoadModel(double latitude, double longitude)
        {
            // Latitude acts as the angle from the Z axis: a converted latitude of 0 gives (0, 0,
            // 1), and π/2 with longitude 0 gives y = 1, x = 0, z = 0.
            var lat = Globals.DegreeToRadian(latitude);
            var lon = Globals.DegreeToRadian(longitude);
            var y = Math.Sin(lat) * Math.Cos(lon);
            var x = Math.Sin(lat) * Math.Sin(lon);
            var z = Math.Cos(lat);

            // The value named y is passed as the X centre and x as the Y centre, so the π/2, 0
            // example puts the centre at (100, 0, 0). Ten rings and 15 segments give 176 vertices
            // and 300 triangles.
            var sphere = CreateSphere(7, y * 100, x * 100, z * 100, 10, 15);
            mainMesh.Positions = sphere.Positions;
            mainMesh.TriangleIndices = sphere.TriangleIndices;
            GeometryModel3D = new GeometryModel3D(mainMesh, whiteMaterial)
            {
                BackMaterial = whiteMaterial,
            };

            // Gives the model an automation name so UI automation can find it.
            AutomationProperties.SetName(GeometryModel3D, "ElecSphere");
        }

        /// <summary>
        /// Generates a UV sphere with Y as its vertical axis. Phi runs from the top pole (π/2) down
        /// to the bottom pole (-π/2) in num_phi steps. Each ring holds num_theta + 1 vertices, and
        /// neighbouring rings are joined by two triangles per segment.
        /// </summary>
        MeshGeometry3D CreateSphere(double radius, double cx, double cy, double cz, int num_phi, int num_theta)
        {
            // Make the MeshGeometry3D.
            MeshGeometry3D result = new MeshGeometry3D();

            // Create points on the sphere.
            double phi_step = Math.PI / num_phi;
            double theta_step = 2 * Math.PI / num_theta;

            // Remember the size of the existing positions list.
            int i0 = result.Positions.Count;

            double phi = (Math.PI / 2);
            for (int p = 0; p <= num_phi; p++)
            {
                // r1 is the ring's radius, which is zero at both poles, and y is the ring's height
                // above the centre.
                double r1 = radius * Math.Cos(phi);
                double y = radius * Math.Sin(phi);

                double theta = 0;
                // The loop runs to num_theta inclusive, so the last vertex repeats the first
                // position with texture u = 1 and the texture wraps without a seam.
                for (int t = 0; t <= num_theta; t++)
                {
                    var x = cx + r1 * Math.Cos(theta);
                    var yy = cy + y;
                    var z = cz + -r1 * Math.Sin(theta);
                    result.Positions.Add(new Point3D(x, yy, z));

                    // Both texture coordinates span 0 to 1: u runs across the segments, and v runs
                    // from the top ring (0) to the bottom ring (1).
                    double tx = (double)t / num_theta;
                    double ty = (double)p / num_phi;
                    result.TextureCoordinates.Add(new Point(tx, ty));

                    theta += theta_step;
                }
                phi -= phi_step;
            }

            // Make two triangles for each quad between adjacent rings,
            // where the point below i is j = i + num_theta + 1.
            for (int p = 0; p <= num_phi - 1; p++)
            {
                // Each ring holds num_theta + 1 vertices, so ring p starts at p * (num_theta + 1)
                // and j is the matching vertex on the ring below. With 15 segments, ring 1 starts
                // at 16.
                int i = p * (num_theta + 1);
                int j = i + (num_theta + 1);
                for (int t = 0; t <= num_theta - 1; t++)
                {
                    int a = i + 1;
                    int b = j + 1;
                    // Quad corners i and a (the next vertex on this ring) and j and b (the two
                    // below them) are split along the i-b diagonal into triangles (i, j, b) and
                    // (i, b, a).
                    result.TriangleIndices.Add(i0 + i);
                    result.TriangleIndices.Add(i0 + j);
                    result.TriangleIndices.Add(i0 + b);

                    result.TriangleIndices.Add(i0 + i);
                    result.TriangleIndices.Add(i0 + b);
                    result.TriangleIndices.Add(i0 + a);
                    i++;
                    j++;
                }
            }
            return result;
        }
    }
}
