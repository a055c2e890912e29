/*
 * Implements a star-matching puzzle whose Targets are the snap points for StarConstellationAspect
 * pieces, with Threshhold as the snap radius. Each solved aspect plays _aspectSource. After the
 * last aspect is removed, a one-second delay leads to an end animation: the Orbit height rises by
 * 30, the depth moves to z 39, and the sprite fades to clear. All three changes run in parallel
 * over _animDuration while the object is reparented under _starsLayer. Gizmos mark each remaining
 * aspect with a red sphere.
 */
using UnityEngine;

public class AnimalPuzzle : Puzzle
{
    [Header("Set in Inspector")]
    public Target[] Targets;

    [Header("Puzzle Configuration")]
    [SerializeField]
    private AudioSource _aspectSource;
    [SerializeField]
    private Transform _starsLayer;
    /// <summary>
    /// StarConstellationAspect compares squared distances against this value squared, so 5 means a
    /// star snaps when closer than 5 units (squared distance under 25).
    /// </summary>
    [Range(0, 20)]
    public float Threshhold = 5f;

    [SerializeField]
    private float _animDuration = 2f;

    protected void OnDrawGizmosSelected()
    {
        foreach (Aspect aspect in UnsolvedAspects)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(aspect.transform.position, 6f);
        }
    }

    protected override void OnAspectSolved(Aspect sender)
    {
        // The base removes the sender and may call Solve, so IsSolved is only meaningful after
        // this call.
        base.OnAspectSolved(sender);
        _aspectSource.Play();

        if (this.IsSolved)
        {
            // Invoked by name, so renaming AnimateEnd silently breaks the end animation.
            this.Invoke("AnimateEnd", 1f);
        }
    }

    private void AnimateEnd()
    {
        float startHeight = this.GetComponent<Orbit>().Height;
        // Height goes from its current value to 30 higher, for example 10 to 40 over the default 2
        // seconds.
        StartCoroutine(Utility.LerpValueOverTime(startHeight, startHeight + 30, _animDuration, delegate (float x)
        {
            this.GetComponent<Orbit>().Height = x;
        }));

        Vector3 startPos = this.transform.position;
        StartCoroutine(Utility.LerpPositionOverTime(startPos, startPos.SetZ(39f), _animDuration, delegate (Vector3 pos)
        {
            // Only z is taken from the interpolated position and current x and y are kept, so only
            // depth is animated.
            this.transform.position = this.transform.position.SetZ(pos.z);
        }));

        Color startColor = this.GetComponent<SpriteRenderer>().color;
        StartCoroutine(Utility.LerpColorOverTime(startColor, Color.clear, _animDuration, delegate (Color x)
        {
            this.GetComponent<SpriteRenderer>().color = x;
        }));

        // Reparenting happens at once while the three coroutines keep running on this component.
        this.transform.SetParent(_starsLayer);
    }
}
