// Stand-in for the vendor's online services: sign-in, leaderboards, avatars and friends, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using LEGO.Leaderboards.Models;
using RSG;
using UnityEngine;

namespace LEGO.LEGOID
{
    /// <summary>
    /// A local account: login and register sign in, logout signs out. Each change raises
    /// OnAuthenticationChanged before the request's promise resolves.
    /// </summary>
    public class LocalLEGOIDService : ILEGOIDService
    {
        public bool IsAuthenticated { get; private set; }

        public event Action OnAuthenticationChanged;

        public IPromise Register()
        {
            return SetAuthenticated(true);
        }

        public IPromise Login()
        {
            return SetAuthenticated(true);
        }

        public IPromise Logout()
        {
            return SetAuthenticated(false);
        }

        public IPromise Upgrade()
        {
            throw new NotSupportedException();
        }

        private IPromise SetAuthenticated(bool authenticated)
        {
            if (IsAuthenticated != authenticated)
            {
                IsAuthenticated = authenticated;
                if (OnAuthenticationChanged != null)
                {
                    OnAuthenticationChanged();
                }
            }
            Promise promise = new Promise();
            promise.Resolve();
            return promise;
        }
    }
}

namespace LEGO.Leaderboards
{
    /// <summary>
    /// The global board is the list Scores; ranges are taken from it sorted by value, highest
    /// first, with positions counted from 1.
    /// </summary>
    public class LocalLeaderboardService : ILeaderboardService
    {
        public readonly List<Score> Scores = new List<Score>();

        public IPromise<IEnumerable<Score>> GetRange(ScoreType scoreType, int from = 1, int count = 10)
        {
            Promise<IEnumerable<Score>> promise = new Promise<IEnumerable<Score>>();
            if (scoreType != ScoreType.Global)
            {
                promise.Reject(new NotSupportedException("Only the global board is kept here."));
            }
            else
            {
                promise.Resolve(Scores.OrderByDescending(score => score.Value).Skip(Math.Max(from, 1) - 1).Take(count).ToList());
            }
            return promise;
        }

        public IPromise<Score> SubmitScore(int score, ScoreType scoreType) { throw new NotSupportedException(); }
        public IPromise<Score> GetMyHighscore(ScoreType scoreType) { throw new NotSupportedException(); }
        public IPromise<IEnumerable<Score>> GetCloseRange(Guid userId, ScoreType scoreType) { throw new NotSupportedException(); }
        public IPromise<IEnumerable<Score>> GetCloseRange(ScoreType scoreType) { throw new NotSupportedException(); }
    }
}

namespace LEGO.AvatarService
{
    /// <summary>
    /// Avatars are blank square placeholders named after their user, sized by the image type.
    /// </summary>
    public class LocalAvatarService : IAvatarService
    {
        public IPromise<IEnumerable<Texture2D>> FetchAvatarBatch(string[] userGuids, AvatarImageType avatarType)
        {
            Promise<IEnumerable<Texture2D>> promise = new Promise<IEnumerable<Texture2D>>();
            promise.Resolve(userGuids.Select(userGuid => CreateAvatar(userGuid, avatarType)).ToList());
            return promise;
        }

        public IPromise<Texture2D> FetchAvatar(string userGuid, AvatarImageType avatarType)
        {
            Promise<Texture2D> promise = new Promise<Texture2D>();
            promise.Resolve(CreateAvatar(userGuid, avatarType));
            return promise;
        }

        private static Texture2D CreateAvatar(string userGuid, AvatarImageType avatarType)
        {
            int size = avatarType == AvatarImageType.Large ? 512 : avatarType == AvatarImageType.BigHead ? 256 : 128;
            Texture2D avatar = new Texture2D(size, size);
            avatar.name = userGuid;
            return avatar;
        }
    }
}

namespace LEGO.FriendsList
{
    /// <summary>
    /// Keeps the users asked for friendship; asking for the same user twice is refused.
    /// </summary>
    public class LocalFriendsListService : IFriendsListService
    {
        public readonly List<string> RequestedUserIds = new List<string>();

        public IPromise RequestFriendship(string userId)
        {
            Promise promise = new Promise();
            if (string.IsNullOrEmpty(userId) || RequestedUserIds.Contains(userId))
            {
                promise.Reject(new InvalidOperationException("Friendship already requested: " + userId));
            }
            else
            {
                RequestedUserIds.Add(userId);
                promise.Resolve();
            }
            return promise;
        }

        public IPromise<IEnumerable<Models.UserResultModel>> GetUserResults(string keywords) { throw new NotSupportedException(); }
        public IPromise<Models.FriendsListModel> GetFriends() { throw new NotSupportedException(); }
        public IPromise<Models.FriendsListModel> GetPendingFriends() { throw new NotSupportedException(); }
        public IPromise AcceptFriendship(string userId) { throw new NotSupportedException(); }
        public IPromise RejectFriendship(string userId) { throw new NotSupportedException(); }
        public IPromise RemoveFriend(string userId) { throw new NotSupportedException(); }
    }
}
