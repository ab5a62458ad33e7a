/*
 * Builds a vertically scrolling level map out of repeating map pages, of which only a window near
 * the view is placed in the scroll content at a time. Start must run before CreatList, because it
 * hands the scroll rect to MapListItemManager and creates its lists. CreatList fills the manager
 * with one MapData per page, cycling through mapPrefabList, and MapListItemData numbers each
 * page's LevelButtons from that page's first level. On each scroll the manager recomputes and
 * re-places the page window, and MapList moves the matching mapSpriteList objects onto those
 * pages. StartListAtLevel and JumpLevel turn a level number into a scroll offset and, after frame
 * waits, can place the avatar through SetCurrLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DalnoRa.Game.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI.Extensions;
using System;
using DalnoRa.Common;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using RenteNor.Tracking;

public class MapList : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; MapListItemManager reaches the page objects and RecycleItem through it.
    /// </summary>
    public static MapList Instance;

    [SerializeField]
    private MapListItemManager _mapListItemManager = new MapListItemManager();
    [SerializeField]
    private GameObject[] mapPrefabList;
    [SerializeField]
    private GameObject avatarPrefab;
    [SerializeField]
    private GameObject[] mapSpriteList;
    private GameObject avatar;

    /// <summary>
    /// Level the avatar ends on in SetCurrLevel.
    /// </summary>
    private int NowLevel = 1;

    [SerializeField]
    private MapScrollRect map;

    private int currMaxLevel;
    private const int firstMapLength = 300;
    /// <summary>
    /// Length of every page: used as each MapData length and as the per-page step in scroll
    /// offsets.
    /// </summary>
    private const int mapLength = 1920;
    /// <summary>
    /// 0 means there is no previous level, so SetCurrLevel places the avatar without the walking
    /// tween.
    /// </summary>
    private int PreLevel;
    private const int everyLevelNum = 15;


    private void Awake()
    {
        Instance = this;
    }


    public GameObject GetMapListItem(int index)
    {
        return mapPrefabList[index];
    }


    public void RecycleItem(MapListItemData item)
    {

    }

    #region 地图处理
    private void Start()
    {
        float designAspect = 1.7777778f;
        // Scales the view height by how much taller the screen is than 16:9; the float cast avoids
        // integer division. For example, a screen 1080 wide and 2340 tall gives 2340 / 1080 /
        // 1.7777778 * 1920 ≈ 2340.
        float realLength = (float)Screen.height / Screen.width / designAspect * mapLength;
        (map.transform as RectTransform).sizeDelta = new Vector2((map.transform as RectTransform).sizeDelta.x, realLength);
        // Parented under the scroll content so it moves with the map, and hidden until
        // SetCurrLevel shows it.
        avatar = Instantiate(avatarPrefab);
        avatar.transform.SetParent(map.content.transform, false);
        avatar.gameObject.SetActive(false);

        _mapListItemManager.InitData(map);
        // Registered after InitData, because InitData is what assigns scrollRect.
        _mapListItemManager.scrollRect.onValueChanged.AddListener(OnRectValueChanged);
    }


    public void OnRectValueChanged(Vector2 sizeDelta)
    {
        // CheckIsOutBounds has already re-rendered the window when it returns true, and only then
        // are the sprites re-placed.
        if (_mapListItemManager.CheckIsOutBounds())
        {
            RefreshMapSprite();
        }
    }


    #region 地图图片部分
    public void RefreshMapSprite()
    {
        // currLastItemIndex is exclusive, matching RenderList.
        for (int i = _mapListItemManager.currFirstItemIndex; i < _mapListItemManager.currLastItemIndex; i++)
        {
            int mapIndex = _mapListItemManager.GetListObjByIndex(i).listData.mapIndex;
            if (mapSpriteList[mapIndex] != null)
            {
                mapSpriteList[mapIndex].transform.localPosition = _mapListItemManager.GetListObjByIndex(i).ItemObj.transform.localPosition;
            }
        }
    }
    #endregion

    #region 地图list创建逻辑
    /// <summary>创建最大容纳maxLevel个关卡的地图</summary>
    public void CreatList(int maxLevel)
    {
        // Rounds maxLevel up to a multiple of the prefab count; with 3 prefabs, a maxLevel of 7
        // becomes 9.
        if (maxLevel % mapPrefabList.Length != 0)
        {
            maxLevel += mapPrefabList.Length - maxLevel % mapPrefabList.Length;
        }
        // Running first level number of the next page.
        currMaxLevel = 1;
        // i tracks the next level number. Each outer pass appends one page per prefab, so pages
        // are added in whole prefab cycles until i exceeds maxLevel.
        for (int i = 1; i <= maxLevel;)
        {
            for (int j = 0; j < mapPrefabList.Length; j++)
            {
                MapData data = new MapData("LevelMap" + j, mapLength);
                data.levelIndex = currMaxLevel;
                data.mapIndex = j;
                _mapListItemManager.AddListItem(data);
                // With prefabs of 15 and 20 buttons, pages get levelIndex 1, 16, 36, 51 and so on.
                currMaxLevel += GetMapListItem(j).GetComponentsInChildren<LevelButton>().Length;
                i += GetMapListItem(j).GetComponentsInChildren<LevelButton>().Length;
                // A page is flagged when it ends a prefab cycle at or past maxLevel; RefreshUI
                // turns on its Mask image from this flag.
                if (i >= maxLevel && j == mapPrefabList.Length - 1)
                {
                    data.isLastMap = true;
                }
                else
                {
                    data.isLastMap = false;
                }
            }
        }
        // Runs once all pages are added, because it sizes the content from the whole list.
        _mapListItemManager.InitList();
        RefreshMapSprite();
    }
    #endregion

    #region 按照玩家当前关卡数创建地图视野
    /// <summary>按照玩家当前关卡数创建地图视野</summary>
    public void StartListAtLevel(int nowLevel, int preLevel, bool isSetCurrLevel, bool isSuccessLoad)
    {
        float endPos = 0;

        this.NowLevel = nowLevel;
        this.PreLevel = preLevel;

        #region new
        ///求出当前关卡在第几张图
        int pagerIndex = 0;
        int realMapIndex = 0;
        // pageLastLevel is the last level covered so far. The loop adds the next page's button
        // count until that reaches nowLevel, while nowRealMapLevel subtracts the passed pages'
        // counts to leave nowLevel's slot within its page. With one 15-button prefab and nowLevel
        // 20, this yields pageLastLevel 30, nowRealMapLevel 5, pagerIndex 1 and realMapIndex 0.
        int pageLastLevel = mapPrefabList[0].GetComponentsInChildren<LevelButton>().Length;
        int nowRealMapLevel = nowLevel;
        while (pageLastLevel < nowLevel)
        {
            for (int i = 0; i < mapPrefabList.Length; i++)
            {
                realMapIndex = (i + 1) % mapPrefabList.Length;
                int sumLevelNum = GetMapListItem(i).GetComponentsInChildren<LevelButton>().Length;
                pageLastLevel += GetMapListItem(realMapIndex).GetComponentsInChildren<LevelButton>().Length;
                nowRealMapLevel -= sumLevelNum;
                pagerIndex++;
                if(pageLastLevel >= nowLevel)
                {
                    break;
                }
            }
        }
        int realMapNum = GetMapListItem(realMapIndex).GetComponentsInChildren<LevelButton>().Length;
        // Offset is whole pages plus the level's slot measured from the page middle; mapLength /
        // realMapNum is integer division. Continuing the example: 1 * 1920 + (5 - 7.5) * 128 =
        // 1600. If nowLevel lies on the first page, the loop never runs and pagerIndex stays 0.
        endPos = pagerIndex * (float)mapLength + (nowRealMapLevel - realMapNum / 2f) * (mapLength / realMapNum);
        StartCoroutine(waitNextFrameDo(() =>
        {
            _mapListItemManager.JumpIndexPos(endPos, 0);
        }, isSetCurrLevel, isSuccessLoad));
        #endregion
    }
    #endregion

    public void JumpLevel(int nowLevel, int maxLevel,bool isSetCurrLevel, bool isSuccessLoad)
    {
        float endPos = 0;
        // The view scrolls to nowLevel but the avatar target becomes maxLevel, and PreLevel 0
        // makes SetCurrLevel place it without a tween. The offset calculation below matches
        // StartListAtLevel.
        this.NowLevel = maxLevel;
        PreLevel = 0;
        ///求出当前关卡在第几张图
        int pagerIndex = 0;
        int realMapIndex = 0;
        int pageLastLevel = mapPrefabList[0].GetComponentsInChildren<LevelButton>().Length;
        int nowRealMapLevel = nowLevel;
        while (pageLastLevel < nowLevel)
        {
            for (int i = 0; i < mapPrefabList.Length; i++)
            {
                realMapIndex = (i + 1) % mapPrefabList.Length;
                int sumLevelNum = GetMapListItem(i).GetComponentsInChildren<LevelButton>().Length;
                pageLastLevel += GetMapListItem(realMapIndex).GetComponentsInChildren<LevelButton>().Length;
                nowRealMapLevel -= sumLevelNum;
                pagerIndex++;
                if (pageLastLevel >= nowLevel)
                {
                    break;
                }
            }
        }
        int realMapNum = GetMapListItem(realMapIndex).GetComponentsInChildren<LevelButton>().Length;
        endPos = pagerIndex * (float)mapLength + (nowRealMapLevel - realMapNum / 2f) * (mapLength / realMapNum);
        StartCoroutine(waitNextFrameDo(() =>
        {
            _mapListItemManager.JumpIndexPos(endPos, 0);
        }, isSetCurrLevel, isSuccessLoad));
    }

    #region 设置玩家当前关卡
    /// <summary>设置玩家当前关卡</summary>
    public void SetCurrLevel()
    {
        // Scrolling stays off while the avatar is placed and is switched back on once it settles,
        // either in OnComplete or directly.
        _mapListItemManager.scrollRect.vertical = false;
        Vector3 preLevelPos = Vector3.zero;
        if (PreLevel != 0)
        {
            // Searches only the rendered pages' LevelButtons; if no match is found, the position
            // stays Vector3.zero, and the same holds for the NowLevel search below.
            foreach (var item in map.content.GetComponentsInChildren<LevelButton>())
            {
                if (item.numLevel == PreLevel)
                {
                    preLevelPos = item.gameObject.transform.position;
                    break;
                }
            }
        }
        Vector3 nowLevelPos = Vector3.zero;
        foreach (var item in map.content.GetComponentsInChildren<LevelButton>())
        {
            if (item.numLevel == NowLevel)
            {
                nowLevelPos = item.gameObject.transform.position;
                break;
            }
        }
        avatar.gameObject.SetActive(true);
        if (PreLevel != 0)
        {
            avatar.transform.position = preLevelPos;
            avatar.transform.position = preLevelPos + new Vector3(0f, 0.8f, 0f);
            var sq = DG.Tweening.DOTween.Sequence();
            // A 0.5 s scale step, then a 0.8 s move to 0.8 units above the new level; floating and
            // scrolling resume only when the sequence completes.
            sq.Append(avatar.transform.DOScaleZ(1, 0.5f)).Append(avatar.transform.DOMove(nowLevelPos + new Vector3(0f, 0.8f, 0f), 0.8f)).OnComplete(() =>
            {
                avatar.GetComponent<LevelAvatar>().StartFloatingAnimation();
                _mapListItemManager.scrollRect.vertical = true;
            });
        }
        else
        {
            // With no previous level, the avatar appears directly above NowLevel.
            avatar.transform.position = nowLevelPos + new Vector3(0f, 0.8f, 0f);
            avatar.transform.SetSiblingIndex(-1);
            avatar.GetComponent<LevelAvatar>().StartFloatingAnimation();
            _mapListItemManager.scrollRect.vertical = true;
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Runs the jump at the end of the frame, waits a frame, then places the avatar if asked (it
    /// reads button positions, so it follows the jump), then triggers PuzzleTransition's success
    /// display if asked.
    /// </summary>
    private IEnumerator waitNextFrameDo(Action action,bool isSetCurrLevel,bool isSuccessLoad)
    {
        yield return new WaitForEndOfFrame();
        action();
        yield return new WaitForEndOfFrame();
        if (isSetCurrLevel)
        {
            SetCurrLevel();
            yield return new WaitForEndOfFrame();
        }
        if (isSuccessLoad)
        {
            PuzzleTransition.Instance.SetSuccessShow();
        }
        yield return new WaitForEndOfFrame();
    }
}

/// <summary>
/// Holds all pages as MapData and places the window [currFirstItemIndex, currLastItemIndex) derived
/// from the scroll position, plus currOffset pages on each side.
/// </summary>
public class MapListItemManager
{
    public MapScrollRect scrollRect;
    private List<MapData> listDatas;
    private List<MapListItemData> listItems;
    public int currFirstItemIndex;
    public int currLastItemIndex;
    private float currListOffset;
    /// <summary>
    /// Extra pages kept before and after the visible range.
    /// </summary>
    public int currOffset = 1;
    private RectTransform rectTransform;
    private RectTransform scrollContent;
    private bool isHorizontal;

    #region 初始化和数据结构修改
    /// <summary>
    /// Must run before AddListItem or InitList, since it creates both lists and caches the view and
    /// content RectTransforms.
    /// </summary>
    public void InitData(MapScrollRect  rect)
    {
        scrollRect = rect;
        rectTransform = scrollRect.transform as RectTransform;
        scrollContent = scrollRect.content.transform as RectTransform;
        listDatas = new List<MapData>();
        listItems = new List<MapListItemData>();
    }

    /// <summary>
    /// Sizes the content to all pages, scrolls back to the top, then computes the window from that
    /// top position and places it.
    /// </summary>
    public void InitList()
    {
        CalculateContentSize();
        ClearConent();
        currLastItemIndex = GetListLastIndex();
        currFirstItemIndex = GetListFirstIndex();
        RenderList();
    }
    #endregion

    /// <summary>
    /// Content y is set to -endPos, so a larger endPos scrolls further; a positive delay tweens
    /// there through DOTween instead. Does nothing before InitData.
    /// </summary>
    public void JumpIndexPos(float endPos,float delay)
    {
        if(scrollRect == null)
        {
            return;
        }
        if(delay <= 0)
        {
            scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, -endPos, scrollContent.localPosition.z);
        }
        else
        {
            scrollContent.DOLocalMoveY(-endPos, delay);
        }
    }

    private int GetListFirstIndex()
    {
        // Scroll distance is the negated content y. Finds the first page whose running end passes
        // it, steps back currOffset pages and clamps. With 1920-long pages at distance 2500, page
        // 1 ends at 3840, so the result is 1 - 1 = 0.
        float contentPos = -scrollContent.localPosition.y;
        float offset = 0f;
        int firstIndex = 0;
        foreach (MapData item in listDatas)
        {
            offset += item.length;
            if (offset > contentPos)
            {
                firstIndex = item.index;
                break;
            }
        }
        firstIndex -= currOffset;
        if (firstIndex > listDatas.Count - 1)
        {
            firstIndex = listDatas.Count - 1;
        }
        if (firstIndex < 0)
        {
            firstIndex = 0;
        }
        return firstIndex;
    }

    private int GetListLastIndex()
    {
        // Same walk, measured against the far edge of the view (distance plus view height), then
        // extended by currOffset. With distance 2500 and a view of 2340, page 2 ends at 5760 >
        // 4840, giving 3; the cap is Count because the end is exclusive.
        float contentPos = -scrollContent.localPosition.y;
        float offset = 0f;
        int lastIndex = 0;
        foreach (MapData item in listDatas)
        {
            offset += item.length;
            if (offset > contentPos + rectTransform.sizeDelta.y)
            {
                lastIndex = item.index;
                break;
            }
        }
        lastIndex += currOffset;
        if (lastIndex > listDatas.Count)
        {
            lastIndex = listDatas.Count;
        }
        return lastIndex;
    }

    #region CURD
    public void AddListItem(MapData listData)
    {
        listDatas.Add(listData);
        // index records the entry's position in listDatas; rendering and lookups match pages by
        // it.
        listData.index = listDatas.Count - 1;
    }

    public void RemoveListItem(int index)
    {
        if (index <= listDatas.Count)
        {
            listDatas.RemoveAt(index);
            // Later entries shift down one place, so their index values drop to match; the window
            // is then rebuilt.
            for (int i = index; i < listDatas.Count; i++)
            {
                listDatas[i].index--;
            }
            InitList();
        }
    }

    public void ClearList()
    {
        foreach (var item in listItems)
        {
            MapList.Instance.RecycleItem(item);
        }
        listItems = new List<MapListItemData>();
    }

    public void ClearPartList(int startIndex, int overIndex)
    {
        // Walks backwards so removing an entry does not skip the next one. The range is
        // end-exclusive, as in RenderList.
        for (int i = listItems.Count - 1; i >= 0; i--)
        {
            if (listItems[i].listData.index < startIndex || listItems[i].listData.index >= overIndex)
            {
                MapList.Instance.RecycleItem(listItems[i]);
                listItems.Remove(listItems[i]);
            }
        }
    }

    public void ClearData()
    {
        listDatas = new List<MapData>();
    }

    public void ClearConent()
    {
        // Zeroes the window bounds and scrolls to the top; it leaves placed items in listItems.
        currFirstItemIndex = 0;
        currLastItemIndex = 0;
        scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, 0, scrollContent.localPosition.z);
    }

    public void RenderList()
    {
        ClearPartList(currFirstItemIndex, currLastItemIndex);
        // Pages already placed are kept; only indices without a placed item get one.
        for (int i = currFirstItemIndex; i < currLastItemIndex; i++)
        {
            MapListItemData item = null;
            foreach (MapListItemData _item in listItems)
            {
                if (_item.listData.index == i)
                {
                    item = _item;
                    break;
                }
            }
            if (item == null)
            {
                // No copy is made: the GameObject stored in mapPrefabList for this page's mapIndex
                // is activated, wrapped and positioned.
                var itemObj = MapList.Instance .GetMapListItem(listDatas[i].mapIndex);
                itemObj.SetActive(true);
                item = new MapListItemData(itemObj,false);
                item.listData = listDatas[i];
                if (!item.listData.isInit)
                {
                    item.listData.isInit = true;
                }
                listItems.Add(item);
                item.RefreshUI();
                item.ItemObj.name = i.ToString();
                // Position is index times page length, so page i sits at i * 1920 when pages use
                // mapLength.
                item.ItemObj.transform.localPosition = new Vector3(0f, i * item.listData.length, 0f);
            }
        }
    }
    #endregion

    private void CalculateContentSize()
    {
        // scrollContent is the same transform as scrollRect.content, so each step adds one page
        // length to the height reset here.
        scrollContent.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, 0f);
        foreach (MapData item in listDatas)
        {
            scrollContent.sizeDelta = scrollRect.content.sizeDelta + new Vector2(0f, item.length);
        }
    }

    #region 检查列表内部变化
    /// <summary>
    /// Recomputes the window from the current scroll; if either bound changed, it stores and
    /// renders the new window and returns true.
    /// </summary>
    public bool CheckIsOutBounds()
    {
        int listStartIndex = GetListFirstIndex();
        int listOverIndex = GetListLastIndex();
        if (listStartIndex != currFirstItemIndex || listOverIndex != currLastItemIndex)
        {
            currFirstItemIndex = listStartIndex;
            currLastItemIndex = listOverIndex;
            RenderList();
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Searches placed items only, so a page outside the window gives null.
    /// </summary>
    public MapListItemData GetListObjByIndex(int index)
    {
        foreach (var item in listItems)
        {
            if (item.listData.index == index)
            {
                return item;
            }
        }
        return null;
    }
}

/// <summary>
/// Pairs a placed page GameObject with its MapData.
/// </summary>
public class MapListItemData
{
    private GameObject itemObj;
    public MapData listData;
    public bool isInPool;
    public GameObject ItemObj
    {
        get
        {
            return itemObj;
        }
        set
        {
            itemObj = value;
        }
    }
    /// <summary>
    /// With isNeedInstantiate false the given object is used as is; RenderList passes false.
    /// </summary>
    public MapListItemData(GameObject originObj,bool isNeedInstantiate)
    {
        if (isNeedInstantiate)
        {
            #region 水平列表
            ItemObj = GameObject.Instantiate(originObj);
            #endregion
        }
        else
        {
            ItemObj = originObj;
        }
    }

    /// <summary>
    /// Numbers each LevelButton consecutively from the page's levelIndex in GetComponentsInChildren
    /// order (16, 17, … for a page starting at 16), then shows the Mask image only on a page
    /// flagged last.
    /// </summary>
    public void RefreshUI()
    {
        int levelIndex = listData.levelIndex;
        listData.listObj = itemObj;
        ///设置当前地图内所有关卡的编号和可用状态
        for (int i = 0; i < itemObj.GetComponentsInChildren<LevelButton>().Length;i++)
        {
            var item = itemObj.GetComponentsInChildren<LevelButton>()[i];
            item.numLevel = levelIndex + i;
            // Buttons numbered above gameMaxLevel are marked isFaker before CheckSelfState runs.
            item.isFaker = item.numLevel > PuzzleMatchManager.Instance.gameMaxLevel;
            item.CheckSelfState();
        }
        ((Image)listData.AddUIToDic("Mask", "Image", "Mask")).enabled = listData.isLastMap;
    }
}
