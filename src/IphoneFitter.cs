/*
 * Sets the camera's orthographic size and the canvas scaler's match mode from the screen's
 * height-to-width ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraFix : MonoBehaviour {
    public Camera camera;

    public float size =12;
    float fix = 16f / 9;
	// Use this for initialization
	void Start () {
		float rate =Screen.height*1.0f/Screen.width;
        if (rate < 1.35f)
        {
            Debug.Log(rate);
            // A screen 1536 wide and 2048 high gives rate 1.333, so size becomes
            // (1.778-1.333)*3.5+12 ≈ 13.56 and orthographic size about 10.17.
            size = (fix - Screen.height * 1.0f / Screen.width)*3.5f + size;
        }
        camera.orthographicSize = (float)Screen.height / Screen.width / fix * size;
    }
}

[RequireComponent(typeof(CanvasScaler))]
public class CanvasFix : MonoBehaviour
{
    CanvasScaler canvasScaler;

    float fix = 16f / 9;

    private void Awake()
    {
        canvasScaler = GetComponent<CanvasScaler>();

        float rate = Screen.height * 1.0f / Screen.width;
        if (rate < 1.35f)
        { 
            // Below 1.35 the canvas matches height, otherwise width.
            canvasScaler.matchWidthOrHeight = 1;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0;
        }
         
    }

}
