/*
 * Loads shop item definitions once from the encrypted BSShopTable resource into a shared list, one
 * iShop per Table1 row, in file order. Access goes through the Instance singleton, and the first
 * read of GetInfo triggers the load.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDefine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace StaticData
{
    public enum ePrice { Free, Stone, Dollor }
    public class iShop
    {
        public int ID;
        public int CostType;
        /// <summary>
        /// ObscuredInt from the anti-cheat library keeps the price masked in memory; the assignment
        /// below converts from int implicitly.
        /// </summary>
        public ObscuredInt Cost;

        public iShop() { }
    }

    public class ShopTable
    {
        private static ShopTable m_instance;

        private List<iShop> m_arrInfo = new List<iShop>();

        public ShopTable() { }

        public static ShopTable Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new ShopTable();
                return m_instance;
            }
        }

        public List<iShop> GetInfo
        {
            get
            {
                // An empty list means "not loaded", so if the resource is missing or empty, every
                // access retries the load.
                if (m_arrInfo.Count == 0)
                    LoadSchemaData();
                return m_arrInfo;
            }
        }

        public void LoadSchemaData()
        {
            // Prevents duplicate rows when the method is called again after a successful load.
            if (m_arrInfo.Count > 0)
                return;
            TextAsset xmlFile = Resources.Load("Data/BSShopTable") as TextAsset;
            if (xmlFile != null)
            {
                iShop tmpData = new iShop();
                bool bStart = false;
                System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PushEncryptor.Decrypt(xmlFile.text)));
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
                while (reader.Read())
                {
                    // A Table1 start creates a fresh record and its end appends it, so rows appear
                    // in file order and fields left out keep their default values.
                    if (reader.Name == "Table1")
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            bStart = true;
                            tmpData = new iShop();
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            bStart = false;
                            m_arrInfo.Add(tmpData);
                        }
                    }
                    if (bStart && reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        string section = reader.Name;
                        switch (section)
                        {
                            case "ID":
                                // Convert.ToInt32 on a string throws FormatException for empty or
                                // non-numeric text, aborting the rest of the load.
                                if (reader.Read()) tmpData.ID = System.Convert.ToInt32(reader.Value);
                                break;
                            case "CostType":
                                if (reader.Read()) tmpData.CostType = System.Convert.ToInt32(reader.Value);
                                break;
                            case "Cost":
                                if (reader.Read()) tmpData.Cost = System.Convert.ToInt32(reader.Value);
                                break;
                        }
                    }
                }
            }
        }

    }
}
