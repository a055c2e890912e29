/*
 * Spawns cloud prefabs as children at given positions and keeps them in a first-in queue capped at
 * _maxCloudCount, despawning the oldest when the cap is exceeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudManager : Aspect
{
	[SerializeField] private GameObject _cloudPrefab;
	private Queue<Cloud> _clouds = new Queue<Cloud>(10);
	[SerializeField] private int _maxCloudCount = 10;
	private int _lastCloudOrderInLayer;
	private void Awake()
	{
		this.ValidateInspectorField(_cloudPrefab);
	}

	public void SpawnCloud(Vector3 position)
	{
		var instance = Instantiate(_cloudPrefab, position, Quaternion.identity);
		instance.transform.SetParent(this.transform);
		instance.GetComponent<Orbit>().UpdateFromPosition();
		Renderer renderer = instance.GetComponentInChildren<Renderer>();
		// Each new cloud's sorting order is raised by one more than the last, so newer clouds draw
		// over older ones.
		renderer.sortingOrder += _lastCloudOrderInLayer++;
		_clouds.Enqueue(instance.GetComponent<Cloud>());

		// With a cap of 10, the eleventh spawn dequeues and fades out the first cloud.
		if (_clouds.Count > _maxCloudCount)
		{
			Cloud cloud = _clouds.Dequeue();
			StartCoroutine(cloud.Despawn());
		}
	}
	public override void OnPhaseAction()
	{
	}

	public override void OnDespawnAction()
	{
		foreach (Cloud cloud in _clouds)
		{
			StartCoroutine(cloud.Despawn());
		}
	}
}
