// Stand-in for PnixCommon.WWWManager (the maker's web helper): sends the queued requests one at a time with UnityEngine.WWW.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PnixCommon
{
    public class WWWManager
    {
        public delegate void WWWCallback(WWWObject wwwobject);

        public class WWWObject { public WWW www; }

        public class WWWRequestData
        {
            internal WWWForm form = new WWWForm();
            // A WWWForm post already carries the only header callers add (the form content type).
            public void AddHeaderData(string key, string value) { }
            public void AddPostData(string key, string value) { form.AddField(key, value); }
        }

        class Job { public string url; public bool post; public WWWRequestData data; public WWWCallback callback; public WWW www; public bool done; }

        public static WWWManager Instance { get; } = new WWWManager();

        public float timeout_time = 30f;
        public WWWCallback CallbackTimeOut;
        public WWWRequestData WWWRequest { get; private set; } = new WWWRequestData();
        readonly Queue<Job> queue = new Queue<Job>();
        bool busy;
        int gen;

        // timeout_time and CallbackTimeOut outlive a reset: the game's Server sets them once, in its constructor.
        WWWManager() { Engine.OnReset += () => { StopAllLoadWWW(); WWWRequest = new WWWRequestData(); }; }

        public static bool IsProtocolPath(string url) { return url != null && url.Contains("://"); }

        public static bool IsSuccessWWWObject(WWWObject wwwobject)
        {
            return wwwobject != null && wwwobject.www != null && string.IsNullOrEmpty(wwwobject.www.error);
        }

        public void LoadWWWAsync(string url, bool post, WWWCallback callback)
        {
            queue.Enqueue(new Job { url = url, post = post, data = WWWRequest, callback = callback });
            WWWRequest = new WWWRequestData();
            Next();
        }

        public void StopAllLoadWWW()
        {
            queue.Clear();
            busy = false;
            gen++;
        }

        void Next()
        {
            if (busy || queue.Count == 0) return;
            busy = true;
            StubRunner.Get().StartCoroutine(Run(queue.Dequeue(), gen));
        }

        IEnumerator Run(Job j, int g)
        {
            j.www = j.post ? new WWW(j.url, j.data.form) : new WWW(j.url);
            StubRunner.Get().StartCoroutine(Wait(j));
            float end = Time.realtimeSinceStartup + timeout_time;
            while (!j.done && Time.realtimeSinceStartup < end) yield return null;
            if (g != gen) yield break;
            busy = false;
            WWWObject o = new WWWObject { www = j.www };
            if (!j.done) { if (CallbackTimeOut != null) CallbackTimeOut(o); }
            else if (j.callback != null) j.callback(o);
            Next();
        }

        static IEnumerator Wait(Job j)
        {
            yield return j.www;
            j.done = true;
        }
    }
}
