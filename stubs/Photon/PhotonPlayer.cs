// Stand-in for Photon PUN's PhotonPlayer, RoomInfo and Room: players with names and custom properties,
// rooms as listed in the lobby and the room this client is in.
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public const string timeHeldProp = "timeHeld";
	public const string streakProp = "streak";
	public const string deathsProp = "deaths";

	private int actorID = -1;
	private string nameField = "";
	public readonly bool isLocal;
	public Hashtable customProperties { get; internal set; }

	internal PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		this.actorID = actorID;
		this.nameField = name;
		customProperties = new Hashtable();
	}

	internal PhotonPlayer(bool isLocal, int actorID, Hashtable properties) : this(isLocal, actorID, "")
	{
		InternalCacheProperties(properties);
	}

	public int ID { get { return actorID; } }

	public string name
	{
		get { return nameField; }
		set
		{
			if (!isLocal)
			{
				Debug.LogError("Error: Cannot change the name of a remote player!");
				return;
			}
			nameField = value;
		}
	}

	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	/// <summary>Merges the given properties (a null value removes its key); the local player's changes
	/// go to the others in the room.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
		{
			return;
		}
		InternalCacheProperties(propertiesToSet);
		if (PhotonNetwork.room != null && !PhotonNetwork.offlineMode && actorID > 0)
		{
			PhotonNetwork.networkingPeer.Send("props", actorID, propertiesToSet);
		}
	}

	internal void InternalCacheProperties(Hashtable properties)
	{
		if (properties == null)
		{
			return;
		}
		foreach (KeyValuePair<object, object> p in properties)
		{
			if (p.Key is byte && (byte)p.Key == 255)
			{
				nameField = (string)p.Value;
			}
			else if (p.Key is string)
			{
				if (p.Value == null) customProperties.Remove(p.Key);
				else customProperties[p.Key] = p.Value;
			}
		}
	}

	internal void ChangeLocalID(int id)
	{
		actorID = id;
	}

	internal static PhotonPlayer Find(int ID)
	{
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			if (p.ID == ID) return p;
		}
		return null;
	}

	public override string ToString()
	{
		return string.Format("#{0:00} '{1}'", ID, name);
	}
}

public class RoomInfo
{
	protected string nameField;
	protected bool openField = true;
	protected bool visibleField = true;
	protected int maxPlayersField;
	internal int playerCountField;
	protected Hashtable customPropertiesField = new Hashtable();

	internal RoomInfo(string roomName, Hashtable properties)
	{
		nameField = roomName;
		if (properties != null) customPropertiesField = properties;
	}

	/// <summary>Built from the server's description: n name, o open, v visible, m max players, c count, p properties.</summary>
	internal RoomInfo(Hashtable info) : this((string)info["n"], (Hashtable)info["p"])
	{
		openField = (bool)info["o"];
		visibleField = (bool)info["v"];
		maxPlayersField = (int)info["m"];
		playerCountField = (int)info["c"];
	}

	public string name { get { return nameField; } }
	public int playerCount { get { return playerCountField; } }
	public int maxPlayers { get { return maxPlayersField; } }
	public bool open { get { return openField; } }
	public bool visible { get { return visibleField; } }
	public Hashtable customProperties { get { return customPropertiesField; } }
}

public class Room : RoomInfo
{
	internal Room(string roomName, Hashtable properties, int maxPlayers) : base(roomName, properties)
	{
		maxPlayersField = maxPlayers;
	}

	internal Room(Hashtable info) : base(info) { }

	/// <summary>Merges the given properties (a null value removes its key) and sends them to the others.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null)
		{
			return;
		}
		InternalCacheProperties(propertiesToSet);
		if (!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.networkingPeer.Send("roomprops", propertiesToSet);
		}
	}

	internal void InternalCacheProperties(Hashtable properties)
	{
		foreach (KeyValuePair<object, object> p in properties)
		{
			if (p.Value == null) customPropertiesField.Remove(p.Key);
			else customPropertiesField[p.Key] = p.Value;
		}
	}
}
