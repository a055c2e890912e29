/*
 * Serializable snap point with a flag StarConstellationAspect sets when a star fills it.
 */
using System;
using UnityEngine;

[Serializable]
public class Target
{
    public Transform Transform;
    public bool IsOccupied;
}
