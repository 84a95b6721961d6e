/*
 * Names the outcomes a shop request can report: nine kinds of error and one success, the restoring
 * of earlier purchases.
 */
namespace obnorix
{
    /// <summary>
    /// Shop results and errors.
    /// </summary>
    public enum PurchaseEvents
    {
        ERROR_ANOTHER_PURCHASE_IS_PENDING,
        ERROR_CANNOT_CREATE_SHOP,
        ERROR_CANNOT_FIND_ITEM,
        ERROR_CANNOT_LOAD_INVENTORY,
        ERROR_PAYMENT_DECLINED,
        ERROR_PRODUCT_UNAVAILABLE,
        ERROR_PURCHASE_GENERIC_ERROR,
        ERROR_PURCHASING_UNAVAILABLE,
        ERROR_USER_CANCELLED_PURCHASE,
        PURCHASES_RESTORED
    }
}
