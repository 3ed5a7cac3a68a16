/*
 * Base class for game modules. The constructor takes the asset bundle module and coroutine runner
 * from GameEngine and keeps the config path. Subclasses register asset bundle requests through
 * AddManagedRequest, and Dispose unloads every registered request before dropping its references.
 * Initialize only forwards to the subclass's Initialize_Internal.
 */
using System.Collections.Generic;

using Torrotor.Unity.AssetBundle;
using UnityEngine;
using IAssetBundleModule = Modules.AssetBundle.IAssetBundleModule;

public abstract class BaseModule : IBaseModule
{
    protected string moduleConfigPath;

    private List<Torrotor.Unity.AssetBundle.IRequest> assetBundleRequest;

    protected BaseModule(string moduleConfigPath)
    {
        this.AssetBundleModule = GameEngine.Module<IAssetBundleModule>();
        this.CoroutineRunner = GameEngine.CoroutineRunner;
        this.assetBundleRequest = new List<Torrotor.Unity.AssetBundle.IRequest>();
        this.moduleConfigPath = moduleConfigPath;
    }

    protected IAssetBundleModule AssetBundleModule { get; private set; }

    protected CoroutineRunner CoroutineRunner { get; set; }

    protected abstract void Initialize_Internal();

    protected void AddManagedRequest(Torrotor.Unity.AssetBundle.IRequest request)
    {
        this.assetBundleRequest.Add(request);
    }

    public virtual void Dispose()
    {
        foreach (Torrotor.Unity.AssetBundle.IRequest request in this.assetBundleRequest)
        {
            request.Unload();
        }
        this.assetBundleRequest.Clear();
        // After this the list is null, so AddManagedRequest or a second Dispose on the same
        // instance throws.
        this.assetBundleRequest = null;

        this.AssetBundleModule = null;
        this.CoroutineRunner = null;
    }

    public void Initialize()
    {
        this.Initialize_Internal();
    }
}
