using LEGO.Leaderboards.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LEGO.Core.UI
{
    /// <summary>
    /// One leaderboard row, taken from a pool. Its avatar is set later and separately, because
    /// avatars are fetched as one batch after the rows are filled.
    /// </summary>
    public class HighscoreItem : MonoBehaviour
    {
        [SerializeField]
        private Image _avatarImage;

        [SerializeField]
        private TextMeshProUGUI _nameText;

        [SerializeField]
        private TextMeshProUGUI _scoreText;
        
        private Score _score;

        /// <summary>
        /// Turns the object on, because pooled rows are turned off when the list is cleared.
        /// </summary>
        public void Init(Score score)
        {
            gameObject.SetActive(true);
            
            _score = score;
            _nameText.text = _score.DisplayName;
            _scoreText.text = _score.Value.ToString();
        }

        public void UpdateAvatar(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }
    }
}
