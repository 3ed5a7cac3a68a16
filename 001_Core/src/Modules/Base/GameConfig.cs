/*
 * ScriptableObject asset holding one config string per module, set in the inspector and exposed
 * through read-only properties. Nothing in this class changes the values after the asset loads, so
 * edits belong in the asset itself.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Modules.Base
{
    public sealed class GameConfig : ScriptableObject
    {
        [SerializeField] private string vfxModuleConfig;
        [SerializeField] private string cheatModuleConfig;
        [SerializeField] private string soundModuleConfig;
        [SerializeField] private string cameraModuleConfig;
        [SerializeField] private string trainModuleConfig;
        [SerializeField] private string saveModuleConfig;
        [SerializeField] private string minigameConfig;
        [SerializeField] private string gameModuleConfig;
        [SerializeField] private string bluetoothModuleConfig;

        public string VfxModuleConfig
        {
            get { return this.vfxModuleConfig; }
        }

        public string CheatModuleConfig
        {
            get { return this.cheatModuleConfig; }
        }

        public string SoundModuleConfig
        {
            get { return this.soundModuleConfig; }
        }

        public string CameraModuleConfig
        {
            get { return this.cameraModuleConfig; }
        }

        public string TrainModuleConfig
        {
            get { return this.trainModuleConfig; }
        }

        public string SaveModuleConfig
        {
            get { return this.saveModuleConfig; }
        }

        public string MinigameConfig
        {
            get { return this.minigameConfig; }
        }

        public string GameModuleConfig
        {
            get { return this.gameModuleConfig; }
        }

        public string BluetoothModuleConfig
        {
            get { return this.bluetoothModuleConfig; }
        }
    }
}
