/*
 * Flies the object once along a downward-opening parabola from its starting local position, with
 * lifetime, horizontal half-width and arc height each picked at random from their min–max ranges.
 * It then destroys its parent a second later.
 */
using UnityEngine;
using System.Collections;

public class ShootingStar : MonoBehaviour {
	
	[Range (0.0f, 2.0f)]
	public float MinLifeTime;
	[Range (0.0f, 2.0f)]	
	public float MaxLifeTime;
	[Range (0.0f, 10.0f)]
	public float MinDistance;
	[Range (0.0f, 10.0f)]
	public float MaxDistance;
	[Range (0.0f, 10.0f)]
	public float MinHeight;
	[Range (0.0f, 10.0f)]
	public float MaxHeight;

	private float y;
	private float spawnpositionx;	
	private float spawnpositiony;

	private void SpawnShootingStar()
	{
		float RandomLifeTime = Random.Range(MinLifeTime, MaxLifeTime);
		float RandomDistance = Random.Range(MinDistance, MaxDistance);    
		float RandomHeight = Random.Range(MinHeight, MaxHeight);

		StartCoroutine (CalculateFlyShootingStar(RandomLifeTime,RandomDistance,RandomHeight));
	}

	//MONOBEHAVIOUR ELEMENTS

	// Use this for initialization
	void Start () {
		spawnpositionx = transform.localPosition.x;
		spawnpositiony = transform.localPosition.y;
		SpawnShootingStar ();
	}
	
	//PRIVATE FUNCTIONS

	private IEnumerator CalculateFlyShootingStar(float lifetime, float distance, float height)
	{
		float ParabelTime = -1;
		// A height of 10 becomes 0.5, so the path starts and ends 0.5 below the spawn point and
		// peaks at it.
		float localheight = height * 0.05f;
		while (ParabelTime < 1f) {
			y = -localheight * (ParabelTime * ParabelTime);	
			transform.localPosition = new Vector3 (ParabelTime * distance+spawnpositionx, y + spawnpositiony, 0);
			// The parameter runs from -1 to 1, a span of 2, so the flight lasts lifetime seconds.
			ParabelTime += Time.deltaTime / lifetime * 2;
			yield return new WaitForEndOfFrame ();
		}
		Destroy (transform.parent.gameObject, 1);
		yield return null;
	}
}
