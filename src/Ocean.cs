/*
 * Once its phase action makes it clickable, spawns clouds through the CloudManager wherever the
 * ocean is clicked. Each spawn gets a random depth from _zLayerVariation, and a 0.2-second lockout
 * follows each click. It also defines a loop that spawns at random preset points after random
 * waits. Selected-object gizmos show the last spawn position and the preset points.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using static Utility;

public class Ocean : Aspect
{
	[SerializeField] private CloudManager _cloudManager;

	[SerializeField, MinMax(0, 50)] private Range _spawnCooldown = new Range(5, 10);
	[SerializeField, MinMax(-10, 30)] private Range _zLayerVariation = new Range(-10, 30);
	[SerializeField] private Vector2[] _spawnPositions;

	private bool _isClickable;

	private Vector3 _worldSpawnPosition;

	private void Awake()
	{
		this.ValidateInspectorField(_cloudManager);
	}

	public void OnPointerClick(BaseEventData data)
	{
        if (_isClickable)
        {
            // Casts the event data to PointerEventData to read the world position of the raycast
            // hit.
            PointerEventData pointerEventData = (PointerEventData)data;
            _worldSpawnPosition = pointerEventData.pointerCurrentRaycast.worldPosition.SetZ(_zLayerVariation.RandomValue());
            RequestCloudspawn();
            GetComponent<AudioSource>().Play();
            // Blocks further clicks until ClickCooldown re-enables them 0.2 seconds later.
            _isClickable = false;
            StartCoroutine(ClickCooldown());

            AdsManager2.Instance.playFullVideoAds(this.gameObject, "", 2);
        }
    }

	private void RequestCloudspawn()
	{
		_cloudManager.SpawnCloud(_worldSpawnPosition);
	}

	private IEnumerator ClickCooldown()
	{
		yield return Utility.Yielders.WaitForSeconds(.2f);
		_isClickable = true;
		yield return null;

	}

	private IEnumerator SpawnRandomly()
	{
		while (true)
		{
			yield return Utility.Yielders.WaitForSeconds(_spawnCooldown.RandomValue());
			int randomSpawnIndex = UnityEngine.Random.Range(0, _spawnPositions.Length);
			// Spawn points are local to the ocean, so they follow its transform; z is then
			// replaced by a random depth.
			_worldSpawnPosition = transform.TransformPoint(_spawnPositions[randomSpawnIndex]).SetZ(_zLayerVariation.RandomValue());
			RequestCloudspawn();
			yield return null;
		}
	}

	public override void OnPhaseAction()
	{
		_isClickable = true;
	}

	public override void OnDespawnAction()
	{
		throw new System.NotImplementedException(this.name + ": No DespawnAction implemented.");
	}

	private void OnDrawGizmosSelected()
	{
		// A zero vector means no spawn has happened yet.
		if (_worldSpawnPosition != default(Vector3))
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(_worldSpawnPosition, 1.5f);
		}
		if (_spawnPositions != null)
		{
			Gizmos.color = Color.gray;
			foreach (var point in _spawnPositions)
			{
				Gizmos.DrawWireSphere(transform.TransformPoint(point), 1.5f);
			}
		}
	}
}
