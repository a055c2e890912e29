/*
 * Interactive cloud that rises to a random height on its Orbit and then moves through the Idle,
 * Rain and Storm states. Each click steps it one state up. Each non-Idle state runs a Cooldown
 * coroutine that steps it back down, so the chain ends at Idle. On every state change it picks a
 * random animation from the state's list, fades the skeleton tint over one second, enables the
 * state's behaviour, and starts or stops the rain sound. SetState jumps straight to any state, and
 * Despawn fades the cloud out and destroys it.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using static Utility;

public class Cloud : Aspect, IPointerClickHandler, IBeginDragHandler, IEndDragHandler
{
	/// <summary>
	/// Number of currently enabled clouds: raised in OnEnable and lowered in OnDisable.
	/// </summary>
	public static int Count { get; private set; }

	public enum ID
	{
		Idle,
		Rain,
		Storm
	}

	[System.Serializable]
	public class State
	{
		public Cloud.ID ID;
		[SpineAnimation("", "")] public string[] Animations;
		public Color Color = Color.white;
		public float Cooldown;
		public MonoBehaviour Behaviour;
	}

	/// <summary>
	/// Holds one entry per ID. The code indexes this array by (int)ID and also steps through it by
	/// position, so the entries must stay in Idle, Rain, Storm order.
	/// </summary>
	[SerializeField]
	private State[] _states = new State[System.Enum.GetValues(typeof(Cloud.ID)).Length];

	[SerializeField]
	private SkeletonAnimation _skeletonAnimation;
	[SerializeField]
	private SpineAnimationTrigger _animTrigger;
	[SerializeField, MinMax(1f, 3f)] private Range _spawnDuration = new Range(1f, 2f);
	[SerializeField, MinMax(30f, 90f)] private Range _targetHeight = new Range(50f, 70f);
	[SerializeField] private AudioTrigger _rainTrigger;
	private Collider _collider;
	private State _currentState;
	private State _lastState;
	private bool _isDragging;
	public Cloud.ID CurrentState
	{
		get { return _currentState.ID; }
	}

	private void Awake()
	{
		this.ValidateInspectorField(_animTrigger);
		this.ValidateInspectorField(_skeletonAnimation);
		_collider = GetComponent<Collider>();
		// Starts at 1, so the Idle behaviour keeps its scene setting; the other behaviours switch
		// on only when their state is entered.
		for (int i = 1; i < _states.Length; i++)
		{
			if (_states[i].Behaviour != null)
				_states[i].Behaviour.enabled = false;
		}

		_currentState = _states[0];
		_lastState = null;
	}

	private void OnEnable()
	{
		Count++;
		_lastState = _states[0];
	}
	private void Start()
	{
		// The collider stays off while the cloud rises and is turned on at the end of MoveUp,
		// which also resets the state to Idle.
		_collider.enabled = false;
		StartCoroutine(MoveUp());
	}

	private void OnDisable()
	{
		Count--;
	}

	private IEnumerator MoveUp()
	{
		Orbit orbit = GetComponent<Orbit>();
		float startHeight = orbit.Height;
		// Both values are drawn at random per cloud, for example a rise to height 60 over 1.5
		// seconds.
		float targetHeight = _targetHeight.RandomValue();
		float randomSpawntime = _spawnDuration.RandomValue();
		yield return StartCoroutine(LerpValueOverTime(startHeight, targetHeight, randomSpawntime, x =>
		{
			orbit.Height = x;
		}));
		_collider.enabled = true;
		_currentState = _states[0];
		yield return null;
	}

	public void SetState(Cloud.ID state)
	{
		_lastState = _currentState;
		_currentState = _states[(int)state];
		// Cancels any pending Cooldown chain and colour fade before the new state starts its own.
		StopAllCoroutines();
		if (_currentState.ID == ID.Rain)
		{
			if (_rainTrigger != null)
				_rainTrigger.PlayFromDefaults(true);
		}
		else if (_currentState.ID == ID.Idle)
		{
			if (_rainTrigger != null)
				_rainTrigger.Stop();
		}
		string anim = _currentState.Animations[UnityEngine.Random.Range(0, _currentState.Animations.Length)];

		if (!string.IsNullOrEmpty(anim))
			_animTrigger.TriggerAnimation(anim, true);

		// Fades the tint from the previous state's colour to the new one over one second.
		StartCoroutine(LerpColorOverTime(_lastState.Color, _currentState.Color, 1f, x => _skeletonAnimation.skeleton.SetColor(x)));

		if (_currentState.Behaviour != null)
			_currentState.Behaviour.enabled = true;

		// Idle has no timed return; every other state schedules a Cooldown that steps it back.
		if (_currentState.ID != ID.Idle)
			StartCoroutine(Cooldown(_currentState));
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_isDragging)
			return;

		// Clicks step Idle to Rain and Rain to Storm; Storm ignores clicks until its cooldown
		// drops it back.
		if (_currentState.ID != ID.Storm)
		{
			_lastState = _currentState;
			_currentState = GetNextState(_currentState);
			if (_currentState.ID == ID.Rain)
			{
				if (_rainTrigger != null)
					_rainTrigger.PlayFromDefaults(true);
			}
			StopAllCoroutines();
			string anim = _currentState.Animations[UnityEngine.Random.Range(0, _currentState.Animations.Length)];

			if (!string.IsNullOrEmpty(anim))
				_animTrigger.TriggerAnimation(anim, true);

			StartCoroutine(LerpColorOverTime(_lastState.Color, _currentState.Color, 1f, x => _skeletonAnimation.skeleton.SetColor(x)));

			if (_currentState.Behaviour != null)
				_currentState.Behaviour.enabled = true;

			StartCoroutine(Cooldown(_currentState));

			AdsManager2.Instance.playFullVideoAds(this.gameObject, "", 0);
		}
	}

	/// <summary>
	/// After the state's Cooldown seconds, steps one state back and restarts itself while not yet
	/// Idle. Storm therefore decays to Rain and then to Idle, and each leg waits its own Cooldown.
	/// </summary>
	private IEnumerator Cooldown(State state)
	{
		yield return Utility.Yielders.WaitForSeconds(state.Cooldown);
		if (_currentState.Behaviour != null)
			_currentState.Behaviour.enabled = false;

		_lastState = _currentState;
		_currentState = GetPreviousState(_currentState);

		StartCoroutine(LerpColorOverTime(_lastState.Color, _currentState.Color, 1f, x => _skeletonAnimation.skeleton.SetColor(x)));

		string anim = _currentState.Animations[UnityEngine.Random.Range(0, _currentState.Animations.Length)];

		if (!string.IsNullOrEmpty(anim))
			_animTrigger.TriggerAnimation(anim, true);

		if (_currentState.Behaviour != null)
			_currentState.Behaviour.enabled = true;

		if (_currentState.ID == ID.Idle)
		{
			if (_rainTrigger != null)
				_rainTrigger.Stop();
		}
		if (_currentState.ID != ID.Idle)
			StartCoroutine(Cooldown(_currentState));
		yield return null;
	}

	public override void OnPhaseAction()
	{
		throw new NotImplementedException();
	}

	public IEnumerator Despawn()
	{
		// Turning the collider off first stops clicks during the two-second alpha fade that runs
		// before the object is destroyed.
		_collider.enabled = false;
		yield return StartCoroutine(LerpValueOverTime(1f, 0f, 2f, x => _skeletonAnimation.skeleton.a = x));
		Destroy(this.gameObject);
		yield return null;
	}

	/// <summary>
	/// Returns the entry after current in array order, or null if current is the last entry or is
	/// not in the array.
	/// </summary>
	private State GetNextState(State current)
	{
		if (_states.Contains(current))
		{
			int index = Array.IndexOf(_states, current);
			if (index < _states.Length - 1)
				return _states[index + 1];
		}
		return null;
	}

	/// <summary>
	/// Returns the entry before current, or null if current is the first entry or is not in the
	/// array.
	/// </summary>
	private State GetPreviousState(State current)
	{
		if (_states.Contains(current))
		{
			int index = Array.IndexOf(_states, current);
			if (index > 0)
				return _states[index - 1];
		}
		return null;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		_isDragging = true;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_isDragging = false;
	}

	public override void OnDespawnAction()
	{
		StartCoroutine(Despawn());
	}
}
