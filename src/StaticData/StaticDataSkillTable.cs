/*
 * Loads skill definitions once from the encrypted BSSkillTable resource, then applies the
 * per-level rows of BSSkillDetail0 on top of the first skill only. Each skill has per-level arrays
 * sized by its MaxLv. The player's skill levels are packed one byte per skill into the single long
 * Define._skillLv, and GetLv and SetLv read and write one byte of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDefine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace StaticData
{
    public class iSkill
    {
        public int ID;
        /// <summary>
        /// Sets the length of Point, Cost and ManaPoint, which are allocated when this value is
        /// read.
        /// </summary>
        public ObscuredInt MaxLv;
        public ObscuredInt Cooltime;
        public ObscuredInt GetLv;

        public AntiHackIntArray Point;
        public BigInteger[] Cost;
        public AntiHackIntArray ManaPoint;

        public iSkill()
        {
        }

        /// <summary>
        /// Clamps the level index into the array, so out-of-range requests return the first or last
        /// cost. For example, with 10 costs, ix 12 returns Cost[9] and ix -1 returns Cost[0]. An
        /// empty Cost array still throws, because the clamp yields -1.
        /// </summary>
        public BigInteger GetCost(int ix)
        {
            if (ix < 0)
                ix = 0;
            if (ix >= Cost.Length)
                ix = Cost.Length - 1;
            return Cost[ix];
        }
    }

    public class SkillTable
    {
        private static SkillTable m_instance;

        private List<iSkill> m_arrInfo = new List<iSkill>();

        public SkillTable()
        {

        }

        public static SkillTable Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new SkillTable();
                return m_instance;
            }
        }

        public List<iSkill> GetInfo
        {
            get
            {
                // An empty list means "not loaded", so a missing or empty resource leads to a
                // reload attempt on each access.
                if (m_arrInfo.Count == 0)
                    LoadSchemaData();
                return m_arrInfo;
            }
        }

        private void LoadSchemaData()
        {
            if (m_arrInfo.Count > 0)
                return;

            TextAsset xmlFile = Resources.Load("Data/BSSkillTable") as TextAsset;
            if (xmlFile != null)
            {
                iSkill tempData = new iSkill();
                bool bStart = false;
                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PushEncryptor.Decrypt(xmlFile.text)));
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
                while (reader.Read())
                {
                    if (reader.Name == "Table1")
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            bStart = true;
                            // Each row starts with a fresh skill, so its arrays stay null until
                            // that row's MaxLv is read.
                            tempData = new iSkill();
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
                                if (reader.Read()) tempData.ID = Convert.ToInt32(reader.Value);
                                break;
                            // MaxLv must come before Point, Cost and ManaPoint in a row, because
                            // those columns write into the arrays created here. With a different
                            // order they would hit null arrays.
                            case "MaxLv":
                                if (reader.Read())
                                {
                                    tempData.MaxLv = Convert.ToInt32(reader.Value);
                                    tempData.Point = new AntiHackIntArray(tempData.MaxLv);
                                    tempData.Cost = new BigInteger[tempData.MaxLv];
                                    tempData.ManaPoint = new AntiHackIntArray(tempData.MaxLv);
                                }
                                break;
                            case "Cooltime":
                                if (reader.Read()) 
                                    tempData.Cooltime = Convert.ToInt32(reader.Value);
                                break;
                            case "GetLv":
                                if (reader.Read())
                                    tempData.GetLv = Convert.ToInt32(reader.Value);
                                break;

                            case "Point":
                                if (reader.Read())
                                    tempData.Point.SetAt(StaticCommon.ParseToIntArray(reader.Value, ','));
                                break;
                            case "Cost":
                                if (reader.Read())
                                {
                                    // Each comma-separated entry becomes one level's cost. A list
                                    // with more entries than MaxLv throws
                                    // IndexOutOfRangeException.
                                    var arr = StaticCommon.ParseToStringArray(reader.Value, ',');
                                    for (int i = 0; i < arr.Length; i++)
                                    {
                                        tempData.Cost[i] = new BigInteger(arr[i]);
                                    }
                                }
                                break;
                            case "ManaPoint":
                                if (reader.Read()) 
                                    tempData.ManaPoint.SetAt(StaticCommon.ParseToIntArray(reader.Value, ','));
                                break;
                        }
                    }
                }
                // Runs only after all rows are appended, because the detail pass reads
                // m_arrInfo[0].
                LoadSchemaDataDetail0();
            }
        }

        private void LoadSchemaDataDetail0()
        {
            // 상세 정보 표
            TextAsset xmlFile = Resources.Load("Data/BSSkillDetail0") as TextAsset;
            if (xmlFile != null)
            {
                int lv = 0;
                // Every row in the detail file updates this one skill, the first in the list. If
                // the main table produced no rows, this index throws ArgumentOutOfRangeException.
                iSkill tempData = m_arrInfo[0];
                bool bStart = false;
                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PushEncryptor.Decrypt(xmlFile.text)));
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
                while (reader.Read())
                {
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
                            case "Lv":
                                // Carried across rows, so Lv must precede the value columns within
                                // each row.
                                if (reader.Read()) lv = Convert.ToInt32(reader.Value);
                                break;

                            case "Point":
                                // Overwrites the value for level lv from the main table. For
                                // example, Lv 1 writes slot 0, and the level must not exceed the
                                // skill's MaxLv.
                                if (reader.Read()) tempData.Point.SetAt(lv - 1, int.Parse(reader.Value));
                                break;
                            case "Cost":
                                if (reader.Read()) tempData.Cost[lv - 1] = new BigInteger(reader.Value);
                                break;
                            case "ManaPoint":
                                if (reader.Read()) tempData.ManaPoint.SetAt(lv - 1, int.Parse(reader.Value));
                                break;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts byte idx of the packed levels, so each skill level is 0 to 255. For example, if
        /// _skillLv is 0x0302, then GetLv(0) is 2 and GetLv(1) is 3.
        /// </summary>
        public int GetLv(int idx)
        {
            return (int)((Define._skillLv >> (idx * 8)) & 0xFF);
        }

        /// <summary>
        /// Replaces byte idx while keeping the other bytes. Only idx 0 to 5 are handled; any other
        /// idx writes the value back unchanged. lv is not masked, so it must lie within 0 to 255 to
        /// stay in its own byte.
        /// </summary>
        public void SetLv(int idx, int lv)
        {
            ulong tempData = (ulong)Define._skillLv;
            ulong tempLv = (ulong)lv;

            switch (idx)
            {
                case 0:
                    // Example: with _skillLv 0x0305, SetLv(0, 7) clears the low byte to get
                    // 0x0300, then ORs in 7 to give 0x0307.
                    tempData = (tempData & 0xFFFFFFFFFFFFFF00) | (tempLv << (0 * 8));
                    break;
                case 1:
                    tempData = (tempData & 0xFFFFFFFFFFFF00FF) | (tempLv << (1 * 8));
                    break;
                case 2:
                    tempData = (tempData & 0xFFFFFFFFFF00FFFF) | (tempLv << (2 * 8));
                    break;
                case 3:
                    tempData = (tempData & 0xFFFFFFFF00FFFFFF) | (tempLv << (3 * 8));
                    break;
                case 4:
                    tempData = (tempData & 0xFFFFFF00FFFFFFFF) | (tempLv << (4 * 8));
                    break;
                case 5:
                    tempData = (tempData & 0xFFFF00FFFFFFFFFF) | (tempLv << (5 * 8));
                    break;
            }
            // The unsigned work value is stored back in the signed field. The bit pattern is kept,
            // so GetLv reads the same bytes.
            Define._skillLv = (long)tempData;
        }

    }
}
