/*
 * Lazily created singleton that posts plain event strings to a fixed collector URL through the
 * HttpReport framing, using the inherited timeOut.
 */
using UnityEngine;

namespace RenteNor.Net
{
    public class EventReport : HttpReport
    {
        private static EventReport instance;
        
        public static EventReport GetInstance()
        {
            if(instance == null)
            {
                instance = new EventReport();
                instance.Init("https://event-collector.example/event");
            }
            return instance;
        }

        private void Init(string _severUrl)
        {
            severUrl = _severUrl;
        }

        public void SendEvent(string condition)
        {
            // Encoded with the platform default encoding, as error reports are.
            byte[] payload = System.Text.Encoding.Default.GetBytes(condition);
            HttpPost(severUrl,payload,timeOut);
        }
    }
}
