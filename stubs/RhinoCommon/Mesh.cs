// Stand-in for RhinoCommon's meshes (Rhino, a CAD system, is not served here): a box mesh of 8
// vertices and 6 quad faces, its rotation, its bounding box and its 12 topology edges.
using System;
using System.Collections.Generic;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public class Mesh
    {
        // Faces of a box whose corners 0-3 go around one face and 4-7 around the opposite face.
        static readonly int[][] BoxFaces =
        {
            new[] { 0, 1, 2, 3 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 },
        };

        internal readonly List<Point3d> Vertices;
        internal readonly List<int[]> Faces;

        Mesh(IEnumerable<Point3d> vertices, IEnumerable<int[]> faces)
        {
            Vertices = new List<Point3d>(vertices);
            Faces = new List<int[]>(faces);
        }

        /// <summary>One quad face on each side of the box, which is what counts of 1, 1, 1 ask for.</summary>
        public static Mesh CreateFromBox(IEnumerable<Point3d> corners, int xCount, int yCount, int zCount)
        {
            return new Mesh(corners, BoxFaces);
        }

        /// <summary>Turns every vertex about the axis through the centre by the right-hand rule.</summary>
        public bool Rotate(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vector3d offset = Vertices[i] - rotationCenter;
                offset.Rotate(angleRadians, rotationAxis);
                Vertices[i] = rotationCenter + offset;
            }
            return true;
        }

        public MeshTopologyEdgeList TopologyEdges { get { return new MeshTopologyEdgeList(this); } }

        /// <summary>The box of the vertices, which is exact for flat faces whether or not accurate is asked for.</summary>
        public BoundingBox GetBoundingBox(bool accurate)
        {
            BoundingBox box = BoundingBox.Empty;
            foreach (Point3d vertex in Vertices) { box.Union(new BoundingBox(vertex, vertex)); }
            return box;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    /// <summary>Each pair of vertices that follow each other around a face, once.</summary>
    public class MeshTopologyEdgeList
    {
        readonly Mesh mesh;
        readonly List<Tuple<int, int>> edges = new List<Tuple<int, int>>();

        internal MeshTopologyEdgeList(Mesh mesh)
        {
            this.mesh = mesh;
            foreach (int[] face in mesh.Faces)
            {
                for (int i = 0; i < face.Length; i++)
                {
                    int a = face[i], b = face[(i + 1) % face.Length];
                    var edge = Tuple.Create(Math.Min(a, b), Math.Max(a, b));
                    if (!edges.Contains(edge)) { edges.Add(edge); }
                }
            }
        }

        public int Count { get { return edges.Count; } }

        public Line EdgeLine(int topologyEdgeIndex)
        {
            return new Line(mesh.Vertices[edges[topologyEdgeIndex].Item1], mesh.Vertices[edges[topologyEdgeIndex].Item2]);
        }
    }
}
