/*
 * Produces motion blur by blending each new camera frame into an accumulation texture that
 * persists across frames, then showing it. The material receives the accumulated image as _MainTex
 * and 1 - blurAmount as _AccumOrig.
 */
using UnityEngine;

[AddComponentMenu ("Image Effects/Motion Blur (Color Accumulation)")]
[RequireComponent (typeof(Camera))]
[ExecuteInEditMode]
public class MotionBlur : ImageEffectBase {
	public float blurAmount = 0.8f;
	public bool extraBlur = false;
	
	private RenderTexture accumTexture;
	
	protected override void Start ()
	{
		// Disable if we don't support image effects
		if (!SystemInfo.supportsRenderTextures) {
			enabled = false;
			return;
		}
		
		base.Start();
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
		DestroyImmediate (accumTexture);
	}
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// Create the accumulation texture
		if
		(
			accumTexture == null || accumTexture.width != source.width ||
			accumTexture.height != source.height
		)
		{
			// Rebuilt when the texture is missing or the source size changes. It is seeded with
			// the current frame so the first blend starts from a real image.
			DestroyImmediate (accumTexture);
			accumTexture = new RenderTexture (source.width, source.height, 0);
			accumTexture.hideFlags = HideFlags.HideAndDontSave;
			Graphics.Blit (source, accumTexture);
		}
		
		if (extraBlur) {
			// Copying down to a quarter-size buffer and back up softens the accumulated image
			// further.
			RenderTexture blurbuffer = RenderTexture.GetTemporary (source.width / 4, source.height / 4, 0);
			Graphics.Blit (accumTexture, blurbuffer);
			Graphics.Blit (blurbuffer, accumTexture);
			RenderTexture.ReleaseTemporary (blurbuffer);
		}
		
		// Capped at 0.92, so _AccumOrig stays at least 0.08.
		blurAmount = Mathf.Clamp (blurAmount, 0f, 0.92f);
		
		material.SetTexture ("_MainTex", accumTexture);
		material.SetFloat ("_AccumOrig", 1.0f - blurAmount);
		
		Graphics.Blit (source, accumTexture, material);
		Graphics.Blit (accumTexture, destination);
	}
}
