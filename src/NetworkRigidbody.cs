using UnityEngine;

/// <summary>
/// Keeps a remote car's rigidbody on the position, rotation and velocity its owner sends.
/// </summary>
public class NetworkRigidbody : Photon.MonoBehaviour
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(rigidbody.position);
			stream.SendNext(rigidbody.rotation);
			stream.SendNext(rigidbody.velocity);
			stream.SendNext(rigidbody.angularVelocity);
		}
		else
		{
			rigidbody.position = (Vector3)stream.ReceiveNext();
			rigidbody.rotation = (Quaternion)stream.ReceiveNext();
			rigidbody.velocity = (Vector3)stream.ReceiveNext();
			rigidbody.angularVelocity = (Vector3)stream.ReceiveNext();
		}
	}
}
