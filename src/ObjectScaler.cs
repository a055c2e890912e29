/*
 * On the phase action, grows the object from zero to the scale it had at Start. On despawn,
 * shrinks it to zero. Both use linear interpolation over _duration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectScaler : Aspect
{
    private Vector3 _startingScale;
    /// <summary>
    /// This field hides the inherited transform property and is filled in Start.
    /// </summary>
    private Transform transform;
    [SerializeField] private float _duration = 1;

    void Start()
    {
        transform = GetComponent<Transform>();
        _startingScale = transform.localScale;
    }

    private IEnumerator ScaleObject(Vector3 start, Vector3 target, float duration)
    {
        float elapsedTime = 0;
        while (elapsedTime < duration)
        {
            transform.localScale = Vector3.Lerp(start, target, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact target, since the last loop step may stop short of it; with zero
        // duration only this line runs.
        transform.localScale = target;
        yield return null;
    }

	public override void OnPhaseAction()
	{
		StartCoroutine(ScaleObject(Vector3.zero, _startingScale, _duration));
	}

	public override void OnDespawnAction()
	{
		StartCoroutine(ScaleObject(transform.localScale, Vector3.zero, _duration));
	}
}
