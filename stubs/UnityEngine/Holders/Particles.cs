// Stands in for Unity's ParticleSystem and legacy ParticleEmitter: plain holders of emission settings and play state.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10f;
		public bool isPlaying { get; private set; }
		public float time { get; set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; isPlaying = false; }
	}

	public class ParticleEmitter : Component
	{
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
		public void Simulate(float deltaTime) { }
	}
}
