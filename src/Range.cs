/*
 * Serializable pair of bounds that draws random floats between Min and Max from Unity's Random.
 */
using System;

[Serializable]
public class Range
{
    public float Min;
    public float Max;

    public Range(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public float RandomValue()
    {
        return UnityEngine.Random.Range(Min, Max);
    }
}
