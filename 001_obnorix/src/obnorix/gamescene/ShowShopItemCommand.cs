namespace obnorix.gamescene
{
    using System.Collections.Generic;
    using strange.extensions.command.impl;
    using UnityEngine;
    using UnityEngine.Purchasing;

    /// <summary>
    /// Asks the store to buy the pack the event carries (a PurchaseItemVO or a ShowShopForItemVO).
    /// A paid answer marks the pack purchased and saves it through the restore command, then
    /// shows the unwrapped pack; a failed one becomes the PurchaseEvents error that
    /// PurchasesMediator shows. The command is held until the store answers.
    /// </summary>
    public class ShowShopItemCommand : EventCommand
    {
        [Inject] public PuzzleData puzzleData { get; set; }
        [Inject] public ShopService shopService { get; set; }

        public override void Execute()
        {
            string productId = null;
            if (evt.data is PurchaseItemVO)
            {
                productId = ((PurchaseItemVO)evt.data).item_iap_id;
            }
            else if (evt.data is ShowShopForItemVO)
            {
                productId = ((ShowShopForItemVO)evt.data).book_iap_id;
            }

            // A product whose root id names no pack cannot be sold.
            if (string.IsNullOrEmpty(productId) || puzzleData.GetPackIdForIAPId(productId) == string.Empty)
            {
                dispatcher.Dispatch(PurchaseEvents.ERROR_CANNOT_FIND_ITEM);
                return;
            }

            Retain();
            shopService.BuyProductID(productId, OnPurchase, OnPurchaseFailed);
        }

        /// <summary>
        /// The list holds the store ids of the packs the store has granted.
        /// </summary>
        private void OnPurchase(List<string> shopIds)
        {
            dispatcher.Dispatch(CommandEvents.RESTORE_PURCHASES_COMMAND, shopIds);
            foreach (string shopId in shopIds)
            {
                dispatcher.Dispatch(GameEvents.SHOW_PURCHASED_PACK, puzzleData.GetPackIdForIAPId(shopId));
            }
            Release();
        }

        private void OnPurchaseFailed(PurchaseFailureReason reason)
        {
            Debug.Log("PURCHASE FAILED: " + reason);
            switch (reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    dispatcher.Dispatch(PurchaseEvents.ERROR_PURCHASING_UNAVAILABLE);
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                case PurchaseFailureReason.DuplicateTransaction:
                    dispatcher.Dispatch(PurchaseEvents.ERROR_ANOTHER_PURCHASE_IS_PENDING);
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    dispatcher.Dispatch(PurchaseEvents.ERROR_PRODUCT_UNAVAILABLE);
                    break;
                case PurchaseFailureReason.UserCancelled:
                    dispatcher.Dispatch(PurchaseEvents.ERROR_USER_CANCELLED_PURCHASE);
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    dispatcher.Dispatch(PurchaseEvents.ERROR_PAYMENT_DECLINED);
                    break;
                default:
                    dispatcher.Dispatch(PurchaseEvents.ERROR_PURCHASE_GENERIC_ERROR);
                    break;
            }
            Release();
        }
    }
}
