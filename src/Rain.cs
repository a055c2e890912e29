/*
 * Shows a scrolling rain line whose collider is only in place while the component is enabled;
 * otherwise the collider is offset far away and the line hidden. Enabling restores the offset
 * saved in Awake and fades the line colours in over two seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(LineRenderer))]
public class Rain : MonoBehaviour {
	[SerializeField]
	private Collider2D _rainCollider;

	[SerializeField]
	private float _speed = 1;

	[SerializeField]
	private Color _startColor;

	[SerializeField]
	private Color _endColor;

	private LineRenderer _line;

	private Vector2 _colliderOffset;

	// MONOBEHAVIOUR METHODS

	protected void Awake() {
		_line = GetComponent<LineRenderer>();

		if (this.ValidateInspectorField(_line)) {
			_line.sortingOrder = 90;
			_line.enabled = false;
		}

		// Replaces any inspector value with this object's own Collider2D.
		_rainCollider = GetComponent<Collider2D>();

		if (this.ValidateInspectorField(_rainCollider)) {
			_colliderOffset = _rainCollider.offset;
			// Awake runs before the first OnEnable, so the real offset is saved before it is moved
			// aside.
			_rainCollider.offset = new Vector2(0, 100);
		}
	}

	private void OnEnable() {
		StartCoroutine(FadeColorIn(_startColor, _endColor, 2.0f));

		_line.enabled = true;
		_rainCollider.offset = _colliderOffset;
	}

	private void OnDisable() {
		_line.enabled = false;
		_rainCollider.offset = new Vector2(0, 100);
	}

	private void Update() {
		// Scroll grows linearly with time: speed 1 at 3 s gives offset -3.
		float offset = Time.time * -_speed;
		_line.material.mainTextureOffset = new Vector2(offset, 0);
	}

	private IEnumerator FadeColorIn (Color StartColor, Color EndColor, float Duration)
	{
	    float ElapsedTime = 0.0f;
	     
	    while (ElapsedTime < Duration)
	    {
	        Color NewStartColor = Color.Lerp(Color.clear, StartColor, ElapsedTime / Duration);
	        Color NewEndColor = Color.Lerp(Color.clear, EndColor, ElapsedTime / Duration);
	        _line.SetColors(NewStartColor, NewEndColor);
	        ElapsedTime += Time.deltaTime;
	         
	        yield return Utility.Yielders.WaitForEndOfFrame;
	    }
	}
}
