/*
 * Runs a text entry panel. Enabling it clears the label, opens or reactivates the touch-screen
 * keyboard and focuses the NGUI input. Disabling it closes and drops the keyboard, so the next
 * enable opens a fresh one. getMessage copies the input label's text into m_strName. The ad
 * callbacks hide the loading bar and resume background audio, and success also closes the panel.
 */
using UnityEngine;
using GameDefine;

public class UIPanelCheat : UIPanelBasic {
	public static int _EnemyHp = 0;

	[SerializeField]
	GameObject	m_btnExit;
	[SerializeField]
	GameObject	m_btnOK;
	[SerializeField]
	UILabel		m_strName;
	[SerializeField]
	UIInput		m_input;

	TouchScreenKeyboard	m_keyboard;
	string				m_strAccountAdmin;
	bool				m_enemyHPCheat;

	void Awake() {
		Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
		Define.Instance.AddClickEventListener(m_btnOK, onClickOK);
	}

	// Use this for initialization
	void Start () {
	}

	void OnEnable() {
		m_strName.text = string.Empty;
		EnableKeyboard();
	}

	void OnDisable() {
		if( m_keyboard != null) {
			m_keyboard.active = false;
			m_keyboard = null;
		}
	}

	void FixedUpdate() {
	}

	public	void Show() {
		OnIn();
	}

	/// <summary>
	/// Reuses the existing keyboard when there is one, and opens a new one only after OnDisable has
	/// cleared it.
	/// </summary>
	void EnableKeyboard() {
		if( m_keyboard == null)
			m_keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
		else if( !m_keyboard.active)
			m_keyboard.active = true;

		m_input.enabled = true;
		// Clears and selects the input, so typing starts empty each time.
		m_input.Set(string.Empty);
		m_input.isSelected = true;
		m_strName.text = string.Empty;
	}

	public void getMessage() {
		m_strName.text = m_input.label.text;
	}

	void onClickExit(GameObject go) {
		OnOut();
	}

	void onClickOK(GameObject go) {
	}

	void ShowUnityAdsVideoSuccess() {
		GameLobby.Instance.ShowLoadingBar(false);
		AudioManager.Instance.ResumeBGA();
		OnOut();
	}

	void ShowUnityAdsVideoFailed() {
		GameLobby.Instance.ShowLoadingBar(false);
		AudioManager.Instance.ResumeBGA();
	}
}
