/*
 * Marker view-info type that implements IViewInfo and carries no data.
 */
using Core.Interface;

public class ActivityHudScreenViewInfo : IViewInfo
{
    

}
