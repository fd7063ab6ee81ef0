/*
 * Holds the weapon definitions loaded from the encrypted "Data/BSWeaponTable" resource and a fixed
 * cost table, and computes totals over the player's weapon slots. One lazily created instance is
 * shared through Instance, and GetInfo loads the data the first time it finds the list empty. Slot
 * state is read through iWeapon's static accessors, which unpack byte fields from the packed longs
 * in Define._weapon. GetCombatPoint combines the definition chosen by each slot's idnr with that
 * slot's level and its two magic type/point pairs.
 */
namespace StaticData
{
	using GameDefine;
	using dorrovik;
	using UnityEngine;
	using System.Collections.Generic; 
	using System.Xml;
	using System.IO;
	using System.Text;
	
	public class WeaponTable
	{
		private static WeaponTable m_instance;
		public  static WeaponTable Instance
		{
			get {
				if(m_instance==null)
					m_instance = new WeaponTable();
				return m_instance;
			}
		}
		
		private List<iWeapon>	m_arrInfo				= new List<iWeapon>();
		public List<iWeapon> GetInfo
		{
			get
			{
				// If loading finds no resource, every access tries again.
				if(m_arrInfo.Count == 0)
					LoadSchemaData();
				return m_arrInfo;
			}
		}

		/// <summary>
		/// Nineteen entries, indexes 0 to 18, filled from decimal strings in the constructor.
		/// </summary>
		public BigInteger[]		m_costAddWeapon			= new BigInteger[19];

		public WeaponTable()
		{
			string[] weaponAddCost = new string[19]{"200", "1000", "4500", "31295", "225804",
				"1645716", "12011074", "87678187", "640048113", "4672348572",
				"34108141926", "248989433411", "1817622861253", "13268646884498", "96861122254188",
				"707086192452920", "5161729204903670", "37680623195794100", "275068549329295000"};
				
			for( int i=0; i<weaponAddCost.Length; ++i )
			{
				m_costAddWeapon[i] = new BigInteger( weaponAddCost[i] );
			}
		}

		public void LoadSchemaData()
		{
			if(m_arrInfo.Count>0)
				return;

			TextAsset text = Resources.Load<TextAsset>("Data/BSWeaponTable");

			if(text != null){
				
				iWeapon obj = new iWeapon();
				
				bool isItem		= false;

				// 두개 이상일경우 보험용으로 개더리

				string decryptText = PushEncryptor.Decrypt(text.text);
				MemoryStream stream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(decryptText));
				XmlReader reader = XmlReader.Create( stream );
				
				while( reader.Read() ) {
					
					if( reader.Name == "Table1") {
						
						if( reader.NodeType == XmlNodeType.Element ){
							isItem = true;
							
							obj = new iWeapon();
							
						}else if( reader.NodeType == XmlNodeType.EndElement ){
							isItem = false;
							
							m_arrInfo.Add(obj);
						}
					}
					
					if(isItem){
						
						if( reader.NodeType == XmlNodeType.Element ) {	
							switch(reader.Name) {

							case "ID": 
								// ID and the other integer fields use int.Parse, so a malformed
								// value throws FormatException and stops the load.
								if(reader.Read()!=false) obj.ID					= int.Parse(reader.Value);
								break;
							case "MaterialLv": 
								if(reader.Read()!=false) obj.MaterialLv			= int.Parse(reader.Value);
								break;
							case "BonusReinforce": 
								if(reader.Read()!=false) obj.BonusReinforce		= int.Parse(reader.Value);
								break;
							case "MagicCost": 
								if(reader.Read()!=false) obj.MagicCost			= new BigInteger(reader.Value);
								break;
							case "AttPoint" : 
								// Replaces the 10-slot array that iWeapon's constructor made, so
								// its length becomes the number of comma-separated values.
								if(reader.Read()!=false) obj.AttPoint			= StaticCommon.ParseToBigIntegerArray(reader.Value, ',');
								break;
							case "DefPoint" : 
								// Unlike AttPoint, the values are written into the array that
								// already exists.
								if(reader.Read()!=false) obj.DefPoint.SetAt(StaticCommon.ParseToLongArray(reader.Value, ','));
								break;
							case "Material" :
								// Points are appended to the Material list made by iWeapon's
								// constructor.
								if(reader.Read()!=false) StaticCommon.ParseToPoint(reader.Value, ref obj.Material);
								break;
							}
						}
					}
				}
			}
		}

		public int GetWeaponCount()
		{
			int ret = 0;
			// Counts slots whose top byte (idnr) is non-zero, across every entry in
			// Define._weapon.
			for(int i=0;i<Define._weapon.GetSize();++i)
			{
				int idnr 	= iWeapon.GetIdnr(i);
				if(idnr > 0)
				{	// idnr가 0이면 무기를 획득하지 않은 상태, 소유하고 있으면 범위는 1~10
					ret++;
				}
			}
			return ret;
		}

		// 인덱스로서 iWeapon 무기를 반환한다.
		public iWeapon GetWeapon(int idnr)
		{
			// idnr is 1-based, so idnr 1 returns GetInfo[0]; idnr 0 would use index -1 and throw
			// ArgumentOutOfRangeException.
			return GetInfo[idnr - 1];
		}

		public BigInteger GetCombatPoint()
		{
			BigInteger ret = new GameDefine.BigInteger (0L);

			// Walks the first Define._weaponCount.Int slots and skips the empty ones.
			for (int i=0; i < Define._weaponCount.Int; ++i) 
			{
				int idnr 	= iWeapon.GetIdnr(i);
				if(idnr <= 0)
					continue;
				
				// 무기정보에서 마법확률과 무기경험치에 따른 데미지 계산
				iWeapon weapon = WeaponTable.Instance.GetWeapon( idnr );
				int	  lv	   = iWeapon.GetLv( i );
				int   Atype	   = iWeapon.GetMagicTypeA( i );
				int   Apoint   = iWeapon.GetMagicPointA( i );

				int   Btype    = iWeapon.GetMagicTypeB( i );
				int   Bpoint   = iWeapon.GetMagicPointB( i );

				// lv indexes AttPoint directly, so it must lie within the parsed array for that
				// weapon.
				ret += CommonDefine.GetLastAttPoint(weapon.GetAttPoint(lv), Atype, Apoint, Btype, Bpoint);
			}

			return ret;
		}
	};
};
