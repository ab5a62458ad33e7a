/*
 * Base class that frames a payload with a length header and posts it on a thread-pool thread,
 * ignoring the response; subclasses such as EventReport set severUrl and pass their own timeOut.
 */
using System;
using System.Threading;
using UnityEngine;

namespace RenteNor.Net
{
    using Debug = UnityEngine.Debug;
    public class HttpReport
    {
        /// <summary>
        /// Empty until a subclass sets it; EventReport does so once, in its Init.
        /// </summary>
        public string severUrl = "";
        public int timeOut = 5000;

        /// <summary>
        /// Returns before the request is sent; a failure inside Start happens on the pool thread,
        /// outside this catch.
        /// </summary>
        public void HttpPost(string url, byte[] payload,int timeOut)
        {
            try
            {
                // Same framing as ErrorReport.HttpPost, so change both together. Payloads over
                // short.MaxValue get a zero short plus the length, with host bytes reversed, in
                // front; others the length as a short.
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
                    // This branch runs only when dataLength is at most short.MaxValue, so the cast
                    // keeps its value; a 100-byte payload writes 104.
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
