/*
 * Title screen. While enabled it toggles the "press" prompt every 0.7 seconds, and its button
 * fades into the GameLobby scene.
 */
using UnityEngine;

public class UIPanelTitle : UIPanelBasic
{
    [SerializeField]
    private GameObject m_btnNext;
    [SerializeField]
    private GameObject m_obPressTab;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnNext, onClickNext);
    }

    void Start()
    {
        
    }

    void OnEnable()
    {
        // The blink starts on every enable. CancelInvoke in OnDisable stops it, so repeated
        // enables do not stack timers.
        InvokeRepeating("PressAnyTab", 0.7f, 0.7f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void PressAnyTab()
    {
        m_obPressTab.SetActive(!m_obPressTab.activeSelf);
    }

    private void onClickNext(GameObject go)
    {
        AutoFade.LoadLevel("GameLobby", 1f, 0.5f, Color.black);
    }
}
