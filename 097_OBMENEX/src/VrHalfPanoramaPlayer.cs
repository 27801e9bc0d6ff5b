/*
 * Drives a projection manager from a test button and from images loaded by path. Awake caches the
 * toolkit's manager. OnGUI steps curImgIndex through a five-state cycle, showing a preset image
 * with a matching layout and projection at each step. ExCgImg loads a file through a coroutine,
 * and the result is projected according to the current index.
 */
using UnityEngine;
using System.Collections;
using Vlc.DotNet.Core.Interops.Signatures;
using OBMENEX;

public class VrHalfPanoramaPlayer : MonoBehaviour {

	private Material m_Playermt;
	private Texture2D m_Texture;
	public Texture2D[] pic;
	private ILProjectee projectManager;
	int curImgIndex = 0;
	private void Awake()
	{
		// The manager is cached in Awake so it is set before OnGUI or ExCgImg use it.
		projectManager = LProjectee_Toolkit.ProjectManager;
	}

	void Start () {
		
	}

	void Update () {
		
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(100, 100, 100, 100), "HELLO WORLD"))
		{
			// Each click moves the index 0 to 1 to 2 to 3 to 4 and back to 0. pic needs at least
			// five entries, since indices 0, 1, 2 and 4 are read.
			if(curImgIndex == 0)
			{
				curImgIndex = 1;
				projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.SPHERE_180, pic[1]);
				return;
			}
			else if(curImgIndex == 1)
			{
				curImgIndex = 2;
				projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.CYLINDER_180_DUAL, pic[2]);
				return;
			}
			else if(curImgIndex == 2)
			{
				curImgIndex = 3;
				projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.CYLINDER_360, pic[0]);
				return;
			}
			else if(curImgIndex == 3)
			{
				curImgIndex = 4;
				projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.SPHERE_180_DUAL, pic[1]);
				return;
			}
			else if(curImgIndex == 4)
			{
				curImgIndex = 0;
				projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_LR, PROJECT_TYPE.CUBE_DUAL, pic[4]);
				return;
			}
		}


	}

	public void InitHalfPanoramaPlayer(string filename)
	{
	}

	public void ExCgImg(string path)
	{
		StartCoroutine(LoadImg(path));
	}

	IEnumerator LoadImg(string path)
	{
		// An empty path is only logged; the request is still made.
		if (path == string.Empty)
		{
			Debug.Log("图片路径为空!");
		}
		float curtime = Time.realtimeSinceStartup;
		WWW www = new WWW(path);
		yield return www;

		// Logs the load time in seconds.
		Debug.Log(Time.realtimeSinceStartup - curtime);
		if (www.error != null)
		{
			Debug.Log("Network Error !" + www.error);
		}
		else
		{
			m_Texture = null;
			m_Texture = www.texture;
			AdjustProjectee(m_Texture);
		}

		// The request is disposed on both the error path and the success path; the texture taken
		// from it stays assigned to m_Texture.
		www.Dispose();
	}

	private void AttachTexture(Texture2D tex)
	{
		Resources.UnloadUnusedAssets();
		// Instance() builds the half sphere on first use if it does not exist yet.
		HalfPanorameBoll.Instance().m_Obj.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
	}
    void AdjustProjectee(Texture2D tex)
    {
		// Only indices 0, 1 and 2 choose a projection. With 3 or 4, a loaded image is kept in
		// m_Texture but not shown.
		if(curImgIndex == 1)
		{
			projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.SPHERE_180_DUAL, tex);
		}
		else if(curImgIndex == 2)
		{
			projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.SPHERE_360, tex);
		}
		else if(curImgIndex == 0)
		{
			projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.SPHERE_180, tex);
		}
    }
}
