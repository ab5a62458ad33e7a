/*
 * Holds the body, status code and error text of an HTTP response, with helpers that decode the
 * body as UTF-8 text or write the raw bytes to a file.
 */
using System.IO;
using UnityEngine;

namespace RenteNor.Net
{
    public class HTTPResponse
    {
        private int statusCode;

        private byte[] responseBytes;

        private string error;

        public HTTPResponse()
        {
        }

        public HTTPResponse(byte[] content)
        {
            this.responseBytes = content;
        }

        public string GetResponseText()
        {
            if (this.responseBytes == null)
            {
                return null;
            }

            // A missing body gives null text, not an empty string.
            return  System.Text.Encoding.UTF8.GetString(responseBytes);
        }

        public byte[] GetResponseBytes()
        {
            return this.responseBytes;
        }

        public void SaveResponseToFile(string fileName)
        {
            if (this.responseBytes == null)
            {
                return;
            }

            // Writes into the StreamingAssets folder under Application.dataPath, creating or
            // overwriting the file; with no body nothing is written and no file is made.
            FileStream fs = new FileStream(System.IO.Path.Combine(Application.dataPath + "/StreamingAssets", fileName),
                FileMode.Create);
            BinaryWriter writer = new BinaryWriter(fs);
            writer.Write(this.responseBytes);
            writer.Flush();
            writer.Close();
            fs.Close();
        }

        public int StatusCode
        {
            get { return this.statusCode; }
            set { this.statusCode = value; }
        }

        public string Error
        {
            get { return this.error; }
            set { this.error = value; }
        }
    }
}
