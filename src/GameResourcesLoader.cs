/*
 * Downloads assets one at a time through a shared queue. Load appends a url and callback, and it
 * starts the coroutine only when no run is in progress. The coroutine always works on the head
 * entry and removes it once done. The loop ends when the queue is empty, so entries added during a
 * run are handled by that same run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameResourcesLoader : MonoBehaviour
{
    public static GameResourcesLoader instance;

    public struct LoadInfo
    {
        public string url;
        public System.Action<WWW> OnLoadAction;
    }

    public List<LoadInfo> loadList = new List<LoadInfo>();
    bool loadProcess = false;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void Load (string loadUrl, System.Action<WWW> onLoadAction)
    {
        // instance is set in Awake, so Load must not be called before this component has woken.
        instance.loadList.Add(new LoadInfo() { url = loadUrl, OnLoadAction = onLoadAction});
        if (!instance.loadProcess)
        {
            instance.StartCoroutine("Load");
        }
    }

    IEnumerator Load()
    {
        while (loadList.Count > 0)
        {
            loadProcess = true;
            LoadInfo info = loadList[0];
            // An entry whose delegate has no Target is dropped without downloading.
            if (info.OnLoadAction.Target == null)
            {
                loadList.RemoveAt(0);
            }
            else
            {
                // Version 0 is passed for every url, so a url already in the cache is served from
                // there.
                WWW www = WWW.LoadFromCacheOrDownload(info.url, 0);
                yield return www;
                // A callback that throws must not stop the loads queued after it.
                try
                {
                    info.OnLoadAction(www);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
                // The WWW is disposed right after the callback, so callbacks must take what they
                // need from it before returning.
                www.Dispose();
                loadList.RemoveAt(0);
            }
        }
        loadProcess = false;
    }
}
