// Stand-in for the realtime cloud client (PhotonNetwork and its types): one client in this process,
// with the rooms kept in the process. Callbacks reach every active script a frame later, as the
// network would deliver them. A few calls (AddOtherPlayer, RemoveOtherPlayer, AddOtherRoom,
// ReceiveRPC, connectFails) let the example or a test play the other players and the network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Missing keys read as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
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

public enum PhotonTargets { All, Others }
public enum DisconnectCause { ExceptionOnConnect, DisconnectByServer }
public enum PeerState { Disconnected, ConnectingToMasterserver, JoinedLobby, Joined }

public class PhotonPlayer
{
    public int ID;
    public string name;
    public bool isLocal;
}

public class RoomInfo
{
    public string name;
    internal List<PhotonPlayer> players = new List<PhotonPlayer>();
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
    public bool open = true;
    public int playerCount { get { return players.Count; } }
}

public class Room : RoomInfo
{
    public bool visible = true;

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
    {
        // A null value is stored as a value, where Photon removes the key, and no
        // OnPhotonCustomRoomPropertiesChanged is sent.
        foreach (KeyValuePair<object, object> p in properties.ToList()) customProperties[p.Key] = p.Value;
        PhotonNetwork.RoomListChanged();
    }
}

public class RoomOptions
{
    public bool isOpen = true, isVisible = true;
    public int maxPlayers;
    public ExitGames.Client.Photon.Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

/// <summary>The component that carries RPCs: All runs the [RPC] method here at once; the other players are not clients here, so Others reaches no one.</summary>
public class PhotonView : Component
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All) ReceiveRPC(methodName, parameters);
    }

    /// <summary>An RPC arriving here, from this client or another player.</summary>
    public void ReceiveRPC(string methodName, params object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == methodName && m.GetCustomAttribute<RPC>() != null) m.Invoke(mb, parameters);
    }
}

public static class PhotonNetwork
{
    static List<Room> rooms = new List<Room>();
    static int nextPlayerId = 1;
    static PhotonPlayer localPlayer = new PhotonPlayer { ID = nextPlayerId++, name = "", isLocal = true };

    public static bool connected { get; private set; }
    public static PeerState connectionStateDetailed { get; private set; }
    public static Room room { get; private set; }
    /// <summary>Set by the example or a test: the next connection attempts fail.</summary>
    public static bool connectFails;

    public static PhotonPlayer player { get { return localPlayer; } }
    public static string playerName { get { return localPlayer.name; } set { localPlayer.name = value; } }
    public static PhotonPlayer[] otherPlayers { get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => p != localPlayer).ToArray(); } }
    public static bool isMasterClient { get { return room != null && room.players.FirstOrDefault() == localPlayer; } }
    /// <summary>The network clock: the simulated time plus an offset, so it is never 0.</summary>
    public static double time { get { return 1000.0 + Time.realtimeSinceStartup; } }

    /// <summary>
    /// The gameVersion argument is ignored; in PUN it keeps players of different versions apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        connectionStateDetailed = PeerState.ConnectingToMasterserver;
        EngineHost.Later(() =>
        {
            if (connectFails)
            {
                connectionStateDetailed = PeerState.Disconnected;
                EngineHost.Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                return;
            }
            connected = true;
            connectionStateDetailed = PeerState.JoinedLobby;
            EngineHost.Broadcast("OnJoinedLobby");
            EngineHost.Broadcast("OnReceivedRoomListUpdate");
        });
        return true;
    }

    public static void Disconnect()
    {
        Leave();
        connected = false;
        connectionStateDetailed = PeerState.Disconnected;
        EngineHost.Later(() => EngineHost.Broadcast("OnDisconnectedFromPhoton"));
    }

    public static RoomInfo[] GetRoomList() { return rooms.Where(r => r.visible).ToArray(); }

    public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        // expectedMaxPlayers is ignored and rooms never fill up here. PUN joins only rooms with a
        // free place and matches only the properties listed for the lobby, while this checks every
        // custom property.
        Room match = rooms.FirstOrDefault(r => r.open && r.visible && expectedCustomRoomProperties.All(p => Equals(r.customProperties[p.Key], p.Value)));
        if (match == null) EngineHost.Later(() => EngineHost.Broadcast("OnPhotonRandomJoinFailed"));
        else Join(match);
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        Room match = rooms.FirstOrDefault(r => r.name == roomName && r.open);
        if (match == null) EngineHost.Later(() => EngineHost.Broadcast("OnPhotonJoinRoomFailed"));
        else Join(match);
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        // options.maxPlayers and customRoomPropertiesForLobby go unused, and a name already in use
        // adds a second room, where PUN fails with OnPhotonCreateRoomFailed.
        Room r = new Room { name = roomName, open = options.isOpen, visible = options.isVisible };
        if (options.customRoomProperties != null) r.SetCustomProperties(options.customRoomProperties);
        rooms.Add(r);
        Join(r);
        return true;
    }

    static void Join(Room r)
    {
        if (!connected) return;
        room = r;
        r.players.Add(localPlayer);
        connectionStateDetailed = PeerState.Joined;
        RoomListChanged();
        EngineHost.Later(() => EngineHost.Broadcast("OnJoinedRoom"));
    }

    static void Leave()
    {
        if (room == null) return;
        room.players.Remove(localPlayer);
        if (room.players.Count == 0) rooms.Remove(room);
        room = null;
        if (connected) connectionStateDetailed = PeerState.JoinedLobby;
        RoomListChanged();
    }

    internal static void RoomListChanged()
    {
        if (connected && room == null) EngineHost.Later(() => EngineHost.Broadcast("OnReceivedRoomListUpdate"));
    }

    /// <summary>Another player joins the room we are in.</summary>
    public static PhotonPlayer AddOtherPlayer(string name)
    {
        PhotonPlayer p = new PhotonPlayer { ID = nextPlayerId++, name = name };
        room.players.Add(p);
        EngineHost.Broadcast("OnPhotonPlayerConnected", p);
        return p;
    }

    public static void RemoveOtherPlayer(PhotonPlayer p)
    {
        room.players.Remove(p);
        EngineHost.Broadcast("OnPhotonPlayerDisconnected", p);
    }

    /// <summary>A room of other players, as the lobby lists it.</summary>
    public static Room AddOtherRoom(string roomName, ExitGames.Client.Photon.Hashtable properties, int players)
    {
        Room r = new Room { name = roomName };
        r.SetCustomProperties(properties);
        for (int i = 0; i < players; i++) r.players.Add(new PhotonPlayer { ID = nextPlayerId++, name = roomName + " player " + i });
        rooms.Add(r);
        RoomListChanged();
        return r;
    }
}
