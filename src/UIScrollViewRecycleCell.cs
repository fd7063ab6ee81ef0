/*
 * Pooled list cell base with overridable press and restore hooks, plus profile texture and label
 * slots.
 */
using UnityEngine;


[RequireComponent (typeof (UIDragScrollView))]
public class UIScrollViewRecycleCell : MonoBehaviour {

	public UITexture  m_profile;
	public UILabel	m_strName;
	public virtual void Pressed()
	{}
	// Use this for initialization
	void Start () {

	}


	public virtual void RestoreUpdate()
	{}

}
