/*
 * Holds decoded server responses in a queue that callers poll. DecodeMsg wraps raw bytes and their
 * type into a Message and enqueues it under the queue's lock. Callers check HasBufferedMessage
 * before GetBufferedMessage takes one off.
 */
using System.Collections;
using jalrorio;
using AlroZa;
using UnityEngine;

namespace AlroZa {
    public  class MessageBuffer {
        private Queue messageQueue = new Queue();

        public bool HasBufferedMessage() {
            return messageQueue.Count > 0;
        }

        /// <summary>
        /// Dequeue throws on an empty queue, so check HasBufferedMessage first.
        /// </summary>
        public Message GetBufferedMessage() {
            Message message;
            lock (messageQueue.SyncRoot) {
                message = messageQueue.Dequeue() as Message;
            }

            return message;
        }

        public void DecodeMsg(byte[] receiveBytes,string type="") {
            if (receiveBytes != null) {
                DecodeMsg(receiveBytes, type, receiveBytes.Length, messageQueue);
            }
        }
        
        //解包消息并放入队列
        public  void DecodeMsg(byte[] receiveBytes,string type, int size, Queue msgQueue) {
            Debug.Log("receiveBytes.Length == "+type+"==="+receiveBytes.Length);
            // An empty response of size 0 enqueues nothing.
            if (size <= 0)
            {
                return;
            }
            
            try {//解包
                Message msg = new Message(type,receiveBytes);
                if (msgQueue != null) {//发送方传过来的队列非空
                    lock (msgQueue.SyncRoot) {
                        msgQueue.Enqueue(msg);
                    }
                }
            }
            catch (System.Exception e) {
                Debug.Log(e.ToString());
            }
        }
    }
}
