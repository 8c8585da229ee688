/// <summary>
/// Three difficulty levels, ordered from Easy through Medium to Hard.
/// </summary>
public enum Difficulty
{
    Easy,
    Medium,
    Hard

}
