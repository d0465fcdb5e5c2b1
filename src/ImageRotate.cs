/*
 * While running, turns a UI element by -45 degrees each time more than 0.0625 seconds have
 * gathered, about 16 steps a second.
 */
using UnityEngine;

public class ImageRotate : MonoBehaviour
{
    private RectTransform rtr;
    private float timePassed = 0;
    private float zAngle = 0;
    private bool bRun = false;

    void Start () { rtr = transform.GetComponent<RectTransform>();  }

    void Update()
    {
        if (bRun)
        {
            timePassed += Time.deltaTime;
            if (timePassed > 0.0625f)
            {
                timePassed = 0;
                zAngle -= 45;
                rtr.localRotation = Quaternion.Euler(0, 0, zAngle);

                // Eight steps reach -360, the same pose as 0, so the angle restarts there.
                if (zAngle <= -360)
                {
                    zAngle = 0;
                }
            }
        }
    }

    public void RunRotateScript()
    {
        // Each run starts from the unrotated pose.
        zAngle = 0;
        bRun = true;
    }

    public void StopRotateScript()
    {
        bRun = false;
    }
}
