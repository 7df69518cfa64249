// Plain stand-in of Unity's legacy ParticleEmitter: counts the particles that Emit makes until their energy runs out.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class ParticleEmitter
	{
		[SerializeField] bool _emit = true;
		[SerializeField] float _minEmission = 50f;
		[SerializeField] float _maxEmission = 50f;
		[SerializeField] float _minEnergy = 3f;
		[SerializeField] float _maxEnergy = 3f;
		[System.NonSerialized] readonly List<KeyValuePair<float, int>> bursts = new List<KeyValuePair<float, int>>();

		public bool emit { get { return _emit; } set { _emit = value; } }
		public float minEmission { get { return _minEmission; } set { _minEmission = value; } }
		public float maxEmission { get { return _maxEmission; } set { _maxEmission = value; } }
		public float minEnergy { get { return _minEnergy; } set { _minEnergy = value; } }
		public float maxEnergy { get { return _maxEnergy; } set { _maxEnergy = value; } }

		public void Emit() { Emit(Mathf.RoundToInt((_minEmission + _maxEmission) * 0.5f)); }

		public void Emit(int count) { bursts.Add(new KeyValuePair<float, int>(Time.time + (_minEnergy + _maxEnergy) * 0.5f, count)); }

		public void ClearParticles() { bursts.Clear(); }

		public int particleCount {
			get {
				bursts.RemoveAll(b => b.Key <= Time.time);
				int n = 0;
				foreach (var b in bursts) n += b.Value;
				return n;
			}
		}
	}
}
