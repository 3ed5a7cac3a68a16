/// <summary>
/// The colour tags on the track. Each value is the code the hub's colour sensor reports for the
/// tag in Tag mode, from the same colour index table as the hub's light; 0 is no tag.
/// </summary>
public enum ColorTag
{
    None = 0,
    Blue = 3,
    Green = 6,
    Yellow = 7,
    Red = 9,
    White = 10
}
