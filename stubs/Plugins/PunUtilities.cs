// Stands in for PUN's utility scripts InputToEvent (raycasts the mouse into the scene: what is pointed at, where it
// was hit, OnPress/OnClick to the object clicked) and OnClickDestroy (a click destroys the networked object).
using System.Collections;
using UnityEngine;

public class InputToEvent : MonoBehaviour
{
	public static GameObject goPointedAt;
	public static Vector3 inputHitPos;
	GameObject lastGo;

	void Update()
	{
		goPointedAt = RaycastObject(Input.mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			lastGo = goPointedAt;
			if (lastGo != null) lastGo.SendMessage("OnPress", SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetMouseButtonUp(0) && lastGo != null)
		{
			lastGo.SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
			lastGo.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			lastGo = null;
		}
	}

	GameObject RaycastObject(Vector3 screenPos)
	{
		Camera cam = GetComponent<Camera>() != null ? GetComponent<Camera>() : Camera.main;
		RaycastHit info;
		if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(screenPos), out info, 200)) return null;
		inputHitPos = info.point;
		return info.collider.gameObject;
	}
}

[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
	public bool destroyByRpc;

	void OnClick()
	{
		if (!destroyByRpc) PhotonNetwork.Destroy(gameObject);
		else photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
	}

	[RPC]
	IEnumerator DestroyRpc()
	{
		Destroy(gameObject);
		yield return 0;
		PhotonNetwork.UnAllocateViewID(photonView.viewID);
	}
}
