/*
 * Acts as the in-between step of a scene change: it frees memory, then loads the scene named in
 * m_to_idx.
 */
using UnityEngine;
using System.Collections;
///----------------------------------------------------
/// 메모리 정리 후 m_to_idx에 지정된 씬을 불러옴
///----------------------------------------------------
public class GameToChange : MonoBehaviour 
{
	void Awake() 
	{
	}

	void OnDestroy() 
	{
	}

	void Start () //이름으로 LoadGameLevel 코루틴 실행
	{
		StartCoroutine( "LoadGameLevel" );
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	/// <summary>
	/// AutoFade writes this before loading the in-between scene; "GameLogo" is used only if it was
	/// never set.
	/// </summary>
	public static string		m_to_idx = "GameLogo";

	IEnumerator LoadGameLevel()
	{
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();

		// The short waits let collection finish before unused assets are unloaded and the target
		// loads.
		yield return new WaitForSeconds(0.2f);
		Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0.2f);
		UnityEngine.SceneManagement.SceneManager.LoadScene(m_to_idx);
	}
}
