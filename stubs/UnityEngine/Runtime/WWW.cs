// Stand-in for UnityEngine.WWW and WWWForm: real HTTP to $GAME_SERVER for "*.example" hosts only (any other host fails as unresolvable); 10 s timeout; a coroutine that yields it resumes once the reply is in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] body = new byte[0];
        string err;
        public string url { get; }

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data ?? new byte[0]) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || !u.Host.EndsWith(".example") || string.IsNullOrEmpty(server))
            {
                err = "Cannot resolve destination host";
                task = Task.CompletedTask;
                return;
            }
            var target = "http://" + server + u.PathAndQuery;
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r;
                    if (postData == null) r = await http.GetAsync(target);
                    else
                    {
                        var c = new ByteArrayContent(postData);
                        c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        r = await http.PostAsync(target, c);
                    }
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (TaskCanceledException) { err = "Request timeout"; }
                catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
            });
        }

        void Wait() { try { task.Wait(); } catch { } }
        /// <summary>
        /// Blocks until the reply or failure is in and is then always true, whereas Unity's isDone
        /// returns false at once while the request runs.
        /// </summary>
        public bool isDone { get { Wait(); return true; } }
        public override bool keepWaiting => !isDone;
        public string error { get { Wait(); return err; } }
        public byte[] bytes { get { Wait(); return body; } }
        public string text => Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Does nothing, so the texture keeps its size, whereas Unity loads the downloaded image
        /// into it.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex) { }
    }
}
