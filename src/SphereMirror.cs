using UnityEngine;

public class SphereMirror : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		Vector2[] uvd = transform.GetComponent<MeshFilter>().mesh.uv;
		for(var i=0;i<uvd.Length;i++){
			uvd[i] = new Vector2(1 - uvd[i].x, uvd[i].y);
		}
		// Flipped u (0.2 becomes 0.8) reads correctly from inside; reassign because uv returns a
		// copy.
		transform.GetComponent<MeshFilter>().mesh.uv = uvd;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
