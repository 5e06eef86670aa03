/*
 * Plays a sprite-sheet animation: at Start it cuts the material's main texture into separate frame
 * textures, then each frame it swaps the material texture to the current frame while scrolling its
 * offset.
 */
using UnityEngine;

public class HTLiquidSpriteSheet : MonoBehaviour {
	private Texture2D[] spriteSheetTexture;

	public int dividerX;
	public int dividerY;
	public int numberOfImages;
	public int frameRate;

	public Vector2 tiling;
	public Vector2 direction;

	private float timeStart;
	private Vector2 textureOffset;
	
	void Start () {
		spriteSheetTexture = new Texture2D[numberOfImages];
		InitSpriteTexture ();
		timeStart = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		renderer.material.SetTextureScale ("_MainTex", new Vector2 (1, 1));
		float timeValue = (Time.time-timeStart)*frameRate;
		// Example: frameRate 10, a 4x4 grid and 12 images; after 1.3 s timeValue is 13, modulo 16
		// stays 13, which is not below 12, so the clock restarts at frame 0.
		timeValue = timeValue%(dividerX*dividerY);

		if(timeValue >= numberOfImages){
			timeStart = Time.time;
			timeValue = 0;
		}
		renderer.material.SetTextureScale ("_MainTex", tiling);
		textureOffset +=  direction * Time.deltaTime;

		renderer.material.SetTextureOffset ("_MainTex", textureOffset);
		renderer.material.SetTexture ("_MainTex", spriteSheetTexture [(int)timeValue]);
	}

	public void InitSpriteTexture(){
		Texture2D originTexture = (Texture2D)renderer.material.GetTexture ("_MainTex");
		// Integer division drops leftover pixels; a 512-wide texture split in 3 gives 170-pixel
		// frames.
		int frameWidth = renderer.material.mainTexture.width / dividerX;
		int frameHeight = renderer.material.mainTexture.height / dividerY;
		int indexImage = 0;
		int x = 0;
		// GetPixels counts y from the bottom, so starting at the top row numbers frames left to
		// right, top to bottom.
		for (int y=dividerY-1; y>=0&&indexImage<numberOfImages; y--) 
		{
			for(;x<dividerX&&indexImage<numberOfImages; x++,indexImage++)
			{
				Color[] color = originTexture.GetPixels(frameWidth * x, frameHeight * y, frameWidth , frameHeight );
				spriteSheetTexture[indexImage] = new Texture2D( frameWidth, frameHeight );
				spriteSheetTexture[indexImage].SetPixels( color );
				spriteSheetTexture[indexImage].Apply();
			}
			x = 0;
		}
	}
}
