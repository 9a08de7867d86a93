using UnityEngine;

//Script that makes material of 3d object unique, so unique shader options can be set in script
public class DuplicateMeshMaterial : MonoBehaviour
{
	public void Start()
	{
		// Renderer.material already clones on first access; the copy is assigned back.
		Material material = new Material(GetComponent<MeshRenderer>().material);
		GetComponent<MeshRenderer>().material = material;
	}
}
