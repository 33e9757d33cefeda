// Stand-in for the Unibill billing plug-in: not rebuilt; one item (remove ads), nothing is ever paid:
// a purchase fails, a restore restores nothing, and only a test's completePurchase completes one.
using System;

public enum UnibillState
{
    SUCCESS,
    CRITICAL_ERROR
}

public class PurchasableItem
{
    public string Id;
    public string localizedPriceString;

    public PurchasableItem(string id, string localizedPriceString)
    {
        Id = id;
        this.localizedPriceString = localizedPriceString;
    }
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem;

    public PurchaseEvent(PurchasableItem item)
    {
        PurchasedItem = item;
    }
}

public static class Unibiller
{
    public static PurchasableItem removeAds = new PurchasableItem("com.velnono.supermuzzleflash.removeads", "$0.99");

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<bool> onTransactionsRestored;
#pragma warning disable CS0067 // subscribed by the game; never raised here
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseDeferred;
#pragma warning restore CS0067

    public static void Initialise()
    {
        Console.WriteLine("[Unibiller] ready: " + removeAds.Id + " " + removeAds.localizedPriceString);
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return id == removeAds.Id ? removeAds : null;
    }

    public static void initiatePurchase(string id)
    {
        Console.WriteLine("[Unibiller] purchase " + id + ": not paid");
        onPurchaseFailed?.Invoke(GetPurchasableItemById(id));
    }

    public static void restoreTransactions()
    {
        Console.WriteLine("[Unibiller] restore: nothing to restore");
        onTransactionsRestored?.Invoke(true);
    }

    // Test only: completes a purchase of the item.
    public static void completePurchase(string id)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        if (item == null)
        {
            Console.WriteLine("[Unibiller] no item " + id);
            return;
        }
        Console.WriteLine("[Unibiller] purchase " + id + ": complete");
        onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item));
    }
}
