/*
 * Sends Unity error and exception log messages to a remote collector over HTTP. After the first
 * scene loads, ListenForErrorLogs builds the app and device header and subscribes
 * CSLogErrorHandler. That handler checks remote config and passes errors to AddError. AddError
 * throttles, drops repeated conditions, builds a text report and gives its bytes to HttpPost,
 * which frames them and starts the POST on a pool thread. All state is static and shared by these
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using RenteNor.Config;
using RenteNor.Utils;
using UnityEngine;

namespace RenteNor.Net
{
    using Debug = UnityEngine.Debug;
    public class ErrorReport
    {
        //消息发送最小间隔
        public static float messageUpdateSendInterval = 0.1f;

        /// <summary>
        /// Starts as DateTime.MinValue, so the first error passes the interval check; every
        /// AddError call that gets past isSelfError moves it, including dropped ones.
        /// </summary>
        private static DateTime lastPostTime;

        //过滤重复报错
        private static Dictionary<string, string> errDic;

        private static bool isSelfError = false;

        private static String userInfo;

        public static int timeOut = 5000;
        
        // 将这个脚本在加载之后绑定一个debug输出流监听方法
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void ListenForErrorLogs() {
            Init();
            // 监听输出错误流
            Application.logMessageReceived += CSLogErrorHandler;

            Debug.Log("错误日志汇报系统初始化");
        }
        //初始化必要数据
        private static void Init()
        {
            errDic = new Dictionary<string, string>();
            // Built once, so every report carries the same identifiers; AddError needs Init to
            // have run first, since errDic is only created here.
            userInfo = "APPIdentifier" + ":" + Application.identifier + "\n" +
                       "AppVersion" + ":" + Application.version + "\n" +
                       "UDID" + ":" + DeviceUtils.getDeviceUDID() + "\n" +
                       "GameUDID" + ":" + GameUtils.GetUDID() + "\n" +
                       "IDFA" + ":" + DeviceUtils.getDeviceIdfa();
        }

        private static void CSLogErrorHandler(string condition,string stackTrace,LogType type)
        {
            // Only Error and Exception entries are reported, which also keeps the Debug.Log calls
            // in AddError and HttpPost from feeding back in.
            if (type == LogType.Error || type == LogType.Exception)
            {
                // Checked on each message, so errors logged before the remote config loads are
                // dropped rather than held.
                if (!GameConfigHelper.IsRemoteConfigLoaded() ||!GameConfigHelper.GetRemoteConfig<IGameConfig>().shouldOpenErrorReport()) {
                    return;
                }
                AddError(condition, stackTrace);
            }
        }
        
        public static void AddError(string condition, string stackTrace)
        {
            if(isSelfError)
            {
                return;
            }
            // Any call within the interval of the previous one, sent or dropped, is dropped and
            // resets the clock: errors at 0, 0.05 and 0.12 s send only the first, since the third
            // is 0.07 s after the second.
            if ((DateTime.Now - lastPostTime).TotalSeconds < messageUpdateSendInterval)
            {
                lastPostTime = DateTime.Now;
                return;
            } 
            //错误消息重复者过滤
            if (errDic.ContainsKey(condition))
            {
                // A repeated condition stays blocked until Init rebuilds errDic, yet still counts
                // toward the interval.
                lastPostTime = DateTime.Now;
                return;
            }
            if (condition != null)
            {
                errDic[condition] = stackTrace;
            }
            lastPostTime = DateTime.Now;
            string errorStr = userInfo + "\n" +
                              "Time" + ":" + DateTime.Now.ToString() + "\n" +
                              "ErrorCondition" + ":" + condition + "\n" +
                              "ErrorStackTrace" + stackTrace + "\n" ;
            byte[] payload = Encoding.Default.GetBytes(errorStr);
            Debug.Log("错误日志汇报:"+errorStr);
            HttpPost("https://crash-collector.example/MusicError",payload,timeOut);
        }
        
        
        
        /// <summary>
        /// Called by AddError with the full report bytes; the response callback is empty, so the
        /// collector's reply is discarded.
        /// </summary>
        public static void HttpPost(string url, byte[] payload,int timeOut)
        {
            try
            {
                // Above short.MaxValue, 4 more bytes are added, and a zero short and the length
                // with host bytes reversed go first; a 40000-byte payload gives dataLength 40008.
                // Otherwise the length goes first as a short.
                int dataLength = payload.Length + 4;
                ByteBuffer buffer = null;
                if (dataLength > short.MaxValue)
                {
                    dataLength = dataLength + 4;
                    buffer = new ByteBuffer(dataLength);
                    buffer.PutShort(0);
                    byte[] len = BitConverter.GetBytes(dataLength);
                    Array.Reverse(len);
                    buffer.Put(len);
                }
                else
                {
                    buffer = new ByteBuffer(dataLength);
                    // The cast cannot overflow, since this branch runs only when dataLength is at
                    // most short.MaxValue; a 100-byte payload writes 104.
                    buffer.PutShort((short)dataLength);
                }

                buffer.Put(payload);
                buffer.SetPosition(0);
                byte[] data = new byte[dataLength];
                buffer.Get(data);
                HTTPRequest reportRequest = new HTTPRequest(url, "POST", timeOut, response =>
                {
                });
                reportRequest.SetPostBytes(data);
             
                ThreadPool.QueueUserWorkItem(new WaitCallback(t =>
                {
                    reportRequest.Start();
                }));
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
    }
}
