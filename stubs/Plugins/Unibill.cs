// Stand-in for the Unibill in-app billing plugin (not the real one): nothing is ever bought.
// Initialise reports SUCCESS, prices come from a small catalogue, every purchase fails with
// ItemUnavailable (store unavailable) and a restore succeeds with nothing restored.
using System;
using System.Collections.Generic;
using Unibill;

public enum UnibillState
{
    SUCCESS
}

public class PurchasableItem
{
    public PurchasableItem(string id, string localizedPriceString)
    {
        Id = id;
        this.localizedPriceString = localizedPriceString;
    }

    public string Id { get; private set; }

    public string localizedPriceString { get; private set; }
}

public static class Unibiller
{
    private static readonly Dictionary<string, PurchasableItem> catalogue = new Dictionary<string, PurchasableItem>
    {
        { "com.fog.disableads", new PurchasableItem("com.fog.disableads", "$0.99") },
        { "com.fog.2000credits", new PurchasableItem("com.fog.2000credits", "$0.99") },
        { "com.fog.5000credits", new PurchasableItem("com.fog.5000credits", "$1.99") },
        { "com.fog.15000credits", new PurchasableItem("com.fog.15000credits", "$4.99") }
    };

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<bool> onTransactionsRestored;

    public static void Initialise()
    {
        if (onBillerReady != null)
        {
            onBillerReady(UnibillState.SUCCESS);
        }
    }

    public static int GetPurchaseCount(string id)
    {
        return 0;
    }

    // Like the real one: null for an id that is not in the catalogue.
    public static PurchasableItem GetPurchasableItemById(string id)
    {
        PurchasableItem item;
        catalogue.TryGetValue(id, out item);
        return item;
    }

    public static void initiatePurchase(string id, string payload = "")
    {
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed(new PurchaseFailedEvent(PurchaseFailureReason.ItemUnavailable));
        }
    }

    public static void restoreTransactions()
    {
        if (onTransactionsRestored != null)
        {
            onTransactionsRestored(true);
        }
    }
}

namespace Unibill
{
    public enum PurchaseFailureReason
    {
        UserCancelled,
        PurchaseDeferred,
        ItemAlreadyOwned,
        ItemUnavailable,
        TransactionDeclined,
        NonexistentTransaction,
        ReceiptSignatureFailed
    }

    // Never raised here: no purchase ever completes.
    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; private set; }
    }

    public class PurchaseFailedEvent
    {
        internal PurchaseFailedEvent(PurchaseFailureReason reason)
        {
            Reason = reason;
        }

        public PurchaseFailureReason Reason { get; private set; }
    }
}
