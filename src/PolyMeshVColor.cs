/*
 * Gives a mesh a single vertex color, stored in a static library that instances with the same ID
 * string share. Start derives the ID and finds or adds a library entry through CreateMeshInfo. It
 * then paints the mesh with mainColor_ through SetColor.
 */
using UnityEngine;
using System.Collections.Generic;

// Vertex colors are shared between meshes with the same ID
public class PolyMeshVColor : MonoBehaviour
{
	public class MeshInfo
	{
		public Color32[] colors;
		public string meshID;
		
		public MeshInfo()
		{
			meshID = string.Empty;	
		}
	}
	
	/// <summary>
	/// Indices into this list serve as internalMeshID_ values; this class only appends to it.
	/// </summary>
	static protected List<MeshInfo> meshInfoLibrary = new List<MeshInfo>();
	
	[SerializeField]
	protected MeshFilter meshFilter_;
	
	
	protected Mesh mesh_;
	
	[SerializeField]
	protected string overideStringID = string.Empty;
	
	[SerializeField]
	protected string stringID_ = string.Empty;
	
	[SerializeField]
	protected Color32 mainColor_ = Color.grey;
	
	protected int internalMeshID_ = -1;
	
	
	// Use this for initialization
	protected virtual void Start ()
	{
		if(meshFilter_ == null)
		{
			meshFilter_ = GetComponent<MeshFilter>();	
		}
		
		if(meshFilter_ == null)
		{
			Debug.LogError("PolyMeshVColor: No mesh filter available, disabling!", gameObject);
			this.enabled = false;
			return;
		}
		
		// Make a ID string for this mesh
		if(overideStringID == string.Empty)
		{
			Vector3 sum = Vector3.zero;
			Mesh msh = meshFilter_.mesh;
			for(int i = 0; i < msh.vertexCount; ++i)
			{
				sum += msh.vertices[i];
			}
			
			// The ID is the sum of all vertex positions written as text. For example, vertices
			// (1,0,0) and (0,2,0) sum to (1,2,0) and give "120".
			stringID_ = sum.x.ToString() + sum.y.ToString() + sum.z.ToString();	
		}
		else
		{
			stringID_ = overideStringID;
		}
		
		internalMeshID_ = CreateMeshInfo(stringID_, meshFilter_);
		
		if(internalMeshID_ >= 0)
		{
			// MeshFilter.mesh returns this renderer's own mesh instance, so coloring it leaves the
			// shared asset unchanged.
			mesh_ = meshFilter_.mesh;
			SetColor(mainColor_);
		}
		else
		{
			Debug.LogError("PolyMeshVColor: Could not add mesh to library", gameObject);
		}
		
		// Mark as changed dynamically
		mesh_.MarkDynamic();
	}
	
	
	/// <summary>
	/// Searches the list by ID. On a miss it appends an entry whose color array is sized to this
	/// mesh's vertex count, then returns the new index.
	/// </summary>
	protected static int CreateMeshInfo(string id, MeshFilter mf)
	{
		int foundID = -1;
		
		for(int i = 0; i < meshInfoLibrary.Count; ++i)
		{
			if(meshInfoLibrary[i].meshID == id)
			{
				foundID = i;
				break;
			}
		}
		
		if(foundID == -1)
		{	
			MeshInfo mi = new MeshInfo();
			mi.colors = new Color32[mf.mesh.vertices.Length];
			mi.meshID = id;
			
			meshInfoLibrary.Add(mi);
			foundID = meshInfoLibrary.Count - 1;
		}
		
		return foundID;
	}
	
	public void SetColor(Color32 colorToSet)
	{
		if(internalMeshID_ >= 0)
		{
			for(int i = 0; i < meshInfoLibrary[internalMeshID_].colors.Length; ++i)
			{
				meshInfoLibrary[internalMeshID_].colors[i] = colorToSet;
			}
			
			// Only this instance's mesh gets the new colors; other instances sharing the entry
			// keep theirs until they call SetColor.
			mesh_.colors32 = meshInfoLibrary[internalMeshID_].colors;
		}
		else
		{
			Debug.LogError("PolyMeshVColor: Trying to set color of unkown mesh!", gameObject);
		}
	}
}
