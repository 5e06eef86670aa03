/*
 * Each camera render passes the ramp texture and fade amount into the material as _RampTex and
 * _RampOffset, then blits the image through it.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Grayscale")]
[ExecuteInEditMode]
public class GrayscaleEffect : ImageEffectBase {
    public Texture m_Rampbitmap;
    public float m_fadeAmount;

	// Called by camera to apply image effect
    void OnRenderImage (RenderTexture source, RenderTexture destination) {
        material.SetTexture("_RampTex", m_Rampbitmap);
        material.SetFloat("_RampOffset", m_fadeAmount);
		Graphics.Blit (source, destination, material);
	}
}
