/*
 * One row of a user search result. It shows a user's name and head avatar and lets the player send
 * a friend request. InitWithModel resets the row for a new user, rebinds the button to AddFriend
 * and starts the avatar fetch. AddFriend disables the button and sends the request through the
 * FriendsListService, switching the icon to the added sprite on success and re-enabling the button
 * on failure.
 */
using LEGO.AvatarService;
using LEGO.FriendsList;
using LEGO.FriendsList.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LEGO.Core.UI
{
    public class NewFriendItem : MonoBehaviour
    {
        [SerializeField]
        private Sprite _addedSprite;
        [SerializeField]
        private Image _avatarImage;
        [SerializeField]
        private Image _buttonIcon;
        [SerializeField]
        private TextMeshProUGUI _nameText;
        [SerializeField]
        private Sprite _notAddedSprite;
        
        private Button _addFriendButton;
        private IWindowController _windowController;
        private UserResultModel _userResultModel;

        private void Awake()
        {
            // The Button lives on this GameObject. The SetActive(true) call at the start of
            // InitWithModel runs Awake on first activation when the parent is active, so this is
            // set before use.
            _addFriendButton = GetComponent<Button>();
        }

        public void InitWithModel(IWindowController windowController, UserResultModel userResultModel)
        {
            gameObject.SetActive(true);
            _addFriendButton.interactable = true;
            _buttonIcon.sprite = _notAddedSprite;
            _windowController = windowController;
            _userResultModel = userResultModel;
            _nameText.text = userResultModel.DisplayName;
            _addFriendButton.interactable = true;
            // Clearing old listeners first keeps a reused row from binding AddFriend more than
            // once.
            _addFriendButton.onClick.RemoveAllListeners();
            _addFriendButton.onClick.AddListener(AddFriend);

            // The avatar arrives later; if the row is re-initialised before it does, the older
            // fetch is dropped.
            _windowController.AvatarService
                .FetchAvatar(_userResultModel.PublicUserId, AvatarImageType.Head)
                .Then(avatar => { if (_userResultModel == userResultModel) UpdateAvatarSprite(avatar); });
        }

        private void UpdateAvatarSprite(Texture2D avatar)
        {
            // The sprite covers the whole texture, with its pivot at the centre.
            _avatarImage.sprite = Sprite.Create(avatar, new Rect(0.0f, 0.0f, avatar.width, avatar.height), new Vector2(0.5f, 0.5f));
        }

        private void AddFriend()
        {
            _addFriendButton.interactable = false;
            // The added icon is shown only while the row still holds the user it was asked for.
            UserResultModel requested = _userResultModel;
            _windowController.FriendsListService.RequestFriendship(requested.PublicUserId)
                .Then(() => { if (_userResultModel == requested) _buttonIcon.sprite = _addedSprite; })
                .Catch(ex =>
                {
                    Debug.LogWarning("Could not add friend with exception: " + ex);
                    // Re-enabling the button lets the player retry; the icon stays on the
                    // not-added sprite.
                    _addFriendButton.interactable = true;
                });
        }
    }
}
