/*
 * Drives the vendor hub window's menu panels the way the window does. Each test instantiates the
 * root prefab and the window controller from Resources, then calls ExpandAndCloseOthers,
 * fullscreen and Init and clicks buttons through Host. Results are read from labels, active flags,
 * animator states, sprites and RectTransform sizes and positions found by path. The window's local
 * services are seeded or inspected directly. FailingWindow stands in for the window to take the
 * refused-request path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LEGO.AvatarService;
using LEGO.Core.Network.Connectivity;
using LEGO.Core.Sound;
using LEGO.Core.UI;
using LEGO.Core.Utilities;
using LEGO.FriendsList;
using LEGO.FriendsList.Models;
using LEGO.Leaderboards;
using LEGO.Leaderboards.Models;
using LEGO.LEGOID;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The vendor menu panels, driven as the vendor's hub window drives them.</summary>
public class VendorTests
{
    /// <summary>
    /// The root prefab must exist before LegoRoot.Instance is read. One Step lets the new objects
    /// run their startup before assertions.
    /// </summary>
    static MainWindowController OpenWindow()
    {
        Host.Reset();
        Object.Instantiate(Resources.Load<GameObject>("LEGO/LegoRoot"));
        var window = Object.Instantiate(LegoRoot.Instance.resourcesManager.WindowController);
        Host.Step();
        return window;
    }

    /// <summary>
    /// An instantiated copy is named after its prefab with a (Clone) suffix. A wrong path makes
    /// transform.Find return null and the call throw.
    /// </summary>
    static T Find<T>(string path) where T : Component => GameObject.Find("MainWindow(Clone)").transform.Find(path).GetComponent<T>();
    static string Text(string path) => Find<TextMeshProUGUI>(path).text;
    static bool Active(string path) => GameObject.Find("MainWindow(Clone)").transform.Find(path).gameObject.activeSelf;

    [Fact]
    public void LoginElementLogsInLogsOutAndRegistersFollowingTheSignInState()
    {
        var window = OpenWindow();
        var login = Find<LoginElement>("Menu/Login");
        var animator = login.GetComponent<Animator>();
        Assert.Equal("Log in", Text("Menu/Login/LoginButton/Label"));
        Assert.Equal("Log in to see your friends and scores.", Text("Menu/Login/Description"));

        // An instant expand puts the animator straight into LoggedOut, with the register button
        // showing while signed out.
        window.ExpandAndCloseOthers(login, true);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("LoggedOut"));
        Assert.True(Active("Menu/Login/RegisterButton"));

        // Login completes in the same frame, so the label, description, animator state, register
        // button and loader all switch at once.
        Assert.True(Host.Click("LoginButton"));
        Assert.True(window.LEGOIDService.IsAuthenticated);
        Assert.Equal("Log out", Text("Menu/Login/LoginButton/Label"));
        Assert.Equal("You are logged in.", Text("Menu/Login/Description"));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("LoggedIn"));
        Assert.False(Active("Menu/Login/RegisterButton"));
        Assert.False(Active("Menu/Login/Loader"));

        // The same button logs out when signed in.
        Assert.True(Host.Click("LoginButton"));
        Assert.False(window.LEGOIDService.IsAuthenticated);
        Assert.Equal("Log in", Text("Menu/Login/LoginButton/Label"));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("LoggedOut"));
        Assert.True(Active("Menu/Login/RegisterButton"));

        // Registering also signs in, leaving the login button, now reading Log out, and no loader.
        Assert.True(Host.Click("RegisterButton"));
        Assert.True(window.LEGOIDService.IsAuthenticated);
        Assert.Equal("Log out", Text("Menu/Login/LoginButton/Label"));
        Assert.True(Active("Menu/Login/LoginButton"));
        Assert.False(Active("Menu/Login/RegisterButton"));
        Assert.False(Active("Menu/Login/Loader"));
    }

    [Fact]
    public void AFailedLoginOrRegisterBringsBothButtonsBackAndHidesTheLoader()
    {
        OpenWindow();
        var login = Find<LoginElement>("Menu/Login");
        var failing = new FailingWindow();
        // Init with FailingWindow makes every sign-in request come back rejected. Expand opens the
        // panel without a container.
        login.Init(failing);
        login.Expand();

        // After a rejection both buttons return and the loader hides, so either can be tried
        // again.
        Assert.True(Host.Click("LoginButton"));
        Assert.True(Active("Menu/Login/LoginButton"));
        Assert.True(Active("Menu/Login/RegisterButton"));
        Assert.False(Active("Menu/Login/Loader"));

        Assert.True(Host.Click("RegisterButton"));
        Assert.True(Active("Menu/Login/LoginButton"));
        Assert.True(Active("Menu/Login/RegisterButton"));
        Assert.False(Active("Menu/Login/Loader"));
        // One request per click shows that both attempts reached the service.
        Assert.Equal(2, failing.Requests);
    }

    [Fact]
    public void LeaderboardListsTheTopScoresWithTheirAvatarsAndRebuildsOnEachExpand()
    {
        var window = OpenWindow();
        // The scores are seeded unsorted (30, 90, 60) to show that the panel orders them.
        var board = (LocalLeaderboardService)window.LeaderboardService;
        var users = Enumerable.Range(0, 4).Select(i => Guid.NewGuid()).ToArray();
        board.Scores.Add(new Score { UserId = users[0], DisplayName = "Ann", Value = 30 });
        board.Scores.Add(new Score { UserId = users[1], DisplayName = "Bo", Value = 90 });
        board.Scores.Add(new Score { UserId = users[2], DisplayName = "Cy", Value = 60 });
        var leaderboards = Find<LeaderboardsElement>("Menu/Leaderboards");

        window.ExpandAndCloseOthers(leaderboards, true);
        Assert.False(Active("Menu/Leaderboards/Loader"));
        // Active rows list the highest score first: 90, 60, 30. Each avatar texture is named by
        // user id, which ties the avatar to its score.
        var rows = Rows();
        Assert.Equal(new[] { "Bo", "Cy", "Ann" }, rows.Select(r => r.Find("Name").GetComponent<TextMeshProUGUI>().text));
        Assert.Equal(new[] { "90", "60", "30" }, rows.Select(r => r.Find("Score").GetComponent<TextMeshProUGUI>().text));
        Assert.Equal(new[] { users[1], users[2], users[0] }.Select(u => u.ToString()),
            rows.Select(r => r.Find("Avatar").GetComponent<Image>().sprite.texture.name));

        // Removing index 1 drops the 90 and adding 45 gives 60, 45, 30. The second expand shows
        // this, so the list is rebuilt on each expand.
        board.Scores.RemoveAt(1);
        board.Scores.Add(new Score { UserId = users[3], DisplayName = "Di", Value = 45 });
        window.ExpandAndCloseOthers(leaderboards, true);
        Assert.Equal(new[] { "Cy", "Di", "Ann" }, Rows().Select(r => r.Find("Name").GetComponent<TextMeshProUGUI>().text));
    }

    /// <summary>
    /// Only active children count, so rows hidden during a rebuild are skipped.
    /// </summary>
    static List<Transform> Rows() =>
        GameObject.Find("MainWindow(Clone)").transform.Find("Menu/Leaderboards/Scroll/Content").Cast<Transform>()
            .Where(t => t.gameObject.activeSelf).ToList();

    [Fact]
    public void NewFriendItemRequestsFriendshipOnceAndAllowsARetryAfterARefusal()
    {
        var window = OpenWindow();
        var prefab = Resources.Load<NewFriendItem>("LEGO/NewFriendItem");
        var first = Object.Instantiate(prefab);
        first.name = "Friend1";
        first.InitWithModel(window, new UserResultModel { PublicUserId = "u-17", DisplayName = "Sam" });
        Assert.Equal("Sam", first.transform.Find("Name").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("u-17", first.transform.Find("Avatar").GetComponent<Image>().sprite.texture.name);
        Assert.Equal("FriendNotAdded", first.transform.Find("Icon").GetComponent<Image>().sprite.name);

        // One click sends one request, shows the added icon and disables the button against a
        // repeat.
        Assert.True(Host.Click("Friend1"));
        Assert.Equal(new[] { "u-17" }, ((LocalFriendsListService)window.FriendsListService).RequestedUserIds);
        Assert.Equal("FriendAdded", first.transform.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.False(first.GetComponent<Button>().interactable);

        var second = Object.Instantiate(prefab);
        second.name = "Friend2";
        // A second item for the same id ends with the not-added icon and an enabled button, ready
        // for a retry.
        second.InitWithModel(window, new UserResultModel { PublicUserId = "u-17", DisplayName = "Sam" });
        Assert.True(Host.Click("Friend2"));
        Assert.Equal("FriendNotAdded", second.transform.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.True(second.GetComponent<Button>().interactable);
    }

    [Fact]
    public void VerticalContainerStacksItemsAndExpandsGoesFullscreenAndReturns()
    {
        var window = OpenWindow();
        var login = Find<LoginElement>("Menu/Login");
        var leaderboards = Find<LeaderboardsElement>("Menu/Leaderboards");
        // Collapsed items are 120 high with 10 spacing, stacked up from 0, so login sits at 120 +
        // 10 = 130.
        Assert.Equal(new Vector3(0, 130, 0), login.transform.localPosition);
        Assert.Equal(new Vector3(0, 0, 0), leaderboards.transform.localPosition);
        Assert.Equal(new Vector2(600, 120), login.rectTransform.sizeDelta);

        // Without instant the resize animates, so after one step the height lies between 120 and
        // 870.
        window.ExpandAndCloseOthers(leaderboards);
        Host.Step();
        Assert.InRange(leaderboards.rectTransform.sizeDelta.y, 121f, 869f);
        Host.Wait(0.5f);
        // The items and the spacing between them fill the container's 1000.
        Assert.Equal(new Vector2(600, 870), leaderboards.rectTransform.sizeDelta);
        // Login sits above the expanded panel at 870 + 10 = 880.
        Assert.Equal(new Vector3(0, 880, 0), login.transform.localPosition);

        // Fullscreen takes the full 1000 and shifts the other item 1920 along x.
        window.MakeElementFullscreen(leaderboards, true);
        Assert.Equal(new Vector2(600, 1000), leaderboards.rectTransform.sizeDelta);
        Assert.Equal(new Vector3(1920, 880, 0), login.transform.localPosition);

        window.ReturnElementFromFullscreen(leaderboards, true);
        Assert.Equal(new Vector2(600, 870), leaderboards.rectTransform.sizeDelta);
        Assert.Equal(new Vector3(0, 880, 0), login.transform.localPosition);

        // Leaderboards collapses back to 120 and login takes the 870, staying at y 130 above it.
        window.ExpandAndCloseOthers(login, true);
        Assert.Equal(new Vector2(600, 120), leaderboards.rectTransform.sizeDelta);
        Assert.Equal(new Vector2(600, 870), login.rectTransform.sizeDelta);
        Assert.Equal(new Vector3(0, 130, 0), login.transform.localPosition);
    }

    [Fact]
    public void HorizontalContainerLaysItemsOutFromTheRightAndExpandsOneAtATime()
    {
        Host.Reset();
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var box = new GameObject("Box");
        box.AddComponent<RectTransform>();
        box.transform.SetParent(canvas.transform);
        box.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 100);
        var container = box.AddComponent<HorizontalContainer>();
        container.spacing = 10;
        var items = new[] { 100f, 80f, 120f }.Select(size =>
        {
            var go = new GameObject("Item");
            go.AddComponent<RectTransform>();
            go.transform.SetParent(box.transform);
            go.AddComponent<CurveTween>();
            go.AddComponent<SizeTween>();
            var item = go.AddComponent<ContainerItem>();
            item.collapsedSize = size;
            return item;
        }).ToList();
        container.Init(items, canvas);
        // Items are placed from the right. The last sits at 0, and each item to its left moves by
        // its right neighbour's size plus spacing: -(120 + 10) = -130, then -130 - (80 + 10) =
        // -220.
        Assert.Equal(new[] { -220f, -130f, 0f }, items.Select(i => i.transform.localPosition.x));
        Assert.Equal(new Vector2(80, 100), items[1].rectTransform.sizeDelta);

        int finished = 0;
        container.ExpandAndCloseOthers(items[1], true, () => finished++);
        // The expanded item gets what is left of 1000: 1000 - 100 - 120 - 20 = 760. Only items to
        // its left move, so the first goes to -130 - 760 - 10 = -900. The instant change runs the
        // callback once.
        Assert.Equal(new[] { 100f, 760f, 120f }, items.Select(i => i.rectTransform.sizeDelta.x));
        Assert.Equal(new[] { -900f, -130f, 0f }, items.Select(i => i.transform.localPosition.x));
        Assert.Equal(1, finished);

        // The first item gets 1000 - 80 - 120 - 20 = 780. Since it is leftmost, every position
        // returns to its collapsed value.
        container.ExpandAndCloseOthers(items[0], true, null);
        Assert.Equal(new[] { 780f, 80f, 120f }, items.Select(i => i.rectTransform.sizeDelta.x));
        Assert.Equal(new[] { -220f, -130f, 0f }, items.Select(i => i.transform.localPosition.x));
    }

    /// <summary>A hub window whose sign-in service refuses every request.</summary>
    class FailingWindow : IWindowController, ILEGOIDService
    {
        public int Requests;
        /// <summary>
        /// Every service but sign-in is null. LEGOIDService returns this object, so the panel's
        /// requests reach Refuse.
        /// </summary>
        public BrickLoader.BrickloaderManager BrickloaderManager => null;
        public IFriendsListService FriendsListService => null;
        public IAvatarService AvatarService => null;
        public ILeaderboardService LeaderboardService => null;
        public ISoundService SoundService => null;
        public IConnectivityService ConnectivityService => null;
        public DialogPanel DialogPanel => null;
        public ILEGOIDService LEGOIDService => this;
        /// <summary>
        /// The container calls do nothing, so the panel can call into its window without moving
        /// anything.
        /// </summary>
        public void ExpandAndCloseOthers(MenuElement element, bool instant = false) { }
        public void MakeElementFullscreen(MenuElement element, bool instant = false) { }
        public void ReturnElementFromFullscreen(MenuElement element, bool instant = false) { }

        public bool IsAuthenticated => false;
        /// <summary>
        /// The event ignores subscribers, so no authentication change is ever raised.
        /// </summary>
        public event Action OnAuthenticationChanged { add { } remove { } }
        public IPromise Register() => Refuse();
        public IPromise Login() => Refuse();
        public IPromise Logout() => Refuse();
        public IPromise Upgrade() => Refuse();
        /// <summary>
        /// Counts the request, then returns a promise already rejected with an offline exception,
        /// so the caller's rejection handling runs.
        /// </summary>
        IPromise Refuse()
        {
            Requests++;
            var promise = new Promise();
            promise.Reject(new Exception("offline"));
            return promise;
        }
    }
}
