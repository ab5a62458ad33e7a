/*
 * Keeps the Image sprite on this object in step with the Toggle here: on every value change, and
 * again on enable, in case isOn changed while the object was disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpiteSwitch : MonoBehaviour
{
    [SerializeField] private Sprite on;
    [SerializeField] private Sprite Off;
    Toggle toggle;
    Image image;

    private void Awake()
    {
        toggle = GetComponent<Toggle>();
        image = GetComponent<Image>();
        toggle.onValueChanged.AddListener(isOn =>
        {
            image.sprite = isOn?on:Off;
        });
    }

    void OnEnable()
    {
        image.sprite = toggle.isOn?on:Off;
    }
}
