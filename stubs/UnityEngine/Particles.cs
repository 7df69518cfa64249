// Plain stand-in of Unity's legacy ParticleEmitter: the emit switch; no particles are made.
namespace UnityEngine
{
	public partial class ParticleEmitter
	{
		public bool emit { get; set; } = true;

		public void Emit() { }

		public void ClearParticles() { }
	}
}
