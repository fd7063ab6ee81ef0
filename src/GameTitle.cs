/*
 * Shows the title scene briefly, then after half a second starts a 0.1-second black fade into the
 * lobby through AutoFade.
 */
using UnityEngine;

///----------------------------------------------------
/// Start() 후 0.5초 뒤 NextScene함수로 
/// GameLobby 씬을 불러와서 보여줌
///----------------------------------------------------
public class GameTitle : GameBasic
{
	static GameTitle	m_instance;
	public GameTitle()
	{}

	public static GameTitle Instance
	{
		get
		{
			return(m_instance);
		}
	}

	void Awake()
	{
		m_instance = this;
	}

	void Start()
	{
		// Invoke looks up NextScene by name, so renaming that method breaks the delayed change.
		Invoke("NextScene", 0.5f);
	}

	void OnDestroy()
	{
		m_instance = null;
	}

	void NextScene()
	{
		AutoFade.LoadLevel( "GameLobby", 0.1f, 0.1f, Color.black );
	}
}
