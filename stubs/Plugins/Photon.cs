// Stand-in for the Photon Unity Networking (PUN 1.x) client (not the real one): connection, lobby,
// rooms with a master client, custom properties, networked Instantiate/Destroy, RPCs and
// OnPhotonSerializeView, over the in-memory PhotonCloud that the host hands in (PhotonNetwork.Server).
// Engine values cross the cloud as BCL types: Vector2/Vector3/Quaternion as float[], Hashtable as
// System.Collections.Hashtable. Messages are read at the start of each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads null; Add throws on a duplicate.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public enum PhotonTargets { All, Others, MasterClient }

public enum CloudRegionCode { eu, none }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
}

public class RoomInfo
{
    public string name { get; internal set; }
    public int playerCount { get; internal set; }
    public byte maxPlayers { get; internal set; }
}

public class Room : RoomInfo
{
    public Hashtable customProperties { get; internal set; }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Merge(customProperties, propertiesToSet);
        PhotonNetwork.Server.SetRoomProperties(PhotonNetwork.client, (System.Collections.Hashtable)PhotonNetwork.Encode(propertiesToSet));
        Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name { get; internal set; }
    public bool isLocal { get; internal set; }
    public Hashtable customProperties { get; internal set; }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Merge(customProperties, propertiesToSet);
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.Server.SetPlayerProperties(PhotonNetwork.client, (System.Collections.Hashtable)PhotonNetwork.Encode(propertiesToSet));
        }
    }
}

/// <summary>
/// Carries nothing in this stub; the real PhotonMessageInfo gives the sending player, the send
/// timestamp and the view.
/// </summary>
public class PhotonMessageInfo
{
}

public class PhotonStream
{
    List<object> data;
    int next;

    internal PhotonStream(bool writing, List<object> data)
    {
        isWriting = writing;
        this.data = data;
    }

    public bool isWriting { get; private set; }

    public void SendNext(object value) { data.Add(value); }
    public object ReceiveNext() { return next < data.Count ? data[next++] : null; }
}

public static class PhotonHandler
{
    /// <summary>
    /// Always eu in this stub; real PUN reads a region code saved in PlayerPrefs and gives none
    /// when nothing is saved there.
    /// </summary>
    public static CloudRegionCode BestRegionCodeInPreferences { get { return CloudRegionCode.eu; } }
}

public class PhotonView : Photon.MonoBehaviour
{
    internal static Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    /// <summary>Scene views have fixed IDs set by the scene and belong to the master.</summary>
    public int viewID;
    [NonSerialized] internal PhotonPlayer ownerPlayer;
    [NonSerialized] internal bool instantiated;

    public PhotonPlayer owner { get { return ownerPlayer ?? PhotonNetwork.masterClient; } }
    public bool isMine { get { return ownerPlayer != null ? ownerPlayer.isLocal : PhotonNetwork.isMasterClient || !PhotonNetwork.inRoom; } }

    void Awake()
    {
        if (viewID != 0)
        {
            views[viewID] = this;
        }
    }

    void OnDestroy()
    {
        PhotonView registered;
        if (views.TryGetValue(viewID, out registered) && registered == this)
        {
            views.Remove(viewID);
        }
    }

    public static PhotonView Find(int viewID)
    {
        PhotonView view;
        return views.TryGetValue(viewID, out view) && view != null ? view : null;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogError("RPC " + methodName + " needs a room");
            return;
        }
        bool local = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (target != PhotonTargets.MasterClient || !local)
        {
            PhotonNetwork.Raise(new object[] { "rpc", viewID, methodName, PhotonNetwork.Encode(parameters) }, target == PhotonTargets.MasterClient, 0, false);
        }
        if (local)
        {
            ExecuteRpc(methodName, parameters);
        }
    }

    internal void ExecuteRpc(string methodName, object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type t = behaviour.GetType(); t != null; t = t.BaseType)
            {
                // Only methods whose parameter count equals the argument count are found here, so
                // an RPC method with a trailing PhotonMessageInfo parameter is never called; real
                // PUN fills that parameter in.
                MethodInfo method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && m.GetParameters().Length == parameters.Length);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, parameters);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>The owner's components write, the others read, in component order.</summary>
    internal void Serialize(PhotonStream stream)
    {
        // Every MonoBehaviour on the object gets OnPhotonSerializeView in this stub; real PUN
        // calls it only on the view's observed components.
        foreach (UnityEngine.MonoBehaviour behaviour in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            Engine.SendMessage(behaviour, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
        }
    }
}

/// <summary>Carries the object's position and rotation to the other devices.</summary>
public class PhotonTransformView : UnityEngine.MonoBehaviour
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
        else
        {
            transform.position = (Vector3)stream.ReceiveNext();
            transform.rotation = (Quaternion)stream.ReceiveNext();
        }
    }
}

public static class PhotonNetwork
{
    enum State { Disconnected, Connecting, ConnectedToMaster, JoinedLobby, Joining, Joined }

    /// <summary>The cloud this device reaches, handed in by the host; null when there is none.</summary>
    public static PhotonCloud.Cloud Server;

    internal static int client;
    static State state;
    static string name = string.Empty;
    static PhotonPlayer localPlayer = new PhotonPlayer { ID = -1, isLocal = true, customProperties = new Hashtable() };
    static Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    static int masterId, lastViewId;
    static float serializeTimer;
    static List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;

    static PhotonNetwork()
    {
        Engine.FrameStart += Dispatch;
        Engine.FrameEnd += SerializeViews;
    }

    public static string playerName { get { return name; } set { name = value; localPlayer.name = value; } }
    public static bool connected { get { return state != State.Disconnected && state != State.Connecting; } }
    public static bool connectedAndReady { get { return connected && state != State.Joining; } }
    public static bool inRoom { get { return state == State.Joined; } }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get { return localPlayer; } }
    public static bool isMasterClient { get { return inRoom && masterId == localPlayer.ID; } }
    public static PhotonPlayer masterClient { get { return inRoom ? players[masterId] : localPlayer; } }
    public static PhotonPlayer[] playerList { get { return players.Values.OrderBy(p => p.ID).ToArray(); } }
    public static int countOfPlayers { get { return connected ? Server.CountOfPlayers : 0; } }
    public static int countOfRooms { get { return GetRoomList().Length; } }

    /// <summary>
    /// gameVersion is ignored in this stub, so clients of any version meet; real PUN keeps players
    /// of different game versions apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (Server == null)
        {
            Later(1, () => Engine.Broadcast("OnFailedToConnectToPhoton", "no server"));
            return false;
        }
        state = State.Connecting;
        client = Server.Connect();
        Later(1, () => { state = State.ConnectedToMaster; Engine.Broadcast("OnConnectedToPhoton"); });
        Later(2, () => Engine.Broadcast("OnConnectedToMaster"));
        Later(3, () => { state = State.JoinedLobby; Engine.Broadcast("OnJoinedLobby"); });
        return true;
    }

    public static void Disconnect()
    {
        if (state == State.Disconnected)
        {
            return;
        }
        LeaveRoom();
        Server.Disconnect(client);
        client = 0;
        state = State.Disconnected;
        pending.Clear();
        Later(1, () => Engine.Broadcast("OnDisconnectedFromPhoton"));
    }

    public static RoomInfo[] GetRoomList()
    {
        if (!connected)
        {
            return new RoomInfo[0];
        }
        return Server.RoomList().Cast<object[]>().Select(r => new RoomInfo { name = (string)r[0], playerCount = (int)r[1], maxPlayers = (byte)(int)r[2] }).ToArray();
    }

    public static bool JoinRoom(string roomName, bool createIfNotExists)
    {
        return Join(roomName, createIfNotExists, new RoomOptions());
    }

    /// <summary>
    /// typedLobby is ignored in this stub: all rooms share one list.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return Join(roomName, true, roomOptions);
    }

    static bool Join(string roomName, bool create, RoomOptions options)
    {
        if (!connectedAndReady || inRoom)
        {
            return false;
        }
        state = State.Joining;
        Server.JoinRoom(client, roomName, create, options.maxPlayers, options.isOpen, options.isVisible, name, (System.Collections.Hashtable)Encode(localPlayer.customProperties));
        return true;
    }

    public static void LeaveRoom()
    {
        if (!inRoom)
        {
            return;
        }
        // No OnLeftRoom is broadcast in this stub; real PUN calls it after leaving the room.
        Server.LeaveRoom(client);
        foreach (PhotonView view in PhotonView.views.Values.ToArray())
        {
            if (view.instantiated)
            {
                UnityEngine.Object.Destroy(view.gameObject);
            }
        }
        players.Clear();
        room = null;
        localPlayer.ID = -1;
        state = State.JoinedLobby;
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        localPlayer.SetCustomProperties(customProperties);
    }

    /// <summary>
    /// group is ignored in this stub: every device gets the object, with no interest groups.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
        int[] ids = go.GetComponentsInChildren<PhotonView>().Select(v => localPlayer.ID * 1000 + ++lastViewId).ToArray();
        SetupViews(go, ids, localPlayer);
        Raise(new object[] { "inst", prefabName, Encode(position), Encode(rotation), ids }, false, ids[0], false);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (!view.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to Destroy view " + view.viewID + ": not owned and not the master");
            return;
        }
        Raise(new object[] { "destroy", view.viewID }, false, view.viewID, true);
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void Destroy(PhotonView targetView) { Destroy(targetView.gameObject); }

    static void SetupViews(GameObject go, int[] ids, PhotonPlayer owner)
    {
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>();
        for (int i = 0; i < views.Length; i++)
        {
            views[i].viewID = ids[i];
            views[i].ownerPlayer = owner;
            views[i].instantiated = true;
            PhotonView.views[ids[i]] = views[i];
        }
    }

    internal static void Raise(object[] content, bool toMaster, int cacheKey, bool removeCached)
    {
        if (inRoom)
        {
            Server.Raise(client, content, toMaster, cacheKey, removeCached);
        }
    }

    static void Later(int frames, Action action)
    {
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
    }

    static void Dispatch()
    {
        foreach (KeyValuePair<int, Action> due in pending.Where(p => p.Key <= Time.frameCount).ToArray())
        {
            pending.Remove(due);
            due.Value();
        }
        object[] message;
        while (client != 0 && (message = Server.Receive(client)) != null)
        {
            Handle(message);
        }
    }

    static void Handle(object[] message)
    {
        switch ((string)message[0])
        {
            case "joined":
                localPlayer.ID = (int)message[1];
                masterId = (int)message[2];
                room = new Room { name = (string)message[3], maxPlayers = (byte)(int)message[4], customProperties = (Hashtable)Decode(message[5]) };
                players.Clear();
                foreach (object[] p in (object[])message[6])
                {
                    AddPlayer(p);
                }
                state = State.Joined;
                // Only OnJoinedRoom is broadcast here; real PUN calls OnCreatedRoom first when
                // this client created the room.
                Engine.Broadcast("OnJoinedRoom");
                break;
            case "joinfailed":
                state = State.JoinedLobby;
                Engine.Broadcast("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)(int)message[1], message[2] } });
                break;
            case "entered":
                Engine.Broadcast("OnPhotonPlayerConnected", AddPlayer(message.Skip(1).ToArray()));
                break;
            case "left":
                PhotonPlayer leaver = players[(int)message[1]];
                players.Remove(leaver.ID);
                // A change of master raises no OnMasterClientSwitched in this stub, unlike real
                // PUN.
                masterId = (int)message[2];
                foreach (PhotonView view in PhotonView.views.Values.ToArray())
                {
                    if (view.ownerPlayer == leaver)
                    {
                        UnityEngine.Object.Destroy(view.gameObject);
                    }
                }
                Engine.Broadcast("OnPhotonPlayerDisconnected", leaver);
                break;
            case "roomprops":
                Hashtable changed = (Hashtable)Decode(message[1]);
                Merge(room.customProperties, changed);
                Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", changed);
                break;
            case "playerprops":
                // No OnPhotonPlayerPropertiesChanged is broadcast in this stub; real PUN calls it
                // with the player and the changed properties.
                Merge(players[(int)message[1]].customProperties, (Hashtable)Decode(message[2]));
                break;
            case "event":
                HandleEvent(players[(int)message[1]], (object[])message[2]);
                break;
        }
        if (room != null)
        {
            room.playerCount = players.Count;
        }
    }

    static PhotonPlayer AddPlayer(object[] p)
    {
        int id = (int)p[0];
        PhotonPlayer added = id == localPlayer.ID ? localPlayer
            : new PhotonPlayer { ID = id, name = (string)p[1], customProperties = (Hashtable)Decode(p[2]) };
        players[id] = added;
        return added;
    }

    static void HandleEvent(PhotonPlayer sender, object[] content)
    {
        PhotonView view = content.Length > 1 && content[1] is int ? PhotonView.Find((int)content[1]) : null;
        switch ((string)content[0])
        {
            case "inst":
                GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load((string)content[1]), (Vector3)Decode(content[2]), (Quaternion)Decode(content[3]));
                SetupViews(go, (int[])content[4], sender);
                break;
            case "destroy":
                if (view != null)
                {
                    UnityEngine.Object.Destroy(view.gameObject);
                }
                break;
            case "rpc":
                if (view != null)
                {
                    view.ExecuteRpc((string)content[2], (object[])Decode(content[3]));
                }
                break;
            case "ser":
                if (view != null && !view.isMine)
                {
                    view.Serialize(new PhotonStream(false, ((object[])Decode(content[2])).ToList()));
                }
                break;
        }
    }

    static void SerializeViews()
    {
        serializeTimer += Time.deltaTime;
        if (!inRoom || serializeTimer < 1f / sendRateOnSerialize)
        {
            return;
        }
        serializeTimer = 0;
        foreach (PhotonView view in PhotonView.views.Values.ToArray())
        {
            if (view != null && view.isMine && view.gameObject.activeInHierarchy)
            {
                List<object> data = new List<object>();
                view.Serialize(new PhotonStream(true, data));
                if (data.Count > 0)
                {
                    Raise(new object[] { "ser", view.viewID, Encode(data.ToArray()) }, false, 0, false);
                }
            }
        }
    }

    internal static void Merge(Hashtable target, Hashtable changes)
    {
        foreach (KeyValuePair<object, object> entry in changes.ToArray())
        {
            target[entry.Key] = entry.Value;
        }
    }

    /// <summary>Engine values to BCL types for the cloud.</summary>
    internal static object Encode(object value)
    {
        if (value is Vector2)
        {
            Vector2 v = (Vector2)value;
            return new[] { v.x, v.y };
        }
        if (value is Vector3)
        {
            Vector3 v = (Vector3)value;
            return new[] { v.x, v.y, v.z };
        }
        if (value is Quaternion)
        {
            Quaternion q = (Quaternion)value;
            return new[] { q.x, q.y, q.z, q.w };
        }
        Hashtable table = value as Hashtable;
        if (table != null)
        {
            System.Collections.Hashtable encoded = new System.Collections.Hashtable();
            foreach (KeyValuePair<object, object> entry in table)
            {
                encoded[entry.Key] = Encode(entry.Value);
            }
            return encoded;
        }
        object[] items = value as object[];
        return items != null ? items.Select(Encode).ToArray() : value;
    }

    internal static object Decode(object value)
    {
        float[] f = value as float[];
        if (f != null)
        {
            return f.Length == 2 ? (object)new Vector2(f[0], f[1]) : f.Length == 3 ? new Vector3(f[0], f[1], f[2]) : (object)new Quaternion(f[0], f[1], f[2], f[3]);
        }
        System.Collections.Hashtable table = value as System.Collections.Hashtable;
        if (table != null)
        {
            Hashtable decoded = new Hashtable();
            foreach (System.Collections.DictionaryEntry entry in table)
            {
                decoded[entry.Key] = Decode(entry.Value);
            }
            return decoded;
        }
        object[] items = value as object[];
        return items != null ? items.Select(Decode).ToArray() : value;
    }
}
