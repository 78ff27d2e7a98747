/*
 * Holds account-wide flags and the ids of purchased offers, and answers purchase queries from that
 * list.
 */
using System;
using System.Collections.Generic;

namespace GalaxyMerge.Profile
{
    public class GlobalData : ProfileNode<GlobalData.GlobalDataContainer, GlobalData>
    {
        public override GlobalDataContainer GetDefaultData()
        {
            return new GlobalDataContainer
            {
                RatedApp = false,
                PurchasedOffers = new List<string>(),
            };
        }

        [Serializable]
        public class GlobalDataContainer
        {
            public List<string> PurchasedOffers;
            public bool RatedApp;
            /// <summary>
            /// GetDefaultData does not set these two, so they start as null and false.
            /// </summary>
            public string LastSpecialOfferPopUp;
            public bool UseDevBalance;
        }

        public static bool IsAnyOfferPurchased()
        {
            return Data.PurchasedOffers.Count > 0;
        }
        
        public static bool IsOfferPurchased(string id)
        {
            // An exact, case-sensitive string match against the stored ids.
            return Data.PurchasedOffers.Contains(id);
        }
    }
}
