/// <summary>
/// The shop value of one in-app product (remote config "iap"): itemId is the store SKU of the
/// product (CustomProduct.productSku) and value the coins or gems it gives.
/// </summary>
[System.Serializable]
public class InAppItemsData
{
    public int id;
    public string itemName;
    public string itemId;
    public double value;
}
