using UnityEngine;
using Soomla;
using Soomla.Store;
using System.Collections.Generic;

public class DMStoreManager : MonoBehaviour, IStoreAssets {
	
	public const string GOLD_CURRENCY_ID = "GOLD_CURRENCY_ID"; 

	public static VirtualCurrencyPack HUND_COIN_PACK = new VirtualCurrencyPack (
		"100 Coins"                                   
		, "100 coin currency units"                     
		, "coins_100_ID"                                
		, 100                                           
		, "coin_currency_ID"                              
		, new PurchaseWithMarket("coins_100_PROD_ID", 1.99)
	);

    public static string ProdIDKey
    {
        get
        {
            return "prod_id_android";
        }
    }

	// Use this for initialization
	void Start () {
#if UNITY_ANDROID && !UNITY_EDITOR
		SoomlaStore.Initialize(this);
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
#endif
	}

	void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
		DMSoundManager.PlayEffect("Audio/keepcoin");
		DMGameManager.Instance.AddGoldAmount((ulong)amountAdded);
		DMAd.Instance.RemoveAds ();
	}
    #region IStoreAssets implementation

    public int GetVersion()
    {
        return 1;
    }
    public VirtualCurrency[] GetCurrencies()
    {
        VirtualCurrency goldCurrency = new VirtualCurrency(
            "Gold"                                   // name
            , "Gold currency"                     // description
            , GOLD_CURRENCY_ID                                // item id
            );
        return new VirtualCurrency[] {goldCurrency};
    }

    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[0];
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        List<VirtualCurrencyPack> storeItemList = new List<VirtualCurrencyPack> ();
        DMCSVTable storeTable = DMTableManager.Instance.StoreTable;
        for(int i=0; i < storeTable.NumberOfItems; ++i) {
            // temporal name
            string name = storeTable.ValueForKey(i, "amount");
            float amount = storeTable.FloatValueForKey(i, "amount");
            float price = storeTable.FloatValueForKey(i, "price");
            string marketItemId = storeTable.ValueForKey(i, DMStoreManager.ProdIDKey);
            string description = storeTable.ValueForKey(i, "description");

            VirtualCurrencyPack coinPack = new VirtualCurrencyPack (
                name                                   
                , description                     
                , marketItemId                              
                , Mathf.RoundToInt(amount)                                          
                , GOLD_CURRENCY_ID                              
                , new PurchaseWithMarket(marketItemId, price)
                );
            storeItemList.Add(coinPack);
        }
        return storeItemList.ToArray ();
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[0];
    }

    #endregion
}
