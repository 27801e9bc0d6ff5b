// Stand-in for the BestHTTP library, written from its callers: the form a request sends when fields are added
// to it (HTTPRequest.AddField / AddBinaryData): url-encoded, or multipart/form-data once binary data is in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BestHTTP.Forms
{
    public class HTTPForm
    {
        private class Field
        {
            public string Name, FileName, MimeType;
            public byte[] Data;
        }

        private readonly List<Field> _fields = new List<Field>();
        private bool _binary;

        internal void AddField(string name, string value)
        {
            _fields.Add(new Field { Name = name, Data = Encoding.UTF8.GetBytes(value ?? "") });
        }

        internal void AddBinaryData(string name, byte[] content, string fileName, string mimeType)
        {
            _binary = true;
            _fields.Add(new Field { Name = name, Data = content ?? new byte[0], FileName = fileName ?? name + ".dat", MimeType = mimeType ?? "application/octet-stream" });
        }

        /// <summary>The body and its Content-Type.</summary>
        internal byte[] Encode(out string contentType)
        {
            var ms = new MemoryStream();
            Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
            if (!_binary)
            {
                contentType = "application/x-www-form-urlencoded";
                for (int i = 0; i < _fields.Count; i++)
                    w((i > 0 ? "&" : "") + Uri.EscapeDataString(_fields[i].Name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(_fields[i].Data)));
                return ms.ToArray();
            }
            string boundary = "BestHTTP_" + Guid.NewGuid().ToString("N");
            contentType = "multipart/form-data; boundary=" + boundary;
            foreach (var f in _fields)
            {
                w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Name + "\"");
                if (f.FileName != null) w("; filename=\"" + f.FileName + "\"\r\nContent-Type: " + f.MimeType);
                w("\r\n\r\n");
                ms.Write(f.Data, 0, f.Data.Length);
                w("\r\n");
            }
            w("--" + boundary + "--\r\n");
            return ms.ToArray();
        }
    }
}
