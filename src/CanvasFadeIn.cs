/*
 * Fades this GameObject's CanvasGroup from transparent to opaque over a set time.
 * RunCanvasFadeInScript resets alpha and starts a coroutine that raises it in steps until it
 * reaches 1, then StopCanvasFadeInScript pins it at full opacity. Needs a CanvasGroup on the same
 * GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasFadeIn : MonoBehaviour
{
    float timePassed;
    bool bRun;
    float alphaValue;
    float totalPlayTime = 1.5f;
    public void RunCanvasFadeInScript(float playTime = 1.5f)
    {
        alphaValue = 0.0f;

        timePassed = 0.0f;

        gameObject.GetComponent<CanvasGroup>().alpha = alphaValue;

        totalPlayTime = playTime;
        bRun = true;

        StartCoroutine(CanvasFadeInCR());
    }

    IEnumerator CanvasFadeInCR()
    {
        while(bRun)
        {
            yield return new WaitForSeconds(0.0f);

            timePassed += Time.deltaTime;

            if (timePassed >= 0.02f)
            {
                // Adds the share of the play time that has elapsed, so alpha tracks elapsed time
                // rather than frame count: with playTime 1.5, a 0.02 s step adds about 0.0133, and
                // about 75 such steps reach 1.
                alphaValue += (timePassed / totalPlayTime);

                gameObject.GetComponent<CanvasGroup>().alpha = alphaValue;

                if (alphaValue >= 1.0f)
                    bRun = false;

                timePassed = 0.0f;
            }
           
        }

        // Sets alpha to exactly 1, since the last step usually overshoots it.
        StopCanvasFadeInScript();
    }

    public void StopCanvasFadeInScript()
    {
        alphaValue = 1.0f;

        gameObject.GetComponent<CanvasGroup>().alpha = alphaValue;

        // Clearing the flag also ends a running coroutine at its next loop check.
        bRun = false;
    }
}
