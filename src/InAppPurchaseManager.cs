using System;
using System.Collections.Generic;
using Billing;

/// <summary>
/// In-app purchases of the candy packs through the platform store.
/// </summary>
public class InAppPurchaseManager
{
    public enum ConnectState
    {
        Unknown,
        Connected,
        Failed
    }

    // Remove-ads packs, as the lobby's shop names them.
    static readonly string[] removeAdsProductIDs = { "com.solvovo.removeads.price10000", "com.solvovo.removeads.price30000" };

    private Dictionary<string, InAppProduct> inAppProductList = new Dictionary<string, InAppProduct>();

    public ConnectState ConnectStatus { get; private set; }

    public bool IsConnected
    {
        get { return ConnectStatus == ConnectState.Connected; }
    }

    public Dictionary<string, InAppProduct> InAppProductList
    {
        get { return inAppProductList; }
    }

    public bool IsRemoveAdsUser
    {
        get
        {
            foreach (var id in removeAdsProductIDs)
            {
                if (StoreService.IsOwned(id))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Connects to the store and lists the candy packs; ConnectStatus stays Unknown until the store answers.
    /// </summary>
    public void Initialize()
    {
        ConnectStatus = ConnectState.Unknown;

        StoreService.Connect((isConnected) =>
        {
            if (!isConnected)
            {
                ConnectStatus = ConnectState.Failed;
                return;
            }

            StoreService.QueryProducts(App.Instance.GameData.CandyShopDic.Keys, (products) =>
            {
                inAppProductList.Clear();
                foreach (var product in products)
                {
                    inAppProductList[product.Id] = new InAppProduct(product.Price);
                }
                ConnectStatus = ConnectState.Connected;
            });
        });
    }

    /// <summary>
    /// onResult(true) once a paid purchase is finished, onResult(false) when unpaid; onFail when the store is not connected.
    /// </summary>
    public void BuyInAppProduct(string productID, Action<bool> onResult, Action onFail)
    {
        if (!IsConnected)
        {
            onFail();
            return;
        }

        StoreService.Purchase(productID, (result) =>
        {
            if (result == PurchaseResult.Paid)
            {
                StoreService.FinishPurchase(productID);
                onResult(true);
            }
            else
            {
                onResult(false);
            }
        });
    }

    /// <summary>
    /// Reports each unfinished purchase's id and finishes it; reports string.Empty when there is none.
    /// </summary>
    public void CheckRecoveryPurchase(Action<string> onRecover)
    {
        var pending = new List<string>(StoreService.PendingPurchases);
        if (pending.Count == 0)
        {
            onRecover(string.Empty);
            return;
        }

        foreach (var productID in pending)
        {
            onRecover(productID);
            StoreService.FinishPurchase(productID);
        }
    }
}
