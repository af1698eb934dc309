// Stands in for UnityEngine.SceneManagement.Scene: a loaded scene's handle, name and build index.
namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Unlike Unity's Scene, this stub lacks IsValid, isLoaded, path and GetRootGameObjects.
	/// </summary>
	public struct Scene
	{
		static int s_NextHandle = 1;
		internal readonly int handle;
		readonly string m_Name;
		readonly int m_BuildIndex;

		internal Scene(string name, int buildIndex) { handle = s_NextHandle++; m_Name = name; m_BuildIndex = buildIndex; }

		public string name { get { return m_Name; } }
		public int buildIndex { get { return m_Name == null ? -1 : m_BuildIndex; } }
		public override bool Equals(object other) { return other is Scene s && s.handle == handle; }
		public override int GetHashCode() { return handle; }
	}
}
