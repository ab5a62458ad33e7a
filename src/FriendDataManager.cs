/*
 * Caches the player's friend lists, split into three groups numbered 1 to 3, and refreshes them
 * and the player's own user record from the server. Each request method calls the server again
 * only when more than a minute has passed since its last reply; otherwise it invokes the callback
 * at once. The throttle timestamps are stamped only when a reply arrives. ClearData resets
 * everything, including the timestamps, so the next requests go to the server.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendDataManager
{
    private static FriendDataManager instance;
    public static FriendDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FriendDataManager();
            }
            return instance;
        }
    }

    List<FriendEntity> friend1List = new List<FriendEntity>();
    List<FriendEntity> friend2List = new List<FriendEntity>();
    List<FriendEntity> friend3List = new List<FriendEntity>();
    public Dictionary<string, Sprite> headIconDic = new Dictionary<string, Sprite>();
    /// <summary>
    /// The default DateTime makes the first elapsed-time check huge, so the first request always
    /// sends.
    /// </summary>
    DateTime lastRequestFriendListTime;
    DateTime lastRequestFriendInfoTime;
    public void ClearData()
    {
        friend1List = new List<FriendEntity>();
        friend2List = new List<FriendEntity>();
        friend3List = new List<FriendEntity>();
        headIconDic = new Dictionary<string, Sprite>();
        lastRequestFriendListTime = default(DateTime);
        lastRequestFriendInfoTime = default(DateTime);
    }
    public void RequestFriendData(Action callBack = null)
    {
        // When not logged in this returns without invoking callBack, unlike RequestFriendInfo,
        // which still calls it.
        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            return;
        }
        if ((DateTime.Now - lastRequestFriendListTime).TotalMinutes > 1)
        {
            new CGFriendList().SendMessage().AddMessageEvent(data =>
            {
                lastRequestFriendListTime = DateTime.Now;
                GCFriendList obj = data as GCFriendList;
                friend1List = obj.friendType1;
                friend2List = obj.friendType2;
                friend3List = obj.friendType3;
                if (callBack != null)
                    callBack();
            });
        }
        else
        {
            if (callBack != null)
                callBack();
        }
    }

    /// <summary>
    /// Ids 1, 2 and 3 map to the three lists; any other id returns null.
    /// </summary>
    public List<FriendEntity> GetFriendData(int id)
    {
        List<FriendEntity> result = null;
        if (id == 1)
        {
            result = friend1List;
        }
        else if (id == 2)
        {
            result = friend2List;
        }
        else if (id == 3)
        {
            result = friend3List;
        }

        return result;
    }

    public int GetFriendNum()
    {
        return (friend1List.Count + friend2List.Count + friend3List.Count);
    }

    //请求刷新好友信息
    public void RequestFriendInfo(Action callBack = null)
    {
        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
        {
            if (callBack != null)
                callBack();
            return;
        }
        if ((DateTime.Now - lastRequestFriendInfoTime).TotalMinutes > 1)
        {
            new CGRefreshFriendInfo().SendMessage().AddMessageEvent(data =>
            {
                lastRequestFriendInfoTime = DateTime.Now;
                GCRefreshFriendInfo obj = data as GCRefreshFriendInfo;
                // The player's user record is replaced only when the server reports success and
                // sends a user; the callback runs in either case.
                if (obj.refreshResult && obj.user != null)
                {
                    SceneDataManager.Instance.loginData.user = obj.user;
                }
                if (callBack != null)
                    callBack();
            });
        }
        else
        {
            if (callBack != null)
                callBack();
        }
    }

}
