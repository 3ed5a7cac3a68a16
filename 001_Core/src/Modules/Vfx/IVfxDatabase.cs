namespace Modules.Vfx
{
    /// <summary>
    /// Marker for effect databases.
    /// </summary>
    public interface IVfxDatabase
    {
    }
}
