/*
 * Shows queued text tips one at a time in a marquee panel. ShowTips pushes onto a stack and starts
 * the display coroutine only when none is running, so the newest pending tip shows first. Each tip
 * slides and fades in and stays 4 seconds; then the panel hides and, if more tips wait, a random
 * 0.5 to 2.2 second pause follows. An empty stack ends the loop.
 */
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Core;
using RenteNor.Data;
using RenteNor.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PaoMaDengManager : MonoBehaviour
{
    [HideInInspector]
    public int cashLimit = 100;

    [SerializeField] private Text tips;
    [SerializeField]
    private GameObject obj;
    public bool isShowPaMaDeng;

    private float showInterval = 4;
    private float downDis = 50f;
    private Stack<string> tipsStack;
    private float showTimer;
    private float alphaStart = 0.2f;
    private Vector3 tipsOldPos;
    private Color tipsOldColor;

    public static PaoMaDengManager Instance;
    private void Awake()
    {
        // A second instance destroys itself, keeping the first as Instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            Destroy(this);
        }
        else
        {
            Instance = this;
            obj.SetActive(false);
            tipsStack = new Stack<string>();
            tipsOldPos = tips.transform.localPosition;
            tipsOldColor = tips.color;
        }
    }

    public void StopShowTips()
    {
        isShowPaMaDeng = false;
        obj.SetActive(false);
    }

    #region 走马灯逻辑
    public void ShowTips(string str)
    {
        tipsStack.Push(str);
        if (!isShowPaMaDeng)
        {
            isShowPaMaDeng = true;
            StartCoroutine(startShow());
        }
    }

    private IEnumerator startShow()
    {
        // StopShowTips clears this flag, which ends the loop at its next check.
        while (isShowPaMaDeng)
        {
            if (tipsStack.Count > 0)
            {
                ShowCurrTips();
            }
            else
            {
                StopShowTips();
                break;
            }
            yield return new WaitForSeconds(showInterval);
            obj.SetActive(false);
            if (tipsStack.Count > 0)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.2f));
            }
        }
    }
    #endregion

    private void ShowCurrTips()
    {
        obj.SetActive(true);
        tips.text = tipsStack.Pop();
        // Starts 50 units low at 0.2 alpha, then moves up and fades to the saved color over 0.2 s.
        tips.transform.localPosition = tipsOldPos + Vector3.down * downDis;
        tips.transform.DOLocalMove(tipsOldPos, 0.2f);
        tips.color = new Color(tipsOldColor.r, tipsOldColor.g, tipsOldColor.b, alphaStart);
        tips.DOColor(tipsOldColor, 0.2f);
    }
}
