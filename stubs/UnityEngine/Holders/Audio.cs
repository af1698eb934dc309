// Stands in for Unity's AudioClip and AudioSource: plain holders of clips and play settings; no sound is made.
// A clip's data counts as loaded as soon as LoadAudioData is asked, which is what the game's loaders wait for.
namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Unloaded;
		public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
