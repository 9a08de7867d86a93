/*
 * SetInteractableTrue enables this object's Button, which is fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetInteractable : MonoBehaviour
{

    Button button;

    // Use this for initialization
    void Start()
    {
        button = GetComponent<Button>();
    }

    public void SetInteractableTrue()
    {
        button.interactable = true;
    }
}
