/*
 * Loads relic definitions on first use from two encrypted XML resources and keeps them in one
 * shared list. The first pass reads BSRelicTable and builds one iRelic per row, in file order. The
 * second pass, LoadSchemaRelicStat, reads BSRelicStat and writes per-level stat points and costs
 * into those objects by list position. It runs only after the first pass has filled the list,
 * because it indexes that list directly. GetPoint combines a loaded relic with the player's stored
 * relic level to get that relic's current point value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    /// <summary>
    /// Table of relic definitions. Callers normally reach it through Instance, and loading is
    /// triggered only by reading GetInfo.
    /// </summary>
    public class RelicTable
    {
        /// <summary>
        /// Created on the first read of Instance. The public constructor still allows other
        /// instances, and each of those has its own list that loads separately.
        /// </summary>
        private static RelicTable m_instance;

        /// <summary>
        /// Relics in the order their rows appear in BSRelicTable. A relic's position in this list
        /// is its identity for the stat pass and for GetPoint, so reordering rows in the data file
        /// changes which relic each stat column and each stored level belongs to.
        /// </summary>
        private List<iRelic> m_arrInfo = new List<iRelic>();

        public RelicTable()
        {
        }

        public static RelicTable Instance
        {
            get
            {
                // Lazy creation: the first caller builds the table and every later call returns
                // the same object.
                if (m_instance == null)
                    m_instance = new RelicTable();
                return m_instance;
            }
        }

        public List<iRelic> GetInfo
        {
            get
            {
                // An empty list doubles as the "not loaded yet" signal. If the resource is missing
                // or holds no rows, every read of GetInfo tries to load again and returns an empty
                // list.
                if (m_arrInfo.Count == 0)
                    LoadSchemaData();
                return m_arrInfo;
            }
        }
        
        private void LoadSchemaData()
        {
            // Guards against appending a second copy of every row when the method is reached while
            // data is already present.
            if (m_arrInfo.Count > 0)
                return;

            // The 'as' cast yields null both when no resource exists at that path and when it is
            // not a TextAsset; in either case nothing is loaded and the stat pass is skipped too.
            TextAsset xmlFile = Resources.Load("Data/BSRelicTable") as TextAsset;
            if (xmlFile != null)
            {
                // Only a placeholder so the variable is never null; each Table1 start element
                // replaces it with a fresh object, so one row's values never leak into the next.
                iRelic tempData = new iRelic();
                bool bStart = false;
                // The resource text goes through PushEncryptor.Decrypt first, and the result is
                // turned back into UTF-8 bytes because XmlReader.Create reads from a stream here.
                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PushEncryptor.Decrypt(xmlFile.text)));
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
                while (reader.Read())
                {
                    // Each Table1 element is one row. Its start opens a fresh record and turns on
                    // field capture, and its end appends the finished record, so a row is added
                    // even if some of its fields were absent, keeping their default values.
                    if (reader.Name == "Table1")
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            bStart = true;
                            tempData = new iRelic();
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            bStart = false;
                            m_arrInfo.Add(tempData);
                        }
                    }

                    // Field elements are handled only inside a row. The Table1 start element
                    // itself also reaches this switch but matches no case.
                    if (bStart && reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        string section = reader.Name;
                        switch (section)
                        {
                            case "ID":
                                // Read() moves to the element's text node, whose Value is the cell
                                // text. For an empty element the next node is the end tag with an
                                // empty Value, and int.Parse then throws FormatException, aborting
                                // the whole load.
                                if (reader.Read())
                                    tempData.ID = int.Parse(reader.Value);
                                break;
                            // PointType and CostType are stored as raw integers; the shown code
                            // gives them no further meaning.
                            case "PointType":
                                if (reader.Read()) 
                                    tempData.PointType = int.Parse(reader.Value);
                                break;
                            case "MaxLv":
                                // MaxLv is not kept as a field but passed to iRelic.Create. The
                                // stat pass later writes Point and Cost of these objects by level,
                                // so it must run after this call has been made for every row.
                                if (reader.Read()) 
                                    tempData.Create(int.Parse(reader.Value));
                                break;
                            
                            case "CostType":
                                if (reader.Read()) 
                                    tempData.CostType = int.Parse(reader.Value);
                                break;
                        }
                    }
                }
                // Called from inside the null check and after the loop, so per-level data is
                // applied only once all relic rows are in the list.
                LoadSchemaRelicStat();
            }
        }

        /// <summary>
        /// Each BSRelicStat row is one level. Its Lv column sets the level, and each
        /// RelicNNStat/RelicNNCost column writes that level's value for the relic at list index NN.
        /// The indexes are fixed in code, so the main table must hold at least 17 rows (indexes 0
        /// to 16). A column for a missing index throws ArgumentOutOfRangeException.
        /// </summary>
        private void LoadSchemaRelicStat()
        {
            // 상세 정보 표
            TextAsset xmlFile = Resources.Load("Data/BSRelicStat") as TextAsset;
            if (xmlFile != null)
            {
                bool bStart = false;
                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PushEncryptor.Decrypt(xmlFile.text)));
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
                // Carried across elements and rows, so within a row Lv must come before the relic
                // columns. Otherwise they are written at the previous row's level, or at index -1
                // before any Lv has been read.
                int lv = 0;
                while (reader.Read())
                {
                    // Unlike the first pass, no objects are created here; Table1 only switches
                    // capture on and off, because rows update existing relics.
                    if (reader.Name == "Table1")
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            bStart = true;
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            bStart = false;
                        }
                    }

                    if (bStart && reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        string section = reader.Name;
                        switch (section)
                        {
                            // Levels are 1-based in the data and become 0-based slot indexes
                            // below. For example, Lv 3 writes slot 2.
                            case "Lv":
                                if (reader.Read())
                                    lv = Convert.ToInt32(reader.Value);
                                break;
                            #region Relic.StageCoin
                            // Stat values of zero or below are skipped, so that slot keeps
                            // whatever it already held. For example, in a row with Lv 5,
                            // Relic00Stat 12 stores 12 at Point slot 4 of the first relic.
                            case "Relic00Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[0].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            // Costs stay text until the BigInteger constructor parses them, so
                            // they can exceed the int range. Only the exact text "0" is skipped;
                            // any other text, even "00", is written into the slot.
                            case "Relic00Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[0].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                            #region Relic.TabCoin
                            // Same Stat/Cost handling as above for the relic at index 1; in every
                            // case below, the two-digit number in the column name equals the list
                            // index written to.
                            case "Relic01Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[1].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic01Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[1].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                            #region Relic.StageTime
                            // Index 2: a positive stat goes into Point at slot lv-1, and any cost
                            // other than "0" goes into Cost at the same slot.
                            case "Relic02Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[2].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic02Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[2].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                            #region Relic.TabTime
                            // Index 3, same pattern. A level larger than the relic's allocated
                            // size would throw when writing its slot.
                            case "Relic03Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[3].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic03Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[3].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            

                            #region Relic.Platform
                            // Index 4, same pattern; rows that leave a column out simply leave
                            // that relic's slot for the level unchanged.
                            case "Relic04Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[4].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic04Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[4].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            

                            #region Relic.Jete
                            // Index 5, same pattern.
                            case "Relic05Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[5].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic05Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[5].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            

                            #region Relic.Jump
                            // Index 6, same pattern.
                            case "Relic06Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[6].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic06Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[6].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                            
                            #region Relic.Win
                            // Index 7, same pattern.
                            case "Relic07Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[7].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic07Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[7].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                            #region Relic.Plus
                            // Index 8, same pattern.
                            case "Relic08Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[8].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic08Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[8].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                            #region Relic.Mul
                            // Index 9, same pattern.
                            case "Relic09Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[9].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic09Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[9].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                            #region Relic.Active
                            // Index 10, same pattern.
                            case "Relic10Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[10].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic10Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[10].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            

                            #region Relic.Skill1
                            // Index 11, the first of six consecutive entries, 11 to 16, handled
                            // the same way.
                            case "Relic11Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[11].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic11Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[11].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            #region Relic.Skill2
                            // Index 12, same pattern.
                            case "Relic12Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[12].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic12Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[12].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            #region Relic.Skill3
                            // Index 13, same pattern.
                            case "Relic13Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[13].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic13Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[13].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            #region Relic.Skill4
                            // Index 14, same pattern.
                            case "Relic14Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[14].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic14Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[14].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            #region Relic.Skill5
                            // Index 15, same pattern.
                            case "Relic15Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[15].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic15Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[15].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            #region Relic.Skill6
                            // Index 16 is the highest index written, which is why the main table
                            // needs at least 17 rows before this pass runs.
                            case "Relic16Stat":
                                if (reader.Read())
                                {
                                    int tempIdx = Convert.ToInt32(reader.Value);
                                    if (tempIdx > 0)
                                        m_arrInfo[16].Point.SetAt(lv-1, tempIdx);
                                }
                                break;
                            case "Relic16Cost":
                                if (reader.Read())
                                {
                                    if (reader.Value != "0")
                                        m_arrInfo[16].Cost[lv-1] = new GameDefine.BigInteger(reader.Value);
                                }
                                break;
                            #endregion
                            
                        }
                    }
                }
            }

        }
        
        /// <summary>
        /// idnr is both the position in the relic list and the index into the player's relic
        /// levels. For example, idnr 2 with a stored level of 4 returns GetInfo[2].GetPoint(4).
        /// </summary>
        public int GetPoint(int idnr)
        {
            // Goes through the singleton rather than this instance, so it always reads the shared
            // table. Reading GetInfo also triggers loading if it has not happened yet.
            return RelicTable.Instance.GetInfo[idnr].GetPoint(GameDefine.Define._relicLv.At(idnr));
        }

    }
}
