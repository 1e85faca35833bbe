// Stand-in for Unity's WWW, WWWForm, Texture, Texture2D and Material (UnityEngine); not the engine: real HTTP
// through System.Net.Http, file:// reads a local file; a texture only holds its bytes (there is no renderer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient s_Client = new HttpClient();
        internal readonly Task<(byte[] data, string error)> task;

        public WWW(string url) : this(url, null, null)
        {
        }

        // POSTs postData with the headers (content-* ones go on the content), or GETs when postData is null.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Task.FromResult(ReadFile(url.Substring(7))) : Send(url, postData, headers);
            Host.requests.Add(this);
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public byte[] bytes => task.Result.data;
        // null on success; otherwise the HTTP status ("404 Not Found") or what went wrong.
        public string error => task.Result.error;
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => new Texture2D(bytes);

        private static (byte[], string) ReadFile(string path)
        {
            while (path.StartsWith("//"))
            {
                path = path.Substring(1);
            }
            try
            {
                return (File.ReadAllBytes(path), null);
            }
            catch (Exception e)
            {
                return (new byte[0], e.Message);
            }
        }

        private static async Task<(byte[], string)> Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                {
                    if (req.Content != null && h.Key.StartsWith("content-", StringComparison.OrdinalIgnoreCase))
                    {
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false);
                byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return (body, res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase);
            }
            catch (Exception e)
            {
                return (new byte[0], e.GetBaseException().Message);
            }
        }
    }

    public class WWWForm
    {
        private readonly StringBuilder m_Body = new StringBuilder();

        public void AddField(string fieldName, string value, Encoding e = null)
        {
            e = e ?? Encoding.UTF8;
            m_Body.Append(m_Body.Length > 0 ? "&" : "").Append(HttpUtility.UrlEncode(fieldName, e)).Append('=').Append(HttpUtility.UrlEncode(value, e));
        }

        // The url-encoded body.
        public byte[] data => Encoding.ASCII.GetBytes(m_Body.ToString());
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        private readonly byte[] m_Data;

        internal Texture2D(byte[] data)
        {
            m_Data = data;
        }

        /// <summary>
        /// Gives back the downloaded bytes as they came, in whatever format, where Unity encodes
        /// the texture's pixels as JPEG.
        /// </summary>
        public byte[] EncodeToJPG() => m_Data;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0;
    }
}
