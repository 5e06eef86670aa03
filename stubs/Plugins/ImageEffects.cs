// Stands in for Standard Assets' ImageEffectBase and the image effects SSAOPro and CC_Sharpen: components that
// keep their state and material; nothing is rendered.
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_Material;

	protected virtual void Start()
	{
		if (!SystemInfo.supportsImageEffects || !shader || !shader.isSupported) enabled = false;
	}

	protected Material material
	{
		get
		{
			if (m_Material == null)
			{
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected virtual void OnDisable()
	{
		if (m_Material) DestroyImmediate(m_Material);
	}
}

public class SSAOPro : MonoBehaviour
{
}

public class CC_Sharpen : MonoBehaviour
{
}
