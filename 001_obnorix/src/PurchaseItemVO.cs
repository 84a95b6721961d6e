/// <summary>
/// Names a pack by index and ID plus its item_iap_id.
/// </summary>
public class PurchaseItemVO
{
    public int packIndex;
    public string packId;
    public string item_iap_id;
}
