// Stand-in for Photon PUN's PhotonView (a networked object's view id, owner and RPCs), Photon.MonoBehaviour,
// PhotonMessageInfo, the [RPC] attribute and the GetPhotonView extension.
using System;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int ownerId;
	public int subId;
	public int prefix;
	public int instantiationId;
	public Component observed;
	public ViewSynchronization synchronization;
	private bool didAwake;

	/// <summary>ownerId * MAX_VIEW_IDS + subId. Setting it on an awake view without an id registers the view.</summary>
	public int viewID
	{
		get { return ownerId * PhotonNetwork.MAX_VIEW_IDS + subId; }
		set
		{
			bool viewMustRegister = didAwake && subId == 0;
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			subId = value % PhotonNetwork.MAX_VIEW_IDS;
			if (viewMustRegister)
			{
				PhotonNetwork.networkingPeer.RegisterPhotonView(this);
			}
		}
	}

	public bool isSceneView { get { return ownerId == 0; } }

	public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }

	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient); } }

	void Awake()
	{
		PhotonNetwork.networkingPeer.RegisterPhotonView(this);
		didAwake = true;
	}

	void OnDestroy()
	{
		PhotonNetwork.networkingPeer.LocalCleanPhotonView(this);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PhotonMessageInfo
{
	private readonly int timeInt;
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	internal PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
	{
		sender = player;
		timeInt = timestamp;
		photonView = view;
	}

	/// <summary>Server time (seconds) when the message was sent.</summary>
	public double timestamp { get { return ((uint)timeInt) / 1000.0; } }

	public override string ToString()
	{
		return string.Format("[PhotonMessageInfo: player='{1}' timestamp={0}]", timestamp, sender);
	}
}

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute { }

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}
