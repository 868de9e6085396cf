/*
 * Reads a text triangle mesh into a WPF MeshGeometry3D and moves its vertices into the coordinate
 * frame used for display. The first line gives the vertex count in one of two layouts. One line
 * per vertex follows with 3, 6 or 9 space-separated numbers, then triangle lines of three vertex
 * indices each. Only the positions and triangle indices reach Mesh. Any unexpected line or read
 * failure ends the constructor after a console message and leaves Mesh as far as it was built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Media.Media3D;


namespace Zendeza.Controls.Map.InternalControls
{
    public class Surface
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public Surface()
        {

        }
        /// <summary>
        /// Mesh is created before any reading, so after a failure it is an empty or partly filled
        /// mesh and never null; only the parameterless constructor leaves Mesh null.
        /// </summary>
        public Surface(string TriFilePath)
        {
            m_filePath = TriFilePath;
            this.Mesh = new MeshGeometry3D();

            // read .TRI file
            try
            {
                using (StreamReader sr = new StreamReader(m_filePath))
                {
                    /* read dimensions 
                     * Acqsys format : nOfVertices nOfTriangles
                     * BrainVisaFormat : number_of_vertices number_of_polygons
                     * Brainsuite format : number_of_vertices [number_of_polygons] 
                     */
                    string s = sr.ReadLine();
                    // Splitting on single spaces means a doubled or trailing space adds an empty
                    // token and changes the count, which sends the line to an error branch.
                    string[] d = s.Split(' ');
                    int nVertices = 0;
                    if (d.Length == 2) // Acqsys | BrainVisa format
                    {
                        // A header of the form "- N" makes N the vertex count; a header "N M"
                        // gives N vertices and a triangle index collection whose capacity is M but
                        // which is still empty.
                        if (d[0] == "-")
                        {// Acqsys format contain a first character representing the use of the surface
                            nVertices = Convert.ToInt32(d[1]);
                        }
                        else // Brainvisa format
                        {
                            nVertices = Convert.ToInt32(d[0]);
                            Mesh.TriangleIndices = new Int32Collection(Convert.ToInt32(d[1]));

                        }

                    }
                    else
                    {//Brainsuite format
                        // Returning here leaves Mesh with no positions.
                        Console.WriteLine("-Error : IO_Gii::convertTriFileToSurface -> data format not managed.");
                        return ;
                    }

                    List<Point3D> pointsCoordinates = new List<Point3D>(nVertices);
                    List<Point3D> normals = new List<Point3D>(nVertices);
                    List<Point3D> colors = new List<Point3D>(nVertices);

                    // normals and vertex color not mandatory
                    bool normalsPresent = false;
                    bool colorsPresent = false;

                    // The clone of the current culture uses "." as its decimal separator, so a
                    // value such as 12.5 parses the same way on systems whose decimal separator is
                    // a comma.
                    CultureInfo culturInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                    culturInfo.NumberFormat.NumberDecimalSeparator = ".";
                    //read vertices
                    for (int i = 0; i < nVertices; i++)
                    {
                        s = sr.ReadLine();
                        string[] f = s.Split(' ');
                        // Each vertex line must have exactly 3, 6 or 9 tokens, and the first three
                        // tokens are always the position.
                        if (f.Length != 3 && f.Length != 6 && f.Length != 9)
                        {
                            Console.WriteLine("-Error : IO_Gii::convertTriFileToSurface -> data format not managed.");
                            return;
                        }
                        if (f.Length >= 3) //  point coordinates (3D)
                            pointsCoordinates.Add(new Point3D(float.Parse(f[0], culturInfo), float.Parse(f[1], culturInfo), float.Parse(f[2], culturInfo)));
                        if (f.Length >= 6) //  vertex nomals (3D)
                        {
                            normalsPresent = true;
                            normals.Add(new Point3D(float.Parse(f[3], culturInfo), float.Parse(f[4], culturInfo), float.Parse(f[5], culturInfo)));
                        }
                        if (f.Length == 9) //  vertex color RGB (casted to int)
                        {
                            colorsPresent = true;
                            colors.Add(new Point3D(float.Parse(f[6], culturInfo), float.Parse(f[7], culturInfo), float.Parse(f[8], culturInfo)));
                        }
                    }
                    // Positions are stored before the triangle section is read, so a failure from
                    // here on keeps them but skips the transform at the end.
                    Mesh.Positions = new Point3DCollection(pointsCoordinates);

                    //read triangles
                    while ((s = sr.ReadLine()) != null) //-1 <VertexIndex1>[<VertexIndex2><VertexIndex3>]
                    {
                        string[] t = s.Split(' ');
                        // A four-token line that starts with "-" replaces the index collection
                        // with a new, empty one sized by its second token; a four-token line
                        // without the "-" is ignored.
                        if (t.Length == 4)//acqsys format
                        {
                            if (t[0] == "-")
                                Mesh.TriangleIndices = new Int32Collection(Convert.ToInt32(t[1]));
                        }
                        else if (t.Length == 3) //brainvisa format
                        {
                            // Each three-token line appends one triangle as three vertex indices,
                            // in file order.
                            Mesh.TriangleIndices.Add(Convert.ToInt32(t[0]));
                            Mesh.TriangleIndices.Add(Convert.ToInt32(t[1]));
                            Mesh.TriangleIndices.Add(Convert.ToInt32(t[2]));
                        }
                        else
                        {
                            // Any other token count, a blank line included, stops reading the
                            // triangles at this point; the positions are still transformed below.
                            Console.WriteLine("-Error : IO_Gii::convertTriFileToSurface -> data format not managed.");
                            break;
                        }
                    }
                    // clear normals and vertexcolors if not mandatory formats
                    if (normalsPresent == false)
                        normals.Clear();
                    if (colorsPresent == false)
                        colors.Clear();

                    sr.Close();
                }

               
                // apply affine transform to the vertex positions
                for (int i = 0; i < Mesh.Positions.Count; i++)
                {
                    // Each axis is scaled by -0.999 and shifted on its own, since the zero terms
                    // have no effect; X is then negated. Example: a vertex at (0, 0, 0) ends at
                    // (-74.040, 76.599, 87.459).
                    double x = Mesh.Positions[i].X * -0.999 + Mesh.Positions[i].Y * 0.000 + Mesh.Positions[i].Z * 0.000 + 74.040;
                    double y = Mesh.Positions[i].X * 0.000 + Mesh.Positions[i].Y * -0.999 + Mesh.Positions[i].Z * 0.000 + 76.599;
                    double z = Mesh.Positions[i].X * 0.000 + Mesh.Positions[i].Y * 0.000 + Mesh.Positions[i].Z * -0.999 + 87.459;
                    Mesh.Positions[i] = new System.Windows.Media.Media3D.Point3D(-x, y, z);
                }


            }
            catch (System.Exception error)
            {
                // A missing file or an unparsable number lands here; the constructor still
                // completes, with Mesh as far as it was built.
                System.Console.WriteLine("Error Reading Surface File :");
                System.Console.WriteLine(error.Message);
            }
        }

        public MeshGeometry3D Mesh { get; private set; }

        // #########################################################################
        // Private members

        private string m_filePath = "";
    }

}
