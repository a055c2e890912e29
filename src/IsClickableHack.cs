/*
 * Marks the sibling SpineAnimationTrigger clickable at Start.
 */
using UnityEngine;

public class IsClickableHack : MonoBehaviour
{

	private void Start()
	{
		GetComponent<SpineAnimationTrigger>().IsClickable = true;
	}
}
