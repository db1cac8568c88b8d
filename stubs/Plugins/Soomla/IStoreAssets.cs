// Stand-in for the Soomla Store plug-in's IStoreAssets: what the game hands the store at initialization.
namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }
}
