/*
 * Holds per-block curve coefficients for stages, loaded once from the encrypted BSStage resource,
 * with one row per block of 100 stages. GetEnemyHP, GetEnemyCoin and GetEnemyDef choose a row from
 * the stage number x and evaluate (c0·x³ + c1·x² + c2·x + c3) scaled by c4. Rows numbered 23 and
 * above keep HP and coin coefficients as BigInteger arrays, so large values stay exact. Enemy
 * regeneration counts come from a fixed 20-entry cycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDefine;

namespace StaticData
{
    public class iStageInfo
    {
        public int No;
        /// <summary>
        /// Five coefficients c0..c4, read by GetEnemyDef; c4 multiplies the cubic.
        /// </summary>
        public double[] EnemyDef;
        /// <summary>
        /// Double coefficients, filled only for rows with No below 23; otherwise null and bTotalHP
        /// is used.
        /// </summary>
        public double[] TotalHP;
        public double[] TotalCoin;
        /// <summary>
        /// BigInteger coefficients for rows with No 23 and above. When present, the HP formula uses
        /// these and divides by 100.
        /// </summary>
        public BigInteger[] bTotalHP;
        public BigInteger[] bTotalCoin;
        public iStageInfo()
        {

        }
    }

    public class StageInfoTable
    {
        private static StageInfoTable m_instance;

        private List<iStageInfo> m_arrInfo = new List<iStageInfo>();
        
        /// <summary>
        /// Twenty counts looked up by stage modulo 20, so the pattern repeats every 20 stages.
        /// </summary>
        private int[] m_arrRegen = new int[] {
            2, 3, 4, 4, 5, 5, 6, 6, 7, 1,
            2, 3, 4, 5, 6, 7, 8, 9, 10, 1,
        };

        public StageInfoTable()
        {

        }

        public static StageInfoTable Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new StageInfoTable();
                return m_instance;
            }
        }

        public List<iStageInfo> GetInfo
        {
            get
            {
                // An empty list means "not loaded", so a missing or empty resource is retried on
                // each access.
                if (m_arrInfo.Count == 0)
                    LoadSchemaData();
                return m_arrInfo;
            }
        }

        private void LoadSchemaData()
        {
            if (m_arrInfo.Count > 0)
                return;

            TextAsset xmlFile = Resources.Load("Data/BSStage") as TextAsset;
            if (xmlFile != null)
            {
                iStageInfo tempData = new iStageInfo();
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
                            tempData = new iStageInfo();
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
                            case "No":
                                if (reader.Read()) tempData.No = int.Parse(reader.Value);
                                break;
                            case "TotalHP":
                                if (reader.Read())
                                {
                                    // No must be read before TotalHP and TotalCoin in a row, since
                                    // it decides which array type is filled; a row with no No yet
                                    // counts as 0 and gets double arrays.
                                    if (tempData.No < 23)
                                        tempData.TotalHP = StaticCommon.ParseToDoubleArray(reader.Value, ',');
                                    else
                                        tempData.bTotalHP = StaticCommon.ParseToBigIntegerArray(reader.Value, ',');
                                }
                                break;
                            case "TotalCoin":
                                if (reader.Read())
                                {
                                    if (tempData.No < 23)
                                        tempData.TotalCoin = StaticCommon.ParseToDoubleArray(reader.Value, ',');
                                    else
                                        tempData.bTotalCoin = StaticCommon.ParseToBigIntegerArray(reader.Value, ',');
                                }
                                break;
                            case "EnemyDef":
                                if (reader.Read()) tempData.EnemyDef = StaticCommon.ParseToDoubleArray(reader.Value, ',');
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stages 1 to 99 use row 0, 101 to 199 use row 1, and so on. A multiple of 100 counts as
        /// the last stage of the previous block: x 250 and x 300 both use row 2, and x 301 uses row
        /// 3. Stages past the table use the last row.
        /// </summary>
        public BigInteger GetEnemyHP(long x)
        {
            bool bBoss = (x % 100) == 0;
            int idx = (int)(x / 100);
            if (bBoss)
                idx -= 1;
            if (idx >= GetInfo.Count) idx = GetInfo.Count - 1;
            iStageInfo temp = GetInfo[idx];

            if (temp.bTotalHP != null)
            {
                // The c4 coefficient acts as a percentage here. For example, coefficients
                // [1,0,0,0,150] at x 10 give 1000 × 150 / 100 = 1500.
                var value = (temp.bTotalHP[0] * (BigInteger)(x * x * x) + temp.bTotalHP[1] * (BigInteger)(x * x) + (BigInteger)x * temp.bTotalHP[2] + temp.bTotalHP[3]) * temp.bTotalHP[4];
                return value / (BigInteger)100;
            }
            // The double cubic is truncated to long before scaling.
            long tempHP = (long)(temp.TotalHP[0] * (x * x * x) + temp.TotalHP[1] * (x * x) + x * temp.TotalHP[2] + temp.TotalHP[3]);
            // A c4 below 1 scales in double and truncates. A c4 above 1 multiplies by its integer
            // part only, so 2.5 multiplies by 2. A c4 of exactly 1 returns the cubic unchanged.
            if (temp.TotalHP[4] < 1)
                tempHP = (long)(tempHP * temp.TotalHP[4]);
            else if (temp.TotalHP[4] > 1)
                return BigInteger.Multiply((BigInteger)tempHP, (BigInteger)(long)temp.TotalHP[4]);

            return (BigInteger)tempHP;
        }

        public BigInteger GetEnemyCoin(long x)
        {
            bool bBoss = (x % 100) == 0;
            int idx = (int)(x / 100);
            if (bBoss)
                idx -= 1;
            // Same row choice as GetEnemyHP, including the boss adjustment and clamping to the
            // last row.
            if (idx >= GetInfo.Count) idx = GetInfo.Count - 1;
            iStageInfo temp = GetInfo[idx];

            if (temp.bTotalCoin != null)
            {
                // As with HP, c4 is a percentage applied after the cubic, with integer division by
                // 100.
                return (temp.bTotalCoin[0] * (BigInteger)(x * x * x) + temp.bTotalCoin[1] * (BigInteger)(x * x) + (BigInteger)x * temp.bTotalCoin[2] + temp.bTotalCoin[3]) * temp.bTotalCoin[4] / (BigInteger)100;
            }
            // In the double branch c4 multiplies directly, with no division by 100, and the
            // product is truncated to long.
            return (BigInteger)(long)((temp.TotalCoin[0] * (x * x * x) + temp.TotalCoin[1] * (x * x) + x * temp.TotalCoin[2] + temp.TotalCoin[3]) * temp.TotalCoin[4]);
        }

        public int GetEnemyRegenCount(int x)
        {
            // For non-negative x the index runs 0 to 19. For example, x 29 gives index 9 and a
            // count of 1.
            int tempIdx = x % 20;
            return m_arrRegen[tempIdx];
        }

        /// <summary>
        /// Unlike HP and coin, multiples of 100 are not moved back a row, so x 300 uses row 3 (or
        /// the last row if fewer exist). The result is truncated to int.
        /// </summary>
        public int GetEnemyDef(long x)
        {
            int idx = (int)(x / 100);
            if (idx >= GetInfo.Count) idx = GetInfo.Count - 1;
            iStageInfo temp = GetInfo[idx];
            return (int)((temp.EnemyDef[0] * (x * x * x) + temp.EnemyDef[1] * (x * x) + x * temp.EnemyDef[2] + temp.EnemyDef[3]) * temp.EnemyDef[4]);
        }

    }
}
