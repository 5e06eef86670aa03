using UnityEngine;

/// <summary>
/// Example script showing how to globally change Shader.globalMaximumLOD.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Examples/Shader Quality")]
public class ShaderQuality : MonoBehaviour
{
	int mLast = 600;

	void Update ()
	{
		// Quality level 0 maps to LOD 100, level 5 to 600.
		int val = (QualitySettings.GetQualityLevel() + 1) * 100;

		// The LOD is written only when the level changes; starting at 600 means level 5 causes no
		// initial write.
		if (mLast != val)
		{
			mLast = val;
			Shader.globalMaximumLOD = mLast;
		}
	}
}
