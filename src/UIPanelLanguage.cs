/*
 * Lets the player pick one of eight languages, marking the choice by moving a check mark onto the
 * chosen button. A different choice needs confirming, after which it is saved, applied and the
 * lobby scene is reloaded. Keeping the current language just closes the panel.
 */
using UnityEngine;

public class UIPanelLanguage : UIPanelBasic {

	[SerializeField]
	GameObject m_btnOK;
	[SerializeField]
	GameObject m_btnExit;
	[SerializeField]
	GameObject[] m_btnLanguage;
	[SerializeField]
	GameObject m_obCheck;

	int m_select;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener (m_btnOK, onClickOK);
		GameDefine.Define.Instance.AddClickEventListener (m_btnExit, onClickExit);
		for (int i = 0; i < 8; i++) {
			GameDefine.Define.Instance.AddClickEventListener (m_btnLanguage[i], onClickLanguage);
		}
	}

	void Start () {
	
	}
	
	void OnEnable () {
		// Each opening starts again from the stored language and discards any unconfirmed pick.
		m_select = GameDefine.Define._language;
		SetCheckObject (m_select);
	}

	void OnDisable()
	{

	}

	void SetCheckObject (int select)
	{
		// Reparenting makes the check mark follow the chosen button at a fixed corner offset.
		m_obCheck.transform.parent = m_btnLanguage [select].transform;
		m_obCheck.transform.localScale = Vector3.one;
		m_obCheck.transform.localPosition = new Vector3 (60f, 17f, 0f);
	}

	public void Show ()
	{
		OnIn ();
	}

	void onOKCallback()
	{
		GameDefine.Define._language = m_select;
		GameDefine.Define.Instance.save_option ();
		GameDefine.Define.Instance.SettingLanguage ();
		AutoFade.LoadLevel ("GameLobby", 0.5f, 0.5f, Color.black);
	}

	void onNoCallback()
	{
		// Declining the dialog closes the whole language panel, not only the dialog.
		OnOut ();
	}

	void onClickOK (GameObject go)
	{
		if (GameDefine.Define._language != m_select) {
			GameLobby.Instance.ShowTwoButtonMessagebox (Localization.Get ("ChangeLang"), onOKCallback, onNoCallback);
		}
		else {
			OnOut ();
		}
	}

	void onClickExit (GameObject go)
	{
		OnOut ();
	}

	void onClickLanguage (GameObject go)
	{
		// A button that is not found falls back to index 0.
		int select = 0;
		for (int i = 0; i < 8; i++) {
			if (go == m_btnLanguage[i]) {
				select = i;
				break;
			}
		}
		m_select = select;
		SetCheckObject (m_select);
	}
}
