using UnityEngine;

public class SizeParticles : MonoBehaviour {

	public float _SizeMulti = 1;
	public Color _Color = Color.white;

	private void Awake() {
		ParticleSystem _parentParticle = GetComponent<ParticleSystem> ();
		_parentParticle.startSize = _parentParticle.startSize * _SizeMulti;
		_parentParticle.startColor = _Color;
		for (int i = 0; i < this.transform.childCount; i++) {
			ParticleSystem _particle = 	this.transform.GetChild(i).GetComponent<ParticleSystem>();
			if(_particle != null)
			{
				_particle.startSize = _particle.startSize * _SizeMulti;
				_particle.startColor = _Color;
			}
		}
	}
}
