/*
 * Loads enemy definitions once from the encrypted BSEnemyInfo resource into a shared dictionary
 * keyed by each row's ID. Access goes through the Instance singleton, and the first read of
 * GetInfo triggers the load.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDefine;

namespace StaticData
{
    public class iEnemyInfo
    {
        public int ID;
        public BigInteger HPPoint;
        public double HPQuality;
        public double DEFQuality;
        public iEnemyInfo()
        {
        }
    }

    public class EnemyInfoTable
    {
        private static EnemyInfoTable m_instance;

        /// <summary>
        /// Keyed by the ID column, so callers look enemies up by ID rather than by row position.
        /// </summary>
        private Dictionary<int, iEnemyInfo> m_arrInfo = new Dictionary<int, iEnemyInfo>();

        public EnemyInfoTable()
        {
        }

        public static EnemyInfoTable Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new EnemyInfoTable();
                return m_instance;
            }
        }

        public Dictionary<int, iEnemyInfo> GetInfo
        {
            get
            {
                // An empty dictionary means "not loaded", so a missing or empty resource is
                // retried on each access.
                if (m_arrInfo.Count == 0)
                    LoadSchemaData();
                return m_arrInfo;
            }
        }

        public void LoadSchemaData()
        {
            if (m_arrInfo.Count > 0)
                return;

            TextAsset xmlFile = Resources.Load("Data/BSEnemyInfo") as TextAsset;
            if (xmlFile != null)
            {
                iEnemyInfo tempData = new iEnemyInfo();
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
                            // A fresh record per Table1 row; a row without an ID column is stored
                            // under key 0.
                            tempData = new iEnemyInfo();
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            bStart = false;
                            // Dictionary.Add throws ArgumentException when two rows share an ID,
                            // which stops the load with the rows read so far kept.
                            m_arrInfo.Add(tempData.ID, tempData);
                        }
                    }

                    if (bStart && reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        string section = reader.Name;
                        switch (section)
                        {
                            case "ID":
                                if (reader.Read()) tempData.ID = int.Parse(reader.Value);
                                break;
                            case "HPPoint":
                                // Uses the BigInteger constructor on the cell text, so hit points
                                // are not bounded by the int or long range.
                                if (reader.Read()) tempData.HPPoint = new BigInteger(reader.Value);
                                break;
                            case "HPQuality":
                                // InvariantCulture makes "1.5" parse the same on every device
                                // regardless of locale decimal separators.
                                if (reader.Read()) tempData.HPQuality = double.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "DEFQuality":
                                if (reader.Read()) tempData.DEFQuality = double.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                }
            }
        }

    }
}
