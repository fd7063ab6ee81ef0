/*
 * Serves as a reusable message box with three layouts: a notice with no action buttons, a single
 * centered OK, or OK plus Cancel. Show picks the buttons, text and callbacks, and each button runs
 * its callback before closing the box.
 */
using UnityEngine;

using GameDefine;
public class UIPanelMessagebox : UIPanelBasic {
	public enum eType {
		Notic,
		OneButto,
		TowButto
	}

	//! Delegate Function
	private Define.voidDelegate m_delegateOKCallback;
	private Define.voidDelegate m_delegateNOCallback;

	private eType m_type;

	[SerializeField]
	private GameObject m_btbCancel;
	[SerializeField]
	private GameObject m_btnOK;
	[SerializeField]
	private GameObject m_btnCenterOK;
	[SerializeField]
	private GameObject m_btnExit;

	[SerializeField]
	private UILabel m_strContent;
	[SerializeField]
	private UILabel m_strOK;
	[SerializeField]
	private UILabel m_strCancel;

	void Awake () {
		Define.Instance.AddClickEventListener( m_btnOK, onClickOK );
		Define.Instance.AddClickEventListener( m_btnCenterOK, onClickOK );
		Define.Instance.AddClickEventListener( m_btbCancel, onClickCancel );

		Define.Instance.AddClickEventListener( m_btnExit, onClickExit );
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Only the OK callback is cleared here; the cancel one stays until the next Show replaces it.
	/// </summary>
	void OnDisable(){
		m_delegateOKCallback = null;
	}

	public void Show(eType type, string strContent, Define.voidDelegate OKcallback = null, Define.voidDelegate NOcallback = null) {
		// Captions are reset to localized OK and Cancel only for button layouts; a notice leaves
		// them as last set, and a SetOKCancelText call after Show overrides them.
		if( type != eType.Notic )
			SetOKCancelText( Localization.Get("OK"), Localization.Get("Cancel") );

		m_type = type;

		m_btnCenterOK.SetActive( type == eType.OneButto );
		m_btnOK.SetActive( type == eType.TowButto );
		m_btbCancel.SetActive( type == eType.TowButto );

		m_strContent.text = strContent;

		m_delegateOKCallback = OKcallback;
		m_delegateNOCallback = NOcallback;

		OnIn();
	}

	public void SetOKCancelText(string strOK, string strCancel)
	{
		m_strOK.text = strOK;
		m_strCancel.text = strCancel;
	}

	//! Event Function
	void onClickOK(GameObject go) {
		if( m_delegateOKCallback != null ) 
			m_delegateOKCallback();

		OnOut();
	}

	void onClickCancel(GameObject go) {
		if( m_delegateNOCallback != null ) 
			m_delegateNOCallback();

		OnOut();
	}

	/// <summary>
	/// The exit control closes only a notice, so the button layouts must be closed with OK or
	/// Cancel.
	/// </summary>
	void onClickExit(GameObject go) {
		if( m_type == eType.Notic )
			OnOut();
	}
}
