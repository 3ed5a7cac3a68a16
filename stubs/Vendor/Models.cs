// Stand-in for the vendor SDK's data models: those the panels read, and empty ones the interfaces name.
using System;

namespace LEGO.Leaderboards.Models
{
    public class Score
    {
        public Guid UserId { get; set; }
        public string DisplayName { get; set; }
        public int Value { get; set; }
    }
}

namespace LEGO.FriendsList.Models
{
    public class UserResultModel
    {
        public string PublicUserId { get; set; }
        public string DisplayName { get; set; }
    }

    public class FriendsListModel { }
}
