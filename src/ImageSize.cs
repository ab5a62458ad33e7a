/*
 * Scales its object uniformly by screen width over 1080, so a 540-pixel-wide screen gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSize:MonoBehaviour
{
    private Image _image;

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    void Start()
    {
        var radio = Screen.width * 1f / 1080;
        
        transform.localScale = new Vector3(radio,radio,radio);

    }
}
