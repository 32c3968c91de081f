using UnityEngine;

public class SphereMirror:MonoBehaviour {
	// Use this for initialization
	void Start () {
		// mesh.uv returns a copy, so the flipped array must be assigned back below.
		Vector2[] uvs = transform.GetComponent<MeshFilter>().mesh.uv;
		// Mirrors U only, so 0.25 becomes 0.75; V is kept.
		for (int j=0; j<uvs.Length; j++)
			uvs[j] = new Vector2(1-uvs[j].x, uvs[j].y);
		transform.GetComponent<MeshFilter>().mesh.uv = uvs;
	}
	// Update is called once per frame
	
	void Update () {
		
	}
}
