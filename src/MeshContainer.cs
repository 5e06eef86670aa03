/*
 * Snapshots a mesh's vertices and normals at construction; Update writes that snapshot back,
 * undoing any later edits.
 */
using UnityEngine;

public class MeshContainer {
	
	public Mesh targetMesh;
	public Vector3[] originalVertices;
	public Vector3[] originalNormals;
	
	public MeshContainer (Mesh m)
	{
		targetMesh = m;
		originalVertices = m.vertices;
		originalNormals = m.normals;
	}
	
	public void Update()
	{
		targetMesh.vertices = originalVertices;
		targetMesh.normals = originalNormals;
	}
}
