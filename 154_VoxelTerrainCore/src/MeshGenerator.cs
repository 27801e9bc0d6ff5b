using UnityEngine;
using VoxelTerrainCore;
using System.Collections.Generic;
using System.Linq;
using System;

//generate meshes for island
public class MeshGenerator
{
	public float waterSize = 100;//the whole water size
	public Vector3 waterPosition = Vector3.zero;//waters pos
	public Mesh waterCollider;//we only generate a collider for whole water
    public float gridUnit = 0.5f;//a grid unit is 0.5;
	public float wholeWidth;//whole terrain size
	public float wholeHeight;
	public Vector3 waterOffset = Vector3.zero;//offset of water，for UV

	//split the whole area to serveral parts to avoid water out of bounds
    public List<Mesh> SplitMesh(HashSet<Vector3i> area)
    {
		// Each batch's top mesh gets at most this many vertices, under the 65535-vertex limit of
		// Unity's default 16-bit index format.
		int maxLengthInOneMesh = 40000;

		float minx = int.MaxValue;
		float minz = int.MaxValue;
		float maxx = int.MinValue;
		float maxz = int.MinValue;
		foreach (var item in area) 
		{
			if (item.x < minx) 
			{
				minx = item.x;
			}
			if (item.x > maxx) 
			{
				maxx = item.x;
			}
			if (item.z < minz) 
			{
				minz = item.z;
			}
			if (item.z > maxz) 
			{
				maxz = item.z;
			}
		}

		// Indices are inclusive, so x from 2 to 5 gives a width of 4 cells.
		wholeWidth = maxx - minx+1;
		wholeHeight = maxz - minz+1;

		//ensure W equals to H
		if (wholeHeight > wholeWidth) 
		{
			// Both extents take the larger value so UVs cover the same cell count in x and z: a 4
			// by 10 box becomes 10 by 10.
			wholeWidth = wholeHeight;
		}
		else 
		{
			wholeHeight = wholeWidth;
		}

		// Half the squared side in world units: a side of 10 cells with gridUnit 0.5 gives 2.5.
		waterSize = wholeHeight*gridUnit/2;
		waterOffset = new Vector3(minx, 0, minz);
		// World-space centre of the squared box: minx 2, minz 4 and side 10 give (7, 0, 9) * 0.5 =
		// (3.5, 0, 4.5).
		waterPosition = (waterOffset + new Vector3 (wholeWidth, 0, wholeHeight) / 2) * gridUnit;

		//generate a whole collider mesh
		waterCollider = SimpleMesh (new Vector2i ((int)minx, (int)minz), new Vector2i ((int)maxx, (int)maxz), area.First ().y);
		
		//split mesh , and fix border
		var list = new List<Mesh>();
		// Each pass re-enumerates the unchanged set, and Take then Skip yields items i to i+39999,
		// so the batches do not overlap.
		for (int i = 0; i < area.Count; i+=maxLengthInOneMesh)
        {
			var areaList = area.Take(i+ maxLengthInOneMesh).Skip(i).ToList();

			//generate smooth mesh
			var mesh = GenerateWaterMesh(areaList);
			//generate border mesh
			var border = FixMeshBorder (areaList);

			list.Add (border);
			list.Add (mesh);
        }

		return list;
	}

	/// <summary>
	/// One upward quad from the start corner to the end corner at height y, scaled by gridUnit;
	/// triangles lb-st-rt and lb-rt-rb run clockwise seen from above, which Unity draws as the
	/// front face.
	/// </summary>
	private Mesh SimpleMesh(Vector2i start,Vector2i end,int y)
	{
		Vector3 st = new Vector3 (start.x, y, end.y) * gridUnit;
		Vector3 lb = new Vector3 (start.x, y, start.y) * gridUnit;
		Vector3 rt = new Vector3 (end.x, y, end.y) * gridUnit;
		Vector3 rb = new Vector3 (end.x, y, start.y) * gridUnit;

		var mesh = new Mesh();

		Vector3[] normals;
		Vector3[] vertices;
		Vector2[] uvs;
		int[] triangles;

		vertices = new Vector3[] {lb, st,rt,rb};
		normals = new Vector3[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };

		uvs = new Vector2[]{ new Vector2 (0, 0), new Vector2 (0, 1), new Vector2 (1, 1), new Vector2 (1, 0) };

		triangles = new int[]{ 0, 1, 2, 0, 2, 3 };
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		return mesh;
	}

	List<HashSet<Vector3i>> allreadyFixed = new List<HashSet<Vector3i>>();

	bool IsAllreadyFixed(Vector3i pos)
	{
		bool result = false;
		for (int i = 0; i < allreadyFixed.Count; i++)
		{
			if (allreadyFixed [i].Contains (pos)) 
			{
				result = true;
				break;
			}
		}
		return result;
	}

	//generate border mesh
	public Mesh FixMeshBorder (List<Vector3i> vertices)
	{
		//Mesh pathway for the border
		HashSet<Vector3i> waterTop = new HashSet<Vector3i> (vertices);
		// For each batch cell, any of its eight neighbours that is inside the terrain range,
		// outside this batch and not claimed by an earlier border joins creatingBorders. The
		// result is a band of edge cells plus the cells just beyond them, which GenerateWaterMesh
		// can bridge with quads.
		var enumerator = waterTop.GetEnumerator();
		HashSet<Vector3i> creatingBorders = new HashSet<Vector3i>();


		while (enumerator.MoveNext()) 
		{
			var left = enumerator.Current + Vector3i.left;
			var right = enumerator.Current + Vector3i.right;
			var forward = enumerator.Current + Vector3i.forward;
			var back = enumerator.Current + Vector3i.back;
			var f_l = enumerator.Current + Vector3i.forward_left;
			var f_r = enumerator.Current + Vector3i.forward_right;
			var b_l = enumerator.Current + Vector3i.back_left;
			var b_r = enumerator.Current + Vector3i.back_right;

			bool isBorder = false;
			if (!IsOutOfRange(left) && !IsAllreadyFixed(left)&&!waterTop.Contains(left)) 
			{
				isBorder = true;
				if (!creatingBorders.Contains (left)) 
				{
					creatingBorders.Add (left);
				}
			}

			if (!IsOutOfRange(right) && !IsAllreadyFixed(right)&&!waterTop.Contains(right)) 
			{
				isBorder = true;
				if (!creatingBorders.Contains (right)) 
				{
					creatingBorders.Add (right);
				}
			}

			if (!IsOutOfRange(forward) && !IsAllreadyFixed(forward)&&!waterTop.Contains(forward)) 
			{
				isBorder = true;
				if (!creatingBorders.Contains (forward)) 
				{
					creatingBorders.Add (forward);
				}
			}

			if (!IsOutOfRange(back) && !IsAllreadyFixed(back) &&!waterTop.Contains(back))
			{
				isBorder = true;
				if (!creatingBorders.Contains (back)) 
				{
					creatingBorders.Add (back);
				}
			}

			if (!IsOutOfRange(f_l) && !IsAllreadyFixed(f_l) &&!waterTop.Contains(f_l)) 
			{
				isBorder = true;
				if (!creatingBorders.Contains (f_l)) 
				{
					creatingBorders.Add (f_l);
				}
			}

			if (!IsOutOfRange(f_r) && !IsAllreadyFixed(f_r) &&!waterTop.Contains(f_r)) 
			{
				isBorder = true;
				if (!creatingBorders.Contains (f_r)) 
				{
					creatingBorders.Add (f_r);
				}
			}

			if (!IsOutOfRange(b_l) && !IsAllreadyFixed(b_l) &&!waterTop.Contains(b_l)) 
			{
				isBorder = true;
				if (!creatingBorders.Contains (b_l)) 
				{
					creatingBorders.Add (b_l);
				}
			}

			if (!IsOutOfRange(b_r) && !IsAllreadyFixed(b_r) &&!waterTop.Contains(b_r)) 
			{
				isBorder = true;
				if (!creatingBorders.Contains (b_r)) 
				{
					creatingBorders.Add (b_r);
				}
			}

			// Adding the inner cell makes the border overlap the batch's own surface, so quads can
			// span from inside the batch to the cells beyond it.
			if (isBorder) 
			{
				creatingBorders.Add (enumerator.Current);
			}
		}


		// A quad needs four distinct cells, so three or fewer cannot yield any; such a band is
		// neither recorded nor meshed.
		if (creatingBorders.Count > 3) 
		{
			allreadyFixed.Add (creatingBorders);

			return GenerateWaterMesh (new List<Vector3i> (creatingBorders),true);
		}

		return null;
	}

	//is the index out of the whole area
	public bool IsOutOfRange(Vector3i pos)
	{
		return TerrainMap.GetInstance ().IsOutOfXZRange (pos);
	}

	//generate water top mesh
	public Mesh GenerateWaterMesh(List<Vector3i> areaList, bool isShowCube=false)
    {
        // Places one upward vertex per listed cell and one quad wherever a cell and its +x, +z and
        // +x+z cells are all listed.
        var needAreaList = new List<Vector3i>(areaList);
        var dic = new HashSet<Vector3i>(needAreaList);

        List<Vector3> vertexList = new List<Vector3>();
        Dictionary<Vector3i, int> tempVertcies = new Dictionary<Vector3i, int>();
        var normals = new List<Vector3>();
        var uvs = new List<Vector2>();
        List<int> triangleIndex = new List<int>();

		int min_x = int.MaxValue;
		int min_z = int.MaxValue;
		int max_x = int.MinValue;
		int max_z = int.MinValue;

        var temp = Vector3i.zero;
        var nextZ = temp + new Vector3i(0, 0, 1);
        var nextXZ = temp + new Vector3i(1, 0, 1);
        var nextX = temp + new Vector3i(1, 0, 0);

        for (int i = 0; i < needAreaList.Count; i++)
        {
            temp = needAreaList[i];
			if (temp.x < min_x) 
			{
				min_x = temp.x;
			}

			if (temp.x > max_x) 
			{
				max_x = temp.x;
			}

			if (temp.z < min_z) 
			{
				min_z = temp.z;
			}

			if (temp.z > max_z) 
			{
				max_z = temp.z;
			}
        }

        int quadAmount = 0;

        // All cells are taken to share the first cell's height; lookups below use this y, so cells
        // at other heights get no vertex. An empty list throws here.
        int y = needAreaList[0].y;
        //示范矩形拼合与建造水流上表面
        //generate the water top

		for (int z = min_z; z <= max_z; z++)
        {
			for (int x = min_x; x <= max_x; x++)
            {
                temp = new Vector3i(x, y, z);
                if (dic.Contains(temp))
                {
					vertexList.Add(new Vector3(x * gridUnit, y * gridUnit, z * gridUnit));
                    tempVertcies.Add(temp, vertexList.Count - 1);
                    normals.Add(new Vector3(0, 1, 0));
					// UVs map the whole squared area onto one texture: cell x 7 with waterOffset.x
					// 2 and wholeWidth 10 gives u 0.5, whichever batch the cell is in.
					uvs.Add (new Vector2((x-waterOffset.x) / wholeWidth, (z-waterOffset.z) / wholeHeight));
                }
            }
        }

		for (int z = min_z; z <= max_z; z++)
        {
            for (int x = min_x; x <= max_x; x++)
            {
                //以这四个点为基础创建矩形
                temp = new Vector3i(x, y, z);
                nextZ = temp + new Vector3i(0, 0, 1);
                nextXZ = temp + new Vector3i(1, 0, 1);
                nextX = temp + new Vector3i(1, 0, 0);
                // A 3 by 3 block of cells yields 9 vertices and 4 quads; the winding temp, nextZ,
                // nextXZ matches SimpleMesh, so the surface faces up.
                if (tempVertcies.ContainsKey(temp) &&
                    tempVertcies.ContainsKey(nextZ) &&
                    tempVertcies.ContainsKey(nextXZ) &&
                    tempVertcies.ContainsKey(nextX))
                {
                    triangleIndex.Add(tempVertcies[temp]);
                    triangleIndex.Add(tempVertcies[nextZ]);
                    triangleIndex.Add(tempVertcies[nextXZ]);

                    triangleIndex.Add(tempVertcies[temp]);
                    triangleIndex.Add(tempVertcies[nextXZ]);
                    triangleIndex.Add(tempVertcies[nextX]);
                    quadAmount++;
                }
            }
        }

		var mesh = new Mesh();
		mesh.SetVertices (vertexList);
		mesh.SetNormals (normals);
		mesh.SetUVs (0, uvs);
		mesh.SetTriangles (triangleIndex.ToArray(),0);
		mesh.name = "AreaWater";
		return mesh;
	}

}
