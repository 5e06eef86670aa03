/// <summary>
/// A vehicle's grip forward (grip) and sideways (gripBase).
/// </summary>
[System.Serializable]
public class EngineMode
{
	public float grip;
	public float gripBase;
}
