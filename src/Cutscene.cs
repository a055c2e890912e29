/// <summary>
/// Puzzle with no added behavior, relying entirely on base aspect tracking and solving.
/// </summary>
public class Cutscene : Puzzle
{

}
