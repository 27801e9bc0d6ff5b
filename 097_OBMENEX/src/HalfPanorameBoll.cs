/*
 * Builds a skinned mesh covering half of a unit sphere, scaled by five and textured with a skybox
 * image from Resources. The object is built only once per process. Instance creates the single
 * object on its first call, and the private constructor runs Create. Create fills in vertices, UVs
 * and triangles, then bone weights and three child bones with bind poses, and finally hands the
 * mesh to the renderer. Other code reaches the resulting GameObject through m_Obj to swap its
 * texture.
 */
using UnityEngine;


public class HalfPanorameBoll {


	public GameObject m_Obj;
	private GameObject m_OrgMesh;
	private SkinnedMeshRenderer m_Renderer;
	private const float PI = 3.1415925f;
	private const int LIENUM = 100;
	private const int HANGNUM = 100;
	private Mesh m_Mesh;

	private static HalfPanorameBoll halfSphere;

	public static HalfPanorameBoll Instance()
	{
		if(halfSphere == null)
		{
			halfSphere = new HalfPanorameBoll();
		}
		return halfSphere;
	}

	private HalfPanorameBoll()
	{
		Create();
	}

	public void Show()
	{
       
	}
	private Texture2D tex_;
    
	private void Create()
	{
		// The guard keeps a repeated Create from building a second GameObject; the private
		// constructor is the only caller, so it runs once per instance.
		if(m_Obj != null)
			return;
		
		m_Obj = new GameObject("SkinSphere");
		Mesh m = new Mesh();
		m_Obj.AddComponent<SkinnedMeshRenderer>();
		m_Renderer = m_Obj.GetComponent<SkinnedMeshRenderer>();

		int row = 100;
		int col = 100;

		Vector3[] vectices = new Vector3[row * col];
		for(int i = 0; i < row; ++i)
		{
			for(int j = 0; j < col; ++j)
			{
				// Row i sets the polar angle PI*i/99 and column j sets the azimuth 2*PI*j/99. So
				// i=0 gives the top pole (0,1,0), i=99 gives a point near the bottom pole
				// (0,-1,0), and j=0 lies toward +z.
				vectices[i * col + j] = new Vector3(Mathf.Sin(PI * i / (col - 1)) * Mathf.Sin(2 * PI * j / (col - 1)), 
				                                    Mathf.Cos(PI * (i) / (row - 1)),
				                                    Mathf.Sin(PI * i / (col - 1)) * Mathf.Cos(2 * PI * j / (col - 1)));

			}
		}
		m.vertices = vectices;
		
		Vector2[] uvs = new Vector2[row * col];
		
		for(int i = 0; i < row; ++i)
		{
			for(int j = 0; j < col; ++j)
			{
				// u falls as 1 - 2*j/99, twice the usual rate, so the drawn columns 0 to 49 span u
				// from 1 down to about 0.0101. v falls from 1 on the top row to 0 on the bottom
				// row.
				uvs[i * col + j] = new Vector2(1 - (j * 1.0f / (col - 1)) * 2,1 - (i * 1.0f / (row - 1)));
			}

		}
		m.uv = uvs;

		// The array is sized for a full grid of quads, but only columns 0 to 48 are filled below.
		// Each quad takes six slots starting at i*594 + j*6; for example, i=1, j=2 starts at 606.
		// Slots that are never written stay 0.
		int[] triangles = new int[(row - 1) * (col - 1) * 6];
		for(int i = 0; i < row - 1; ++i)
		{
			// j stops before col/2 - 1 = 49, so the quads reach column 49, an azimuth just under
			// PI, which makes the surface a half sphere.
			for(int j = 0; j < col / 2 - 1; ++j)
			{
				int start = ((i * 2 * (row - 1))  + j * 2) * 3;
				
				// The two triangles of a quad share the edge from (i, j+1) to (i+1, j). Their
				// winding sets which way the normals from RecalculateNormals point.
				triangles[start    ] = i * col + j;
				triangles[start + 1] = (i + 1) * col + j;
				triangles[start + 2] = i * col + j + 1;
				
				triangles[start + 3] = (i + 1) * col + j + 1;
				triangles[start + 4] = i * col + j + 1;
				triangles[start + 5] = (i + 1) * col + j;
			}
		}

		m.triangles = triangles;
		m.RecalculateNormals();

		m_Renderer.sharedMaterial = new Material(Shader.Find("Custom/Unlit_SphereInside"));
		tex_ = new Texture2D(400, 400, TextureFormat.RGB24, false);
		tex_.Apply();
		m_Renderer.sharedMaterial.SetTexture("_MainTex", (Texture2D)Resources.Load("Texture/skybox.jpg"));

		// Indices below 4950 (rows 0 to 48 plus the first half of row 49) follow bone 0, and the
		// rest follow bone 1, until the later loop reassigns a band to bone 2.
		BoneWeight[] weights = new BoneWeight[row * col];
		for(int i = 0; i < (row - 1) * col / 2; ++i)
		{
			weights[i].boneIndex0 = 0;
			weights[i].weight0 = 1.0f;
		}
		
		for(int i = (row - 1) * col / 2; i < row * col; ++i)
		{
			weights[i].boneIndex0 = 1;
			weights[i].weight0 = 1.0f;
		}

		// Indices 4950 to 5049 are the second half of row 49 and the first half of row 50. Their
		// polar angles are about 0.495*PI and 0.505*PI, which is the band at the equator that
		// follows the Middle bone.
		for(int i = 4950; i < 5050; i++)
		{
			weights[i].boneIndex0 = 2;
			weights[i].weight0 = 1.0f;
		}

		
		m.boneWeights = weights;

		Transform[] bones = new Transform[3];
		Matrix4x4[] bindPoses = new Matrix4x4[3];
		bones[0] = new GameObject("Lower").transform;
		bones[0].parent = m_Obj.transform;
		bones[0].localRotation = Quaternion.identity;
		bones[0].localPosition = new Vector3(0, 1, 0);
		// The bind poses are taken before the root is scaled, so they record the unscaled layout.
		// Scaling the root afterwards scales the child bones along with it.
		bindPoses[0] = bones[0].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;
		
		bones[1] = new GameObject("Upper").transform;
		bones[1].parent = m_Obj.transform;
		bones[1].localRotation = Quaternion.identity;
		bones[1].localPosition = new Vector3(0, -1,  0);
		bindPoses[1] = bones[1].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;


		bones[2] = new GameObject("Middle").transform;
		bones[2].parent = m_Obj.transform;
		bones[2].localRotation = Quaternion.identity;
		bones[2].localPosition = new Vector3(0, 0, 0);
		bindPoses[2] = bones[2].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;
		 
		// This is set after the bind poses, so the half sphere appears with radius 5 in its
		// parent's space.
		m_Obj.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
		// Renderer.material makes a per-renderer copy of the shared material on first access, and
		// this SetTexture writes to that copy.
		m_Obj.GetComponent<Renderer>().material.SetTexture("_MainTex", (Texture2D)Resources.Load("Texture/skybox"));
		m_Renderer.bones = bones;
		m.bindposes = bindPoses;

		// The mesh is assigned last, once its vertices, weights and bind poses are all in place.
		m_Renderer.sharedMesh = m;
	}

}
