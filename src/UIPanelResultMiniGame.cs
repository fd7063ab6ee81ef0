/*
 * Shows the result of one of two mini-games and grants its reward. Each Show method toggles the
 * matching layout, records the type, fills the labels, adds the reward to saved totals, saves,
 * submits a leaderboard score, flags the lobby labels for refresh and brings the panel in. The
 * exit button closes the matching mini-game panel, if it is open, and then this panel.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
public class UIPanelResultMiniGame : UIPanelBasic
{
	[SerializeField] private GameObject m_btnExit = null;
	[SerializeField] private GameObject[] m_obType = null;
	[SerializeField] private UILabel m_strSuccessCount = null;
	[SerializeField] private UILabel m_strGemCount = null;
	[SerializeField] private UILabel m_strClearTime = null;
	[SerializeField] private UILabel m_strKillCount = null;
	[SerializeField] private UILabel m_strRuneCount = null;

	private int m_selectType = 0;
	//-------------------------------------------------------------------------------
	private void Awake() 
	{
		GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
	}	
	//-------------------------------------------------------------------------------
	private void Start()
	{
	}
	//-------------------------------------------------------------------------------
	public void ShowMiniGame0(int cnt, float clearTime, float mTime)
	{
		m_obType[0].SetActive(true);
		m_obType[1].SetActive(false);
		m_selectType = 0;
		
		// A clear time within 0.1 s of the limit is snapped to the limit.
		if(clearTime >= mTime-0.1f) { clearTime = mTime; }

		// Splits milliseconds into seconds and hundredths: 12.345 s gives 12345, then 12 and 34,
		// shown as 12:34; the leaderboard receives the millisecond value.
		long time = (int)(clearTime*1000);
		long sec = time/1000;
		long minSec = (time-sec*1000)/10;

		m_strSuccessCount.text = cnt.ToString();
		m_strGemCount.text = cnt.ToString();
		m_strClearTime.text = string.Format("{0:00}:{1:00}", sec, minSec.ToString("D2"));
		
		// The gems awarded equal the success count.
		GameDefine.Define._gemCount.Int += cnt;
		GameDefine.Define.Instance.save_information("Bd", false);
		Prime31.PlayGameServices.submitScore("LEADERBOARD_ID_MINIGAME0", time, string.Empty);
		UIPanelLobby._UpdateLabel = true;

		OnIn();
	}
	//-------------------------------------------------------------------------------
	public void ShowMiniGame1(int cnt)
	{
		m_obType[1].SetActive(true);
		m_obType[0].SetActive(false);
		m_selectType = 1;

		// One rune per 10 kills with a minimum of one: 37 gives 3, and 5 gives 1.
		int rune = cnt/10;
		if(rune < 1) { rune = 1; }

		m_strKillCount.text = cnt.ToString();
		m_strRuneCount.text = rune.ToString();
		
		GameDefine.Define._runePieceCount.Int += rune;
		GameDefine.Define.Instance.save_information("Cf", false);
		Prime31.PlayGameServices.submitScore("LEADERBOARD_ID_MINIGAME1", (long)cnt, string.Empty);
		UIPanelLobby._UpdateLabel = true;

		OnIn();
	}
	//-------------------------------------------------------------------------------
	void onClickExit(GameObject go)
	{
		GameLobby.Instance.play_wave("button02", 1f);
		// Closes only the mini-game panel that matches the last shown result.
		if(m_selectType == 0)
		{
			if(GameLobby.Instance.isPanelEnable("PanelMiniGame00"))
			{
				GameLobby.Instance.GetPanel<UIPanelMiniGame00>("PanelMiniGame00", true).OnOut();
			}
		}
		else if(m_selectType == 1)
		{
			if(GameLobby.Instance.isPanelEnable("PanelMiniGame01"))
			{
				GameLobby.Instance.GetPanel<UIPanelMiniGame01>("PanelMiniGame01", true).OnOut();
			}
		}
		OnOut();
	}
}
//------------------------------------------------------------------------------- end of file
