/*
 * Lazy singleton that keeps mission progress for the entries in StaticData.MissionTable. Creating
 * it checks every mission once and resets any daily mission not in progress when its stored
 * completion time lies on an earlier day: count to zero, state back to Going, time cleared and
 * saved under "By". IncreaseEventCount advances a Going mission by one; reaching the target moves
 * it to GetReward, records the completion time for daily missions and flags the lobby label for
 * refresh. The daily reset depends on that recorded time and runs only when the instance is first
 * created.
 */
using UnityEngine;
using System;


public class MissionManager        				
{
    private static MissionManager m_instance;

    public MissionManager()
    {
        // each mission will be checked
        for (int i = 0; i < StaticData.MissionTable.Instance.GetInfo.Count; i++)
        {
            CheckDayMissionTime(StaticData.MissionTable.Instance.GetInfo[i]);
        }
    }

    public static MissionManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new MissionManager();
            }
            return m_instance;
        }
    }

    void CheckDayMissionTime(StaticData.iMission db)
    {
        //if the type is not day
        if(db.Type != (int)StaticData.iMission.eType.Day)
        {
            return;
        }
        if(db.GetState() != StaticData.iMission.eState.Going)
        {   
            //mission count will be reset everyday
            int remainDay = GameDefine.Define.Instance.GetDayCount(System.DateTime.Now, DateTime.FromBinary(GameDefine.Define._missionTime.At(db.ID)));
            if(remainDay>0) // if the day is changed..
            {
                // For mission ID 8, once at least five word entries are enabled and entry 8 is at
                // least Complete, a new word is chosen and saved under "Bz" before the reset.
                if (db.ID == 8 && StaticData.WordMission.Instance.GetCurrentWordEnableCount() >= 5&&StaticData.MissionTable.Instance.GetInfo[8].GetState()>=StaticData.iMission.eState.Complete)
                {
                    StaticData.WordMission.Instance.SelectNewWord();	
                    GameDefine.Define.Instance.save_information("Bz",false);
                }

                db.SetCount(0);
                db.SetState(StaticData.iMission.eState.Going);
				
                GameDefine.Define._missionTime.SetAt(db.ID, 0);	
                GameDefine.Define.Instance.save_information("By",false);	
            }						
        }
    }

	public void IncreaseEventCount(int index)
    {
        StaticData.iMission data = StaticData.MissionTable.Instance.GetInfo[index];
        if(data.GetState()==StaticData.iMission.eState.Going)
        {
            int count = data.GetCount();
            // The count stops at the target, so later calls change nothing; for a target of 3 the
            // counts go 0, 1, 2, 3, and at 3 the state becomes GetReward.
            if (count < data.Count)
            {
                int newCount = count + 1;
                data.SetCount(newCount);
                    
                if(newCount >= data.Count)
                {
                    data.SetState( StaticData.iMission.eState.GetReward);
                    if(data.Type == (int)StaticData.iMission.eType.Day)
                    {
                        GameDefine.Define._missionTime.SetAt(data.ID, DateTime.Now.ToBinary());						
                        GameDefine.Define.Instance.save_information("By",false);							
                    }
                    UIPanelLobby._UpdateLabel = true;										
                }
            }
        }
    }
}
