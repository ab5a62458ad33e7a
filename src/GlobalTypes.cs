using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LoginState
{
    NoLogin,
    LoginIng,
    HaveLogin
}

public enum LoginType
{
    No,
    Visit,
    Wechat
}

/// <summary>
/// Sign-in day state, as SignData.state: 1 claimable, 2 claimed.
/// </summary>
public enum RewardState
{
    cantGet = 0,
    waitGet = 1,
    haveGet = 2
}

/// <summary>
/// Animation played by SelfDoTween.
/// </summary>
public enum TweenType
{
    None,
    Huxi
}

/// <summary>
/// The level map's scroll view.
/// </summary>
public class MapScrollRect : ScrollRect
{
}

/// <summary>
/// One page of the level map: which map prefab it shows, its first level and its place in the list.
/// </summary>
public class MapData
{
    public string name;
    public float length;
    public int levelIndex;
    public int mapIndex;
    public int index;
    public bool isLastMap;
    public bool isInit;

    private GameObject _listObj;
    private readonly Dictionary<string, object> uiDic = new Dictionary<string, object>();

    public MapData(string name, float length)
    {
        this.name = name;
        this.length = length;
    }

    /// <summary>
    /// The page object showing this data; a new object drops the UI found on the old one.
    /// </summary>
    public GameObject listObj
    {
        get { return _listObj; }
        set
        {
            _listObj = value;
            uiDic.Clear();
        }
    }

    /// <summary>
    /// The component of the named type on the child at childPath under listObj, kept under key.
    /// </summary>
    public object AddUIToDic(string key, string componentTypeName, string childPath)
    {
        object ui;
        if (!uiDic.TryGetValue(key, out ui))
        {
            ui = listObj.transform.Find(childPath).GetComponent(componentTypeName);
            uiDic[key] = ui;
        }
        return ui;
    }
}
