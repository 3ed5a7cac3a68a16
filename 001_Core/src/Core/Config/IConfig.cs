namespace Core.Config
{
    /// <summary>
    /// Launch settings read from the appconfig resource.
    /// </summary>
    public interface IConfig
    {
        string Environment { get; }
        string GameVersion { get; }
    }
}
