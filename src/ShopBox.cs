/*
 * Updates one shop entry's price label and button from ownership state when Refresh is called.
 * Equippable in-game items show Equipped or Equip, based on the stored drone and a PlayerPrefs
 * ownership flag. Real-money items show a localized price from Unibiller, or Purchased once
 * bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBox : MonoBehaviour
{
    [SerializeField]
    private MultiplayerManager mpManager;
    public int price;
    public bool buyWithMoney;
    public string itemName = string.Empty;
    public string itemType = string.Empty;
    public string storeName = string.Empty;
    public Text priceBox;
    public Button ShopButton;
    public bool isOwnedButNotEquipped;
    public bool equippable;

    // Use this for initialization
    void Start()
    {

    }

    public void Refresh()
    {
        if (equippable && !buyWithMoney)
        {
            // An item neither equipped nor owned keeps whatever label and button state it already
            // had.
            if (itemName == mpManager.GlobalPlayerStats.equippedDrone)
            {
                priceBox.text = "Equipped";
                ShopButton.interactable = false;

            }
            else if (PlayerPrefs.GetInt(itemName + " Owned") == 1)
            {
                isOwnedButNotEquipped = true;
                priceBox.text = "Equip";
                ShopButton.interactable = true;
            }
        }
        if (buyWithMoney)
        {
            // Real-money items are hidden in the web player build.
            if (Application.isWebPlayer)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log(storeName);
                priceBox.text = Unibiller.GetPurchasableItemById(storeName).localizedPriceString;

                if (equippable && Unibiller.GetPurchaseCount(storeName) > 0)
                {
                    priceBox.text = "Purchased";
                    ShopButton.interactable = false;
                }
            }

        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
