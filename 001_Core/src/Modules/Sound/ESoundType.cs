namespace Modules.Sound
{
    /// <summary>
    /// Sound groups that share a volume modifier.
    /// </summary>
    public enum ESoundType
    {
        Sfx
    }
}
