/*
 * Unity asset of plain test settings: an address with an optional override, a list of service
 * numbers, and one on/off flag per service.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LEGO.Tests
{
    public class TestFieldsConfig : ScriptableObject
    {
        
        public string goUrl;
        public bool useAnotherGOurl;
        public string overrideGOurl;
        
        public List<int> servicesUsed;

        public bool useLegoIdService;
        public bool useFriendsService;
        public bool useLeaderboadsService;
        public bool useAppStateService;
        public bool useBoostService;
        public bool useGalleryService;
        public bool useRewardsService;
    }

}
