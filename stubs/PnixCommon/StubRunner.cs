// Stand-in for the plug-ins' native side: a hidden object whose coroutines answer on a later frame.
using System;
using System.Collections;
using UnityEngine;

namespace PnixCommon
{
    internal class StubRunner : MonoBehaviour
    {
        static StubRunner it;

        internal static StubRunner Get()
        {
            if (it == null)
            {
                GameObject go = new GameObject("StubRunner");
                DontDestroyOnLoad(go);
                it = go.AddComponent<StubRunner>();
            }
            return it;
        }

        internal static void Later(Action a) { Get().StartCoroutine(Next(a)); }

        static IEnumerator Next(Action a)
        {
            yield return null;
            a();
        }
    }
}
