/*
 * Creates the camera rig from the prefab named in the config at moduleConfigPath. It keeps a list
 * of GameCamera components that register themselves and are looked up by Id. The X and Z
 * properties move the whole rig, and UiCamera resolves the registered camera with Id "UI" on
 * demand.
 */
using System.Collections.Generic;
using Core.Interface;
using System;
using System.Linq;
using UnityEngine;


public class CameraModule : BaseModule, ICameraModule
{
    public CameraModule(string moduleConfigPath) : base(moduleConfigPath)
    {
    }

    private CameraModuleConfig config;
    private GameObject cameraObject;
    private Camera uiCamera;

    private List<GameCamera> registeredCameras = new List<GameCamera>();

    public float CamerasPositionX
    {
        get
        {
            return cameraObject.transform.position.x;
        }

        set
        {
            // Vector3 is a struct, so the position is copied, changed and assigned back; Y keeps
            // its value.
            Vector3 pos = cameraObject.transform.position;
            pos.x = value;
            cameraObject.transform.position = pos;
        }
    }

    public float CamerasPositionZ
    {

        get
        {
            return cameraObject.transform.position.z;
        }
        set
        {
            Vector3 pos = cameraObject.transform.position;
            pos.z = value;
            cameraObject.transform.position = pos;
        }
    }

    protected override void Initialize_Internal()
    {
        // The asset at moduleConfigPath must be a CameraModuleConfig with a prefab set; the as
        // cast yields null otherwise.
        config = Resources.Load(moduleConfigPath) as CameraModuleConfig;
        cameraObject = GameObject.Instantiate(config.CamerasPrefab);
        cameraObject.name = config.CamerasPrefab.name;
    }

    public GameObject CamerasObject => cameraObject;

    public Camera UiCamera
    {
        get
        {
            // A failed lookup is not cached, so the search is repeated on each access until a
            // camera with Id UI has registered.
            if (uiCamera == null)
            {
                uiCamera = FindCameraWithId("UI");
            }
            return uiCamera;
        }
    }

    public void RegisterGameCamera(GameCamera cam)
    {
        // Duplicate registrations are ignored, so each camera appears once.
        if (registeredCameras.Contains(cam))
        {
            return;
        }

        registeredCameras.Add(cam);
    }
    
    public void UnregisterGameCamera(GameCamera cam)
    {
        if (!registeredCameras.Contains(cam))
        {
            return;
        }

        registeredCameras.Remove(cam);
    }
    
    /// <summary>
    /// Returns the first registered camera whose Id matches, or null.
    /// </summary>
    public GameCamera GetCamera(string id)
    {
        return registeredCameras.FirstOrDefault(x => x.Id.Equals(id));
    }
    
    private Camera FindCameraWithId(string id)
    {
        GameCamera cam = GetCamera(id);
        if (cam != null)
        {
            return cam.Camera;
        }

        return null;
    }
}
