using System;

/// <summary> Inspector slider limits for a Range field. </summary>
[AttributeUsage(AttributeTargets.Field)]
public class MinMaxAttribute : Attribute
{
    public float Min;
    public float Max;
    public int Decimals;

    public MinMaxAttribute(float min, float max, int decimals = 2)
    {
        Min = min;
        Max = max;
        Decimals = decimals;
    }
}
