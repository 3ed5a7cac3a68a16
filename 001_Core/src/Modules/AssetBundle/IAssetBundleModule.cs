namespace Modules.AssetBundle
{
    /// <summary>
    /// The asset bundle module as the game registers it: a game module that is also the Torrotor
    /// module it wraps.
    /// </summary>
    public interface IAssetBundleModule : IBaseModule, Torrotor.Unity.AssetBundle.IAssetBundleModule
    {
    }
}
