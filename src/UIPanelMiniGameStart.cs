/*
 * Start prompt shared by both mini-games. Show records which game (0 or 1) is pending and
 * activates only the matching content object. Start calls that game panel's StartGame, Exit closes
 * the game panel without starting it, and both then close this prompt.
 */
using UnityEngine;

public class UIPanelMiniGameStart : UIPanelBasic
{
    [SerializeField] private GameObject m_btnStart;
    [SerializeField] private GameObject m_btnExit;
    [SerializeField] private GameObject[] m_obContent;

    int m_selectType;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_btnStart, onClickStart);
		GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
    }
	// Use this for initialization
	void Start()
	{
	}
	
	public void Show(int type)
	{
        m_selectType = type;
        m_isDisableBackKey = true;
        for (int i = 0; i < m_obContent.Length; ++i)
        {
            // Only the entry whose index equals type is shown; a type outside the array leaves all
            // entries hidden.
            m_obContent[i].SetActive(type == i);
        }
		OnIn();
	}

	void onClickStart(GameObject go)
	{
        GameLobby.Instance.play_wave("button02");
        if (m_selectType == 0)
        {
            var ob = GameLobby.Instance.GetPanel<UIPanelMiniGame00>("PanelMiniGame00");
            ob.StartGame();
        }
        else if (m_selectType == 1)
        {
            var ob = GameLobby.Instance.GetPanel<UIPanelMiniGame01>("PanelMiniGame01");
            ob.StartGame();
        }
        OnOut();
	}
	/// <summary>
	/// Closing here skips StartGame, so no play time or count is recorded.
	/// </summary>
	void onClickExit(GameObject go)
	{
        GameLobby.Instance.play_wave("button03");
        if (m_selectType == 0)
        {
            var ob = GameLobby.Instance.GetPanel<UIPanelMiniGame00>("PanelMiniGame00");
            ob.OnOut();
        }
        else if (m_selectType == 1)
        {
            var ob = GameLobby.Instance.GetPanel<UIPanelMiniGame01>("PanelMiniGame01");
            ob.OnOut();
        }

        OnOut();
	}
}
