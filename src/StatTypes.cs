/// <summary>
/// The three city stats; Game keeps one StatState for each value.
/// </summary>
public enum StatTypes
{
    Happiness,
    Population,
    Wealth
}
