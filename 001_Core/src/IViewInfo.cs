/// <summary>
/// Marker for the data a caller hands to a view when it is shown.
/// </summary>
public interface IViewInfo
{
}
