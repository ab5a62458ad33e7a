/*
 * Persistent network front end that lets a dropdown choose the server URL and keeps callbacks per
 * message type. Once Init has run, each frame it takes at most one buffered message from
 * NetworkManager and logs it. A TIPS message is shown as a tip; any other is parsed from JSON into
 * the class named by its type and handed to the registered callback. There are two callback
 * tables: Update dispatches from _messagesEventDic, while msgHandleDic is only touched by
 * AddListener and RemoveListener.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DalnoRa.Game.Common;
using RenteNor.Config;
using ICSharpCode.SharpZipLib.Zip;
using jalrorio;
using RenteNor.Singleton;
using AlroZa;
using UnityEngine;
using RenteNor.Utils;
using RenteNor.Utils.Logger;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PuzzleNetManager : SingletonMonoBehaviour<PuzzleNetManager>
{
    #region fake

    //伪装包名
    [HideInInspector] public static string fakerPackName = "com.and.puzzle.macth";
    [HideInInspector] public int playerId;
    public Dropdown ChoseServerDropdown;
    public ServerData[] ServerDatas;
    #endregion

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        deviceInfo = DeviceInfo.Instance;
        ChoseServerDropdown.options.Clear();
        ChoseServerDropdown.onValueChanged.AddListener(TestChoseServer);
        // Options are added in array order, so the dropdown index passed to TestChoseServer is the
        // same index into ServerDatas.
        for(int i = 0; i < ServerDatas.Length; i++)
        {
            Dropdown.OptionData optionData = new Dropdown.OptionData();
            optionData.text = ServerDatas[i].serverId;
            ChoseServerDropdown.options.Add(optionData);
        }
    }

    public void TestChoseServer(int choseId)
    {
        // This replaces url even after Init has set it; an index outside ServerDatas throws.
        url = ServerDatas[choseId].serverUrl;
    }

    private Dictionary<string, Action<GCBase>> msgHandleDic = new Dictionary<string, Action<GCBase>>();


    public bool isInit;


    public DeviceInfo deviceInfo;

    public string url;

    //服务器列表
    string[] balancedUrl;
    //用来判断服务器的类型
    private string urlIdKey = "_urlIdKey";
    private int urlId;

    private int balancedId;

    private bool isOpenLog;

    /// <summary>
    /// Update does nothing until this sets isInit.
    /// </summary>
    public void Init(string _url)
    {
        NetworkManager.Init();
        url = _url;
        isInit = true;
        isOpenLog = ConfigManager<PuzzleConfig>.Instance.GetConfig().isOpenLog;
    }
    /// <summary>
    /// Only one callback is kept per type; registering again replaces the earlier one.
    /// </summary>
    public void AddMessageEvent(string receiveType, Action<GCBase> callBack)
    {
        string REFLECTION_TYPE = receiveType.ToString();
        if (_messagesEventDic.ContainsKey(REFLECTION_TYPE))
        {
            _messagesEventDic[REFLECTION_TYPE] = callBack;
        }
        else
        {
            _messagesEventDic.Add(REFLECTION_TYPE, callBack);
        }
    }
    /// <summary>
    /// The key is kept with a null value, which Update's null-conditional invoke skips; an unknown
    /// key is only logged.
    /// </summary>
    public void RemoveMessageEvent(string msgType)
    {
        if (_messagesEventDic.ContainsKey(msgType))
            _messagesEventDic[msgType] = null;
        else
            Debug.LogError("找不到key");
    }

    private Dictionary<string, Action<GCBase>> _messagesEventDic = new Dictionary<string, Action<GCBase>>();

    private void Update()
    {
        if (!isInit)
            return;

        // Only one message is handled per frame; the rest wait in the buffer.
        if (!NetworkManager.HasBufferedMessage())
            return;

        var message = NetworkManager.GetBufferedMessage();
        var respnseMessage = Encoding.Default.GetString(message.Payload);

        Debug.Log("收到服务器消息" + message.Type);
        // Long payloads are logged in 200-character pieces; for example, 450 characters give
        // 0–199, 200–399 and 400–449.
        if (respnseMessage.Length > 200)
        {
            var respnseMessageList = respnseMessage.ToCharArray();
            var index = 0;
            Debug.Log("收到服务器消息");
            while (index < respnseMessageList.Length)
            {
                string segment = "";
                for (int i = index; i < (respnseMessageList.Length > index + 200 ? index + 200 : respnseMessageList.Length); i++)
                {
                    segment += respnseMessageList[i];
                }
                Debug.Log(segment);
                index += 200;
            }
        }
        else
        {
            Debug.Log("收到服务器消息" + respnseMessage);
        }

        // Any payload containing TIPS anywhere is shown as a tip with its first five characters
        // dropped, and it is never parsed or dispatched.
        if (Regex.IsMatch(respnseMessage, "TIPS"))
        {
            TipsManager.Instance.ShowTips(respnseMessage.Substring(5));
            return;
        }

        try
        {
            GCBase parsedMessage = null;
            bool isParsed =false;
            try
            {
                // The target class comes from GameUtils.GetClassByName for the message type; a
                // parse failure is only logged and leaves isParsed false.
                parsedMessage = (GCBase)JsonMapper.ToObject(respnseMessage, GameUtils.GetClassByName(message.Type));
                isParsed=true;
            }
            catch (Exception e)
            {
                Debug.Log("消息解析失败" + message.Type+":"+respnseMessage);
            }

            // The callback runs only when the type is registered and parsing succeeded; any
            // exception it throws is logged by the outer catch.
            if(_messagesEventDic.ContainsKey(message.Type)&&isParsed)_messagesEventDic[message.Type]?.Invoke(parsedMessage);
        }
        catch (Exception e)
        {
            Debug.LogError("捕获到消息错误,类型为:" + message.Type);
            Debug.LogError(e.ToString());
        }
    }

    public void  AddListener(string msgPath, Action<GCBase> action)
    {
        if (!msgHandleDic.ContainsKey(msgPath))
        {
            msgHandleDic.Add(msgPath, action);
        }
        else
        {
            msgHandleDic[msgPath] = action;
        }
    }

    public void RemoveListener(string msgPath)
    {
        if (msgHandleDic.ContainsKey(msgPath))
        {
            msgHandleDic.Remove(msgPath);
        }
    }

    public bool isConnectServer()
    {
        // A playerId of 0 counts as not connected.
        return playerId != 0;
    }
}
