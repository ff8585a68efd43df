/// <summary>
/// Three relative placements: center, left or right.
/// </summary>
public enum cRelative
{
    center,
    left,
    right
}
