/// <summary>
/// Player settings that survive a restart.
/// </summary>
public interface ISaveModule : IBaseModule
{
    bool FirstTime { get; set; }
    bool SoundOn { get; set; }
    bool ChineseContent { get; set; }
}
