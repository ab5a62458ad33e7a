/*
 * Shows one short tip at a time from a single instance that survives scene loads. A tip fades in
 * and then fades out after a delay. Calls made while a tip is showing are dropped, because the
 * flag is cleared only when the fade-out completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipsManager : MonoBehaviour
{
    private static TipsManager instance;
    [SerializeField] private Text _tips;
    [SerializeField] private Image _tipsFather;
    private bool _tipIsPlaying;
    public static TipsManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (instance!=null)
        {
            // Only this component is destroyed; its GameObject stays.
            Destroy(this);
            return;
        }
        instance = this;

        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// 显示金币不足
    /// </summary>
    public void ShowNoEnoughMoney()
    {
        ShowTips("金币不足");
    }
    /// <summary>
    /// 显示提示
    /// </summary>
    public void ShowTips(string s)
    {
        if (_tipIsPlaying)
        {
            return;
        }

        _tipIsPlaying = true;
        // A zero-length fade sets the alpha to zero at once, so each tip starts hidden.
        _tipsFather.DOFade(0,0);
        _tips.DOFade(0,0);
        _tips.text = s;
        // Width is estimated as characters times font size, and each extra 900 doubles the height.
        // For example, 20 × 50 = 1000 against a 900-wide panel loops once and gives 1000 - 900 =
        // 100 and height 200.
        var textWidth = s.Length * _tips.fontSize;
        var height = 100;
        while (textWidth > _tipsFather.rectTransform.rect.width)
        {
            textWidth -= 900;
            height *= 2;
        }
        _tipsFather.GetComponent<RectTransform>().sizeDelta = new Vector2(900,height);
        _tipsFather.gameObject.SetActive(true);
        _tipsFather.DOFade(0.8f, 0.3f);
        _tips.DOFade(1f, 0.3f);
        // The one-second delay counts from this call, so the 0.3 s fade-in finishes first. Only on
        // completion is the panel hidden and new tips allowed.
        _tipsFather.DOFade(0,0.3f).SetDelay(1).OnComplete(()=>
        { 
            _tips.DOFade(0,0);
            _tipsFather.gameObject.SetActive(false); 
            _tipIsPlaying = false;
        });
    }
}
