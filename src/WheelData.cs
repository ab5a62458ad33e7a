/*
 * Holds a wheel slot's own Image and its child "Text" label, both looked up in Awake; SetData
 * writes the icon and text, so it needs Awake to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelData:MonoBehaviour
{
    [HideInInspector]
    public Image rewardIcon;
    [HideInInspector]
    public Text rewardDesc;

    private void Awake()
    {
        rewardIcon = GetComponent<Image>();
        rewardDesc = transform.Find("Text").GetComponent<Text>();
    }

    public void SetData(Sprite icon,string desc)
    {
        rewardIcon.sprite = icon;
        rewardDesc.text = desc;
    }
}
