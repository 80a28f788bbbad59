using UnityEngine;

/// <summary>
/// This bad boy is just a way i could use nice-scale textures for rounded corners
/// but otherwise have stretch across the entire thing.
/// Borders are applied on all 4 edges.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class SlicedMesh : MonoBehaviour {
	
	/// <summary>
	/// The mesh is created once and reused, so calling RefreshMesh again rebuilds the geometry in
	/// place instead of allocating a new Mesh.
	/// </summary>
	private Mesh mesh;
	public float border = .1f;
	public float width = 1.0f;
	public float height = 1.0f;
	public float margin = 0.4f;

	public Vector2 pivot = Vector2.zero;
	
	void Start() {

		RefreshMesh();

	}
	
	/// <summary>
	/// Public so another script can change width, height or border and then rebuild. Vertices form
	/// a 4x4 grid with columns at 0, border, width - border and width, and rows built the same way
	/// from height.
	/// </summary>
	public void RefreshMesh(){
		// this was "Awake()" but it
		// caused problems with setting the "width" public
		// in another script.
		
		if (mesh == null) {
			mesh = new Mesh();
			mesh.name = "GeneratedSlicedMesh";
		}
		
		GetComponent<MeshFilter>().mesh = mesh;
		
		Vector3 offset = Vector3.zero;
		
		// Pivot is a fraction of the panel size. For example, pivot (0.5, 0.5) with width 2 and
		// height 1 gives offset (-1, -0.5, 0), which centres the panel on the transform.
		if (width != 0 && height != 0) {
			offset = new Vector3 (-pivot.x * width, -pivot.y * height, 0);
		}

		mesh.vertices = new Vector3[] { 
			
			// corners A
			new Vector3(0.0f, 0.0f, 0.0f) + offset,
			new Vector3(border, 0.0f, 0.0f) + offset,
			new Vector3(width - border, 0.0f, 0.0f) + offset,
			new Vector3(width, 0.0f, 0.0f) + offset,
			
			// corners B
			new Vector3(0, border, 0) + offset,
			new Vector3(border, border, 0) + offset,
			new Vector3(width - border, border, 0) + offset,
			new Vector3(width, border, 0) + offset,
			
			// corners C
			new Vector3(0, height - border, 0) + offset,
			new Vector3(border, height - border, 0) + offset,
			new Vector3(width - border, height - border, 0) + offset,
			new Vector3(width, height - border, 0) + offset,
			
			// corners D
			new Vector3(0, height, 0) + offset,
			new Vector3(border, height, 0) + offset,
			new Vector3(width - border, height, 0) + offset,
			new Vector3(width, height, 0) + offset
			
		};
		
		// UVs use the same 4x4 grid, with margin as the texture fraction. The corner cells keep
		// their texels while the middle cells stretch. If border exceeds half the width or height,
		// the inner vertices cross over.
		mesh.uv = new Vector2[] {  
			// corners A
			new Vector2(0, 0),
			new Vector2( margin, 0),
			new Vector2( 1-(margin), 0),
			new Vector2( 1, 0),
			
			// corners B
			new Vector2(0, margin),
			new Vector2( margin, margin),
			new Vector2( 1-(margin), margin),
			new Vector2( 1, margin),
			
			// corners C
			new Vector2(0,1-margin),
			new Vector2( margin, 1-margin),
			new Vector2( 1-(margin), 1-margin),
			new Vector2( 1, 1-margin),
			
			// corners D
			new Vector2(0, 1),
			new Vector2( margin, 1),
			new Vector2( 1-(margin), 1),
			new Vector2( 1, 1)
		};
		
		// The vertex index is row * 4 + column. Each of the 9 cells is two triangles, 18 in all.
		mesh.triangles = new int[] { 
			// Corner "A" to "B" 
			0,4,5,
			0,5,1,
			1,5,6,
			1,6,2,
			2,6,7,
			2,7,3,
			
			// Corner "B" to "C" 
			4,8,9,
			4,9,5,
			5,9,10,
			5,10,6,
			6,10,11,
			6,11,7,
			
			// Corner "C" to "D"
			8,12,13,
			8,13,9,
			9,13,14,
			9,14,10,
			10,14,15,
			10,15,11 
		};
		
		// Bounds are recomputed after the vertices change so that culling uses the new size.
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

	}
	
}
