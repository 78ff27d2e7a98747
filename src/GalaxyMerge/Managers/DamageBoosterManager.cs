/*
 * Runs the damage booster timer as a GlobalController listener. Init restores the saved remaining
 * time, DoUpdate counts it down each frame and steps CurrentMultiplier, and SaveProfile writes the
 * remaining time back. Listeners get OnDamageBoosterTimeChange on every running frame and
 * OnDamageBoosterUpdated only when the multiplier changes.
 */
using System;
using GalaxyMerge.Controllers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using UnityEngine;

namespace GalaxyMerge.Managers
{
    public class DamageBoosterManager : SingletonBehaviour<DamageBoosterManager>, IGlobalControllerListener
    {
        public float CurrentTime = 0f;
        public int CurrentMultiplier = 0;
        public event Action OnDamageBoosterTimeChange;
        public event Action OnDamageBoosterUpdated;
        
        public void Init(GlobalController controller)
        {
            CurrentTime = Profile.DamageBoosterData.Data.Duration;
            CurrentMultiplier = 1;
        }

        public void DoUpdate()
        {
            if (CurrentTime > 0)
            {
                CurrentTime -= Time.deltaTime;
                
                bool offerPurchased = GlobalData.IsAnyOfferPurchased();
                
                OnDamageBoosterTimeChange?.Invoke();

                // From 1 the multiplier goes to 2, or to 3 if any offer was bought. Above
                // DamageBoosterMultiplyTime it climbs one more step, and below it drops back. For
                // example, with that time at 60 and 100 seconds left and no offer, frames go 1 to
                // 2 to 3, then back to 2 once under 60.
                if (CurrentMultiplier == 1)
                {
                    CurrentMultiplier = offerPurchased ? 3 : 2;
                    OnDamageBoosterUpdated?.Invoke();
                } else if (CurrentTime > GlobalConfigManager.Main.DamageBoosterMultiplyTime
                    && (CurrentMultiplier == 2  && !offerPurchased 
                        || offerPurchased && CurrentMultiplier == 3))
                {
                    CurrentMultiplier = offerPurchased ? 4 : 3;
                    OnDamageBoosterUpdated?.Invoke();
                } else if (CurrentTime < GlobalConfigManager.Main.DamageBoosterMultiplyTime && 
                    (CurrentMultiplier == 3 && !offerPurchased || offerPurchased && CurrentMultiplier == 4))
                {
                    CurrentMultiplier = offerPurchased ? 3 : 2;
                    OnDamageBoosterUpdated?.Invoke();
                }
            }
            else if (CurrentMultiplier != 1)
            {
                CurrentMultiplier = 1;
                OnDamageBoosterUpdated?.Invoke();
            }
        }

        public void Prepare()
        {
        }

        public void SaveProfile()
        {
            Profile.DamageBoosterData.Data.Duration = CurrentTime;
            Profile.DamageBoosterData.Save();
        }
    }
}
