// Engine stand-in: WWW and WWWForm over real HTTP (through UnityWebRequest, as in the engine's
// UnityEngine.Networking), and PlayerPrefs kept in a file in the working directory.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>
    /// A GET, or a POST of the form's fields. It is sent at once and is done at the start of a frame
    /// once its reply is in; with piped input the frame waits for the reply, up to a few seconds.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly List<WWW> pending = new List<WWW>();
        readonly string url;
        readonly Task<(string error, byte[] body)> reply;
        readonly Stopwatch age = Stopwatch.StartNew();
        byte[] body;

        public WWW(string url, WWWForm form = null)
        {
            this.url = url;
            reply = UnityWebRequest.Send(url, form?.fields);
            pending.Add(this);
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text => Encoding.UTF8.GetString(body ?? new byte[0]);

        /// <summary>Sized from the PNG header of the body.</summary>
        public Texture2D texture
        {
            get
            {
                int Int(int at) => body.Length < at + 4 ? 0 : (body[at] << 24) | (body[at + 1] << 16) | (body[at + 2] << 8) | body[at + 3];
                return new Texture2D(Int(16), Int(20)) { name = Path.GetFileName(new Uri(url).AbsolutePath) };
            }
        }

        public void Dispose()
        {
        }

        internal static void Poll(bool wait)
        {
            foreach (WWW w in pending.ToList())
            {
                if (wait)
                    w.reply.Wait(TimeSpan.FromMilliseconds(Math.Max(0, 5000 - w.age.ElapsedMilliseconds)));
                if (!w.reply.IsCompleted)
                    continue;
                (w.error, w.body) = w.reply.Result;
                w.isDone = true;
                pending.Remove(w);
            }
        }
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>Written through to the file at once.</summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FileName, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>The reply's body, and an error for a failed connection or a non-2xx status.</summary>
        internal static async Task<(string, byte[])> Send(string url, List<KeyValuePair<string, string>> form)
        {
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null)
                    request.Content = new FormUrlEncodedContent(form);
                using HttpResponseMessage response = await client.SendAsync(request);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                return (response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase, body);
            }
            catch (Exception e)
            {
                return (e.Message, null);
            }
        }
    }
}
