/*
 * Sends POST requests on thread-pool threads and turns each response into a buffered Message that
 * the game later polls through HasBufferedMessage and GetBufferedMessage. Init must run first: it
 * creates the shared buffer and thread list and installs the certificate callback. Without Init,
 * SendMessage and the polling methods would hit a null buffer. Responses are decoded on Unity's
 * main thread through the dispatcher, so the queue fills only as that thread runs its queued
 * actions.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Boo.Lang;
using jalrorio;
using RenteNor.Net;
using RenteNor.Singleton;
using RenteNor.Thread;
using RenteNor.Utils;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Thread = System.Threading.Thread;

namespace AlroZa {
    public class NetworkManager : Manager<NetworkManager> {

        static private MessageBuffer messsageBuffer;

        public static Action errorHandlerAction;

        //调试记录开启的线程，每个线程都是消费线程
        static List<Thread> haveOpenThread;

        public static void Init() {
            Debug.Log(SingletonMonoBehaviour<UnityMainThreadDispatcher>.Instance.name);
            haveOpenThread = new List<Thread>();
            messsageBuffer = new MessageBuffer();
            // The callback is global to ServicePointManager, so it applies process-wide and not
            // only to this class's requests.
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);
        }

        public static bool RemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate,
            X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            // A host-name mismatch or a missing server certificate is rejected outright, before
            // any chain work.
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch |
                                    SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None) {
                return false;
            }

            bool result = true;

            // For other errors, each chain status other than RevocationStatusUnknown triggers a
            // rebuild with online revocation checks over the whole chain and a one-minute URL
            // timeout. The first failed build returns false, and if every status is
            // RevocationStatusUnknown the result stays true.
            if (sslPolicyErrors != SslPolicyErrors.None) {
                for (int i = 0; i < chain.ChainStatus.Length; i++) {
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown) {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;

                        result = chain.Build((X509Certificate2) certificate);
                        if (!result) {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 发送消息，响应在主线程解包后放入消息队列
        /// </summary>
        /// <param name="serverURL"></param>
        /// <param name="type"></param>
        /// <param name="payload"></param>
        /// <param name="timeout"></param>
        public static void SendMessage(string serverURL, string type, byte[] payload, int timeout = 5000) {
            // The array is four bytes longer than the payload, filled by reading the buffer back
            // from position 0; e.g. a 10-byte payload gives a 14-byte body.
            int msgSize = payload.Length + 4;
            ByteBuffer byteBuffer = new ByteBuffer(msgSize);
            byteBuffer.Put(payload);
            byteBuffer.SetPosition(0);
            byte[] bytes = new byte[msgSize];
            byteBuffer.Get(bytes);

            Debug.Log("Send====" + type);

            // The response handler moves to the main thread before decoding and tags the message
            // with this call's type.
            var request = new HTTPRequest(serverURL, "POST", timeout, (response) => {
                SingletonMonoBehaviour<UnityMainThreadDispatcher>.Instance.Enqueue(() => {
                    byte[] receiveBytes = response.GetResponseBytes();
                    messsageBuffer.DecodeMsg(receiveBytes, type);
                });
            });

            request.AddHeader("gamePackage", Application.identifier);
            request.AddHeader("deviceudid", GameUtils.GetUDID());
            request.AddHeader("token", SceneDataManager.Instance.GetWXToken());
            request.SetPostBytes(bytes);
            // Start is invoked on a thread-pool thread rather than on the calling thread.
            ThreadPool.QueueUserWorkItem(t => {
                request.Start();
            });
        }

        public static bool HasBufferedMessage() {
            return messsageBuffer.HasBufferedMessage();
        }

        public static Message GetBufferedMessage() {
            return messsageBuffer.GetBufferedMessage();
        }

        public void ErrorCallBack() {
            if (errorHandlerAction != null) {
                errorHandlerAction();
            }
        }

        public void StopCurThread() {
            if (haveOpenThread == null) {
                return;
            }

            // Aborts each still-running thread in the list; nothing is removed from it.
            foreach (Thread thread in haveOpenThread) {
                if (thread.IsAlive) {
                    Debug.Log("关闭一个线程" + thread.ManagedThreadId);
                    thread.Abort();
                }
            }
        }

    }
}
