/*
 * Allocates one network view ID locally, then sends it through a buffered RPC so every client,
 * including ones that join later, creates the prefab and gives it that same ID.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]

public class ManualPhotonViewAllocator : MonoBehaviour
{
	public GameObject myPrefab;
	
	public void AllocateManualPhotonView()
	{
		PhotonView photonView = gameObject.GetPhotonView();
		if (photonView == null)
		{
			Debug.LogError("Error, you need a PhotonView attached");
			return;
		}
		
		int viewID = PhotonNetwork.AllocateViewID();
		photonView.RPC("InstantiateRpc", PhotonTargets.AllBuffered, viewID);
	}
	
	[RPC]
	public void InstantiateRpc(int viewID)
	{
		// Spawns the copy 5 units above InputToEvent.inputHitPos, as read on each receiving
		// client.
		GameObject GO = Instantiate(myPrefab, InputToEvent.inputHitPos + new Vector3(0, 5.0f, 0), Quaternion.identity) as GameObject;
		GO.GetPhotonView().viewID = viewID;
		OnClickDestroy onC = GO.GetComponent<OnClickDestroy>();
		onC.destroyByRpc = true;
	}
}
