// Stand-in for the vendor integration hub UI: only the legal menu, a window the user closes.
using System;
using LEGO.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LegoDpfServices.Services
{
    /// <summary>
    /// OpenLegalMenu shows the legal window prefab; its button closes it and raises WindowClosed.
    /// </summary>
    public class IntegrationHubUIService : MonoBehaviour, IIntegrationHubUIService
    {
        [SerializeField]
        private GameObject _legalWindowPrefab;

        private GameObject _legalWindow;

        public event Action WindowOpen;
        public event Action WindowClosed;

        public void OpenLegalMenu()
        {
            if (_legalWindow != null)
            {
                return;
            }
            _legalWindow = Instantiate(_legalWindowPrefab);
            _legalWindow.GetComponentInChildren<Button>().onClick.AddListener(CloseLegalMenu);
            if (WindowOpen != null)
            {
                WindowOpen();
            }
        }

        private void CloseLegalMenu()
        {
            Destroy(_legalWindow);
            _legalWindow = null;
            if (WindowClosed != null)
            {
                WindowClosed();
            }
        }

        // The hub's button and its other windows are not used by the game.
        public void ShowButton() { throw new NotSupportedException(); }
        public void HideButton() { throw new NotSupportedException(); }
        public void DestroyButton() { throw new NotSupportedException(); }
        public void ShowWindow() { throw new NotSupportedException(); }
        public void HideWindow() { throw new NotSupportedException(); }
        public void DestroyWindow() { throw new NotSupportedException(); }
        public void OpenFriendsWindow(string searchText = null) { throw new NotSupportedException(); }
        public void SetButtonIdle(bool value) { throw new NotSupportedException(); }
    }
}
