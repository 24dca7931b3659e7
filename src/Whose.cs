/// <summary>
/// Owner of a cell or a group of units, in the order of GameLogik's colours.
/// </summary>
public enum Whose
{
    none,
    user,
    virus_1,
    virus_2,
    virus_3
}
