// Stand-in for Unity's WWWForm: builds the body of a POST as Unity does: url-encoded fields
// (application/x-www-form-urlencoded), or multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Note that Unity's WWWForm also tells fields from files and builds url-encoded or multipart
    /// bodies; this stub follows that shape.
    /// </summary>
    public class WWWForm
    {
        List<string> fieldNames = new List<string>();
        List<byte[]> fieldData = new List<byte[]>();
        List<string> fileNames = new List<string>();
        List<string> types = new List<string>();
        string boundary;
        bool containsFiles;

        public WWWForm()
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var b = new StringBuilder();
            var random = new System.Random();
            for (int i = 0; i < 40; i++) b.Append(chars[random.Next(chars.Length)]);
            boundary = b.ToString();
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            fieldNames.Add(fieldName);
            fieldData.Add(e.GetBytes(value ?? ""));
            fileNames.Add(null);
            types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            containsFiles = true;
            fieldNames.Add(fieldName);
            fieldData.Add(contents ?? new byte[0]);
            fileNames.Add(fileName ?? fieldName + ".dat");
            types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = containsFiles ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var body = new MemoryStream();
                if (!containsFiles)
                {
                    var text = new StringBuilder();
                    for (int i = 0; i < fieldNames.Count; i++)
                    {
                        if (i > 0) text.Append('&');
                        // A field's stored bytes are decoded as UTF-8 again before escaping, so a
                        // field added with another encoding is sent re-encoded as UTF-8 in this
                        // stub, unlike Unity, which escapes the stored bytes as they are.
                        text.Append(WWW.EscapeURL(fieldNames[i])).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(fieldData[i])));
                    }
                    return Encoding.UTF8.GetBytes(text.ToString());
                }
                for (int i = 0; i < fieldNames.Count; i++)
                {
                    var head = new StringBuilder();
                    head.Append("--").Append(boundary).Append("\r\n");
                    head.Append("Content-Type: ").Append(types[i]).Append("\r\n");
                    head.Append("Content-disposition: form-data; name=\"").Append(fieldNames[i]).Append('"');
                    if (fileNames[i] != null) head.Append("; filename=\"").Append(fileNames[i]).Append('"');
                    head.Append("\r\n\r\n");
                    Write(body, Encoding.UTF8.GetBytes(head.ToString()));
                    Write(body, fieldData[i]);
                    Write(body, Encoding.UTF8.GetBytes("\r\n"));
                }
                Write(body, Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                return body.ToArray();
            }
        }

        static void Write(Stream s, byte[] b) { s.Write(b, 0, b.Length); }
    }
}
