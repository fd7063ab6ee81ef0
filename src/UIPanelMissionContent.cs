/*
 * One mission row. Initialize reads the mission at its index, enables the reward button, and fills
 * the icon, the name with progress, the description, the reward and the state text. Claiming a
 * reward adds it to gems and saves. Mission 6 also offers a two-button prompt while still in
 * progress, and confirming it raises its count and refreshes the row.
 */
using UnityEngine;
using System;

public class UIPanelMissionContent : MonoBehaviour
{
	[SerializeField] private GameObject m_btnReward;
	[SerializeField] private UISprite m_portrait;
	[SerializeField] private UILabel m_strCoin;
	[SerializeField] private UILabel m_strReward;
	[SerializeField] private UILabel m_strName;
	[SerializeField] private UILabel m_strDesc;

	int m_index;
	
	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_btnReward, onClickGetReward);
	}
	// Use this for initialization
	void Start()
	{
	}
	
	public void Initialize(int index)
	{
		m_index = index;
		var mission = StaticData.MissionTable.Instance.GetInfo[m_index];
		StaticData.iMission.eState eState = mission.GetState();
		int count = mission.GetCount();
		bool isReward = mission.GetState() == StaticData.iMission.eState.GetReward ? true : false;
		// Mission 6 compares by enum order, enabling the button for every state up to and
		// including GetReward.
		if (m_index == 6) { isReward = mission.GetState() <= StaticData.iMission.eState.GetReward ? true : false; }
		GameDefine.Define.Instance.SetButtonEnable(m_btnReward, isReward);

		m_portrait.spriteName = "mission_icon" + m_index.ToString("D2");
		m_strName.text = Localization.Get("MissionName" + m_index.ToString("D2"));
		m_strDesc.text = Localization.Get("MissionDesc" + m_index.ToString("D2"));
		m_strCoin.text = mission.Reward.ToString();

		// Appends progress such as (3/5) from the current count and the target.
		m_strName.text += string.Format("({0}/{1})", count, mission.Count);

		string strState = "Going";
		if (eState == StaticData.iMission.eState.GetReward) strState = "RewardGet";
		else if (eState == StaticData.iMission.eState.Complete) strState = "RewardComplete";

		m_strReward.text = Localization.Get(strState);
	}
    void RecommendOK()
    {
		MissionManager.Instance.IncreaseEventCount(6);
		Initialize(6);
    }
	void onClickGetReward(GameObject go)
	{
		var mission = StaticData.MissionTable.Instance.GetInfo[m_index];
		if (mission.GetState() == StaticData.iMission.eState.GetReward)
		{
            int type = mission.Type;
            // Type 0 missions restart at count 0 and Going so they can be claimed again; other
            // types are marked Complete.
            if (type == 0)
            {
                mission.SetCount(0); ;
                mission.SetState(StaticData.iMission.eState.Going);
            }
            else
            {
                mission.SetState(StaticData.iMission.eState.Complete);
            }
            GoogleAnalytics.SendEvent("Mission", type.ToString());
            // The reward is added as gems and saved under the key Bd; the lobby flag asks the
            // lobby to refresh its labels.
            GameDefine.Define._gemCount.Int += (int)mission.Reward;
            GameDefine.Define.Instance.save_information("Bd", false);
            GameLobby.Instance.play_wave("upgrade");

            Initialize(m_index);
            UIPanelLobby._UpdateLabel = true;
        }
        else if (mission.GetState() == StaticData.iMission.eState.Going && m_index == 6)
        {
            GameLobby.Instance.ShowTwoButtonMessagebox(Localization.Get("RecommendGame"), RecommendOK);
        }
	}
}
