/*
 * Menu toggle that swaps between an open and a closed child object to match its state, with an
 * optional extra callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuToggleItem : MonoBehaviour
{
    [SerializeField]
    GameObject onOpenObj;
    [SerializeField]
    GameObject onCloseObj;
    [SerializeField]
    Toggle _toggle;

    private void Awake()
    {
        _toggle.onValueChanged.AddListener(SelfToggleAction);
    }

    public void AddOnClickEvent(System.Action<bool> onToggle)
    {
        // Removing all listeners also drops the one added in Awake, so the new listener calls
        // SelfToggleAction itself.
        _toggle.onValueChanged.RemoveAllListeners();
        _toggle.onValueChanged.AddListener((bool state) => {
            SelfToggleAction(state);
            if (onToggle != null)
                onToggle(state);
        });
    }

    void SelfToggleAction(bool state)
    {
        onOpenObj.SetActive(state);
        onCloseObj.SetActive(!state);
    }

    public void SetToggleState(bool state)
    {
        _toggle.isOn = state;
        // Called directly because giving isOn the value it already has raises no onValueChanged,
        // and the objects must still match.
        SelfToggleAction(state);
    }
}
