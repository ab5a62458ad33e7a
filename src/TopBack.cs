/*
 * Header bar with a title text and a back button. Titles can be set or hidden, the click handler
 * can be replaced, and one colour is applied to the title and the back icon together.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DalnoRa.Core;
using RenteNor.Singleton;

public class TopBack : MonoBehaviour {
    [SerializeField]
    private Text title;
    [SerializeField]
    private Button onClickBack;

    [SerializeField]
    private Image backImg;

    public void SetTitle(string _title) {
        // Null or empty hides the title and keeps its previous text.
        if (string.IsNullOrEmpty(_title)) {
            title.enabled = false;
            return;
        }

        title.enabled = true;
        title.text = _title;
    }

    public void SetTitle(string _title,Color _color) {
        if(string.IsNullOrEmpty(_title)) {
            title.enabled = false;
        }else {
            title.enabled = true;
            title.text = _title;
        }
        // Unlike the one-argument overload, this applies the colour even when the title is hidden.
        SetTitleColor(_color);
    }

    public void SetClickEvent(Action callBack) {
        // Clearing first means repeated calls replace the handler instead of stacking; the button
        // sound plays even when callBack is null.
        onClickBack.onClick.RemoveAllListeners();
        onClickBack.onClick.AddListener(() => {
            SoundManager.instance.PlayButtonSound();
            callBack?.Invoke();
        });
    }

    public void SetTitleColor(Color _color) {
        // The back icon always takes the same colour as the title.
        title.color = _color;
        backImg.color = _color;
    }
}
