/*
 * Wraps a received payload with its type name and caches its length. The header-size constants
 * describe a type-plus-size layout, while the constructor stores the bytes as given.
 */
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

namespace jalrorio {
    public class Message {
        //2 bytes for message type
        public const int MsgTypeLen = 2;
        
        //2 bytes for message body size
        public const int MsgSizeLen = 2;
        
        //4 bytes for minimal message length
        public const int MinMsgLen = MsgTypeLen + MsgSizeLen;    
        
        public const int MaxMsgLen = 32768;

        private static readonly Encoding DefaultEncoding = Encoding.UTF8;

        private string mType;
        private int mLength;
        private byte[] mPayload;

        public string Type {
            get { return mType; }
        }

        public int Length {
            get { return mLength; }
        }

        public byte[] Payload {
            get { return mPayload; }
        }

        public Message(string type, byte[] mPayload) {
            this.mType = type;
            this.mPayload = mPayload;
            // A null payload throws here; Length is the payload's full byte count, e.g. 14 for a
            // 14-byte array.
            this.mLength = mPayload.Length;
        }
    }
}
