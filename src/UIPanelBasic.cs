/*
 * Base for pop-up panels: OnIn replays the intro animation at full scale, and OnOut shrinks the
 * panel to zero and deactivates it.
 */
using UnityEngine;

public class UIPanelBasic : MonoBehaviour {
	public	bool		m_isDisableBackKey;
	public	Animation	m_popupIntro;
	protected	bool	m_once;

	public	virtual void OnIn() {
		if(m_popupIntro != null) {
			m_popupIntro.transform.localScale = Vector3.one;
			m_popupIntro.Stop();
			m_popupIntro.Play();
		}
	}

	/// <summary>
	/// Deactivating the panel triggers OnDisable in subclasses, which is where they detach events
	/// and timers.
	/// </summary>
	public	virtual void OnOut() {
		if(m_popupIntro != null) {
			m_popupIntro.transform.localScale = Vector3.zero;
		}
		
		gameObject.SetActive( false);
	}

	void Awake() {
	}

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable () {
	}

	public virtual void onAnimationEvent( string strName) {
	}
}
