// Stands in for UnityEngine.AsyncOperation and its requests (ResourceRequest, AssetBundleRequest). Here an
// operation is a plain holder that the loader completes; coroutines yielding one resume once isDone.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete() { m_Progress = 1f; m_Done = true; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
