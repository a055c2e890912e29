/*
 * Scales the start size of this object's particle system and of those on its direct children by
 * the multiplier, and gives them all the same start colour.
 */
using UnityEngine;

public class SizeParticles : MonoBehaviour {

	public float _SizeMulti = 1;
	public Color _Color = Color.white;

	private void Awake() {
		ParticleSystem parentParticle = GetComponent<ParticleSystem> ();
		parentParticle.startSize = parentParticle.startSize * _SizeMulti;
		parentParticle.startColor = _Color;
		for (int i = 0; i < this.transform.childCount; i++) {
			ParticleSystem particle = 	this.transform.GetChild(i).GetComponent<ParticleSystem>();
			if(particle != null)
			{
				particle.startSize = particle.startSize * _SizeMulti;
				particle.startColor = _Color;
			}
		}
	}
}
