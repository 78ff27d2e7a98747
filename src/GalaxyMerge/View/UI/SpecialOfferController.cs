/*
 * Decides whether the special offer entry is visible: only while no offer has been bought and the
 * tutorial has reached step 11. DoUpdate rechecks this and swaps the damage booster icon.
 * TryToShow opens the offer window at most once per 24 hours and saves the time it was shown.
 */
using GalaxyMerge.Controllers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    public class SpecialOfferController : SingletonBehaviour<SpecialOfferController>, IGlobalControllerListener
    {
        private float _prevCheckTime;

        [SerializeField] private Sprite _damageBoosterDefaultIcon;
        [SerializeField] private Sprite _damageBoosterImprovedIcon;

        public void SaveProfile()
        {
        }

        public void Init(GlobalController controller)
        {
        }

        public void Prepare()
        {
            gameObject.SetActive(CanBeShown());
        }

        public bool CanBeShown()
        {
            if (GlobalData.IsAnyOfferPurchased())
            {
                return false;
            }

            if(ProfileNode<TutorialData.TutorialDataContainer, TutorialData>.Data.Step < 11)
            {
                return false;
            }
            return true;
        }

        public void DoUpdate()
        {
            if (Time.time - _prevCheckTime > 1)
            {
                Window.Get<GamePlayWindow>().DamageBoosterIcon.sprite = GlobalData.IsAnyOfferPurchased() ? _damageBoosterImprovedIcon : _damageBoosterDefaultIcon;

                // _prevCheckTime only advances when visibility changes, so once a second has
                // passed, this block runs every frame until the next toggle.
                if (gameObject.activeSelf != CanBeShown())
                {
                    gameObject.SetActive(CanBeShown());
                    _prevCheckTime = Time.time;
                }
            }
        }

        public void TryToShow()
        {
            var date = System.DateTime.Now - new System.TimeSpan(10, 10, 10, 10);
            // When parsing fails, TryParse sets date to DateTime.MinValue, so a missing or
            // unreadable stamp counts as long past.
            System.DateTime.TryParse(ProfileNode<GlobalData.GlobalDataContainer, GlobalData>.Data.LastSpecialOfferPopUp, out date);

            if (CanBeShown())
            {
                // A stamp 25 hours old shows the window and saves the current time; one 5 hours
                // old does nothing.
                if ((System.DateTime.Now - date).TotalHours > 24)
                {
                    ProfileNode<GlobalData.GlobalDataContainer, GlobalData>.Data.LastSpecialOfferPopUp = System.DateTime.Now.ToString();
                    ProfileNode<GlobalData.GlobalDataContainer, GlobalData>.Save();
                    Window.Show<SpecialOfferWindow>();
                }
            }
        }
    }
}
