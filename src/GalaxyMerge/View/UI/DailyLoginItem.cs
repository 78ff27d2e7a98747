/*
 * One day's entry in a daily login reward list. SetUp fills the labels, spawns the reward preview
 * once, and marks the day as claimed by comparing it with the profile's current day. SetAvailable
 * highlights the claimable day. RecieveItem grants the reward directly, without going through any
 * purchase method, and then shows the claimed state.
 */
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class DailyLoginItem : ShopItem<DailyLoginConfig>
    {
        [SerializeField] Transform _rewardHolder;
        [SerializeField] Image _recievedImage;
        [SerializeField] Image _availableImage;
        [SerializeField] TMP_Text _dayText;
        [SerializeField] TMP_Text _descText;
        [SerializeField] bool _recieved;

        private GameObject _rewardGO;
        private DailyLoginConfig _config;

        public override void SetUp(DailyLoginConfig config)
        {
            base.SetUp(config);

            _config = config;
            // The preview is created only on the first SetUp that has a prefab; later SetUp calls
            // keep that instance even if the config changes.
            if (_rewardGO == null && config.Prefab != null)
            {
                _rewardGO = Instantiate(config.Prefab, _rewardHolder);
            }

            _dayText.text = "Day " + config.Day;
            _descText.text = config.Description;
            // A day counts as claimed only when the current day is past it: with CurrentDay 3, day
            // 2 is claimed and day 3 is not.
            _recieved = ProfileNode<DailyLoginData.DailyLoginContainer, DailyLoginData>.Data.CurrentDay > config.Day;

            _recievedImage.gameObject.SetActive(_recieved);
            _availableImage.gameObject.SetActive(false);
        }

        public void RecieveItem()
        {
            // Passes null because no purchase method is involved; the override here ignores its
            // argument.
            OnItemPurchaseSuccess(null);

            _recievedImage.gameObject.SetActive(true);
            _availableImage.gameObject.SetActive(false);
        }

        protected override void OnItemPurchaseSuccess(PurchaseMethod<DailyLoginConfig> purchaseMethod)
        {
            _recieved = true;
            ActivateReward();
        }

        void ActivateReward()
        {
            switch (_config.RewardType)
            {
                case RewardType.Booster:
                    var booster = BoosterConfigManager.Instance.GetById(_config.RewardId);
                    BoosterController.Instance.ActivateBooster(booster);
                    break;

                case RewardType.Box:
                    // The aircraft given is the FreeAircraft level listed for the player's highest
                    // aircraft level, not the highest level itself.
                    var freeLevel = AircraftConfigManager.Instance.GetByLevel(ProfileNode<ShopData.ShopDataContainer, ShopData>.Data.HighestAircraftLevel).FreeAircraft;
                    var freeAircraftConfig = AircraftConfigManager.Instance.GetByLevel(freeLevel);
                    var boxConfig = BoxConfigManager.Instance.GetById(_config.RewardId);
                    // Amount is rounded up to a whole count, so 1.2 becomes 2.
                    AircraftController.Instance.AddAircraftToEmptySlot(freeAircraftConfig, true, boxConfig, Mathf.CeilToInt(_config.Amount));
                    break;

                case RewardType.Gems:
                    // Converting the float Amount to BigInteger drops any fraction, so 2.9 adds 2
                    // gems.
                    ShopManager.Instance.Gems += new System.Numerics.BigInteger(_config.Amount);
                    break;

                case RewardType.Credits:
                    // Credits scale with the profile's total gold: a total of 1000 with Amount 0.5
                    // adds 500 gold.
                    ShopManager.Instance.Gold += ProfileNode<TotalGoldData.TotalGoldDataContainer, TotalGoldData>.Data.TotalGold.GetValue().MultiplyByFloat(_config.Amount);
                    break;

                default:
                    break;
            }
        }

        public void SetAvailable()
        {
            _recievedImage.gameObject.SetActive(false);
            _availableImage.gameObject.SetActive(true);
        }
    }
}
