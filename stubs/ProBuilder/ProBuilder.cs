// Replacement of ProBuilder 2 (ProBuilder2.Common), written from the game's calls: a plane of
// quads with its vertices, faces and their distinct indices, and per-face colours and materials,
// on a GameObject.
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Axis { Right, Left, Up, Down, Forward, Backward }

    public static class pb_Constant
    {
        public static readonly Material DefaultMaterial = new Material("Default-Material");
    }

    public class pb_Face
    {
        public int[] indices;
        public int[] distinctIndices;
        public Material material;
    }

    public class pb_Object : MonoBehaviour
    {
        public Vector3[] vertices;
        public Color[] colors;
        public pb_Face[] faces;

        public void SetFaceMaterial(pb_Face[] targetFaces, Material material)
        {
            foreach (pb_Face face in targetFaces) face.material = material;
        }

        public void SetFaceColor(pb_Face face, Color color)
        {
            foreach (int i in face.distinctIndices) colors[i] = color;
        }

        // The mesh is not drawn here, so there is nothing to rebuild.
        public void ToMesh() { }
        public void Refresh() { }
        public void RefreshColors() { }
    }

    public static class pb_ShapeGenerator
    {
        // A width by height plane of widthSegments by heightSegments quads, centred on its object,
        // facing along axis; each quad has four vertices of its own.
        public static pb_Object PlaneGenerator(float width, float height, int widthSegments, int heightSegments, Axis axis, bool smooth)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<pb_Face> faces = new List<pb_Face>();
            float w = width / widthSegments, h = height / heightSegments;
            for (int i = 0; i < widthSegments; i++)
            {
                for (int k = 0; k < heightSegments; k++)
                {
                    int first = vertices.Count;
                    float x = -width / 2 + i * w, y = -height / 2 + k * h;
                    foreach (Vector2 corner in new[] { new Vector2(x, y), new Vector2(x + w, y), new Vector2(x, y + h), new Vector2(x + w, y + h) })
                    {
                        vertices.Add(Oriented(corner, axis));
                    }
                    faces.Add(new pb_Face
                    {
                        indices = new[] { first, first + 1, first + 2, first + 1, first + 3, first + 2 },
                        distinctIndices = new[] { first, first + 1, first + 2, first + 3 }
                    });
                }
            }
            pb_Object pb = new GameObject("Plane").AddComponent<pb_Object>();
            pb.vertices = vertices.ToArray();
            pb.faces = faces.ToArray();
            pb.colors = new Color[pb.vertices.Length];
            for (int i = 0; i < pb.colors.Length; i++) pb.colors[i] = Color.white;
            return pb;
        }

        static Vector3 Oriented(Vector2 p, Axis axis)
        {
            switch (axis)
            {
                case Axis.Up: case Axis.Down: return new Vector3(p.x, 0, p.y);
                case Axis.Right: case Axis.Left: return new Vector3(0, p.x, p.y);
                default: return new Vector3(p.x, p.y, 0);
            }
        }
    }
}
