/*
 * Runs scene changes from one object that survives scene loads. LoadLevel and LoadSimpleLevel
 * record the target name and start a coroutine. The coroutine raises the overlay alpha, passes the
 * name to GameToChange through its static m_to_idx, and loads build index 0. It then frees memory
 * and lowers the alpha again. Each frame, OnGUI reads m_Fading, m_alpha and the loading flags to
 * draw the overlay and the loading image.
 */
using UnityEngine;
using System.Collections;
///----------------------------------------------------
/// AutoFade.LoadLevel :: Scene전환시 페이드인 아웃 및 전환 과정 관리
///	AutoFade.cs::LoadLevel( "GameToChange"  :: 다른 Scene으로 전환시 작동
/// GameToChange.cs에서 LoadGameLevel를 불러서 최종 Scene 전환됨
///----------------------------------------------------
public class AutoFade : MonoBehaviour {
	
	static AutoFade 	m_Instance = null;
	public Material		m_Material;
	string				m_LevelIndex = "GameToChange"; //변경할 씬이름
	
	public bool			m_Fading;
	public Texture2D	m_texLoading;  //로딩 화면
	public bool			m_isLoadScreen;  
	public bool			m_didCheckLoading;  //로딩 화면 체크
	bool				m_isLoading;  //로딩화면 출력 여부
	
	Color				m_color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
	public float		m_alpha;  //페이드 알파값
	
	
	public AutoFade(){}
	public static AutoFade Instance
	{
		// AddComponent runs Awake at once, which also stores the instance, so later calls return
		// the same object.
		get 
		{
			if( m_Instance == null )
				m_Instance = new GameObject("AutoFade").AddComponent<AutoFade>();
			
			return m_Instance;
		}
	}
	
	public static bool Fading
	{
		get { return Instance.m_Fading; }
	}
	
	void Awake ()
	{
		// Keeps this object and its running coroutine alive through the LoadScene calls below;
		// without it the fade would stop halfway.
		DontDestroyOnLoad( this );  //씬이 로드되는 동안 파괴되지 않도록 개체를 표시
		m_Instance = this;
		
		var shader = Shader.Find ("Plane/No zTest"); //Plane/No zTest 쉐이더를 찾음
		m_Material = new Material (shader);
		
		m_texLoading = (Texture2D)Resources.Load("Data/tLoading", typeof(Texture2D));
	}

	public static void DrawQuad( Color aColor, float aAlpha) //페이드 알파값 세팅
	{
		Instance.m_alpha = aAlpha;
	}

	void OnGUI()
	{
		Color oldColor = GUI.color;
		if( m_Fading )
		{
			// Only the alpha comes from m_alpha; the RGB of m_color stays zero.
			m_color.a = Instance.m_alpha;
			GUI.color = m_color;

			GameDefine.Define.Instance.DrawTextureWithTexCoords(m_texLoading, 
				0, 
				0, 
				Screen.width, 
				Screen.height, 
				0,
				0,				
				 16,						 
				 16);
		}

		// Restoring the colour here means the loading screen is drawn at full opacity, whatever
		// the fade alpha is.
		GUI.color = oldColor;
		if( m_isLoadScreen && m_isLoading )
		{
			GameDefine.Define.Instance.DrawTextureWithTexCoords(m_texLoading, 
				0, 
				0, 
				Screen.width, 
				Screen.height, 
				0,
				0,			
				50,					
				50);
				
			// At 960 or wider the image stays 254 by 333 pixels. Narrower screens scale it by the
			// ratio to the target size: a width half the target gives scale_w 0.5 and an image 127
			// wide.
			if( GameDefine.Define.screenwidth >= 960 )
			{
				GameDefine.Define.Instance.DrawTextureWithTexCoords(m_texLoading, 
					Screen.width / 2 - 127, 
					Screen.height / 2 - 166, 
					254,
					333, 
					0,
					0,	
					254,
					333); //로딩 이미지를 화면 중앙에 출력
			}
			else
			{
				float scale_w = (float) GameDefine.Define.screenwidth / (float) GameDefine.Define.target_screen_width;
				float scale_h = (float) GameDefine.Define.screenheight / (float) GameDefine.Define.target_screen_height;
				
				GameDefine.Define.Instance.DrawTextureWithTexCoords(m_texLoading, 
					Screen.width / 2 - 127f * scale_w, 
					Screen.height / 2 - 166f * scale_h, 
					254f * scale_w,
					333f * scale_h, 
					0f,
					0f,	
					254f,
					 333f);
			}
		}
	}
	
	/// <summary>
	/// Once this is called, stop_loading must follow, because Fade waits for m_isLoadScreen to
	/// clear before fading back in. Until then m_Fading stays true and every LoadLevel call is
	/// ignored.
	/// </summary>
	public void start_loading() //로딩 화면의 시작
	{
		m_isLoadScreen = true;
		m_didCheckLoading = true;
	}
	
	public void stop_loading() //로딩 화면의 종료
	{
		m_isLoadScreen = false;
		m_isLoading = false;
	}
	
	IEnumerator Fade( float aFadeOutTime, float aFadeInTime, Color aColor )
	{
		float t = 0.0f;
		
		while ( t < 1.0f ) //알파값을 올리며 fade out
		{
			yield return new WaitForEndOfFrame();
			// t grows by elapsed time divided by the fade time. A 0.1 s fade at about 0.0167 s per
			// frame takes six frames, and Clamp01 stops t at exactly 1 so the loop ends.
			t = Mathf.Clamp01( t + Time.smoothDeltaTime / aFadeOutTime );
			DrawQuad (aColor, t);
		}
		
		if( m_isLoadScreen )
		{
			m_isLoading = true;  //isLoading을 참으로 바꾸고 로딩 화면 출력
			yield return new WaitForSeconds(1.0f);
		}
		// This must be set before the load, because GameToChange reads m_to_idx in its Start
		// coroutine.
		GameToChange.m_to_idx = m_LevelIndex;//전환할 씬 이름 지정
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);  //Level(different scene) load
		
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
		
		// Polls once a second, so the fade-in can start up to a second after stop_loading.
		while ( m_isLoadScreen )
		{
			yield return new WaitForSeconds(1.0f);
		}
		
		m_didCheckLoading = false;
		
		while ( t > 0.0f )  //알파값을 내리며 fade in
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Clamp01( t - Time.smoothDeltaTime / aFadeInTime );
			DrawQuad (aColor, t);
		}
		
		// Clearing m_Fading only after the fade-in lets LoadLevel accept the next request.
		m_Fading = false;
		UIEventListener._OnClickEnabledTime = 0f;

		GameObject gamestate = GameObject.FindWithTag( "GameState" );
		if( gamestate != null )
		{
			// DontRequireReceiver avoids an error when no script on that object defines
			// did_fade_end.
			gamestate.SendMessage( "did_fade_end", SendMessageOptions.DontRequireReceiver );  //fade전환이 끝나면 did_fade_end함수실행
		}
	}
	
	void StartFade( float aFadeOutTime, float aFadeInTime, Color aColor )  //A에서 B씬으로 이동
	{
		m_Fading = true;
		StartCoroutine( Fade( aFadeOutTime, aFadeInTime, aColor ) );
	}
	
	public static void LoadLevel( string aLevelName, float aFadeOutTime, float aFadeInTime, Color aColor ) //A에서 B씬으로 변경
	{
		// A request made while a change is running is dropped, not queued.
		if( Fading )
			return;
		
		Instance.m_LevelIndex = aLevelName;
		Instance.StartFade( aFadeOutTime, aFadeInTime, aColor );
	}
	
	public static void LoadSimpleLevel( string aLevelName )  //페이드 없이 씬 전환
	{
		if( Fading )
			return;
		
		Instance.m_LevelIndex = aLevelName;
		Instance.StartNotFade();
	}
	
	void StartNotFade()
	{
		StartCoroutine( NotFade() );
	}
	
	/// <summary>
	/// Does the same hand-off and cleanup as Fade, but waits one frame instead of animating alpha
	/// and never waits on the loading screen.
	/// </summary>
	IEnumerator NotFade()  //페이드 없는 씬 전환
	{
		GameToChange.m_to_idx = m_LevelIndex;
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
		
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();

		Resources.UnloadUnusedAssets();
		yield	return	new	WaitForEndOfFrame();
		
		m_didCheckLoading = false;
		m_Fading = false;
		UIEventListener._OnClickEnabledTime = 0f;
		
		GameObject gamestate = GameObject.FindWithTag( "GameState" );
		if( gamestate != null )
		{
			gamestate.SendMessage( "did_fade_end", SendMessageOptions.DontRequireReceiver );
		}
	}
}
