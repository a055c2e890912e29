/// <summary>
/// Opposite direction pairs valued 1 and -1, with Left and Up positive.
/// </summary>
public static class Directions
{
    public enum Side { Left = 1, Right = -1 }

    public enum UpDown { Up = 1, Down = -1 }
}
