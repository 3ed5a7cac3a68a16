/*
 * Declares contracts, enums and delegates for a set of online and app services across many
 * namespaces, covering project storage, game events, app state, authentication, lifecycle, HTTP
 * and connectivity, tracking, registration, rewards, sound, UI panels, friends, gallery,
 * leaderboards, accounts and logging. Most asynchronous calls return RSG promises, either untyped
 * or carrying a model, so callers chain Then and Catch instead of blocking.
 * IGalleryService.UploadPicture reports through an Action<bool> callback instead. IHTTPService
 * accepts an authentication provider through SetAuthentificationProvider, and its request methods
 * take an authenticate flag and an integer requiredAuthorizationLevel.
 */
#pragma warning disable 

namespace LEGO.Core.Legal
{

    /// <summary>
    /// Values are explicit, so stored numbers keep naming the same member if entries are reordered;
    /// Unknown is 4 rather than 0, so an uninitialized PolicyType reads as TermsOfUse.
    /// </summary>
    public enum PolicyType 
    {
        

        TermsOfUse = 0, 

        Cookie = 1, 

        Privacy = 2, 

        Font = 3, 

        Unknown = 4, 

    }
}


namespace LEGO.Core.Boost
{
    using Models;

    /// <summary>
    /// Project storage service: two list queries, create and update calls that each come in a
    /// folder form and an archive form, plus delete, download and sharing calls.
    /// </summary>
    public interface IBoostService
    {
        RSG.IPromise<ProjectsListModel> GetMyProjectList();
        
        RSG.IPromise<ProjectsListModel> GetProjectsSharedWithMe();
        
        /// <summary>
        /// Folder counterpart of UploadProject; both take an ID and resolve to a ProjectModel, and
        /// projectName is optional.
        /// </summary>
        RSG.IPromise<ProjectModel> UploadFolderAsBSTFile(string folderPath, string category, string buildName, string ID, string projectName = "");

        RSG.IPromise<ProjectModel> UploadProject(string archivePath, string category, string buildName, string ID, string projectName = "");

        /// <summary>
        /// The update forms identify the project by projectCodeId and add updateOriginalFileName,
        /// which has no default and must always be passed.
        /// </summary>
        RSG.IPromise<ProjectModel> UpdateProjectWithFolder(string folderPath, string category, string buildName, string projectCodeId, bool updateOriginalFileName, string projectName = "");
        
        RSG.IPromise<ProjectModel> UpdateProject(string archivePath, string category, string buildName, string projectCodeId, bool updateOriginalFileName, string projectName = "");

        RSG.IPromise<bool> DeleteProject(string projectID);

        /// <summary>
        /// Resolves to a plain string rather than a model, after being given an archiveSavePath.
        /// </summary>
        RSG.IPromise<string> DownloadProject(string projectCodeID, string archiveSavePath);
        
        /// <summary>
        /// Takes additions and removals as two arrays in a single call, and resolves to a bool.
        /// </summary>
        RSG.IPromise<bool> UpdatePermissions(string projectCodeID, string[] friendsToAdd , string[] friendsToRemove );
       
        /// <summary>
        /// Paging values are strings: numberOfFriends defaults to "10", and nextPage is passed back
        /// in to fetch the following page.
        /// </summary>
        RSG.IPromise<FriendShareListModel> GetSharedWith(string projectCodeID,string numberOfFriends = "10" , string nextPage = "");
    }
}


namespace LEGO.Core.GameEvents
{
    using Models;

    public interface IGameEventsService
    {
        /// <summary>
        /// Untyped promise, so callers only learn whether the upload completed or failed.
        /// </summary>
        RSG.IPromise UploadGameEvent(GameEventModel model);        
    }
}


namespace LEGO.Core.AppState
{
    using Newtonsoft.Json.Linq;

    public interface IAppStateService
    {
        /// <summary>
        /// The state body is a Newtonsoft JObject stored under stateName, and the call resolves to
        /// a bool.
        /// </summary>
        RSG.IPromise<bool> UpdateState(string stateName, JObject json);

        RSG.IPromise<AppStateModel> DownloadState(string stateName);


        /// <summary>
        /// friendId defaults to null, and the result is a sequence of AppStateModel rather than a
        /// single model.
        /// </summary>
        RSG.IPromise<System.Collections.Generic.IEnumerable<AppStateModel>> DownloadFriendsState(string stateName, string friendId = null);
        
    }
}


namespace LEGO.Core.Authentication
{

    public interface IAuthenticationProvider
    {
        /// <summary>
        /// This is an int, whereas the account AuthorizationLevel enum uses 0, 10 and 20, so
        /// comparing the two needs a cast; for example, (int)AuthorizationLevel.EmailVerified is
        /// 20.
        /// </summary>
        int AuthorizationLevel {
            get;
        }
        void UpdateAuthentication(LEGO.LEGOID.IUserProfile userProfile); 

        /// <summary>
        /// Receives the request config before it is sent, so it can add authentication data to that
        /// config.
        /// </summary>
        void AddAuthentication(LEGO.Core.Network.HTTPRequestConfig httpRequestConfig);

        /// <summary>
        /// Untyped promise over an HTTPResponse, so it either resolves or rejects with no value.
        /// </summary>
        RSG.IPromise ValidateAuthenticationResponse(LEGO.Core.Network.HTTPResponse response);
        /// <summary>
        /// Uses the parameterless delegate declared below, so handlers receive no response details.
        /// </summary>
        event UnauthorizedReceivedEventHandler ReceivedUnauthorized;
    }
}


namespace LEGO.Core.Authentication
{

    public delegate void UnauthorizedReceivedEventHandler();
}


namespace LEGO.Core.LifeCycle
{

    /// <summary>
    /// Three application events: Quit carries no data, while Pause and Focus carry a bool, matching
    /// the shape of Unity's OnApplicationPause(bool) and OnApplicationFocus(bool) messages.
    /// </summary>
    public interface ILifeCycleService
    {
        

        event System.Action ApplicationQuit;
        

        event System.Action<bool> ApplicationPause;
        

        event System.Action<bool> ApplicationFocus;
    }
}


namespace LEGO.Core.Network.Connectivity
{

    /// <summary>
    /// Handler type for IConnectivityService.ConnectivityChanged, which passes the new connection
    /// state as a bool.
    /// </summary>
    public delegate void ConnectivityChangedEventHandler(bool isConnected);
}


namespace LEGO.Core.Network
{

    /// <summary>
    /// None is 0 and is therefore the default value; the other two members share their names with
    /// IHTTPService.GetTexture and GetAssetBundle.
    /// </summary>
    public enum SpecialNetworkObjectHandling 
    {
        

        None = 0, 

        Texture = 1, 

        AssetBundle = 2, 

    }

    /// <summary>
    /// HTTP client contract: Request takes a full HTTPRequestConfig, while each verb method takes a
    /// Uri plus optional query and header dictionaries, an authenticate flag and an integer
    /// authorization level that defaults to 0.
    /// </summary>
    public interface IHTTPService
    {
        

        RSG.IPromise<HTTPResponse> Request(HTTPRequestConfig config);

        /// <summary>
        /// Only Get and Head have a cache parameter, which defaults to true; Post, Put and Delete
        /// have none.
        /// </summary>
        RSG.IPromise<HTTPResponse> Get(System.Uri uri, System.Collections.Generic.Dictionary<string, string> @params = null, System.Collections.Generic.Dictionary<string, string> headers = null, bool authenticate = false, int requiredAuthorizationLevel = 0, bool cache = true);

        /// <summary>
        /// Takes both a string body and an optional UnityEngine.WWWForm.
        /// </summary>
        RSG.IPromise<HTTPResponse> Post(System.Uri uri, string data, UnityEngine.WWWForm form = null, System.Collections.Generic.Dictionary<string, string> @params = null, System.Collections.Generic.Dictionary<string, string> headers = null, bool authenticate = false, int requiredAuthorizationLevel = 0);

        RSG.IPromise<HTTPResponse> Put(System.Uri uri, string data, System.Collections.Generic.Dictionary<string, string> @params = null, System.Collections.Generic.Dictionary<string, string> headers = null, bool authenticate = false, int requiredAuthorizationLevel = 0);

        RSG.IPromise<HTTPResponse> Delete(System.Uri uri, System.Collections.Generic.Dictionary<string, string> @params = null, System.Collections.Generic.Dictionary<string, string> headers = null, bool authenticate = false, int requiredAuthorizationLevel = 0);

        RSG.IPromise<HTTPResponse> Head(System.Uri uri, System.Collections.Generic.Dictionary<string, string> @params = null, System.Collections.Generic.Dictionary<string, string> headers = null, bool authenticate = false, int requiredAuthorizationLevel = 0, bool cache = true);

        RSG.IPromise<HTTPResponse> GetTexture(System.Uri uri, System.Collections.Generic.Dictionary<string, string> @params = null, System.Collections.Generic.Dictionary<string, string> headers = null, bool authenticate = false, int requiredAuthorizationLevel = 0);

        RSG.IPromise<HTTPResponse> GetAssetBundle(System.Uri uri, System.Collections.Generic.Dictionary<string, string> @params, System.Collections.Generic.Dictionary<string, string> headers = null, bool authenticate = false, int requiredAuthorizationLevel = 0);
        

        void SetAuthentificationProvider(LEGO.Core.Authentication.IAuthenticationProvider authenticationProvider);
    }

    /// <summary>
    /// Groups the HTTP service and the connectivity service behind one getter each.
    /// </summary>
    public interface INetworkManager
    {
        

        IHTTPService HTTPService { get; }

        LEGO.Core.Network.Connectivity.IConnectivityService ConnectivityService { get; }
    }
}


namespace LEGO.Tracking
{

    public enum GameStatMode 
    {
        

        Launch = 0, 

        Level = 1, 

    }

    /// <summary>
    /// Wrapper around an analytics SDK in which every tracking call takes a string-to-string
    /// context dictionary, with separate calls to switch logging on or off and to pause lifecycle
    /// collection.
    /// </summary>
    public interface IAdobeWrapper
    {
        void Logging(bool enable);

        void SetContext();

        void CollectLifecycleData(System.Collections.Generic.Dictionary<string, string> cdata);

        void PauseCollectingLifecycleData();

        void TrackAction(string action, System.Collections.Generic.Dictionary<string, string> cdata);

        void TrackState(string state, System.Collections.Generic.Dictionary<string, string> cdata);
    }

    public interface IDateTimeWrapper
    {
        System.DateTime GetDateTime
        {
            get;
        }
    }

    public interface IGameStatsTracking
    {
        
        void LevelComplete();
        

        /// <summary>
        /// Records a count against a numbered event, so both arguments are integers rather than
        /// names.
        /// </summary>
        void AddStat(int eventNumber, int count);
    }

    public interface INavigationTracking
    {
        

        void TrackState(string statename);
        

        /// <summary>
        /// This overload takes integer metrics, while the other tracking calls in this file take
        /// string-valued dictionaries.
        /// </summary>
        void TrackState(string statename, System.Collections.Generic.Dictionary<string, int> metrics);
        

        void JumpToApp(string appname);
        

        void BrowseToUrl(string url);
    }

    public interface ISessionHandler
    {
        string GetSessionID
        {
            get;
        }
    }

    /// <summary>
    /// Higher-level tracking service: the three TrackCustom overloads add first a name and then a
    /// Dictionary&lt;int,int&gt; of events, and EnforceNamingConvention returns a rewritten string.
    /// </summary>
    public interface ITrackingService
    {
        void TrackAction(string actionName, System.Collections.Generic.Dictionary<string, string> dict);

        void TrackNavigation(string statename, System.Collections.Generic.Dictionary<string, string> dict);

        void TrackCustom(System.Collections.Generic.Dictionary<string, string> dict);

        void TrackCustom(string name, System.Collections.Generic.Dictionary<string, string> dict);

        void TrackCustom(string name, System.Collections.Generic.Dictionary<string, string> dict, System.Collections.Generic.Dictionary<int, int> events);

        string EnforceNamingConvention(string inputvalue);
    }

    /// <summary>
    /// Full is explicitly 0, so Lite and Off follow implicitly as 1 and 2.
    /// </summary>
    public enum TrackingMode
    {
        Full = 0,
        Lite,
        Off,
    }
}

namespace LEGO.Core.Native
{

    /// <summary>
    /// Two string queries: the device locale, and a display string for a given locale.
    /// </summary>
    public interface INativeAPI
    {
        string GetDeviceLocale();

        string GetDisplayStringForLocale(string locale);
    }
}

namespace LEGO.Core.Network
{

    /// <summary>
    /// No explicit values are given, so JSON is 0.
    /// </summary>
    public enum HTTPHeaderAcceptedContent 
    {
        JSON, 
        
    }

    public enum HTTPHeaderRequestField 
    {
        IfModifiedSince, 
        ContentType, 
        Accept, 
        
    }

    public enum HTTPHeaderResponseField 
    {
        ETag, 
        LastModified, 
        
    }

    /// <summary>
    /// Implicit values run from GET = 0 to PUT = 5 in declared order, so inserting a member shifts
    /// every value after it.
    /// </summary>
    public enum HTTPMethod 
    {
        GET, 
        POST, 
        DELETE, 
        CREATE, 
        HEAD, 
        PUT, 
        
    }

}


namespace LEGO.Core.Network.Connectivity
{

    /// <summary>
    /// IsConnected is a synchronous read, CheckConnectivity resolves to a bool asynchronously, and
    /// ConnectivityChanged reports changes through the delegate above.
    /// </summary>
    public interface IConnectivityService
    {
        bool IsConnected { get; }

        RSG.IPromise<bool> CheckConnectivity();

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace LEGO.Core.ProductRegistration
{

    using LEGO.Core.ProductRegistration.Models;

    /// <summary>
    /// Both validation calls, one by code and one by product number, resolve to the same
    /// ProductValidationModel type.
    /// </summary>
    public interface IProductRegistrationService
    {
        RSG.IPromise<ProductValidationModel> ValidateCode(string code);

        RSG.IPromise<ProductValidationModel> ValidateProductNumber(string productNumber);
    }
}


namespace LEGO.Core.RewardsService
{

    using LEGO.Core.RewardsService.Models;

    public interface IUserRewardsService
    {
        /// <summary>
        /// Both reward calls are scoped by locale, and GetRewards also takes an optional timeStamp.
        /// </summary>
        RSG.IPromise<RewardsResponse> GetRewards(string locale, string timeStamp = "");

        RSG.IPromise<RewardsTemplateResponse> GetRewardTemplates(string locale);
    }
}


namespace LEGO.Core.UI.ParentalGate
{

    public enum QuestionType 
    {
        

        Multiplication = 0, 

        Division = 1, 

    }

    /// <summary>
    /// Three outcomes, with IsParent at 0, so an uninitialized Result reads as IsParent.
    /// </summary>
    public enum Result 
    {
        

        IsParent = 0, 

        IsChild = 1, 

        UserCancelled = 2, 

    }
}


namespace LEGO.Core.Sound
{

    public enum SoundType 
    {
        

        Sfx = 0, 

        Music = 1, 

    }

    /// <summary>
    /// Music and Sfx each have a settable enabled flag and a change event that carries the new
    /// bool.
    /// </summary>
    public interface ISoundService
    {
        bool MusicEnabled {
            get; set; 
        }

        bool SfxEnabled {
            get; set; 
        }

        event System.Action<bool> MusicEnabledChanged;
        
        event System.Action<bool> SfxEnabledChanged;

        void RegisterSource(UnityEngine.AudioSource audioSource, SoundType soundType);

        /// <summary>
        /// Takes the same AudioSource and SoundType pair as RegisterSource.
        /// </summary>
        void UnregisterSource(UnityEngine.AudioSource audioSource, SoundType soundType);

        
        void ProcessState();
    }
}


namespace LEGO.Core.UI
{

    public enum CornerLocation 
    {
        

        LowerLeft = 0, 

        LowerRight = 1, 

        UpperLeft = 2, 

        UpperRight = 3, 

    }

    /// <summary>
    /// Extends IUIState, declared further down, so implementers must also provide Priority, Setup
    /// and the Show, Hide, Expand and Collapse methods.
    /// </summary>
    public interface IContentElementController : IUIState
    {
        bool IsFullScreen {
            get; 
        }

        bool IsInDetail {
            get; 
        }

        event System.Action ExpandButtonClicked;

        event System.Action FullSizeButtonClicked;
    }

    /// <summary>
    /// Controls a button and a window separately, each with its own show, hide and destroy calls,
    /// and raises events when the window opens and closes.
    /// </summary>
    public interface IIntegrationHubUIService
    {
        

        void ShowButton();

        void HideButton();

        void DestroyButton();

        void ShowWindow();

        void HideWindow();

        void DestroyWindow();

        void OpenFriendsWindow(string searchText = null);

        void OpenLegalMenu();

        void SetButtonIdle(bool value);
        

        event System.Action WindowOpen;
        

        event System.Action WindowClosed;
    }

    /// <summary>
    /// Declares its own Dispose without extending IDisposable, so a using statement cannot take it
    /// directly; the same applies to IUIState.
    /// </summary>
    public interface IUIController
    {
        

        void Show(UnityEngine.RectTransform parent);
        

        void Dispose();
    }

    public interface IUIState
    {

        int Priority {
            get;
        }

        /// <summary>
        /// detail is optional and defaults to null.
        /// </summary>
        void Setup(UnityEngine.RectTransform parent, UnityEngine.RectTransform detail = null);

        void Dispose();

        void Show();

        void Hide();

        void Expand();

        void Collapse();
    }

    /// <summary>
    /// Exposes the services that menu elements use, along with three element-placement calls whose
    /// instant flag defaults to false.
    /// </summary>
    public interface IWindowController
    {
	

        BrickLoader.BrickloaderManager BrickloaderManager { get; }

        LEGO.FriendsList.IFriendsListService FriendsListService { get; } 

	    LEGO.AvatarService.IAvatarService AvatarService { get; } 

        LEGO.Leaderboards.ILeaderboardService LeaderboardService { get;  }

        LEGO.Core.Sound.ISoundService SoundService { get; } 

        LEGO.Core.Network.Connectivity.IConnectivityService ConnectivityService { get; } 

        DialogPanel DialogPanel { get; }


        LEGO.LEGOID.ILEGOIDService LEGOIDService {
            get; 
        }


        void ExpandAndCloseOthers(MenuElement element, bool instant = false);

        void MakeElementFullscreen(MenuElement element, bool instant = false);

        void ReturnElementFromFullscreen(MenuElement element, bool instant = false);
    }

    /// <summary>
    /// The two modes share their names with the IUIState method pairs Show/Hide and
    /// Expand/Collapse; ShowHide is 0, so it is the default.
    /// </summary>
    public enum NavigationMode 
    {
        

        ShowHide = 0, 

        ExpandCollapse = 1, 

        
    }

}


namespace LEGO.FriendsList
{

    /// <summary>
    /// Searches and lists resolve to models, while every request, accept, reject and remove call
    /// takes a userId and returns an untyped promise.
    /// </summary>
    public interface IFriendsListService
    {
        RSG.IPromise<System.Collections.Generic.IEnumerable<Models.UserResultModel>> GetUserResults(string keywords);

        RSG.IPromise<Models.FriendsListModel> GetFriends();

        RSG.IPromise<Models.FriendsListModel> GetPendingFriends();

	    RSG.IPromise RequestFriendship(string userId);

        RSG.IPromise AcceptFriendship(string userId);

        RSG.IPromise RejectFriendship(string userId);

        RSG.IPromise RemoveFriend(string userId);
    }
}


namespace LEGO.Gallery
{

    public interface IGalleryService
    {
        

        /// <summary>
        /// The result comes through a bool callback rather than a promise, unlike the other
        /// services here.
        /// </summary>
        void UploadPicture(string albumName, string albumTag, string albumDescription, byte[] imageBytes, System.Action<bool> onCompleteCallback);
    }
}


namespace LEGO.Leaderboards
{

    public enum ScoreType 
    {
        

        Regional = 0, 

        Global = 1, 

        Friends = 2, 

    }

    /// <summary>
    /// GetRange defaults to from = 1 and count = 10, so a call with only a ScoreType asks for ten
    /// entries starting at position 1.
    /// </summary>
    public interface ILeaderboardService    
    {
        

        RSG.IPromise<System.Collections.Generic.IEnumerable<Models.Score>> GetRange(ScoreType scoreType, int from = 1, int count = 10);

        RSG.IPromise<Models.Score> SubmitScore(int score, ScoreType scoreType);

        RSG.IPromise<Models.Score> GetMyHighscore(ScoreType scoreType);

        RSG.IPromise<System.Collections.Generic.IEnumerable<Models.Score>> GetCloseRange(System.Guid userId, ScoreType scoreType);

        /// <summary>
        /// This overload has no userId, unlike the one above that takes a System.Guid.
        /// </summary>
        RSG.IPromise<System.Collections.Generic.IEnumerable<Models.Score>> GetCloseRange(ScoreType scoreType);
    }
}


namespace LEGO.LEGOID
{

    /// <summary>
    /// Values are spaced by ten (0, 10, 20); the int requiredAuthorizationLevel parameters default
    /// to 0, which equals None.
    /// </summary>
    public enum AuthorizationLevel 
    {
        

        None = 0, 

        PlayAccount = 10, 

        EmailVerified = 20, 

    }

    /// <summary>
    /// Account service: IsAuthenticated is a synchronous check, Register, Login, Logout and Upgrade
    /// return untyped promises, and OnAuthenticationChanged raises with no arguments.
    /// </summary>
    public interface ILEGOIDService
    {
        

        bool IsAuthenticated { get;  }

        RSG.IPromise Register();

        RSG.IPromise Login();

        RSG.IPromise Logout();

        RSG.IPromise Upgrade();

        event System.Action OnAuthenticationChanged;
    }

    /// <summary>
    /// UserProfile holds the current profile, Download resolves to an IUserProfile, and Clear takes
    /// no arguments.
    /// </summary>
    public interface IProfileService
    {
        

        IUserProfile UserProfile { get; }

        RSG.IPromise<IUserProfile> Download();
        

        void Clear();
    }

    /// <summary>
    /// Session contract: AccessToken is read-only, Refresh returns an untyped promise, and
    /// SetAuthData takes an AuthenticationModel.
    /// </summary>
    public interface ISession
    {
        

        string AccessToken {get;}
        
        RSG.IPromise Refresh();

        bool HasActiveSession();

        void Clear();

        void SetAuthData(Models.AuthenticationModel authenticationModel);
    }

    public interface IUserProfile
    {
        

        string DisplayName { get; }

        string Username
        {
            get;
        }

        /// <summary>
        /// This member is typed as the AuthorizationLevel enum, while IAuthenticationProvider
        /// exposes its level as an int.
        /// </summary>
        AuthorizationLevel AccountLevel { get; }

        string UserID
        {
            get;
        }

        /// <summary>
        /// Avatar is the only settable member of the profile; the others are get-only.
        /// </summary>
        UnityEngine.Texture2D Avatar {
            get;
            set;
        }
    }
}


namespace LEGO.SiCP.Logger
{

    /// <summary>
    /// LevelFilter is settable, and Print receives one ILogMessage at a time.
    /// </summary>
    public interface ILogAppender
    {
        

        LogLevel LevelFilter {
            get;
            set;
        }

        void Print(ILogMessage message);
    }

    /// <summary>
    /// Read-only log record carrying the logger, text, level, exception, timestamp and source
    /// location.
    /// </summary>
    public interface ILogMessage
    {
	    

        ILog Logger
        {
            get;
        }

        string Text
        {
            get;
        }

        LogLevel Level
        {
            get;
        }

        System.Exception Exception
        {
            get;
        }

        System.DateTime TimeStamp
        {
            get;
        }

        int LineNumber
        {
            get;
        }

        string ClassName
        {
            get;
        }

        string SourceDescription
        {
            get;
        }
    }

    /// <summary>
    /// Implicit values ascend from VERBOSE = 0 to OFF = 6 in declared order.
    /// </summary>
    public enum LogLevel 
    {
        

        VERBOSE, 

        DEBUG, 

        INFO, 

        WARN, 

        ERROR, 

        FATAL, 

        OFF, 

    }
}
