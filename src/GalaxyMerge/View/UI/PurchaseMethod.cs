using System;
using TMPro;
using UnityEngine;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// One way to pay for a shop item; a ShopItem charges through its first active method.
    /// </summary>
    public abstract class PurchaseMethod<T> : MonoBehaviour
    {
        private const string FREE_TEXT = "FREE";

        [SerializeField] private TMP_Text _priceText;

        protected TMP_Text PriceText => _priceText;
        public bool IsFree { get; private set; }

        public abstract bool CanBuy(T item);
        public abstract void Charge(T item, Action<bool> callback);
        public abstract bool IsActive(T item);

        public virtual void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        // Subclasses write their price after this; ShopItem re-applies SetFree afterwards.
        public virtual void SetUp(T item)
        {
        }

        public void SetFree(bool free)
        {
            IsFree = free;
            if (free)
            {
                PriceText.text = FREE_TEXT;
            }
        }
    }
}
