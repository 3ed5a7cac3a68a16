/*
 * Displays one leaderboard row. Init shows the row and fills the name and score text from a Score.
 * UpdateAvatar can later swap in an avatar sprite, destroying the sprite the row held before. The
 * row keeps the Score and its current sprite between calls.
 */
using LEGO.Leaderboards.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LEGO.Core.UI
{
    public class HighscoreItem : MonoBehaviour
    {
        [SerializeField]
        private Image _avatarImage;

        [SerializeField]
        private TextMeshProUGUI _nameText;

        [SerializeField]
        private TextMeshProUGUI _scoreText;
        
        private Score _score;

        private Sprite _avatarSprite;

        public void Init(Score score)
        {
            // Cleared rows are switched off, so each Init turns the row back on before filling it.
            gameObject.SetActive(true);
            
            _score = score;
            _nameText.text = _score.DisplayName;
            _scoreText.text = _score.Value.ToString();
        }

        /// <summary>
        /// The sprite given before was made for this row alone, so it is destroyed once replaced.
        /// </summary>
        public void UpdateAvatar(Sprite sprite)
        {
            if (_avatarSprite != null)
            {
                Destroy(_avatarSprite);
            }

            _avatarImage.sprite = _avatarSprite = sprite;
        }
    }
}
