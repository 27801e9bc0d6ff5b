/*
 * Cuts a vertically stacked six-face texture into six textures and binds them to the face slots of
 * a skybox material. Start uses the toolkit's Box_Split rather than the local one. The two local
 * methods share the same slicing; Box_Split2 is unrolled and drops the five rightmost columns.
 */
using UnityEngine;

public class SplitTex_test : MonoBehaviour {

	public Texture2D orgTes;
	public Texture2D[] targetR;
	public Material skyBox;


	// Use this for initialization
	void Start () {

		// The results are read by index 0 to 5 below, so the returned array needs at least six
		// entries.
		targetR = OBMENEX.LProjectee_Toolkit.Box_Split(orgTes);

		skyBox.SetTexture("_FrontTex", targetR[4]);
		skyBox.SetTexture("_BackTex", targetR[2]);
		skyBox.SetTexture("_LeftTex", targetR[3]);
		skyBox.SetTexture("_RightTex", targetR[5]);
		skyBox.SetTexture("_UpTex", targetR[1]);
		skyBox.SetTexture("_DownTex", targetR[0]);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public Texture2D[] Box_Split(Texture2D tex)
	{
		

		Texture2D[] partTex = new Texture2D[6];
		
		// A float step lets each start round down on its own. For example, height 1000 gives h
		// 166.67 and h2 166, and slice 5 starts at 833 and ends at row 998, leaving the top row
		// unread.
		float h = (float)tex.height / 6;
		
		int w = tex.width;
		int h2 = Mathf.FloorToInt(h);
		
		for (int i = 0; i < 6; i++)
		{
			int x = 0;
			int y = Mathf.FloorToInt(i * h);
			
			// GetPixels counts y from the bottom row, so index 0 is the bottom slice of the
			// source. The source texture has to be readable.
			Color[] pix = tex.GetPixels(x, y, w, h2);
			
			// new Texture2D(w, h2) uses Unity's default format with mipmaps; Apply uploads the
			// copied pixels.
			Texture2D destTex = new Texture2D(w, h2);
			destTex.SetPixels(pix);
			destTex.Apply();
			
			partTex[i] = destTex;
		}
		
		return partTex;
		
		
	}

	public Texture2D[] Box_Split2(Texture2D tex)
	{
		
		
		Texture2D[] partTex = new Texture2D[6];
		
		float h = (float)tex.height / 6;
		
		// Five columns are trimmed from the right edge, because x stays 0 for every slice.
		int w = tex.width -5;
		int h2 = Mathf.FloorToInt(h);

		int x = 0;
		int y = 0;

		Color[] pix = tex.GetPixels(x, y, w, h2);
			
		Texture2D destTex = new Texture2D(w, h2);
		destTex.SetPixels(pix);
		destTex.Apply();
			
		partTex[0] = destTex;




		//////////////////////////////////////////////////////

		y = Mathf.FloorToInt(h);
		
		 pix = tex.GetPixels(x, y, w, h2);
		
		 destTex = new Texture2D(w, h2);
		destTex.SetPixels(pix);
		destTex.Apply();
		
		partTex[1] = destTex;


		/////////////////////////////////////////
		
		y = Mathf.FloorToInt(h * 2);
		
		pix = tex.GetPixels(x, y, w, h2);
		
		destTex = new Texture2D(w, h2);
		destTex.SetPixels(pix);
		destTex.Apply();
		
		partTex[2] = destTex;



		///////////////////////////////////////////////////


		y = Mathf.FloorToInt(h * 3);
		
		pix = tex.GetPixels(x, y, w, h2);
		
		destTex = new Texture2D(w, h2);
		destTex.SetPixels(pix);
		destTex.Apply();
		
		partTex[3] = destTex;



		//////////////////////////////////////////////////////



		y = Mathf.FloorToInt(h * 4);
		
		pix = tex.GetPixels(x, y, w, h2);
		
		destTex = new Texture2D(w, h2);
		destTex.SetPixels(pix);
		destTex.Apply();
		
		partTex[4] = destTex;




		///////////////////////////////////////////////////////

		y = Mathf.FloorToInt(h * 5);
		
		pix = tex.GetPixels(x, y, w, h2);
		
		destTex = new Texture2D(w, h2);
		destTex.SetPixels(pix);
		destTex.Apply();
		
		partTex[5] = destTex;
		
		
		return partTex;
		
		
	}
}
