/*
 * Spawns copies of the prefab at random times and at random points in a box centred on the
 * emitter, tilted by a random angle and mirrored half the time.
 */
using UnityEngine;
public class ShootingstarEmitter : MonoBehaviour 
{
	public Transform ObjectPrefab;

	public float BoxHeight;
	public float BoxWidth;

	[Range (0.0f, 1.0f)]
	public float TimeBetweenSpawns;

	public float MinAngle;
	public float MaxAngle;

	private float TimeToNext = 0;


	// Use this for initialization
	void Start () 
	{
		// With 0.5 between spawns, the first delay is 0.05–5 s; later delays use up to 20 times
		// the value, so 0.05–10 s.
		TimeToNext = Random.Range (0.1f * TimeBetweenSpawns, 10f * TimeBetweenSpawns);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (TimeToNext < 0) 
		{
			SpawnObjectRandomlyInBox ();
			TimeToNext = Random.Range (0.1f * TimeBetweenSpawns, 20f*TimeBetweenSpawns);
		} else 
		{
			TimeToNext-= Time.deltaTime;
		}
	}

	void SpawnObjectRandomlyInBox()
	{
		Quaternion spawnRot = Quaternion.AngleAxis (Random.Range (MinAngle, MaxAngle), Vector3.forward);
		if (Random.Range(0,100)<50) 
		{
			// The mirrored case negates the angle range and turns the copy 180° about y.
			spawnRot = Quaternion.AngleAxis (Random.Range (-MinAngle, -MaxAngle), Vector3.forward);
			spawnRot *= Quaternion.AngleAxis (180, Vector3.up);
		}
		Vector3 spawnPos = new Vector3(Random.Range(-BoxWidth/2 , BoxWidth/2) + transform.position.x ,Random.Range(-BoxHeight/2 , BoxHeight/2) + transform.position.y , transform.position.z);
		Instantiate(ObjectPrefab, spawnPos , spawnRot);
	}

	void OnDrawGizmosSelected() {	
		Gizmos.color = new Color32 (255, 140, 0, 200);
		Gizmos.DrawWireCube(transform.position , new Vector3(BoxWidth ,BoxHeight ,0 ));
	}

}
