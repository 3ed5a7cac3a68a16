// Stand-in for the vendor hub window's UI bases: menu elements laid out by a container, and the window that drives them.
using System;
using System.Collections.Generic;
using BrickLoader;
using LEGO.AvatarService;
using LEGO.Core.Network.Connectivity;
using LEGO.Core.Sound;
using LEGO.Core.Utilities;
using LEGO.FriendsList;
using LEGO.Leaderboards;
using LEGO.LEGOID;
using UnityEngine;

namespace LEGO.Core.UI
{
    /// <summary>
    /// An item a container lays out: its collapsed size along the container, and the tweens on
    /// its own object that move and size it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContainerItem : MonoBehaviour
    {
        public float collapsedSize;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public CurveTween curveTween
        {
            get { return GetComponent<CurveTween>(); }
        }

        public SizeTween sizeTween
        {
            get { return GetComponent<SizeTween>(); }
        }
    }

    /// <summary>
    /// Lays out ContainerItems; the derived containers do the placing.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class BaseContainer : MonoBehaviour
    {
        protected const float MOVE_DURATION = 0.3f;
        protected const float EXPAND_DURATION = 0.3f;

        public float spacing;

        protected List<ContainerItem> _items;
        protected Canvas _canvas;
        protected RectTransform _rectTransform;
        protected float _collapsedTotalSize;

        public virtual void Init(List<ContainerItem> items, Canvas canvas)
        {
            _items = items;
            _canvas = canvas;
        }

        public virtual void ExpandAndCloseOthers(ContainerItem item, bool instant, Action expandFinished) { }
        public virtual void MoveElementsOfScreenExceptSelected(ContainerItem citem, bool instant) { }
        public virtual void MoveElementsOnScreenExceptSelected(ContainerItem citem, bool instant) { }
        public virtual void MakeElementFullscreen(ContainerItem citem, bool instant, Action fullscreenFinished) { }
        public virtual void ReturnElementFromFullscreen(ContainerItem citem, bool instant, Action returnedFromFullscreen) { }
    }

    /// <summary>
    /// A panel of the hub window. The window hands itself in through Init and then calls Expand
    /// and Close as the panel opens and shuts.
    /// </summary>
    public class MenuElement : ContainerItem
    {
        [SerializeField]
        private GameObject _loader;

        protected IWindowController _windowController;

        protected virtual void Awake() { }

        public virtual void Init(IWindowController windowController)
        {
            _windowController = windowController;
        }

        public virtual void Expand() { }

        public virtual void Close() { }

        protected void ToggleLoader(bool show)
        {
            if (_loader != null)
            {
                _loader.SetActive(show);
            }
        }
    }

    public class MenuFullscreenElement : MenuElement
    {
    }

    /// <summary>
    /// The hub window (prefab Resources/LEGO/MainWindow): on Start it lays its elements out in its
    /// container and inits each with itself. Sign-in, leaderboards, avatars and friends are the
    /// in-memory services; the others are not provided.
    /// </summary>
    public class MainWindowController : MonoBehaviour, IWindowController
    {
        [SerializeField]
        private BaseContainer _container;
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private List<MenuElement> _elements = new List<MenuElement>();

        private readonly LocalLEGOIDService _legoIdService = new LocalLEGOIDService();
        private readonly LocalLeaderboardService _leaderboardService = new LocalLeaderboardService();
        private readonly LocalAvatarService _avatarService = new LocalAvatarService();
        private readonly LocalFriendsListService _friendsListService = new LocalFriendsListService();

        public BrickloaderManager BrickloaderManager { get { return null; } }
        public IFriendsListService FriendsListService { get { return _friendsListService; } }
        public IAvatarService AvatarService { get { return _avatarService; } }
        public ILeaderboardService LeaderboardService { get { return _leaderboardService; } }
        public ISoundService SoundService { get { return null; } }
        public IConnectivityService ConnectivityService { get { return null; } }
        public DialogPanel DialogPanel { get { return null; } }
        public ILEGOIDService LEGOIDService { get { return _legoIdService; } }

        private void Start()
        {
            _container.Init(_elements.ConvertAll(element => (ContainerItem)element), _canvas);
            foreach (MenuElement element in _elements)
            {
                element.Init(this);
            }
        }

        public void ExpandAndCloseOthers(MenuElement element, bool instant = false)
        {
            foreach (MenuElement other in _elements)
            {
                if (other != element)
                {
                    other.Close();
                }
            }
            _container.ExpandAndCloseOthers(element, instant, null);
            element.Expand();
        }

        public void MakeElementFullscreen(MenuElement element, bool instant = false)
        {
            _container.MoveElementsOfScreenExceptSelected(element, instant);
            _container.MakeElementFullscreen(element, instant, null);
        }

        public void ReturnElementFromFullscreen(MenuElement element, bool instant = false)
        {
            _container.MoveElementsOnScreenExceptSelected(element, instant);
            _container.ReturnElementFromFullscreen(element, instant, null);
        }
    }

    public class StartButton : MonoBehaviour
    {
    }

    public class AlertPopup : MonoBehaviour
    {
    }

    public class DialogPanel : MonoBehaviour
    {
    }
}
