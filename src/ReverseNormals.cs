/*
 * Turns a mesh inside out at Start so its faces render from inside. Each normal is negated. The
 * first two indices of every triangle are swapped to reverse the winding, so back-face culling
 * keeps the inner side.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    public ReverseNormals ()
    {
    }

    // Use this for initialization
	void Start ()
    {
        MeshFilter filter = ( MeshFilter )GetComponent( typeof( MeshFilter ) );
        if (filter != null)
        {
            // Reading filter.mesh gives this object its own mesh instance, so the shared asset is
            // not altered.
            Mesh mesh = filter.mesh;

            Vector3[] normals = mesh.normals;
            for (int i=0; i < normals.Length; i++)
            {
                normals[ i ] = -normals[ i ];
            }
            mesh.normals = normals;

            for (int m=0; m < mesh.subMeshCount; m++)
            {
                int[] triangles = mesh.GetTriangles( m );
                // Each triangle (a, b, c) becomes (b, a, c).
                for (int i=0; i < triangles.Length; i += 3)
                {
                    int temp = triangles[ i + 0 ];
                    triangles[ i + 0 ] = triangles[ i + 1 ];
                    triangles[ i + 1 ] = temp;
                }
                mesh.SetTriangles( triangles, m );
            }
        }
	}
}
