// Stands in for NGUI's NGUITools and NGUIMath helpers.
using UnityEngine;

static public class NGUITools
{
	/// <summary>
	/// The object's path from its root, such as "Root/Panel/Button".
	/// </summary>

	static public string GetHierarchy (GameObject obj)
	{
		string path = obj.name;

		for (Transform t = obj.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return "\"" + path + "\"";
	}
}

static public class NGUIMath
{
	/// <summary>
	/// Moves from toward to as a spring of the given strength does in deltaTime seconds (at most one).
	/// </summary>

	static public Vector3 SpringLerp (Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		return Vector3.Lerp(from, to, 1f - Mathf.Exp(-strength * deltaTime));
	}
}
