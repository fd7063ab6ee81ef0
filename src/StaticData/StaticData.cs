/*
 * Loads the mission and rune definitions from encrypted XML text assets under Resources, and reads
 * and writes the player's mission and rune progress packed into ints in the shared
 * GameDefine.Define arrays. MissionTable and RuneTable are lazily created singletons: their
 * GetInfo property calls LoadSchemaData whenever the list is empty, and loading does nothing once
 * the list has entries. iMission splits its _mission entry, keyed by ID, into a 16-bit state and a
 * 16-bit count, and saves under "Bx" after each write. iRune's static helpers split a _rune slot
 * into an 8-bit rune id, a 16-bit level and an 8-bit equip value. RuneTable combines those slot
 * values with the loaded per-level tables to answer which runes are owned and what point an
 * equipped rune gives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using UnityEngine; 
using EasyMotion2D;
using CodeStage.AntiCheat.ObscuredTypes;

namespace StaticData
{
    //------------------------------------------//
    // 퀘스트 데이터
    //------------------------------------------//
    public class iMission
    {
        /// <summary>
        /// Key into GameDefine.Define._mission for this mission's progress, as read from the
        /// table's ID column.
        /// </summary>
        public int ID;
        public int Type;
        /// <summary>
        /// Count and Reward are parsed from the table; the progress count itself lives in the
        /// packed _mission entry, not here.
        /// </summary>
        public ObscuredInt Count;
        public ObscuredInt Reward;

        // 진행 상태 및 달성 개수
        public enum eState
        {
            Going = 0,
            GetReward,
            Complete,
        };
        public enum eType { Day = 1 };
        public enum eIndex { IncMat = 0 };

        /// <summary>
        /// Reads the upper 16 bits of the packed entry, for example 0x00020005 gives state 2
        /// (Complete) with count 5.
        /// </summary>
        public eState GetState()
        {
            return (eState)((GameDefine.Define._mission.At(ID) & 0xffff0000) >> 16);
        }

        /// <summary>
        /// Keeps the lower 16 bits (the count) and replaces the upper 16 with the state, so count 7
        /// plus GetReward turns the entry into 0x00010007.
        /// </summary>
        public void SetState(eState state)
        {
            int idat = (int)state;
            int ix = GameDefine.Define._mission.At(ID);
            GameDefine.Define._mission.SetAt(ID, (ix & 0x0000ffff) | (idat << 16));
            // Every state change is persisted at once under the "Bx" key.
            GameDefine.Define.Instance.save_information("Bx");
        }

        /// <summary>
        /// Lower 16 bits of the packed entry, so the count read back is always in 0..65535.
        /// </summary>
        public int GetCount()
        {
            return GameDefine.Define._mission.At(ID) & 0x0000ffff;
        }

        /// <summary>
        /// The upper 16 bits (state) are kept and cnt is ORed in without masking, so cnt must stay
        /// within 0..0xffff or it changes the state bits.
        /// </summary>
        public void SetCount(int cnt)
        {
            int ix = GameDefine.Define._mission.At(ID);
            GameDefine.Define._mission.SetAt(ID, (int)((ix & 0xffff0000) | cnt));
            GameDefine.Define.Instance.save_information("Bx");
        }
    };

    public class MissionTable
    {
        /// <summary>
        /// Created on first access to Instance and reused afterwards.
        /// </summary>
        private static MissionTable m_instance;

        private List<iMission> m_arrInfo = new List<iMission>();

        public MissionTable()
        {

        }

        public static MissionTable Instance
        {
            get
            {
                if(null == m_instance)
                {
                    m_instance = new MissionTable();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Loads on first read; if the asset is missing the list stays empty and every later read
        /// tries to load again.
        /// </summary>
        public List<iMission> GetInfo
        {
            get
            {
                if(m_arrInfo.Count == 0)
                {
                    LoadSchemaData();
                }
                return m_arrInfo;
            }
        }


        public void LoadSchemaData()
        {
            // Guards against appending a second copy of the table when called directly after
            // GetInfo has loaded.
            if (m_arrInfo.Count > 0)
                return;

            TextAsset ta = Resources.Load<TextAsset>("Data/BSMissionTable");
            if(null != ta)
            {
                iMission tmpData = new iMission();
                bool isTable1 = false;
                // The asset text is decrypted before parsing, so the file on disk is not plain
                // XML.
                String text = PushEncryptor.Decrypt(ta.text);

                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
                XmlReader r = XmlReader.Create(stream);
                while (r.Read())
                {
                    // A Table1 start tag opens a new row object and its end tag appends it, so
                    // each Table1 element becomes exactly one iMission in file order.
                    if (r.Name == "Table1")
                    {
                        if (r.NodeType == XmlNodeType.Element)        // start table1
                        {
                            isTable1 = true;
                            tmpData = new iMission();
                        }
                        else if (r.NodeType == XmlNodeType.EndElement) // end table
                        {
                            isTable1 = false;
                            // save
                            m_arrInfo.Add(tmpData);
                        }
                    }

                    // Child elements only count while inside a Table1 row; elements with other
                    // names are skipped.
                    if (isTable1 && r.NodeType == XmlNodeType.Element)
                    {
                        switch (r.Name)
                        {
                            case "ID":
                                // Read moves to the element's text node, whose Value is parsed;
                                // int.Parse throws on text that is not an integer.
                                if (r.Read())
                                    tmpData.ID = int.Parse(r.Value);
                                break;
                            case "Count":
                                if (r.Read())
                                    tmpData.Count = int.Parse(r.Value);
                                break;
                            case "Reward":
                                if (r.Read())
                                    tmpData.Reward = int.Parse(r.Value);
                                break;
                            case "Type":
                                if (r.Read())
                                    tmpData.Type = int.Parse(r.Value);
                                break;
                        }
                    }
                } // while
            }
        }
    } // MissionTable

    //------------------------------------------//
    // 룬 데이터
    //------------------------------------------//
    public class iRune
    {
        /// <summary>
        /// Rune id, 1 to 8, assigned from position when the table is built.
        /// </summary>
        public int ID;
        /// <summary>
        /// Number of levels kept for this rune; RunePoint and RuneCost hold one entry per level,
        /// with index j standing for level j+1.
        /// </summary>
        public ObscuredInt MaxLv;
        public AntiHackIntArray RunePoint;
        public AntiHackIntArray RuneCost;

        /// <summary>
        /// Top 8 bits of the slot hold the rune id; slot 0x03000501 gives id 3, level 5, equip 1.
        /// </summary>
        public static int GetIdnr(int ix)
        {
            return (int)((GameDefine.Define._rune.At(ix) & 0xff000000) >> 24);
        }
        /// <summary>
        /// Keeps the lower 24 bits; only the low 8 bits of val survive the shift into the id byte.
        /// </summary>
        public static void SetIdnr(int ix, int val)
        {
            int r = GameDefine.Define._rune.At(ix) & 0x00ffffff;
            GameDefine.Define._rune.SetAt(ix, r | (val << 24));
        }
        /// <summary>
        /// Middle 16 bits, between the id byte and the equip byte.
        /// </summary>
        public static int GetLv(int ix)
        {
            return (int)((GameDefine.Define._rune.At(ix) & 0x00ffff00) >> 8);
        }
        /// <summary>
        /// Keeps the id and equip bytes; val is not masked, so it must fit in 16 bits or it spills
        /// into the id byte.
        /// </summary>
        public static void SetLv(int ix, int val)
        {
            int r = (int)(GameDefine.Define._rune.At(ix) & 0xff0000ff);
            GameDefine.Define._rune.SetAt(ix, r | (val << 8));
        }
        /// <summary>
        /// Lowest byte; GetRunePoint treats any value above zero as equipped.
        /// </summary>
        public static int GetEquip(int ix)
        {
            return (int)(GameDefine.Define._rune.At(ix) & 0x000000ff);
        }
        /// <summary>
        /// val is ORed in unmasked and must stay within 0..255 to leave the level bits alone.
        /// </summary>
        public static void SetEquip(int ix, int val)
        {
            int r = (int)(GameDefine.Define._rune.At(ix) & 0xffffff00);
            GameDefine.Define._rune.SetAt(ix, r | val);
        }
        /// <summary>
        /// Counts slots with a non-zero id, so id 0 marks an empty slot.
        /// </summary>
        public static int GetHaveRuneCount()
        {
            int iret = 0;
            for (int i = 0, cnt = GameDefine.Define._rune.GetSize(); i < cnt; i++)
            {
                if (iRune.GetIdnr(i) > 0)
                    iret++;
            }
            return iret;
        }
    } // iRune


    public class RuneTable
    {
        private static RuneTable m_instance;

        private List<iRune> m_arrInfo = new List<iRune>();

        public RuneTable()
        {

        }

        public static RuneTable Instance
        {
            get
            {
                if(null == m_instance)
                {
                    m_instance = new RuneTable();
                }
                return m_instance;
            }
        }

        public List<iRune> GetInfo
        {
            get
            {
                if(m_arrInfo.Count == 0)
                {
                    LoadSchemaData();
                }
                return m_arrInfo;
            }
        }

        /// <summary>
        /// Each Table1 row carries a Lv column plus RunePointNN and RuneCostNN columns for the
        /// eight runes (NN 00 to 07); the rows are turned into one iRune per column pair.
        /// </summary>
        public void LoadSchemaData()
        {
            if (m_arrInfo.Count > 0)
                return;

            TextAsset ta = Resources.Load<TextAsset>("Data/BSRuneTable");
            if (null != ta)
            {
                bool isTable1 = false;
                string text = PushEncryptor.Decrypt(ta.text);

                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
                XmlReader r = XmlReader.Create(stream);

                // arrPoint[i] collects the kept (point, cost) pairs of rune i in row order, and
                // maxLv[i] buffers the current row's point in x and cost in y.
                List<GameDefine.iPoint>[] arrPoint = new List<GameDefine.iPoint>[8];
                GameDefine.iPoint[] maxLv = new GameDefine.iPoint[8];
                for (int i = 0; i < 8; i++)
                {
                    arrPoint[i] = new List<GameDefine.iPoint>();
                    maxLv[i] = new GameDefine.iPoint(0, 0);
                }
                int runeLv = 0;
                while (r.Read())
                {
                    if (r.Name == "Table1")
                    {
                        if (r.NodeType == XmlNodeType.Element)        // start table1
                        {
                            isTable1 = true;
                        }
                        else if (r.NodeType == XmlNodeType.EndElement) // end table
                        {
                            isTable1 = false;
                        }
                    }

                    if (isTable1 && r.NodeType == XmlNodeType.Element)
                    {
                        switch (r.Name)
                        {
                            // A Lv element commits the buffered pairs and clears the buffer, so
                            // each row's values are stored when the next row's Lv arrives; this
                            // relies on one Lv per row.
                            case "Lv":
                                // 증가되는 룬포인트 진행사항 쌓아두기
                                if (r.Read())
                                {
	                                for (int i = 0; i < 8; i++)
	                                {
	                                    // A pair is kept only when its point is above zero, so a
	                                    // cost without a point is dropped, and a rune's level
	                                    // count equals its number of rows with a non-zero point.
	                                    if (maxLv[i].x > 0)
	                                    {
	                                        arrPoint[i].Add(maxLv[i]);
	                                    }
	                                    maxLv[i].Set(0, 0);
	                                }
                                }
                                break;
                            //---------------------------------------//
                            case "RunePoint00":
                                if (r.Read())
                                {
                                    // A "0" cell leaves the buffer at the zero it was reset to,
                                    // and any other text goes through int.Parse.
                                    if (r.Value != "0") maxLv[0].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost00":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[0].y = int.Parse(r.Value);
                                }
                                break;

                            case "RunePoint01":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[1].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost01":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[1].y = int.Parse(r.Value);
                                }
                                break;

                            case "RunePoint02":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[2].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost02":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[2].y = int.Parse(r.Value);
                                }
                                break;

                            case "RunePoint03":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[3].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost03":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[3].y = int.Parse(r.Value);
                                }
                                break;

                            case "RunePoint04":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[4].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost04":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[4].y = int.Parse(r.Value);
                                }
                                break;

                            case "RunePoint05":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[5].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost05":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[5].y = int.Parse(r.Value);
                                }
                                break;

                            case "RunePoint06":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[6].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost06":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[6].y = int.Parse(r.Value);
                                }
                                break;

                            case "RunePoint07":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[7].x = int.Parse(r.Value);
                                }
                                break;
                            case "RuneCost07":
                                if (r.Read())
                                {
                                    if (r.Value != "0") maxLv[7].y = int.Parse(r.Value);
                                }
                                break;
                        }
                    }
                }
                // The last buffered row is never followed by another Lv, so it is committed here
                // after the reader ends.
                for (int i = 0; i < 8; i++)
                {
                    if (maxLv[i].x > 0)
                    {
                        arrPoint[i].Add(maxLv[i]);
                    }
                }

                // Rune i gets ID i+1 and arrays sized to its kept levels; for example rows with
                // RunePoint00 5 and 8 and RuneCost00 100 and 200 give rune 1 MaxLv 2, RunePoint
                // [5, 8] and RuneCost [100, 200].
                for (int i = 0; i < 8; i++)
                {
                    iRune data = new iRune();
                    data.ID = i+1;
                    data.MaxLv = arrPoint[i].Count;
                    data.RunePoint = new AntiHackIntArray((int)data.MaxLv);
                    data.RuneCost = new AntiHackIntArray((int)data.MaxLv);
                    for(int j=0; j< data.MaxLv; j++)
                    {
                        data.RunePoint.SetAt(j, arrPoint[i][j].x);
                        data.RuneCost.SetAt(j, arrPoint[i][j].y);
                    }
                    m_arrInfo.Add(data);
                }
            }
        }


        /// <summary>
        /// idx is a rune id (1 to 8), mapped to GetInfo[idx - 1]; the first slot holding that id
        /// and equipped decides the result, and 0 comes back when none is equipped.
        /// </summary>
        public int GetRunePoint(int idx)
        {
            int point = 0;
            for(int i=0, cnt= GameDefine.Define._rune.GetSize(); i< cnt; i++)
            {
                if(iRune.GetIdnr(i) == idx && iRune.GetEquip(i) > 0)
                {
                    int lv = iRune.GetLv(i);
                    // The level is 1-based, so an equipped rune needs level at least 1 and at most
                    // MaxLv to index RunePoint.
                    point = GetInfo[idx - 1].RunePoint.At(lv - 1);
                    break;
                }
            }
            return point;
        }

        /// <summary>
        /// True when any slot holds the id, equipped or not and at any level.
        /// </summary>
        public bool isHaveRune(int idx)
        {
            bool isHave = false;
            for (int i = 0, cnt = GameDefine.Define._rune.GetSize(); i < cnt; i++)
            {
                if (iRune.GetIdnr(i) == idx)
                {
                    isHave = true;
                    break;
                }
            }
            return isHave;
        }
    } // RuneTable
}
