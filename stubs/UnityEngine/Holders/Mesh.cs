// Stands in for Unity's Mesh and MeshFilter: plain holders of the vertex, colour, uv and index data the game builds.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		List<int>[] m_SubMeshes = { new List<int>() };

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Bounds bounds { get; set; }
		public int subMeshCount
		{
			get { return m_SubMeshes.Length; }
			set
			{
				List<int>[] a = new List<int>[value];
				for (int i = 0; i < value; i++) a[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new List<int>();
				m_SubMeshes = a;
			}
		}
		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (List<int> s in m_SubMeshes) all.AddRange(s); return all.ToArray(); }
			set { m_SubMeshes = new[] { new List<int>(value) }; }
		}

		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; colors = new Color[0]; uv = new Vector2[0]; m_SubMeshes = new[] { new List<int>() }; }
		public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
		public void SetColors(List<Color> c) { colors = c.ToArray(); }
		public void SetUVs(int channel, List<Vector2> u) { if (channel == 0) uv = u.ToArray(); }
		public void SetTriangles(List<int> t, int submesh) { if (submesh >= subMeshCount) subMeshCount = submesh + 1; m_SubMeshes[submesh] = new List<int>(t); }
		/// <summary>
		/// Normals are all zero here, unlike Unity, which computes them from the triangles.
		/// </summary>
		public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		/// <summary>
		/// Returns the shared mesh itself, unlike Unity, which gives this filter its own copy on
		/// first read.
		/// </summary>
		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
	}
}
