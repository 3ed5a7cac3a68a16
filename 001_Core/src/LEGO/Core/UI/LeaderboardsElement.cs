/*
 * Shows the global leaderboard in a scrolling list. Init builds a pool of rows under the scroll
 * content. Expand requests a range of global scores, and the result replaces the previous rows. A
 * single batch request then fetches head avatars for every listed user and hands them to the rows
 * in order. The loader shows while scores load and is hidden when they arrive or fail, and again
 * after the avatar batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LEGO.AvatarService;
using LEGO.Core.Utilities;
using LEGO.Leaderboards;
using LEGO.Leaderboards.Models;
using UnityEngine;

namespace LEGO.Core.UI
{
    public class LeaderboardsElement : MenuFullscreenElement
    {

        [Space]
        [Header("LeaderboardsElement")]
        [SerializeField]
        private RectTransform _scrollContent;
        
        [SerializeField]
        private HighscoreItem _highscoreItemPrefab;

        private readonly int HIGHSCORE_POOL_SIZE = 100;
        private List<HighscoreItem> _highscoreItems;
        private ObjectPool<HighscoreItem> _highscoreItemPool;

        public override void Init(IWindowController windowController)
        {
            base.Init(windowController);
            _highscoreItems = new List<HighscoreItem>();
            // The pool is created once here, so rows are reused across every later Expand.
            _highscoreItemPool = new ObjectPool<HighscoreItem>(_highscoreItemPrefab, _scrollContent, HIGHSCORE_POOL_SIZE);
        }

        public override void Expand()
        {
            base.Expand();
            ToggleLoader(true);
            // The arguments 1 and 100 are passed as given; the 100 equals HIGHSCORE_POOL_SIZE.
            _windowController.LeaderboardService.GetRange(ScoreType.Global, 1, 100)
                .Then(highscores =>
                {
                    ProcessScoreBatch(highscores);
                })
                .Catch(ex =>
                {
                    Debug.LogError(ex);
                    ToggleLoader(false);
                });
        }

        public override void Close()
        {
            base.Close();
        }

        private void ProcessScoreBatch(IEnumerable<Score> highscores)
        {
            List<Score> scores = highscores.ToList();
            // Rows from an earlier batch are hidden and forgotten before new ones are taken, so
            // repeated expands do not stack rows.
            ClearHighscoreItems();
            
            for (int i = 0; i < scores.Count; i++)
            {
                HighscoreItem highscoreItem = _highscoreItemPool.GetFirstAvailable();
                highscoreItem.Init(scores[i]);
                _highscoreItems.Add(highscoreItem);
            }
            
            ToggleLoader(false);

            _windowController.AvatarService
                .FetchAvatarBatch(scores.Select(score => score.UserId.ToString()).ToArray(), AvatarImageType.Head)
                .Then(avatarImages =>
                {
                    Texture2D[] avatars = avatarImages.ToArray();
                    // Pairs avatar i with row i, in the order the user ids were sent. The bound
                    // check stops early if a later batch left fewer rows.
                    for (int i = 0; i < scores.Count; i++)
                    {
                        if (i >= _highscoreItems.Count)
                        {
                            break;
                        }
                        HighscoreItem highscoreItem = _highscoreItems[i];
                        highscoreItem.UpdateAvatar(Sprite.Create(avatars[i], new Rect(0.0f,0.0f,avatars[i].width, avatars[i].height ), new Vector2(0.5f, 0.5f)));
                        
                    }
                })
                .Catch(ex =>
                {
                    Debug.Log("Error occured during avatar batch fetch: " + ex);
                })
                .Finally(() =>
                {
                    // Runs whether the avatar batch succeeds or fails, so the loader always ends
                    // hidden.
                    ToggleLoader(false);
                });

        }

        private void ClearHighscoreItems()
        {
            for (int i = 0; i < _highscoreItems.Count; i++)
            {
                _highscoreItems[i].gameObject.SetActive(false);
            }
            
            _highscoreItems.Clear();
        }
    }
}
