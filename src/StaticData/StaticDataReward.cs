/*
 * Loads stage reward definitions once from the encrypted BSReward resource into a shared list and
 * looks rewards up by stage number. Claim state is kept outside this table, in
 * GameDefine.Define._rewardState: a positive entry means the reward at that index was received.
 * Marking a reward as received writes that state and saves it immediately.
 */
using System;
using System.Collections.Generic;
using GameDefine;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace StaticData
{
    public class iReward
    {
        public enum eType
        {
            Gold = 0,
            Gem = 1,
            Rune = 2
        }
        ;
        public int ID;
        public int WrdRType;
        /// <summary>
        /// ObscuredInt, from the anti-cheat library, holds the stage number in masked form in
        /// memory; the int assignment and cast below convert it implicitly.
        /// </summary>
        public ObscuredInt StageNo;
        /// <summary>
        /// Built from the cell text by the BigInteger constructor, so reward amounts are not
        /// limited to the int range.
        /// </summary>
        public BigInteger WrdReward;

        public iReward()
        {
        }

        public int GetRewardType()
        {
            return WrdRType;
        }

        public BigInteger GetRewardCoin()
        {
            return WrdReward;
        }
    }

    public class RewardTable
    {
        private static RewardTable m_instance;

        private List<iReward> m_arrInfo = new List<iReward>();

        public RewardTable()
        {
        }

        public static RewardTable Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new RewardTable();
                return m_instance;
            }
        }

        public List<iReward> GetInfo
        {
            get
            {
                // An empty list means "not loaded", so a missing or empty resource causes a reload
                // attempt on every access.
                if (m_arrInfo.Count == 0)
                    LoadSchemaData();
                return m_arrInfo;
            }
        }
        public void LoadSchemaData()
        {
            if (m_arrInfo.Count > 0)
                return;
            TextAsset xmlFile = Resources.Load("Data/BSReward") as TextAsset;
            if (xmlFile != null)
            {
                iReward tempData = new iReward();
                bool bStart = false;
                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PushEncryptor.Decrypt(xmlFile.text)));
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
                while (reader.Read())
                {
                    // Each Table1 element is one reward row: its start creates a fresh record and
                    // its end appends it, even if some fields were missing.
                    if (reader.Name == "Table1")
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            bStart = true;
                            tempData = new iReward();
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            bStart = false;
                            m_arrInfo.Add(tempData);
                        }
                    }

                    if (bStart && reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        string section = reader.Name;
                        switch (section)
                        {
                            case "ID":
                                // int.Parse throws on empty or non-numeric text, which stops the
                                // whole load at that point.
                                if (reader.Read()) tempData.ID = int.Parse(reader.Value);
                                break;
                            case "WrdRType":
                                if (reader.Read()) tempData.WrdRType = int.Parse(reader.Value);
                                break;
                            case "StageNo":
                                if (reader.Read()) tempData.StageNo = int.Parse(reader.Value);
                                break;
                            case "WrdReward":
                                if (reader.Read()) tempData.WrdReward = new BigInteger(reader.Value);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first row whose StageNo equals stg. If no row matches, it
        /// returns false and leaves data exactly as the caller passed it. For example, with rows
        /// for stages 10 and 20, stg 20 sets data to the second row and returns true.
        /// </summary>
        public bool GetReward(int stg, ref iReward data)
        {
            bool bResult = false;

            for (int i = 0; i < GetInfo.Count; i++)
            {
                iReward temp = GetInfo[i];
                if ((int)temp.StageNo == stg)
                {
                    data = temp;
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        public bool isReceived(int index)
        {
            // Only the sign matters: zero or a negative value means not received, and any positive
            // value means received.
            int st = GameDefine.Define._rewardState.At(index);
            return st > 0;
        }

        public void EnableReceived(int index)
        {
            // UnityEngine.Random.Range with int arguments excludes the maximum, so x is between 1
            // and 99. It is always positive, which is all isReceived checks.
            int x = UnityEngine.Random.Range(1, 100);
            GameDefine.Define._rewardState.SetAt(index, x);

            // Persists the change right away through save_information. The meaning of the "Bp" key
            // and the false argument lies outside this code.
            GameDefine.Define.Instance.save_information("Bp", false);
        }

    }
}
