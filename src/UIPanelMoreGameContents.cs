/*
 * One tile of the list. initialize keeps the link, image URL and title, then uses a locally saved
 * image when one exists and otherwise downloads it. A click passes the link value, prefixed with
 * com, to the store review page.
 */
using UnityEngine;
using System.Collections;

public class UIPanelMoreGameContents : MonoBehaviour 
{
	public UITexture m_tex;

    string m_strLinkURL;
    string m_strImageURL;
    string m_strTitle;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(gameObject, onClickLinkGame);
	}
	// Use this for initialization
	void Start () 
	{
	}
	
	public void initialize(string linkURL, string imageURL, string title)
	{
        m_strLinkURL = linkURL;
        m_strImageURL = imageURL;
        m_strTitle = title;

        Texture2D texdata = null;
        if (GameDefine.Define.Instance.GetImageFromLocal(m_strImageURL, ref texdata))
        {
            m_tex.mainTexture = texdata;
        }
        else
        {
            StartCoroutine(onLoadImageURL(m_strImageURL));
        }
    }

	IEnumerator onLoadImageURL(string url)
	{
        // A 4x4 placeholder is shown until the download finishes. On a download error the
        // placeholder stays; on success the image is loaded into it and saved locally for next
        // time.
        m_tex.mainTexture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
		while(true)
		{					
			WWW www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) yield break;
			www.LoadImageIntoTexture((Texture2D)m_tex.mainTexture);
            GameDefine.Define.Instance.SaveImageToLocal(url, (Texture2D)m_tex.mainTexture);
            yield break;
        }
	}

    void onClickLinkGame(GameObject go)
    {
        GameDefine.Define.Instance.ConnectReviewPage_Android("com" + m_strLinkURL);
    }
}
