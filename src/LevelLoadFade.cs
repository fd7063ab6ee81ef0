/*
 * Fades the screen to an opaque texture or solid color, loads a scene by build index, then fades
 * back to transparent. Any instance, including the lazily created one from Instance, only builds a
 * separate "Fade" object that carries its own LevelLoadFade and GUITexture, and that object runs
 * DoFade. The fade object is kept alive across the scene load and destroys itself once it is
 * transparent again.
 */
using UnityEngine;
using System.Collections;

public class LevelLoadFade : MonoBehaviour
{
	//하나로만 운영하기 위해서 (복수의 Level에서 해당 컴포넌트 할당)
	private static LevelLoadFade			m_Instance					= null;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}


	/// <summary>
	/// Creates a host GameObject with this component on first access, and returns the same one
	/// while it exists.
	/// </summary>
	public static LevelLoadFade Instance
	{
		get
		{
			if(m_Instance == null)
				m_Instance = new GameObject("LevelLoadFade").AddComponent<LevelLoadFade>();
			return m_Instance;
		}
	}

	public void FadeAndLoadLevel(int level, Texture2D fadeTexture, float fadeLength)
	{
		// A null texture falls back to a plain white color fade.
		if (fadeTexture == null)
		{
			FadeAndLoadLevel (level, Color.white, fadeLength);//color fade
			return;
		}
		
		GameObject go = new GameObject ("Fade");
		go.AddComponent<LevelLoadFade> ();
		go.AddComponent<GUITexture> ();
		// In GUITexture viewport coordinates, (0.5, 0.5) is the centre of the screen.
		go.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		go.GetComponent<GUITexture>().texture = fadeTexture;

		LevelLoadFade load = (LevelLoadFade)go.GetComponent("LevelLoadFade");
		// The coroutine runs on the new object's component, so its lifetime follows that object;
		// false means the texture belongs to the caller and is not destroyed.
		load.StartCoroutine(load.DoFade(level, fadeLength, false));
	}

	public void FadeAndLoadLevel(int level, Color color, float fadeLength)
	{
		// A 1x1 texture holds the single fade color, and Apply uploads the pixel change.
		Texture2D fadeTexture = new Texture2D (1, 1);
		fadeTexture.SetPixel (0, 0, color);
		fadeTexture.Apply ();
		
		GameObject go = new GameObject ("Fade");
		go.AddComponent<LevelLoadFade> ();
		go.AddComponent<GUITexture> ();
		go.transform.position = new Vector3(0.5f, 0.5f, 1000f);
		go.GetComponent<GUITexture>().texture = fadeTexture;
		// The texture is created here, so it is kept across the scene load and destroyed by DoFade
		// at the end (true below).
		DontDestroyOnLoad (fadeTexture);

		LevelLoadFade load = (LevelLoadFade)go.GetComponent("LevelLoadFade");
		load.StartCoroutine(load.DoFade(level, fadeLength, true));
	}
	
	/// <summary>
	/// Raises alpha from 0 to 1 over fadeLength seconds, holds one frame, loads the scene, then
	/// lowers alpha back to 0. Example: with fadeLength 2 and 0.5 s elapsed, InverseLerp(0, 2, 0.5)
	/// gives alpha 0.25. With fadeLength 0 or less, both loops are skipped and alpha jumps straight
	/// to 1 and then 0.
	/// </summary>
	IEnumerator DoFade(int level, float fadeLength, bool destroyTexture)
	{
		// Without this, LoadScene would destroy the object and the second half of the fade would
		// never run.
		DontDestroyOnLoad(this.gameObject);
		Color cr = GetComponent<GUITexture>().color;
		cr.a = 0f;
		GetComponent<GUITexture>().color = cr;

		//페이드 불투명하게
		float time = 0;
		while (time < fadeLength)
		{
			time += Time.deltaTime;
			cr = GetComponent<GUITexture>().color;
			cr.a = Mathf.InverseLerp(0, fadeLength, time);
			GetComponent<GUITexture>().color = cr;
			yield return 0;
		}

		cr = GetComponent<GUITexture>().color;
		cr.a = 1f;
		GetComponent<GUITexture>().color = cr;

		yield return 0;

		UnityEngine.SceneManagement.SceneManager.LoadScene (level);
		// 페이드 투명하게

		time = 0;
		while (time < fadeLength) 
		{
			time += Time.deltaTime;
			cr = GetComponent<GUITexture>().color;
			// Swapping the bounds reverses the ramp: at 0.5 s of 2 s, alpha is 0.75.
			cr.a = Mathf.InverseLerp (fadeLength, 0, time);
			GetComponent<GUITexture>().color = cr;
			yield return 0;
		}

		cr = GetComponent<GUITexture>().color;
		cr.a = 0f;
		GetComponent<GUITexture>().color = cr;
		yield return 0;
		
		// Destroy takes effect at the end of the frame, so GetComponent on the next line still
		// finds the GUITexture.
		Destroy (this.gameObject);
		
		if (destroyTexture)
			Destroy(GetComponent<GUITexture>().texture);
	}
}
