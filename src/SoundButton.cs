/*
 * Shows the button's off animation state whenever the saved Sound pref is 0, both on load and each
 * time the object is enabled again.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    Animator animator;
    private void Awake()
    {
        animator = GetComponent<Animator>();
        if (PlayerPrefs.HasKey("Sound"))
        {
            if (PlayerPrefs.GetInt("Sound") == 0)
            {
                animator.Play("Sound_Pressed_OFF");
            }

        }
    }
    private void OnEnable()
    {
        if (PlayerPrefs.HasKey("Sound"))
        {
            if (PlayerPrefs.GetInt("Sound") == 0)
            {
                animator.Play("Sound_Pressed_OFF");
            }

        }
    }
}
