/*
 * Shows the player's gold and gem balances as formatted text, kept current by ShopManager's change
 * events, with UpdateTexts available for a full re-read.
 */
using System.Numerics;
using GalaxyMerge.Managers;
using GalaxyMerge.Utils;
using TMPro;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    public class CurrencyPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _goldText;
        [SerializeField] private TextMeshProUGUI _gemText;

        private void Awake()
        {
            SingletonBehaviour<ShopManager>.Instance.OnGoldAmountChanged += SetGoldText;
            SingletonBehaviour<ShopManager>.Instance.OnGemAmountChanged += SetGemText;
            // The events only fire on later changes, so the current balances are read once here to
            // fill both labels at start.
            UpdateTexts();
        }

        void SetGoldText(BigInteger amount)
        {
            _goldText.text = amount.ToPrettyString();
        }

        void SetGemText(BigInteger amount)
        {
            _gemText.text = amount.ToPrettyString();
        }

        /// <summary>
        /// Reads both balances straight from ShopManager, so it can be called from outside to
        /// resync the labels.
        /// </summary>
        public void UpdateTexts()
        {
            _goldText.text = SingletonBehaviour<ShopManager>.Instance.Gold.ToPrettyString();
            _gemText.text = SingletonBehaviour<ShopManager>.Instance.Gems.ToPrettyString();
        }
    }
}
