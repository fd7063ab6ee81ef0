/*
 * Toggle button: a click, registered through GameDefine.Define's click listener in Awake, flips
 * m_isOn, swaps the background sprite and shows the matching on or off label, then passes the new
 * state to delegateClick; SetBackground changes the state without raising it.
 */
using UnityEngine;


public class UISliderButton : MonoBehaviour {
	
	public delegate void VoidDelegate(bool isOn);
	
	public VoidDelegate 				delegateClick;
	
	[SerializeField]
	private UISprite					m_background;
	
	[SerializeField]
	private UILabel						m_strOn;
	
	[SerializeField]
	private UILabel						m_strOff;
	
	[SerializeField]
	private string						m_strBackOn;
	
	[SerializeField]
	private string						m_strBackOff;
	
	[SerializeField]
	private	bool						m_isOn = false;
	
	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(gameObject, onClick);
	}
	void Start () {
	}
	void OnEnable()
	{
	}
	
	public void SetBackground(bool isOn)
	{
		m_isOn 						= isOn;
		
		m_background.spriteName		= (m_isOn == true) ? m_strBackOn : m_strBackOff;
		
		m_strOn.gameObject.SetActive(m_isOn);
		m_strOff.gameObject.SetActive(!m_isOn);
	}
	
	void onClick(GameObject go)
	{
		SetBackground(!m_isOn);
		
		if(delegateClick != null)
		{
			delegateClick(m_isOn);
		}
	}
	
}
