using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain class, not a MonoBehaviour, so it must be constructed while the "Interface" object exists.
/// </summary>
public class MainMenu 
{
    // This class obtains all transform objects in the menu corresponding to a name containing the word "Screen"
    // then it proceeds to switch "SetActive(true)" the desired screen using SwitchMenu

    // Menu items stores the transforms name and the game object that represents it.
    private Dictionary<string, GameObject> menuItems = new Dictionary<string, GameObject>();

    public GameState gameState;

    public MainMenu()
    {
        Transform[] sceneMenu = GameObject.Find("Interface").GetComponentsInChildren<Transform>();

        // Here we go through them adding each transform that represents a menu screen.
        foreach (Transform transform in sceneMenu)
        {
            if (transform.name.Contains("Screen"))
            {
                // GameObject.Find only finds active objects, so screens must be active when this
                // runs; duplicate names make Add throw.
                menuItems.Add(transform.name, GameObject.Find(transform.name));
            }
        }
    }

    // Switch between game state screens
    public void SwitchMode(GameState gameState)
    {
        HideAll();  // hide all screens

        // GameState names must match screen object names exactly, or the lookup throws.
        menuItems[gameState.ToString()].SetActive(true);   // show current one 
        this.gameState = gameState;
    }

    // Hides all menu screens
    void HideAll()
    {
        foreach (KeyValuePair<string, GameObject> kvp in menuItems)
        {
            kvp.Value.SetActive(false); // Sets menu false 
        }
    }
}
