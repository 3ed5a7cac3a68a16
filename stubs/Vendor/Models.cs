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

namespace LEGO.LEGOID.Models
{
    public class AuthenticationModel { }
}

namespace LEGO.Core.Network
{
    public class HTTPRequestConfig { }

    public class HTTPResponse { }
}

namespace LEGO.Core.AppState
{
    public class AppStateModel { }
}

namespace LEGO.Core.GameEvents.Models
{
    public class GameEventModel { }
}

namespace LEGO.Core.Boost.Models
{
    public class ProjectsListModel { }

    public class ProjectModel { }

    public class FriendShareListModel { }
}

namespace LEGO.Core.ProductRegistration.Models
{
    public class ProductValidationModel { }
}

namespace LEGO.Core.RewardsService.Models
{
    public class RewardsResponse { }

    public class RewardsTemplateResponse { }
}

namespace BrickLoader
{
    public class BrickloaderManager { }
}
