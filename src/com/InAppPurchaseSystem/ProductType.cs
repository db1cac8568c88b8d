namespace com.InAppPurchaseSystem
{
    /// <summary>
    /// How a store product is sold: once for good (LifetimeVG), or again and again (SingleUseVG).
    /// </summary>
    public enum ProductType
    {
        Consumable,
        LifeTime
    }
}
