// Stand-in for the Photon cloud (not the real one): an in-memory server that one run of the host
// makes and hands to all its devices. It keeps the connected clients, the rooms (players with their
// actor numbers, names and properties, the master, room properties, cached events for late joiners)
// and a message queue per client. It takes and gives only BCL types, so devices loaded in separate
// load contexts can share it; every message is copied on delivery.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PhotonCloud
{
    public class Cloud
    {
        class Client
        {
            public int id;
            public Queue<object[]> queue = new Queue<object[]>();
            public Room room;
            public int actor;
            public string name;
            public Hashtable properties;
        }

        class Room
        {
            public string name;
            public int maxPlayers;
            public bool open, visible;
            public Hashtable properties = new Hashtable();
            public List<Client> players = new List<Client>();
            public int lastActor, master;
            public List<object[]> cache = new List<object[]>();
        }

        public const int GameClosed = 32764, GameFull = 32765, GameDoesNotExist = 32758;

        Dictionary<int, Client> clients = new Dictionary<int, Client>();
        List<Room> rooms = new List<Room>();
        int lastClient;

        public int Connect()
        {
            Client client = new Client { id = ++lastClient };
            clients[client.id] = client;
            return client.id;
        }

        public void Disconnect(int client)
        {
            LeaveRoom(client);
            clients.Remove(client);
        }

        public int CountOfPlayers { get { return clients.Count; } }

        /// <summary>Open, visible rooms: each {name, playerCount, maxPlayers}.</summary>
        public object[] RoomList()
        {
            return rooms.Where(r => r.open && r.visible).Select(r => (object)new object[] { r.name, r.players.Count, r.maxPlayers }).ToArray();
        }

        /// <summary>
        /// Joins (or creates) a room. The client then receives {"joined", actor, master, name, maxPlayers,
        /// roomProperties, players {actor, name, properties}[]} followed by the room's cached events, or
        /// {"joinfailed", code, message}; the others receive {"entered", actor, name, properties}.
        /// </summary>
        public void JoinRoom(int clientId, string name, bool create, int maxPlayers, bool isOpen, bool isVisible, string playerName, Hashtable playerProperties)
        {
            Client client = clients[clientId];
            Room room = rooms.Find(r => r.name == name);
            if (room == null && create)
            {
                room = new Room { name = name, maxPlayers = maxPlayers, open = isOpen, visible = isVisible };
                rooms.Add(room);
            }
            string failure = room == null ? "Game does not exist" : !room.open ? "Game closed"
                : room.maxPlayers > 0 && room.players.Count >= room.maxPlayers ? "Game full" : null;
            if (failure != null)
            {
                int code = room == null ? GameDoesNotExist : !room.open ? GameClosed : GameFull;
                Send(client, new object[] { "joinfailed", code, failure });
                return;
            }
            client.room = room;
            client.actor = ++room.lastActor;
            client.name = playerName;
            client.properties = (Hashtable)Copy(playerProperties);
            room.players.Add(client);
            if (room.players.Count == 1)
            {
                room.master = client.actor;
            }
            object[] players = room.players.Select(p => (object)new object[] { p.actor, p.name, p.properties }).ToArray();
            Send(client, new object[] { "joined", client.actor, room.master, room.name, room.maxPlayers, room.properties, players });
            foreach (object[] cached in room.cache)
            {
                Send(client, cached);
            }
            SendOthers(client, new object[] { "entered", client.actor, client.name, client.properties });
        }

        /// <summary>The others receive {"left", actor, master}; the leaver's cached events go.</summary>
        public void LeaveRoom(int clientId)
        {
            Client client = clients[clientId];
            Room room = client.room;
            if (room == null)
            {
                return;
            }
            room.players.Remove(client);
            client.room = null;
            room.cache.RemoveAll(e => (int)e[1] == client.actor);
            if (room.players.Count == 0)
            {
                rooms.Remove(room);
                return;
            }
            if (room.master == client.actor)
            {
                room.master = room.players.Min(p => p.actor);
            }
            SendOthers(client, room, new object[] { "left", client.actor, room.master });
        }

        /// <summary>Merged into the room's; the others receive {"roomprops", properties}.</summary>
        public void SetRoomProperties(int clientId, Hashtable properties)
        {
            Client client = clients[clientId];
            if (client.room != null)
            {
                Merge(client.room.properties, properties);
                SendOthers(client, new object[] { "roomprops", properties });
            }
        }

        /// <summary>Merged into the player's; the others receive {"playerprops", actor, properties}.</summary>
        public void SetPlayerProperties(int clientId, Hashtable properties)
        {
            Client client = clients[clientId];
            if (client.room != null)
            {
                Merge(client.properties, properties);
                SendOthers(client, new object[] { "playerprops", client.actor, properties });
            }
        }

        /// <summary>
        /// Sends {"event", actor, content} to the others (or only to the master). A cacheKey other than 0
        /// keeps the event for late joiners; removeCached drops the events kept under that key.
        /// </summary>
        public void Raise(int clientId, object[] content, bool toMaster, int cacheKey, bool removeCached)
        {
            Client client = clients[clientId];
            Room room = client.room;
            if (room == null)
            {
                return;
            }
            object[] message = { "event", client.actor, content, cacheKey };
            if (removeCached)
            {
                room.cache.RemoveAll(e => (int)e[3] == cacheKey);
            }
            else if (cacheKey != 0)
            {
                room.cache.Add(message);
            }
            foreach (Client other in room.players)
            {
                if (other != client && (!toMaster || other.actor == room.master))
                {
                    Send(other, message);
                }
            }
        }

        /// <summary>The client's next message, or null.</summary>
        public object[] Receive(int clientId)
        {
            Client client;
            return clients.TryGetValue(clientId, out client) && client.queue.Count > 0 ? client.queue.Dequeue() : null;
        }

        void SendOthers(Client client, object[] message) { SendOthers(client, client.room, message); }

        void SendOthers(Client client, Room room, object[] message)
        {
            foreach (Client other in room.players)
            {
                if (other != client)
                {
                    Send(other, message);
                }
            }
        }

        static void Send(Client client, object[] message) { client.queue.Enqueue((object[])Copy(message)); }

        static void Merge(Hashtable target, Hashtable changes)
        {
            foreach (DictionaryEntry entry in changes)
            {
                target[entry.Key] = Copy(entry.Value);
            }
        }

        /// <summary>A deep copy of the BCL values a message holds; each primitive keeps its type.</summary>
        static object Copy(object value)
        {
            Hashtable table = value as Hashtable;
            if (table != null)
            {
                Hashtable copy = new Hashtable();
                Merge(copy, table);
                return copy;
            }
            object[] items = value as object[];
            if (items != null)
            {
                return items.Select(Copy).ToArray();
            }
            System.Array array = value as System.Array;
            return array != null ? array.Clone() : value;
        }
    }
}
