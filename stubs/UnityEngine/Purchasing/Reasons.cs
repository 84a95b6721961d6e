// Stand-in for Unity IAP's result and failure enums.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has Pending; this stub lacks it.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction
    }
}
