/*
 * Menu panel for signing in, registering and signing out through the LEGOIDService. Init caches
 * animator trigger hashes, sets the button and description terms from the current authentication
 * state, and subscribes UpdateContent to OnAuthenticationChanged. From then on, the text, animator
 * and register button follow state changes. The login button logs in or out depending on the state
 * at click time. During each request both buttons hide and the loader shows; the callbacks restore
 * them when the request ends.
 */
using LEGO.Core.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace LEGO.Core.UI
{
    public class LoginElement : MenuElement
    {
        [Space]
        [Header("LoginElement")]
        [SerializeField]
        private Button _loginButton;

        [SerializeField] 
        private Button _registerButton;
        
        [SerializeField] 
        private Localize _loginLocalize;

        [SerializeField] 
        private Localize _descriptionLocalize;

        /// <summary>
        /// Trigger names are hashed once in Init, and SetTrigger then takes these ints.
        /// </summary>
        private int _isLoggedInHash;
        private int _isLoggedOutHash;
        private int _shouldLoginHash;
        private int _shouldLogoutHash;

        private readonly string LOGIN_TERM = "UI/login";
        private readonly string LOGOUT_TERM = "UI/logout";

        private readonly string LOGIN_DESCRIPTION_TERM = "UI/login description";
        private readonly string LOGGED_IN_DESCRIPTION_TERM = "UI/logged in description";

        private Animator _animator;

        protected override void Awake()
        {
            base.Awake();
            // Awake runs once per component, so each listener is added a single time.
            _loginButton.onClick.AddListener(OnLoginButtonClicked);
            _registerButton.onClick.AddListener(OnRegisterButtonClicked);
            _animator = GetComponent<Animator>();
        }

        public override void Init(IWindowController windowController)
        {
            base.Init(windowController);

            _isLoggedInHash = Animator.StringToHash("IsLoggedIn");
            _isLoggedOutHash = Animator.StringToHash("IsLoggedOut");
            _shouldLoginHash = Animator.StringToHash("ShouldLogin");
            _shouldLogoutHash = Animator.StringToHash("ShouldLogout");
            // Text starts from the state at the time of Init; later changes arrive through
            // UpdateContent.
            _loginLocalize.SetTerm(_windowController.LEGOIDService.IsAuthenticated ? LOGOUT_TERM : LOGIN_TERM);
            _descriptionLocalize.SetTerm(_windowController.LEGOIDService.IsAuthenticated ? LOGGED_IN_DESCRIPTION_TERM : LOGIN_DESCRIPTION_TERM);
            // From here on, each authentication change updates the text, animator and register
            // button, whether or not the panel is expanded.
            _windowController.LEGOIDService.OnAuthenticationChanged += UpdateContent;
        }

        public override void Expand()
        {
            base.Expand();
            
            // Expand fires IsLoggedIn or IsLoggedOut for the current state, while UpdateContent
            // fires ShouldLogin or ShouldLogout for a change.
            int hash = _windowController.LEGOIDService.IsAuthenticated ? _isLoggedInHash : _isLoggedOutHash;
            _animator.SetTrigger(hash);
            if(_windowController.LEGOIDService.IsAuthenticated)
            {
                _registerButton.gameObject.SetActive(false);
            }
            else
            {
                _registerButton.gameObject.SetActive(true);
            }
        }

        public override void Close()
        {
            base.Close();
        }

        private void UpdateContent()
        {
            // Becoming authenticated fires ShouldLogin; becoming signed out fires ShouldLogout.
            int hash = _windowController.LEGOIDService.IsAuthenticated ? _shouldLoginHash : _shouldLogoutHash;
            _animator.SetTrigger(hash);
            _loginLocalize.SetTerm(_windowController.LEGOIDService.IsAuthenticated ? LOGOUT_TERM : LOGIN_TERM);
            _descriptionLocalize.SetTerm(_windowController.LEGOIDService.IsAuthenticated ? LOGGED_IN_DESCRIPTION_TERM : LOGIN_DESCRIPTION_TERM);
            // Register is offered only to a signed-out user.
            if(_windowController.LEGOIDService.IsAuthenticated)
            {
                _registerButton.gameObject.SetActive(false);
            }
            else
            {
                _registerButton.gameObject.SetActive(true);
            }
        }

        private void OnLoginButtonClicked()
        {
            ToggleLoader(true);
            
            // The same button logs out when already authenticated, matching the LOGOUT_TERM label
            // set for that state.
            if (_windowController.LEGOIDService.IsAuthenticated)
            {
                Logout();
            }
            else
            {
                Login();
            }
        }
        
        private void OnRegisterButtonClicked()
        {
            ToggleLoader(true);
            Register();
        }

        private void Login()
        {
            // Both buttons hide so that no second request can start before this one settles.
            _loginButton.gameObject.SetActive(false);
            _registerButton.gameObject.SetActive(false);
            _windowController.LEGOIDService.Login()
                .Then(() => {
                    ToggleLoader(false);
                    _loginButton.gameObject.SetActive(true);
                    // Register reappears only if the login left the user signed out.
                    if(!_windowController.LEGOIDService.IsAuthenticated)
                    {
                        _registerButton.gameObject.SetActive(true);
                    }
                })
              .Catch(ex => {
                    // On failure, both buttons are shown again whatever the current state.
                    ToggleLoader(false);
                    _loginButton.gameObject.SetActive(true);
                    _registerButton.gameObject.SetActive(true);
                });
        }
        private void Register()
        {
            _loginButton.gameObject.SetActive(false);
            _registerButton.gameObject.SetActive(false);
            _windowController.LEGOIDService.Register()
                .Then(() => {
                    // After a successful register, only the login button returns and register
                    // stays hidden.
                    ToggleLoader(false);
                    _loginButton.gameObject.SetActive(true);
                })
              .Catch(ex => {
                    ToggleLoader(false);
                    _loginButton.gameObject.SetActive(true);
                    _registerButton.gameObject.SetActive(true);
                });
        }
        private void Logout()
        {
            _loginButton.gameObject.SetActive(false);
            _registerButton.gameObject.SetActive(false);
            // Finally restores the login button whether or not logout succeeds, and the register
            // button only for a user who is signed out.
            _windowController.LEGOIDService.Logout()
                .Finally(() => {
                    ToggleLoader(false);
                    _loginButton.gameObject.SetActive(true);
                    _registerButton.gameObject.SetActive(!_windowController.LEGOIDService.IsAuthenticated);
                });
        }

    }
}
