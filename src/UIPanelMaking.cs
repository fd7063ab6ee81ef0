/*
 * Runs a timed crafting progress bar with an animated Making label, then passes the content given
 * to Show on to the done panel and closes.
 */
using UnityEngine;
using GameDefine;

public class UIPanelMaking : UIPanelBasic {
	[SerializeField]
	private UISprite m_progress;
	[SerializeField]
	private UILabel m_strRun;

	private int m_count;
	private UIPanelWeaponContent m_data;
	
	private float m_value;

	void Awake() {
	}

	// Use this for initialization
	void Start () {
	}

	void OnEnable() {
		m_count = 0;

		InvokeRepeating("onProgress", 0.3f, 0.3f);
	}
	void OnDisable() {
		CancelInvoke();
	}

	public void Show(UIPanelWeaponContent db) {
		m_data = db;
		
		m_value = 0;
		m_progress.fillAmount = 0.0f;
	}

	void Update () {
		bool isOut = false;
		// Fills at 30 units per second, so the bar reaches 100 after about 3.3 seconds, where it
		// is clamped and the handoff happens that frame.
		m_value += Time.deltaTime * 30;
		if( m_value >= 100.0f ) {
			m_value = 100.0f;
			isOut = true;
		}
		
		m_progress.fillAmount = m_value / 100.0f;

		if( isOut ) {
			UIPanelMakingDone panel = GameLobby.Instance.GetPanel<UIPanelMakingDone>("PanelMakingDone");
			panel.Show( m_data );

			OnOut();
		}
	}

	void onProgress() {
		string strDot = ".";

		// Cycles through one, two and three dots every 0.3 seconds, restarting at one dot each
		// time the panel is enabled.
		if(m_count % 3 == 0)		strDot = ".";
		else if( m_count % 3 == 1)	strDot = "..";
		else if( m_count % 3 == 2)	strDot = "...";

		m_strRun.text = Localization.Get ("Making") + strDot;
		++m_count;
	}

	public override void onAnimationEvent( string strName ) {
		GameLobby.Instance.play_wave("hammer");
	}
}
