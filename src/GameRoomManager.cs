/*
 * Keeps the current mode and level index in a Photon room-properties table, where each property
 * setter also writes its value under "m" or "li". On joining, the master starts from index -1 and
 * advances it, so the first level is 0; other clients can read both values back from the room with
 * NonMasterSetupRoom.
 */
using UnityEngine;
using System.Collections;

public class GameRoomManager : Photon.MonoBehaviour {
    
    /// <summary>
    /// Must be assigned before either property is set, since both setters write into it.
    /// </summary>
    public ExitGames.Client.Photon.Hashtable roomProperties;
       
    string _currentMode;
    public string currentMode
    {
        get { return _currentMode; }
        set
        {
            _currentMode = value;
            if (roomProperties.ContainsKey("m"))
            {
                roomProperties["m"] = value;
            }
            else
            {
                roomProperties.Add("m", value);
            }
        }
    }

    int _currentLevelIndex;
    public int currentLevelIndex
    {
        get { return _currentLevelIndex; }
        set
        {
            _currentLevelIndex = value;
            if (roomProperties.ContainsKey("li"))
            {
                roomProperties["li"] = value;
            }
            else
            {
                roomProperties.Add("li", value);
            }
        }
    }

    public GameObject[] mapsList;

    void OnJoinedRoom()
    {
        if (PhotonNetwork.isMasterClient)
        {
            MasterSetupNewRoom();
        }

        

    }
    
    public void RequestColour(int viewID)
    {
     
    }


    [PunRPC]
    public void SelectColour(int viewID)
    {
       
    }

    [PunRPC]
    public void AssignColour(ExitGames.Client.Photon.Hashtable colourProperties)
    {

    }

    public void SelectNextGameMode()
    {

    }

    public void NonMasterSetupRoom()
    {
        currentMode = PhotonNetwork.room.customProperties["m"] as string;
        currentLevelIndex = (int)PhotonNetwork.room.customProperties["li"];
    }

    public void MasterSetupNewRoom()
    {
        currentLevelIndex = -1;
        MasterSelectGameMode();
        MasterLevelSelect();
    }

    public void MasterSelectGameMode()
    {
        switch (Random.Range(0, 1))
        {
            case 0:
                break;
            case 1:
                break;
        }
    }

    /// <summary>
    /// Wraps past the end of mapsList: with 4 maps, index 3 goes to 4 and then back to 0.
    /// </summary>
    public void MasterLevelSelect()
    {
        currentLevelIndex++;
        if (currentLevelIndex >= mapsList.Length)
        {
            currentLevelIndex = 0;
        }
    }
}
