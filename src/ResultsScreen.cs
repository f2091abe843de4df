using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class ResultsScreen : MonoBehaviour 
{
	public struct PlayerReady
	{
		public int ID;
		public bool ready;
	}

	public List<GameObject> resultBars; // Game Objects 
	public PlayerReady[] names;
	
	private int currentCheckedIn;
	private int counter;
	private int[] scores = new int[6];
	private int[] playerScores = new int[6];
	
	public Image[] crown;
	public Text[] moneyText;

	MultiplayerManager _mpManager;

	void Start () 
	{
		_mpManager = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>();

		// One ready entry per result bar; an ID of 0 marks an empty slot.
		names = new PlayerReady[resultBars.Count]; // Init

		for(int i = 0; i < names.Length; i++)
		{
			names[i] = new PlayerReady();
		} 
	}

	// Sets a player to ready-mode and highlights the ready image on their result bar
	public void setReady(int ID)
	{
		Debug.Log("Checking Player ID: " + ID);
		for(int i = 0; i < names.Length; i++)
		{
			Debug.Log("against Player ID: " + names[i].ID + " in " + i);
			if(ID == names[i].ID)  // If the ID matches one of the checked in players 
			{
				Debug.Log("Making Player Ready: " + names[i].ID + " in " + i);
				names[i].ready = true;

				// Relies on the bar's child image order; the fifth Image is taken as the ready
				// marker.
				Image[] images = resultBars[i].GetComponentsInChildren<Image>();

				// Color components run from 0 to 1, so these values are clamped to plain white.
				images[4].color = new Color(255f, 255f, 255f, 255f);
			}
		}
	}

	// Enables the crown for the player with the highest money value
	public void CheckCrown()
	{
		Debug.Log("Checking Crown");
		int position = 0;

		for(int i = 0; i < currentCheckedIn; i++)
		{
			Debug.Log("CROWN MONEY: " + moneyText[i].text);
			// Text that is not a whole number parses as 0.
			int.TryParse(moneyText[i].text, out playerScores[i]);
		}
		for(int i = 0; i < currentCheckedIn; i++)
		{
			// Strict greater-than keeps the earliest player on a tie.
			if(i > 0 && playerScores[i] > playerScores[position] )
			{
				position = i;
			}
		}

		for(int i = 0; i < currentCheckedIn; i++)
		{
			crown[i].enabled = false;
		}

		Debug.Log("Score " + position + " is the high score");
		// With no one checked in, position stays 0 and the first crown is still shown.
		crown[position].enabled = true; 
	}

	// Clears all the data from the results screen when the match is complete. To be used if the host starts a new match without leaving the room
	public void ResetScreen() // Clear Results Screen
	{
		currentCheckedIn = 0;
		for(int i = 0; i < names.Length; i++)
		{
			names[i] = new PlayerReady();
		}
		for(int i = 0; i < resultBars.Count; i++)  // Make sure to clear the result bars 
		{
			resultBars[i].SetActive(false);  // Set Inactive
		}
	}

	/// <summary>
	/// Checks all the players for a ready status
	/// </summary>
	/// <returns><c>true</c> if all are ready; otherwise, <c>false</c>.</returns>
    public bool AllReady()
	{
		bool allReady = true;

		for(int i = 0; i < resultBars.Count; i++)
		{
			// Empty slots with ID 0 are ignored, so an empty screen counts as all ready.
			if(!names[i].ready && names[i].ID != 0)
			{
				allReady = false;
			}
		}

		return allReady;
	}
}
