using UnityEngine;

/// <summary>
/// Assign this script to set the render queue index of the material set by it.
/// </summary>

[RequireComponent(typeof(Renderer))]
[AddComponentMenu("Effects/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	/// <summary>
	/// Render queue index. If array isn't empty then sharedMaterials[i] will be set to renderQueueArray[i]
	/// </summary>
	public int[] renderQueueArray;
	public int renderQueue = 1;
	
	/// <summary>
	/// Initializes the renderer's materials with render queue.
	/// </summary>
	
	protected void Start()
	{
		// A missing renderer or material, or a null array, skips everything, including the single
		// renderQueue value.
		if (!renderer || !renderer.sharedMaterial || renderQueueArray == null)
		{
			return;
		}
		
		// sharedMaterial is the first slot, so a non-empty array overrides this value for it.
		renderer.sharedMaterial.renderQueue = renderQueue;
		
		// Material i takes entry i; extra entries on either side are ignored.
		for (int i = 0; i < renderQueueArray.Length && i < renderer.sharedMaterials.Length; ++i)
		{
			renderer.sharedMaterials[i].renderQueue = renderQueueArray[i];
		}
	}
}
