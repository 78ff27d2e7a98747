/*
 * Generic base for shop entries of config type T. Init collects every PurchaseMethod child. SetUp
 * stores the item, shows only the methods that are active for it, and records whether any are.
 * OnBuyClick charges through the first active method; on success it runs the subclass's
 * OnItemPurchaseSuccess and then the OnItemBought event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GalaxyMerge.Managers;
using GalaxyMerge.Configs;
using GalaxyMerge.Utils;

namespace GalaxyMerge.View.UI
{
    public abstract class ShopItem<T> : MonoBehaviour
    {
        private PurchaseMethod<T>[] _purchaseMethods;
        public event System.Action OnItemBought;

        public RectTransform Rect { get; private set; }
        public bool HasActiveMethods { get; private set; }
        public T Item { get; private set; }

        public virtual void Init()
        {
            Rect = GetComponent<RectTransform>();
            // Inactive children are included because SetUp hides methods with SetActive(false),
            // and those must still be found on the next SetUp.
            _purchaseMethods = GetComponentsInChildren<PurchaseMethod<T>>(true);
        }

        public bool CanBuy()
        {
            // Checks every method, active or not, and returns true if any one of them can buy.
            foreach (var method in _purchaseMethods)
            {
                if (method.CanBuy(Item))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanBuyForFree()
        {
            foreach (var method in _purchaseMethods)
            {
                if (method.CanBuy(Item) && method.IsFree)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void SetUp(T item)
        {
            Item = item;
            HasActiveMethods = false;

            foreach (var method in _purchaseMethods)
            {
                var active = method.IsActive(item);
                method.SetActive(active);
                if (active)
                {
                    method.SetUp(item);
                    HasActiveMethods = true;
                }
            }

            // UpdatePrice runs SetUp on every method, inactive ones too, and re-applies the free
            // state to methods already marked free.
            UpdatePrice();
        }

        public void SetFree(bool free)
        {
            foreach (var method in _purchaseMethods)
            {
                if (method.IsActive(Item))
                {
                    method.SetFree(free);
                }
            }
        }

        private void UpdatePrice()
        {
            foreach (var item in _purchaseMethods)
            {
                item.SetUp(Item);
                if (item.IsFree)
                {
                    item.SetFree(true);
                }
            }
        }

        public void OnBuyClick()
        {
            foreach(var purchaseMethod in _purchaseMethods)
            {
                // Only the first active method is charged; the break stops the others even if that
                // charge fails.
                if (purchaseMethod.IsActive(Item))
                {
                    purchaseMethod.Charge(Item, (success) =>
                    {
                        if (success)
                        {
                            OnItemPurchaseSuccess(purchaseMethod);
                            OnItemBought?.Invoke();
                        }

                        // The upgrades window refreshes after every attempt, successful or not.
                        Window.Get<UpgradesWindow>().UpdateShopItems();
                    });
                    break;
                }
            }
        }

        protected abstract void OnItemPurchaseSuccess(PurchaseMethod<T> purchaseMethod);
    }
}
