/*
 * Shows three leaderboards (star, gold and level), switching between them with toggles, and draws
 * entries through a recycling scroll control that calls back per visible row. Each board is cached
 * in memory and in PlayerPrefs. Logged-out players only see the saved copy. Logged-in players get
 * a server request when the board is empty or more than an hour old. The tab number in currChose
 * (1 star, 2 gold, 3 level) differs from the id sent to the server and used in the PlayerPrefs key
 * (2 star, 1 gold, 3 level).
 */
using DG.Tweening;
using DalnoRa.Core;
using LitJson;
using System;
using System.Collections.Generic;
using Tools.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RankPage : MonoBehaviour, IPage
{
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private UIScrollControl uisc;
    [SerializeField] private MenuToggleItem starMenuToggleItem;
    [SerializeField] private MenuToggleItem goldMenuToggleItem;
    [SerializeField] private MenuToggleItem levelMenuToggleItem;

    List<RankEntity> starList;
    List<RankEntity> goldList;
    List<RankEntity> levelList;

    /// <summary>
    /// Fetch times start at construction, not at a past time. A board loaded from PlayerPrefs is
    /// therefore reused without a request for the first hour. For example, 50 saved entries opened
    /// 30 minutes later are shown from cache.
    /// </summary>
    System.DateTime getStarRankTime = DateTime.Now;
    System.DateTime getGoldRankTime = DateTime.Now;
    System.DateTime getLevelRankTime = DateTime.Now;

    string itemPath = "Item/RankItem";
    /// <summary>
    /// Selected tab. Every branch in OpenRank and Close matches on 1, 2 or 3, and any other value
    /// does nothing.
    /// </summary>
    private int currChose = 1;
    private float itemHeight = 205;
    private void Awake()
    {
        // Sizes the scroll content to the scroll view's own rect at startup, before any rows are
        // added.
        _scrollRect.content.sizeDelta = new Vector2(_scrollRect.GetComponent<RectTransform>().rect.width, _scrollRect.GetComponent<RectTransform>().rect.height);
        starMenuToggleItem.AddOnClickEvent((bool state) => { 
            if(state)
            { 
                SoundManager.instance.PlayButtonSound();
                currChose = 1;
                OpenRank(); 
            }
        });
        goldMenuToggleItem.AddOnClickEvent((bool state) => {
            if (state)
            {
                SoundManager.instance.PlayButtonSound();
                currChose = 2;
                OpenRank();
            }
            });
        levelMenuToggleItem.AddOnClickEvent((bool state) => {
            if (state)
            {
                SoundManager.instance.PlayButtonSound();
                currChose = 3;
                OpenRank();
            }
        });

        // Loads each board from PlayerPrefs under the server id, not the tab number, so starList
        // comes from key id 2.
        starList= GetrRankData(2);
        goldList= GetrRankData(1);
        levelList= GetrRankData(3);

    }

    public void Init()
    {

    }

    #region Send & Revice

    private const string RANK_DATA = "RANKDATA";

    private void SaveRankData(int id, GCRank gcRank)
    {
        // Stores the whole reply as JSON under RANK_DATA plus the id, and GetrRankData reads it
        // back with the same key.
        PlayerPrefs.SetString(RANK_DATA+ id, JsonMapper.ToJson(gcRank));
    }

    private List<RankEntity> GetrRankData(int id)
    {
        string rankData = PlayerPrefs.GetString(RANK_DATA + id, "");

        // No saved reply yields an empty list, so later Count checks and the scroll control get
        // zero rows instead of null.
        if (string.IsNullOrEmpty(rankData))
        {
            return new List<RankEntity>();
        }
        else
        {
            return JsonMapper.ToObject<GCRank>(PlayerPrefs.GetString(RANK_DATA + id, "")).rankList;
        }
    }
    #endregion

    private void OpenRank()
    {
        // Without login, no request is made and the cached lists are shown as they are, even when
        // empty.
        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            GameObject itemPrefab = Resources.Load<GameObject>(itemPath);

            if (currChose == 1)
            {
                uisc.OpenControl(itemPrefab, starList.Count, itemHeight, UpdateStarRankInfo);
            }
            else if (currChose == 2)
            {
                uisc.OpenControl(itemPrefab, goldList.Count, itemHeight, UpdateGoldRankInfo);
            }
            else if (currChose == 3)
            {
                uisc.OpenControl(itemPrefab, levelList.Count, itemHeight, UpdateLevelRankInfo);
            }
        }
        else
        {
            if (currChose == 1)
            {
                GameObject itemPrefab = Resources.Load<GameObject>(itemPath);
                // Refetches when nothing is cached or the last fetch was over an hour ago. For
                // example, a fetch 61 minutes ago gives TotalHours of about 1.02, which is greater
                // than 1.
                if (starList.Count == 0 || (DateTime.Now - getStarRankTime).TotalHours > 1)
                {
                    new CGRank(2).SendMessage(5000).AddMessageEvent((data) => {
                        var res = data as GCRank;
                        // The list is replaced before OpenControl so the item callbacks index into
                        // the new data; a reply that comes after another tab was chosen only fills
                        // the cache. The timestamp and cache are updated only after the reply
                        // arrives.
                        starList = res.rankList;
                        if (currChose == 1)
                            uisc.OpenControl(itemPrefab, starList.Count, itemHeight, UpdateStarRankInfo);
                        getStarRankTime = DateTime.Now;
                        SaveRankData(2, res);
                    });
                }
                else
                {
                    uisc.OpenControl(itemPrefab, starList.Count, itemHeight, UpdateStarRankInfo);
                }
                
            }
            else if (currChose == 2)
            {
                GameObject itemPrefab = Resources.Load<GameObject>(itemPath);
                // The gold board is sent as id 1, saved under id 1, and drawn only if tab 2 is
                // still selected when the reply comes.
                if (goldList.Count == 0 || (DateTime.Now - getGoldRankTime).TotalHours > 1)
                {
                    new CGRank(1).SendMessage(5000).AddMessageEvent((data) => {
                        var res = data as GCRank;
                        goldList = res.rankList;
                        if (currChose == 2)
                            uisc.OpenControl(itemPrefab, goldList.Count, itemHeight, UpdateGoldRankInfo);
                        getGoldRankTime = DateTime.Now;
                        SaveRankData(1, res);
                    });
                }
                else
                {
                    uisc.OpenControl(itemPrefab, goldList.Count, itemHeight, UpdateGoldRankInfo);

                }
                
            }
            else if (currChose == 3)
            {
                GameObject itemPrefab = Resources.Load<GameObject>(itemPath);

                // The level board uses id 3 for both tab and server. Its reply follows the same
                // order as the other two: replace the list, draw if still selected, stamp the
                // time, then save.
                if (levelList.Count == 0 || (DateTime.Now - getLevelRankTime).TotalHours > 1)
                {
                    new CGRank(3).SendMessage(5000).AddMessageEvent((data) => {
                        var res = data as GCRank;
                        levelList = res.rankList;
                        if (currChose == 3)
                            uisc.OpenControl(itemPrefab, levelList.Count, itemHeight, UpdateLevelRankInfo);
                        getLevelRankTime = DateTime.Now;
                        SaveRankData(3, res);
                    });
                }
                else
                {
                    uisc.OpenControl(itemPrefab, levelList.Count, itemHeight, UpdateLevelRankInfo);
                }
                
            }
        }
    }

    /// <summary>
    /// Row callback handed to the scroll control. The index must stay below the count given to
    /// OpenControl, which is why each list is replaced before OpenControl runs.
    /// </summary>
    private void UpdateStarRankInfo(int index, GameObject obj)
    {
        obj.GetComponent<RankItem>().RefreshInfo(index, starList[index]);
    }
    private void UpdateGoldRankInfo(int index, GameObject obj)
    {
        obj.GetComponent<RankItem>().RefreshInfo(index, goldList[index]);
    }
    private void UpdateLevelRankInfo(int index, GameObject obj)
    {
        obj.GetComponent<RankItem>().RefreshInfo(index, levelList[index]);
    }

    public void Open()
    {
        // Opening always returns to the star tab, whatever tab was selected before the last Close.
        currChose = 1;
        starMenuToggleItem.SetToggleState(true);
        gameObject.SetActive(true);

        OpenRank();
    }

    public void Close()
    {
        // Switches off only the toggle of the tab that was selected, so the page opens later with
        // no stale toggle on.
        if(currChose == 2)
        {
            goldMenuToggleItem.SetToggleState(false);
        }
        else if(currChose == 3)
        {
            levelMenuToggleItem.SetToggleState(false);
        }
        else if(currChose == 1)
        {
            starMenuToggleItem.SetToggleState(false);
        }

        gameObject.SetActive(false);
    }
}
