/*
 * Registers shop items set in the inspector by name and makes sure each one has saved owned and
 * equipped flags in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct ShopItem
{
	public string name;
	public bool itemBought;
	public bool itemEquipped;

	public ShopItem(string _name, bool _bought, bool _equipped)
	{
		name = _name;
		itemBought = _bought;
		itemEquipped = _equipped;
	}
}

public class StoreItemManager : MonoBehaviour {

	public ShopItem[] tempShopItems;
	public Dictionary<string, ShopItem> shopItems = new Dictionary<string, ShopItem>();

	void Awake () 
	{
		Debug.Log("<b>Temp shop items: </b>" + tempShopItems.Length);
		for(int i = 0; i < tempShopItems.Length; i++)
		{
			// Add throws ArgumentException on a repeated item name, which stops the loop before
			// the remaining items are processed.
			shopItems.Add(tempShopItems[i].name, tempShopItems[i]);

			// Keys are the item name plus " Owned" or " Equipped". Existing saved values are kept,
			// and only missing keys are set to 0.
			if(!PlayerPrefs.HasKey(tempShopItems[i].name + " Owned"))
			{
				PlayerPrefs.SetInt(tempShopItems[i].name + " Owned", 0);
			}

			if(!PlayerPrefs.HasKey(tempShopItems[i].name + " Equipped"))
			{
				PlayerPrefs.SetInt(tempShopItems[i].name + " Equipped", 0);
			}
		}
	}
}
