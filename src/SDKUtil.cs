/*
 * Bundles small helpers in a singleton: copying text to the clipboard, drawing a QR code into a
 * texture, capturing the centred screen area under a UI rect as JPG bytes, and downloading a file
 * as Base64. CaptureCamera renders the given camera into a temporary full-screen RenderTexture and
 * reads back only the rect's area. Its size is the rect size scaled by the nearest ancestor
 * Canvas. The download runs as a coroutine, so its result arrives later through the callback.
 */
using System;
using UnityEngine;
using RenteNor.Singleton;
using ZXing;
using ZXing.Common;
using ZXing.QrCode.Internal;
using UnityEngine.Networking;
using System.Collections;

public class SDKUtil : SingletonMonoBehaviour<SDKUtil>
{
    public Camera camera;
    public RectTransform rectTransform;

    public void CopyString(string str)
    {
        GUIUtility.systemCopyBuffer = str;
    }

    public Texture2D GenerateQRImageFreeSize(string content, int width, int height)
    {
        MultiFormatWriter writer = new MultiFormatWriter();
        var hints = new System.Collections.Generic.Dictionary<EncodeHintType, object>();
        hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
        hints.Add(EncodeHintType.MARGIN, 1);
        hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.M);

        // The texture takes the size of the returned matrix, which can differ from the requested
        // width and height, and the loops below cover every module.
        BitMatrix bm = writer.encode(content, BarcodeFormat.QR_CODE, width, height, hints);
        int w = bm.Width;
        int h = bm.Height;
        print(string.Format("w={0},h={1}", w, h));
        Texture2D texture = new Texture2D(w, h);

        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                if (bm[y, x])
                {
                    texture.SetPixel(x, y, Color.black);
                }
                else
                {
                    texture.SetPixel(x, y, Color.white);
                }
            }
        }
        // Apply uploads the SetPixel changes; without it the texture still shows its initial
        // contents.
        texture.Apply();

        return texture;
    }

    public void CaptureCamera(Camera camera, RectTransform rectTransform, Action<byte[]> callBack)
    {
        var cancas = GetCancas(rectTransform);
        // The rect's size is in canvas units, so it is scaled to screen pixels. For example, a
        // 500-wide rect with scaleFactor 2 gives 1000.
        int width = Mathf.FloorToInt(rectTransform.rect.width * cancas.scaleFactor);
        int height = Mathf.FloorToInt(rectTransform.rect.height * cancas.scaleFactor);

        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0);
        camera.targetTexture = rt;
        camera.Render();
        // ReadPixels reads from RenderTexture.active, so the target must be made active before
        // reading.
        RenderTexture.active = rt;

        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        // The read area is centred on the screen. For example, Screen.width 1920 and width 1000
        // give x = (1920 - 1000) / 2 = 460.
        screenShot.ReadPixels(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), 0, 0);
        screenShot.Apply();

        // Restores the camera to the screen and clears the active target before the temporary
        // texture is destroyed.
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        // The callback gets encoded bytes, so destroying the texture afterwards does not affect
        // what it received.
        callBack?.Invoke(screenShot.EncodeToJPG());
        Destroy(screenShot);
    }

    /// <summary>
    /// Only ancestors are checked, starting at the parent, never the rect itself. With no Canvas
    /// ancestor, the parent eventually becomes null and the recursion throws.
    /// </summary>
    private Canvas GetCancas(RectTransform rect)
    {
        Canvas cancas = null;
        if (rect.parent.GetComponent<Canvas>() != null)
        {
            cancas = rect.parent.GetComponent<Canvas>();
        }
        else
        {
            cancas = GetCancas(rect.parent.transform as RectTransform);
        }
        return cancas;
    }

    public void GetHeadStringByUrl(string url, Action<string> callBack) 
    {
        StartCoroutine(LoadHeadIcon(url, callBack));
    }
    /// <summary>
    /// callBack must not be null; it receives the downloaded bytes as Base64, and is not called
    /// when the download fails.
    /// </summary>
    IEnumerator LoadHeadIcon(string url, Action<string> callBack)
    {
        WWW headIcon = new WWW(url);
        yield return headIcon;

        if (string.IsNullOrEmpty(headIcon.error))
            callBack(Convert.ToBase64String(headIcon.bytes));
        headIcon.Dispose();
    }
}
