/*
 * Sets the animator's fade flag to darken or clear the screen, then calls the optional callback
 * two seconds later from a coroutine on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fade : MonoBehaviour
{
    public Animator anim;

    public void Show(bool black, System.Action OnCompleted = null)
    {
        anim.SetBool("fade", black);
        StartCoroutine(FadeDelayed(OnCompleted));
    }

    static IEnumerator FadeDelayed(System.Action onComplete = null)
    {
        yield return new WaitForSeconds(2);
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
