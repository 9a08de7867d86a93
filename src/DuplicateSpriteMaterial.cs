using UnityEngine;

//Script that makes material of sprite unique, so unique shader options can be set in script
public class DuplicateSpriteMaterial : MonoBehaviour
{
    public void Start()
    {
		// Assigning the copy back gives this sprite its own material to edit.
		Material material = new Material(GetComponent<SpriteRenderer>().material);
        GetComponent<SpriteRenderer>().material = material;
    }
}
