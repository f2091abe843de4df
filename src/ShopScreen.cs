/*
 * Runs the shop for both in-game credits and real-money items. The popup methods store the chosen
 * ShopBox in tempShopBox, and the confirm handlers read it, so a popup must be opened before its
 * confirm button is pressed. A credit purchase deducts cash, marks the item owned and, for drones,
 * swaps the equipped drone. Real-money purchases go through Unibiller, and the results arrive in
 * event handlers that Start subscribes and Quit removes. After each change, stats are saved and
 * RefreshAll redraws the boxes and balance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Unibill;

public class ShopScreen : MonoBehaviour
{
    public MultiplayerManager mpManager;
    public GameObject buyWindow, buyWithMoneyWindow, equipPopup;
    public Text equipText, purchaseText, purchaseWithMoneyText;
    /// <summary>
    /// Holds the box the open popup refers to; it is cleared after each confirm or hide.
    /// </summary>
    private ShopBox tempShopBox;
    public ShopBox[] shopBoxList;
    public Transform container;
    public Text currentMoney;
    private static Dictionary<string, int> fx;
    /// <summary>
    /// Called before the first frame update
    /// </summary>
    private void Start()
    {
        // Resets the scrolling content to its anchor origin when the shop first starts.
        container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        // These handlers stay subscribed until Quit, so they run for every purchase result,
        // including ones started from PurchaseAdDisable or RetrievePurchase.
        Unibiller.onPurchaseCompleteEvent += OnPurchaseComplete;
        Unibiller.onPurchaseFailed += OnPurchaseFailed;
        Unibiller.onTransactionsRestored += TransactionsRestored;


    }
    /// <summary>
    /// Called and updated once per frame
    /// </summary>
    private void Update()
    {
    }

    public void ShowPurchasePopUp(ShopBox shopBox)
    {
        Debug.Log("<b>Money: </b>" + mpManager.GlobalPlayerStats.EarnedCash);
        tempShopBox = shopBox;

        if (!mpManager.GlobalPlayerStats.storeManager.shopItems[shopBox.itemName].itemBought)
        {
            // A price equal to the balance is allowed, leaving 0 credits.
            if (shopBox.price <= mpManager.GlobalPlayerStats.EarnedCash)
            {
                Debug.Log("<b>Item Type: </b>" + shopBox.itemType);
                buyWindow.SetActive(true);
                purchaseText.text = "Purchase " + shopBox.itemName + " for " + shopBox.price + " credits?";
            }
            else mpManager.ShowPopupMessage("Sorry, you don't have enough for this item!");
        }
        else
        {
            // Only drones get the equip popup; an owned, unequipped item of any other type shows
            // nothing.
            if (shopBox.equippable && shopBox.isOwnedButNotEquipped)
            {
                if (shopBox.itemType == "drone")
                {
                    equipPopup.SetActive(true);
                    equipText.text = "You already own a " + shopBox.itemName + ".  Would you like to equip it?";
                }
      
            }
            else
            {
                Debug.Log("You already own this item!");
                mpManager.ShowPopupMessage("You can only purchase one of this item at a time!");
            }

        }
    }

    public void ShowMoneyPurchasePopUp(ShopBox box)
    {
        tempShopBox = box;
        buyWithMoneyWindow.SetActive(true);
        // The price text is the store's localized price string for the box's storeName.
        purchaseWithMoneyText.text = "Purchase " + box.itemName + " for " + Unibiller.GetPurchasableItemById(box.storeName).localizedPriceString;
    }



    public void HidePurchaseWindow()
    {
        tempShopBox = null;
        buyWindow.SetActive(false);
    }

    public void HideEquipWindow()
    {
        tempShopBox = null;
        equipPopup.SetActive(false);
    }

    /// <summary>
    /// Leaves tempShopBox set, because OnPurchaseComplete reads it later for the analytics label.
    /// </summary>
    public void HideMoneyPurchaseWindow()
    {
        buyWithMoneyWindow.SetActive(false);
    }

	public void PurhcaseItem() {

		// Spends without re-checking the balance; only ShowPurchasePopUp compared the price before
		// opening this window.
		mpManager.GlobalPlayerStats.EarnedCash -= tempShopBox.price;
		mpManager.GlobalPlayerStats.storeManager.shopItems[tempShopBox.itemName] = new ShopItem(tempShopBox.itemName, true, true);

        if (tempShopBox.itemType == "drone") {
            Debug.Log(DBF.DRONE + " You bought a drone!");
            // Order matters: the old drone's entry is rewritten under the current equippedDrone
            // name before that name is replaced by the new drone.
            mpManager.GlobalPlayerStats.storeManager.shopItems[mpManager.GlobalPlayerStats.equippedDrone] = new ShopItem(mpManager.GlobalPlayerStats.equippedDrone, true, false);
            mpManager.GlobalPlayerStats.equippedDrone = tempShopBox.itemName;
        }

        Analytics.gua.sendEventHit("Bought with in-game currency", tempShopBox.itemName);//track what item was purchased

		mpManager.GlobalPlayerStats.SavePlayerStats();
		buyWindow.SetActive(false);
		mpManager.ShowPopupMessage(tempShopBox.itemName + " purchased!");
        // Cleared only after the popup message has used its name.
        tempShopBox = null;
		RefreshAll();
	}

    public void EquipItem() {

        // Only drones change the equipped state; other types just save and show the message.
        if (tempShopBox.itemType == "drone") {
            mpManager.GlobalPlayerStats.storeManager.shopItems[mpManager.GlobalPlayerStats.equippedDrone] = new ShopItem(mpManager.GlobalPlayerStats.equippedDrone, true, false);
            mpManager.GlobalPlayerStats.equippedDrone = tempShopBox.itemName;
        }
        
		mpManager.GlobalPlayerStats.SavePlayerStats();
		equipPopup.SetActive(false);
		mpManager.ShowPopupMessage(tempShopBox.itemName + " equipped!");
        tempShopBox = null;
		RefreshAll();
    }



    public void PurchaseAdDisable()
    {
        Unibiller.initiatePurchase("com.fog.disableads", string.Empty);
    }

    public void RetrievePurchase()
    {
        Unibiller.restoreTransactions();

    }

    private void onBillerReady()
    {

    }

    public void PurchaseItemWithMoney()
    {
        // The window closes now, but tempShopBox stays set; the outcome comes later through
        // OnPurchaseComplete or OnPurchaseFailed.
        HideMoneyPurchaseWindow();

        //Unibill
        Unibiller.initiatePurchase(tempShopBox.storeName, string.Empty);

    }

    /// <summary>
    /// UNIBILL - sucessful purchase 
    /// </summary>
    /// <param name="purchaseEvent"></param>
    private void OnPurchaseComplete(PurchaseEvent purchaseEvent)
    {
        Debug.Log(mpManager.layerMask);
        Debug.Log("Purchased Item ID: " + purchaseEvent.PurchasedItem.Id);


        // Credit packs add cash and save; the 15000 pack adds 30000. The disable-ads case only
        // shows a message, and TitleScreen reads that purchase through GetPurchaseCount.
        switch (purchaseEvent.PurchasedItem.Id)
        {
            case "com.fog.2000credits":
                mpManager.ShowPopupMessage("Purchase complete, you now have an extra 2000 credits!");
                mpManager.GlobalPlayerStats.EarnedCash += 2000;
                mpManager.GlobalPlayerStats.SavePlayerStats();
				break;

            case "com.fog.5000credits":
                mpManager.ShowPopupMessage("Purchase complete, you now have an extra 5000 credits!");
                mpManager.GlobalPlayerStats.EarnedCash += 5000;
                mpManager.GlobalPlayerStats.SavePlayerStats();
				break;

            case "com.fog.15000credits":
                mpManager.ShowPopupMessage("Purchase complete, you now have an extra 15000 credits\n...plus as a bonus, you have an extra 15000, for free!");
                mpManager.GlobalPlayerStats.EarnedCash += 30000;
                mpManager.GlobalPlayerStats.SavePlayerStats();
				break;

			case "com.fog.disableads":
				mpManager.ShowPopupMessage("Purchase complete, you no longer have to see ads between rounds!");

				break;
		}
        // tempShopBox is null when the purchase did not start from a shop popup, such as the
        // ad-disable button, so the product id is logged instead.
        Analytics.gua.sendEventHit("Real money purchase", tempShopBox != null ? tempShopBox.itemName : purchaseEvent.PurchasedItem.Id);//track in analytics data
        tempShopBox = null;
        RefreshAll();
    }

    private void OnPurchaseFailed(PurchaseFailedEvent failEvent)
    {
        HideMoneyPurchaseWindow();

        // Reasons not listed here close the window without a popup.
        switch (failEvent.Reason)
        {
			case PurchaseFailureReason.UserCancelled:
				mpManager.ShowPopupMessage("Purchase cancelled.");
				break;
			case PurchaseFailureReason.PurchaseDeferred:
				mpManager.ShowPopupMessage("Purchase failed.\nWe're not quite sure why!  Please contact vendor for assistance");
				break;
			case PurchaseFailureReason.ItemAlreadyOwned:
				mpManager.ShowPopupMessage("Purchase failed.\nYou've already bought this!");
				break;
			case PurchaseFailureReason.ItemUnavailable:
				mpManager.ShowPopupMessage("Purchase failed.\nItem is currently unavailable.");
				break;
			case PurchaseFailureReason.TransactionDeclined:
				mpManager.ShowPopupMessage("Purchase failed.\nPayment was declined");
				break;
			case PurchaseFailureReason.NonexistentTransaction:
				mpManager.ShowPopupMessage("Purchase failed.\nTransactions are currently unavailable.  Try checking your security settings");
				break;
			case PurchaseFailureReason.ReceiptSignatureFailed:
				mpManager.ShowPopupMessage("Purchase failed.\nReceipt signature failed.");
				break;
		}
	}

	/// <summary>
	/// Refresh all text and numbers
	/// </summary>
	public void RefreshAll()
	{
		for (int i = 0; i < shopBoxList.Length; i++)
		{
			shopBoxList[i].Refresh();
		}

		// The balance label is redrawn from the saved stats after every box refreshes.
		currentMoney.text =  "CURRENT CREDITS: " + mpManager.GlobalPlayerStats.EarnedCash.ToString();

	}



	/// <summary>
	/// Restore transactions - Unibiller's Callback after restoring transactions
	/// </summary>
	/// <param name="success">True if successful</param>
	private void TransactionsRestored(bool success)
	{
		if (success)
		{
			mpManager.ShowPopupMessage("You have successfully restored your purchases (If you had any!)");
		}
		else
		{
			mpManager.ShowPopupMessage("Purchase restoration failed. Please contact " + StoreURLS.HelpReference() + " for assistance with this issue.");
		}
		RefreshAll();
	}




	/// <summary>
	/// Unsubscribes the billing handlers before leaving, then disconnects, saves and reloads scene
	/// 0.
	/// </summary>
	public void Quit()
	{

        //Unibiller
        Unibiller.onPurchaseCompleteEvent -= OnPurchaseComplete;
        Unibiller.onPurchaseFailed -= OnPurchaseFailed;
        Unibiller.onTransactionsRestored -= TransactionsRestored; 

        PhotonNetwork.Disconnect();
		mpManager.GetMainMenu.SwitchMode(GameState.TitleScreen);
		mpManager.GlobalPlayerStats.SavePlayerStats();
		Application.LoadLevel(0);
	}

}
