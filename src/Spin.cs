using UnityEngine;

/// <summary>
/// Spin the object around by the specified delta every frame.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin")]
public class Spin : MonoBehaviour
{
	Rigidbody m_Rb;
	Transform m_Trans;

	/// <summary>
	/// How many full rotations to apply every second, per axis.
	/// </summary>

	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	void Start ()
	{
		m_Trans = transform;
		m_Rb = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Without a Rigidbody, rotation is applied per frame to the transform. With one, it goes
	/// through physics in FixedUpdate.
	/// </summary>
	void Update ()
	{
		if( m_Rb == null ) 
		{
			ApplyDelta(Time.deltaTime);
		}

	}

	void FixedUpdate ()
	{
		if (m_Rb != null) 
		{
			ApplyDelta(Time.deltaTime);
		}
	}

	public void ApplyDelta (float delta)
	{
		// Turns rotations into degrees. For example, 0.1 rotations per second becomes 36 degrees
		// per second.
		delta *= 360f;
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);

		if(m_Rb == null) 
		{
			m_Trans.rotation = m_Trans.rotation * rot;
		}
		else
		{
			m_Rb.MoveRotation(m_Rb.rotation * rot);

		}


	}
}
