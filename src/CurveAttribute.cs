using System;

/// <summary> Marks an AnimationCurve field for the curve drawer in the inspector. </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CurveAttribute : Attribute
{
}
