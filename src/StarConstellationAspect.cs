/*
 * Defines a draggable star piece for AnimalPuzzle. Every frame, Update checks the puzzle's targets
 * and snaps into the first free one within Threshhold. Snapping eases scale to 1 and position to
 * the target's local position, resets rotation, and disables dragging, tap scaling, and the
 * collider. It then marks the target occupied and disables this component so Update stops. If
 * OnSolved is set, it is invoked once and cleared, the scale eases to 0.5, the color flashes, and
 * the renderer moves to the Background sorting layer. Starting a drag or placing a star hides any
 * open hint.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StarConstellationAspect : Aspect, IBeginDragHandler
{
    [Tooltip("Set in Inspector.")]
    [Space(10)]
    [SerializeField]
    private AnimalPuzzle _puzzle;
    [SerializeField]
    private float _snapTime;

    private Draggable _draggable;
    [SerializeField]
    private Color _color = Color.white;
    protected void Awake()
    {
        _draggable = this.GetComponent<Draggable>();

        SkeletonAnimation skeleton = this.GetComponentInChildren<SkeletonAnimation>();
        // The initial tint is _color, which is also where the later flash starts.
        skeleton.skeleton.SetColor(_color);
    }

    private void Update()
    {
        // Runs while the star is still being dragged, so passing within range snaps it without a
        // release.
        foreach (Target target in _puzzle.Targets)
        {
            // Check target
            if (IsInRange(target.Transform) && !target.IsOccupied)
            {
                // Deactivate scaling
                this.GetComponent<ScaleOnTap>().enabled = false;

                // Animate
                StartCoroutine(Utility.LerpPositionOverTime(this.transform.localScale, Vector3.one, _snapTime, delegate (Vector3 x)
                {
                    this.transform.localScale = x;
                }));
                StartCoroutine(Utility.LerpPositionOverTime(this.transform.localPosition, target.Transform.localPosition, _snapTime, delegate (Vector3 x)
                {
                    this.transform.localPosition = x;
                }));
                // Rotation is reset instantly while scale and position ease over _snapTime.
                this.transform.localRotation = Quaternion.identity;

                // Set up
                _draggable.enabled = false;
                // With the collider and Draggable off, a placed star can no longer be grabbed.
                this.GetComponent<Collider>().enabled = false;

                if (OnSolved != null)
                {
                    OnSolved.Invoke(this);
                    OnSolved.RemoveAllListeners();

                    StartCoroutine(Utility.LerpPositionOverTime(this.transform.localScale, Vector3.one * 0.5f, _snapTime, delegate (Vector3 x)
                    {
                        this.transform.localScale = x;
                    }));

                    SkeletonAnimation skeleton = this.GetComponentInChildren<SkeletonAnimation>();
                    StartCoroutine(Utility.FlashColorMid(_color,Color.green, Color.white, 1f, delegate (Color x)
                    {
                        skeleton.skeleton.SetColor(x);
                    }));

                    this.GetComponentInChildren<Renderer>().sortingLayerName = "Background";
                    // Sorting order -50 on the Background layer draws the placed star behind other
                    // sprites there with higher order.
                    this.GetComponentInChildren<Renderer>().sortingOrder = -50;
                }

                // Hide the hint when a star is placed
                HelpSystem.Hide();

                // Marking the target occupied stops other stars from snapping into it.
                target.IsOccupied = true;
                this.enabled = false;

                // Stops after one target, so a star fills at most one.
                break;
            }
        }
    }

    private bool IsInRange(Transform target)
    {
        float sqrDistance = (target.position - this.transform.position).sqrMagnitude;

        // With Threshhold 5, a distance of 4 gives 16 < 25 and snaps; a distance of exactly 5
        // gives 25, which does not.
        if (sqrDistance < _puzzle.Threshhold * _puzzle.Threshhold)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void OnPhaseAction()
    {
    }

    public override void OnDespawnAction()
    {
    }

    protected void OnDrawGizmosSelected()
    {
        if (_puzzle != null && _puzzle.Targets != null)
        {
            foreach (var target in _puzzle.Targets)
            {
                if (target != null && target.Transform != null)
                {
                    // Set color by distance
                    float lerp = Mathf.InverseLerp(0f, 4000f, (target.Transform.position - this.transform.position).sqrMagnitude);
                    Gizmos.color = Color.Lerp(Color.green, Color.red, lerp);

                    // Draw
                    Gizmos.DrawWireSphere(target.Transform.position, _puzzle.Threshhold);
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Unity's overloaded null check also catches a destroyed component.
        if (this != null && this.gameObject.activeInHierarchy)
        {
            HelpSystem.Hide();
        }
    }
}
