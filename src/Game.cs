/// <summary>
/// Global pause flag and version string shared by the whole game.
/// </summary>
public static class Game {
    public static bool Paused;
    public static string Version = "1.0";
}
