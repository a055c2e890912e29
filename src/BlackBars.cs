/*
 * Slides two UI bars into view and narrows the camera viewport to a letterbox, and can slide the
 * bars back out. The _hidden flag guards against repeating a transition: phase actions only show
 * and despawns only hide.
 */
using System.Collections;
using UnityEngine;

public class BlackBars : Aspect {
	public RectTransform bartop;
	public RectTransform barbottom;
	public UnityEngine.Camera _camera;

	bool _hidden = false;

	public float duration = 2f;

	void Start()
	{
		if (_hidden)
		{
			bartop.anchoredPosition = new Vector2(bartop.anchoredPosition.x, bartop.sizeDelta.y);
			barbottom.anchoredPosition = new Vector2(bartop.anchoredPosition.x, -bartop.sizeDelta.y);
		}
	}

	/// <summary>
	/// The top bar moves from one bar height above its resting spot to 0, and the bottom bar from
	/// one height below it, both over duration seconds. All three coroutines run in parallel.
	/// </summary>
	public void ShowBlackBars()
	{
		float start = bartop.sizeDelta.y;
		StartCoroutine(Utility.LerpValueOverTime(start, 0, duration, (y) => bartop.anchoredPosition = new Vector2(bartop.anchoredPosition.x, y)));

		start = -barbottom.sizeDelta.y;
		StartCoroutine(Utility.LerpValueOverTime(start, 0, duration, (y) => barbottom.anchoredPosition = new Vector2(barbottom.anchoredPosition.x, y)));

		StartCoroutine (LerpRect ());
		_hidden = false;
	}

	/// <summary>
	/// Only the bars slide back out; the camera viewport set by LerpRect is not restored here.
	/// </summary>
	public void HideBlackBars()
	{
		float start = bartop.sizeDelta.y;
		StartCoroutine(Utility.LerpValueOverTime(0, start, duration, (y) => bartop.anchoredPosition = new Vector2(bartop.anchoredPosition.x, y)));

		start = -barbottom.sizeDelta.y;
		StartCoroutine(Utility.LerpValueOverTime(0, start, duration, (y) => barbottom.anchoredPosition = new Vector2(barbottom.anchoredPosition.x, y)));

		_hidden = true;
	}

    /// <summary>
    /// The viewport y goes from 0 to 0.08 and its height from 1 to 0.84, so the view stays
    /// vertically centred. At half the duration it is y 0.04 with height 0.92.
    /// </summary>
    IEnumerator LerpRect()
    {
        float elapsedTime = 0;
        while (elapsedTime <= duration)
        {
            float t = Mathf.Lerp(0, 0.08f, elapsedTime / duration);
            float h = Mathf.Lerp(1, 0.84f, elapsedTime / duration);
            _camera.rect = new Rect(0, t, 1, h);
            elapsedTime += Time.deltaTime;
            yield return Utility.Yielders.WaitForEndOfFrame;
        }

		// Frame steps seldom land exactly on duration, so the final rect is set explicitly.
		_camera.rect = new Rect(0, 0.08f, 1, 0.84f);

        yield return null;
    }

    public override void OnPhaseAction()
    {
		if (_hidden)
		{
			ShowBlackBars();
		}
    }

    public override void OnDespawnAction()
    {
        if (!_hidden)
        {
            HideBlackBars();
        }
    }
}
