/*
 * Provides an abstract scene base for the game: a name-keyed object pool, a cache of UI panels
 * loaded from Resources, sound-effect lookup by clip name, and a per-frame background music fade.
 * Pooled objects are reused when an inactive object with the same short name exists; otherwise
 * they are instantiated and recorded, and RemoveObjectOfPool later destroys those left inactive
 * too long. Panels are created once, parented under the 2D camera, and then only shown or sent
 * OnOut. The message box and loading bar helpers all go through GetPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GameDefine;

public abstract class GameBasic : MonoBehaviour
{
	/// <summary>
	/// Pool record: removeTime is the realtimeSinceStartup of the object's last activation, which
	/// is what the expiry check measures from.
	/// </summary>
	public struct iPoolObject
	{
		public GameObject go;
		public float removeTime;
		public string strName;
	}
	
	/// <summary>
	/// GetPanel and ConvertTouchPositionToUIPosition use index 0, so at least one camera must be
	/// assigned.
	/// </summary>
	public Camera[] m_camera;					// 0:2d / 1:3d 
	
	public AudioClip[] m_audioClips;			// index [0] : Front Ground or Back ground 
	public AudioClip m_bgm;
	public EasyMotion2D.SpriteRenderModeSetting[] m_alphaBlendMode;
		
	/// <summary>
	/// Linear list searched by GameObject name, so lookups cost O(n) in the pool size.
	/// </summary>
	protected List<iPoolObject> m_arrPoolObject = new List<iPoolObject>();
	protected Dictionary<string, UIPanelBasic> m_dictPanel = new Dictionary<string, UIPanelBasic>();
	
	protected bool m_once = false;
	protected bool m_bgmfade = false;
	
	protected float m_timerRemove = 0f;
	/// <summary>
	/// Seconds, compared against realtimeSinceStartup differences.
	/// </summary>
	protected const int RemoveTime = 60;	// 60 == 1min 
	
	void Start()
	{
		
		
	}

	/// <summary>
	/// Must be called every frame by a subclass once m_bgmfade is set. Volume falls by deltaTime
	/// per frame, so a source at volume 1 goes silent in about one second, is then stopped, and the
	/// flag clears so later calls do nothing.
	/// </summary>
	protected void update_bgmfade(AudioSource audiosource)
	{
		if (m_bgmfade)
		{
			if (audiosource.volume > 0)
			{
				audiosource.volume -= Time.deltaTime;
				
				if (audiosource.volume <= 0)
				{
					audiosource.volume = 0;
					
					audiosource.Stop();
					
					m_bgmfade = false;					
				}
			}
		}
	}
	
	protected IEnumerator InvokePlayWaveForSecond(string strName, float fTime)
	{
		yield return new WaitForSeconds(fTime);
		
		play_wave(strName);
	}
	
	public virtual void PlayWaveForSecond(string strName, float fTime)
	{
		StartCoroutine( InvokePlayWaveForSecond(strName, fTime) );
	}
	
	/// <summary>
	/// Returns the first clip whose name matches exactly, or null when none does; the volume is
	/// passed through to AudioManager.
	/// </summary>
	public virtual AudioClip play_wave(string strName, float volume=1)
	{
        for (int i = 0, cnt = m_audioClips.Length; i < cnt; ++i)
        {
        	AudioClip source = m_audioClips[i];
			
        	if (source != null && source.name == strName)
			{
				AudioManager.Instance.PlayAudioClip(source, false, true, volume, 0f);
				
				return source;
			}
        }

        return null;
	}
	
	public GameObject CreateGameObject(string strPath, Transform parent, Vector3 p, Vector3 s)
	{
		// Spawned far off screen at (10000, 10000) so it is not seen at a wrong spot before being
		// moved below.
		GameObject go = Instantiate(Resources.Load(strPath), new Vector3(10000, 10000), Quaternion.identity) as GameObject;
		
		if (parent != null)
		{
			go.transform.parent = parent;				
		}
		// World position, applied after parenting, so the parent does not shift it.
		go.transform.position = p;										
		go.transform.localScale = s;												
		
		return go;
	}
	
	public GameObject CreateObjectOfPool(string strName, Transform parent=null)
	{
		// Pulls the object far off screen; callers such as CreateEasy2DEffect set the real
		// position afterwards.
		Vector3 position = new Vector3(10000, 10000, 0);
		
		return CreateObjectOfPool(strName, position, parent);
	}	
	
	public GameObject CreateObjectOfPool(string strName, Vector3 position, Transform parent=null)
	{
		string strObjectName = strName;
		
		// Pool keys drop any folder prefix, e.g. "Effects/Hit" is looked up as "Hit", which
		// matches the instance name after "(Clone)" is stripped.
		if (strObjectName.Contains("/"))
		{
			strObjectName = strObjectName.Remove(0, strObjectName.LastIndexOf("/")+1);
		}
		
		GameObject go = null;
		
		for (int i = 0; i < m_arrPoolObject.Count; ++i)
		{
			if (m_arrPoolObject[i].go.name == strObjectName)
			{
				// Only inactive objects are free; an active one with the same name is still in
				// use.
				if (m_arrPoolObject[i].go.activeSelf == false)
				{
					iPoolObject newObj = m_arrPoolObject[i];
					go = newObj.go;
					// Refreshing the timestamp restarts this object's expiry window.
					newObj.removeTime = Time.realtimeSinceStartup;
					newObj.strName = go.name;
					m_arrPoolObject[i] = newObj;		
					
					break;
				}
			}
		}
		
		if (go == null)
		{
			if (parent == null)
			{
				parent = this.transform;
			}
			
			// A bare name loads from Prefabs/Gen, while a name with a slash is used as the full
			// Resources path.
			string path = "Prefabs/Gen/"+strName;

			if (strName.Contains("/"))
			{
				path = strName;
			}
			
			go = CreateGameObject(path, parent, position, Vector3.one);
			
			// Stripping "(Clone)" is what lets later calls find this object by its short name.
			if (go.name.Contains("(Clone)"))
			{
				go.name = go.name.Replace("(Clone)", string.Empty);				
			}
			
			iPoolObject newObject = new iPoolObject();
			newObject.removeTime = Time.realtimeSinceStartup;
			newObject.strName = go.name;
			newObject.go = go;			
			
			m_arrPoolObject.Add(newObject);
		}
		else if (parent != null)
		{
			// A reused object is only re-parented and moved when a parent is given; with a null
			// parent it keeps its old parent and position.
			go.transform.parent = parent;
			go.transform.position = position;										
			go.transform.localScale = Vector3.one;
		}
		
		go.SetActive(true);
		
		return go;
	}
	
	public virtual UIPanelBasic GetPanel(string prefabsName, bool isShow)
	{
		if (string.IsNullOrEmpty(prefabsName) )
		{
			return null;
		}
						
		UIPanelBasic pBasic = null;
		
		// 패널 생성, 없으면 만든다.
		if ( m_dictPanel.TryGetValue(prefabsName, out pBasic) == false )
		{
			// Only reached on the first request for this name; later calls return the cached panel
			// even if it is hidden.
			GameObject panelInstance = Instantiate(Resources.Load("Panel/"+prefabsName)) as GameObject;
		
			if (panelInstance != null)
			{
				pBasic = panelInstance.GetComponent<UIPanelBasic>();
				
				if (pBasic != null)
				{				
					pBasic.transform.parent = m_camera[0].transform;
					pBasic.transform.localPosition = Vector3.zero;
					pBasic.transform.localScale = Vector3.one;
					
					m_dictPanel.Add(prefabsName, pBasic);					
				}
				else
				{
					Destroy(panelInstance);
				}
			}						
		}
		
		if (pBasic != null && isShow)
		{
			pBasic.gameObject.SetActive(true);
		}
						
		return pBasic;
	}
	
	
	public void RemoveObjectOfPool(float dTime)
	{
		float realTime = Time.realtimeSinceStartup;
		
        // RemoveAt(i--) steps the index back so the element that shifts into slot i is still
        // checked.
        for (int i = 0; i < m_arrPoolObject.Count; ++i)
        {
			iPoolObject obj = m_arrPoolObject[i];
			
			if (obj.go.activeSelf == false)
			{
				float diff = realTime - obj.removeTime;
				
				// An object is destroyed when it has stayed inactive for at least dTime seconds
				// since its last activation.
				if (diff >= dTime)
				{
					Destroy(obj.go);
					
					m_arrPoolObject.RemoveAt(i--);
				}
			}
        }		
	}
	
	public virtual T GetPanel<T>(string prefabsName, bool isShow=true) where T : UIPanelBasic
	{
		// The cast throws InvalidCastException if the panel's component is not a T.
		return (T)GetPanel(prefabsName, isShow);
	}
	
	public virtual bool isPanelEnable(string prefabsName)
	{
		UIPanelBasic p = null;
		
		bool ret = m_dictPanel.TryGetValue(prefabsName, out p);
		
		// Unknown names are reported as not enabled rather than failing.
		if (ret && p.gameObject.activeSelf)
		{
			return true;
		}
		
		return false;
	}
	
	public virtual void ClosePanel(string prefabsName)
	{
		UIPanelBasic p = null;
		
		bool ret = m_dictPanel.TryGetValue(prefabsName, out p);
		
		if (ret && p.gameObject.activeSelf)
		{
			p.OnOut();
		}			
	}
	
	public virtual void ClosePanelAll()
	{ 
        foreach ( KeyValuePair<string, UIPanelBasic> entry in m_dictPanel)
        {
			if (entry.Value.gameObject.activeSelf)
			{
				entry.Value.OnOut();  
			}
        }
	}
	
	public int GetEnablePanelCount()
	{
		int result = 0;
		
        foreach ( KeyValuePair<string, UIPanelBasic> entry in m_dictPanel)
        {
			if (entry.Value.gameObject.activeSelf)
			{			
				// trick 
				if (entry.Value.transform.localPosition.x < 1000)
				{
					if (entry.Value.transform.localPosition.y < 1000)
					{
						result += 1;
					}		
				}			
			}
        }
		
		return result;
	}	

	public Vector3 ConvertTouchPositionToUIPosition(Transform trans)
	{
		// Screen touch point to world via the 2D camera, then into trans's local space with z
		// flattened.
		Vector3 pos = m_camera[0].ScreenToWorldPoint(InputHelper.TouchPos);		
		pos = trans.InverseTransformPoint(pos);
		pos.z = 0;			
		
		return pos;
	}
	
	public virtual void ShowLoadingBar(bool isShow)
	{
		// Showing activates the panel through GetPanel before OnIn plays.
		UIPanelBasic p = GetPanel<UIPanelBasic>("PanelLoading", isShow);
		
		if (isShow)
		{
			p.OnIn();
		}
		else
		{
			p.OnOut();
		}
	}	
	
	public virtual void ShowNoticMessagebox(string msg)
	{
		UIPanelMessagebox messagebox = GetPanel<UIPanelMessagebox>("PanelMessagebox");	
		messagebox.Show(UIPanelMessagebox.eType.Notic, msg, null, null);
	}
	
	public virtual void ShowOneButtonMessagebox(string msg, Define.voidDelegate callback=null)
	{
		UIPanelMessagebox messagebox = GetPanel<UIPanelMessagebox>("PanelMessagebox");	
		messagebox.Show(UIPanelMessagebox.eType.OneButto, msg, callback, null);
	}
	
	public virtual void ShowTwoButtonMessagebox(string msg, Define.voidDelegate YesCallback, Define.voidDelegate NoCallback=null)
	{
		UIPanelMessagebox messagebox = GetPanel<UIPanelMessagebox> ("PanelMessagebox");
		messagebox.Show(UIPanelMessagebox.eType.TowButto, msg, YesCallback, NoCallback);
	}
	
	public GameObject CreateEasy2DEffect(string strName, Vector3 p)
	{
		GameObject go = CreateObjectOfPool(strName);
		go.transform.localPosition = p;
		
		// The prefab must carry an OnceAnimation component.
		go.GetComponent<OnceAnimation>().initialize(false);
		
		return go;
	}	
	
	public virtual void UpdateTimeSecond()
	{
	}	
	
	public virtual void did_fade_end()
	{
	}
}
