// Stand-in for the Unibill billing plug-in: not rebuilt; every item the game asks for costs $0.99,
// nothing is ever paid: a purchase fails, a restore restores nothing, and only a test's
// completePurchase completes one.
using System;
using System.Collections.Generic;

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
    public static Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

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
        Console.WriteLine("[Unibiller] ready");
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        PurchasableItem item;
        if (!items.TryGetValue(id, out item))
        {
            item = new PurchasableItem(id, "$0.99");
            items[id] = item;
        }
        return item;
    }

    public static void initiatePurchase(string id)
    {
        // Always fails without charging, where Unibill would open the store's purchase flow.
        Console.WriteLine("[Unibiller] purchase " + id + ": not paid");
        onPurchaseFailed?.Invoke(GetPurchasableItemById(id));
    }

    public static void restoreTransactions()
    {
        Console.WriteLine("[Unibiller] restore: nothing to restore");
        // Reports success with nothing restored, where Unibill first restores owned items from the
        // store.
        onTransactionsRestored?.Invoke(true);
    }

    // Test only: completes a purchase of the item.
    public static void completePurchase(string id)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        Console.WriteLine("[Unibiller] purchase " + id + ": complete");
        onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item));
    }
}
