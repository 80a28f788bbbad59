/// <summary>
/// Game draws Top issues first, then High, then the rest. Hidden issues are never drawn; they come
/// only as follow-ups.
/// </summary>
public enum IssuePriorityLevels
{
    Normal,
    High,
    Top,
    Hidden
}
