using UnityEngine;
using UnityEngine.UI;

public class ToggleSpiteSwitch : MonoBehaviour
{
    [SerializeField] private Sprite on;
    [SerializeField] private Sprite Off;
    Toggle t;
    Image I;

    private void Awake()
    {
        t = GetComponent<Toggle>();
        I = GetComponent<Image>();
        t.onValueChanged.AddListener(a =>
        {
            I.sprite = a?on:Off;
        });
    }

    /// <summary>
    /// Sets the sprite from the current state, since the listener only reacts to later changes.
    /// </summary>
    void OnEnable()
    {
        I.sprite = t.isOn?on:Off;
    }
}
