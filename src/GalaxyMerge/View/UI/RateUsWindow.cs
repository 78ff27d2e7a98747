/*
 * Shows a five-star rating prompt after certain aircraft unlocks and, for a rating of four or
 * five, marks the app as rated and opens the store page. Init builds the stars and, three seconds
 * later, subscribes to the aircraft-unlock window's close event. Each close checks the highest
 * aircraft level and shows this window if the app is not rated yet. Star presses record a
 * zero-based index that the vote button turns into a one-to-five rating and reports to analytics.
 */
namespace GalaxyMerge.View.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    using ShopProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.ShopData.ShopDataContainer, GalaxyMerge.Profile.ShopData>;
    using GlobalProfile = GalaxyMerge.Profile.ProfileNode<GalaxyMerge.Profile.GlobalData.GlobalDataContainer, GalaxyMerge.Profile.GlobalData>;

    public class RateUsWindow : Window
    {
        [SerializeField]
        private GameObject _starPrefab;

        [SerializeField]
        private Transform _starHolder;

        private List<Star> _stars = new List<Star>();

        /// <summary>
        /// Zero-based index of the pressed star; -1 means nothing has been picked yet, and the vote
        /// button then does nothing.
        /// </summary>
        private int _selectedStar = -1;

        //-----------------------------------------------------------------------------
        // Window
        //-----------------------------------------------------------------------------

        protected override Type GetWindowType()
        {
            return typeof(RateUsWindow);
        }

        protected override void Init()
        {
            base.Init();

            for (int i = 0; i < 5; i++)
            {
                GameObject star = Instantiate(_starPrefab, _starHolder);
                // The Star component sits on the first child of the instantiated prefab, not on
                // its root.
                _stars.Add(star.transform.GetChild(0).GetComponent<Star>());
                _stars[i].Index = i;
                _stars[i].StarImage.sprite = _stars[i].EmptyStar;
            }

            _starPrefab.gameObject.SetActive(false);

            // Invoke finds the method by its name string, so renaming DelayBeforeSubscribing would
            // stop the subscription without a compile error.
            Invoke("DelayBeforeSubscribing", 3f);
        }

        private void DelayBeforeSubscribing() => Window.Get<AircraftUnlockWindow>().OnWindowClosed += OnNewAircraftUnlock; 

        private void OnNewAircraftUnlock()
        {
            // Only levels 10, 15 and 20 prompt; any other level, or an app already rated, leaves
            // the window hidden.
            switch (ShopProfile.Data.HighestAircraftLevel)
            {
                case 10:
                case 15:
                case 20:
                    if(!GlobalProfile.Data.RatedApp)
                        Show();
                    break;
                
            }
        }

        protected override void OnShow()
        {
            base.OnShow();
   
        }

        protected override void OnHide()
        {
            base.OnHide();
            AnalyticsManager.Instance.SendEventRateUs("ClosedWindow");
        }

        //-----------------------------------------------------------------------------
        // Buttons
        //-----------------------------------------------------------------------------

        public void OnStarPress(Star star)
        {
            _selectedStar = star.Index;
            for (int i = 0; i < 5; i++)
            {
                // Stars up to and including the pressed one are filled: pressing index 2 fills
                // stars 0 to 2 and empties 3 and 4.
                _stars[i].StarImage.sprite = i > _selectedStar ? _stars[i].EmptyStar : _stars[i].FullStar;
            }
        }

        public void OnVoteButton()
        {
            if (_selectedStar == -1) return;

            // Ratings one to three only close the window; four and five call Vote before closing.
            // For example, index 3 gives rating 4, so Vote runs.
            if((_selectedStar+1) < 4)
            {
                Hide();
            }

            if ((_selectedStar + 1) >= 4)
            {
                Vote();
                Hide();
            }
            // The rating is sent after Hide, so OnHide's ClosedWindow event goes out before it.
            AnalyticsManager.Instance.SendEventRateUs((_selectedStar+1).ToString());
        }

        //-----------------------------------------------------------------------------
        // Vote
        //-----------------------------------------------------------------------------

        private void Vote()
        {
            string url = string.Empty;

            if (Application.platform == RuntimePlatform.Android)
            {
                // Only Android builds a store link; on other platforms url stays empty.
                url = "market://details?id=" + Application.identifier;
            }

            // RatedApp is saved before the link opens, so later unlocks no longer show the prompt.
            GlobalProfile.Data.RatedApp = true;
            GlobalProfile.Save();

            Debug.Log(url);

            // In the editor the link is only logged.
            if (!Application.isEditor)
                Application.OpenURL(url);
        }
    }
}
