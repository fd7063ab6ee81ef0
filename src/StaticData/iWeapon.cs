/*
 * Defines one weapon's table data and the static accessors for the player's weapon slots. Each
 * slot is one long in Define._weapon that packs eight 8-bit fields, from the high byte to the low:
 * idnr, level, magic type A, magic point A, magic type B, magic point B, magic stamina and
 * reinforce fail count. The cost and probability methods combine level data with the discounts and
 * bonuses from CommonDefine, and SetName and GetMagicDesc turn slot data into localized UI text.
 */
namespace StaticData
{
	using GameDefine;
	using dorrovik;
	using UnityEngine;
	using System.Collections.Generic; 
	using CodeStage.AntiCheat.ObscuredTypes;

	public class iWeapon
	{
		public enum eMagic
		{
			None = 0,
			AttPoint,
			Critical,
			CriticalDmg,
			Speed,
			EnemyCoin,
			MeteoWhenAttack,
			AuraBladeTime,
			EagleEyeTime,
			MotalBladeTime,
			LightningStormWhenAttack,
			MaxCount,
		};

		public int				ID;
		public BigInteger[] 	AttPoint;
		public AntiHackLongArray		DefPoint;
		public List<iPoint>		Material;
		public int				MaterialLv;
		public int				BonusReinforce;
		public BigInteger		MagicCost;

		/// <summary>
		/// One multiplier per level, 0 to 9, used for the perfect reinforcement cost; a level of 10
		/// or more throws IndexOutOfRangeException.
		/// </summary>
		private static int[]	_reinforceCostProb	= new int[]{40, 36, 32, 29, 25, 21, 18, 14, 10, 1};

		public iWeapon()
		{
			AttPoint 	= new BigInteger[10];
			DefPoint	= new AntiHackLongArray(10);
			Material	= new List<iPoint>(3);
		}

		public int GetPortrait()
		{
			int ret = ID;
			// Returns a 0-based image index: ID 1 gives 0, and every ID of 50 or more gives 49.
			if(ID>=50)	// 궁극의 검 이상은 일단 이미지 50번까지만 설정되어 있음
				ret = 50;
			return ret - 1;
		}
		
		public BigInteger GetAttPoint(int lv)
		{
			return AttPoint[lv];
		}

		public long GetDefPoint(int lv)
		{
			return DefPoint.At(lv);
		}

		// 강화에 필요한 코인수
		public BigInteger GetMagicCost(int lv)
		{
			BigInteger ret = MagicCost;
			
			int discount = CommonDefine.GetLastDiscountMagicApplyCost();
			if(discount > 0)
			{
				// The discount is a percentage: a cost of 1000 with a discount of 15 becomes 1000
				// - 150 = 850.
				ret -= ret * discount / 100;
			}
			
			// Keeps the cost from going negative when the discount exceeds 100.
			if(ret < 0)
				ret = 0;

			return ret;
		}

		// 강화에 필요한 코인수
		public BigInteger GetReinforceCost(int lv, bool isPerfect)
		{
			BigInteger ret = 0;
			if(isPerfect)
			{
				// 40% 할인 결과를 생속강화를 4회 하면 60%대의 성공률 2회하면 85%의 성공을 얻을수 있다.
				ret = GetAttPoint(lv) * 5 * _reinforceCostProb[lv]; // 풀강 한방 비용
			}
			else
			{
				ret = GetAttPoint(lv) * 5; // 일반 강화 하나 비용
			}
			
			int discount = CommonDefine.GetLastDiscountReinforceCost();
			if(discount > 0)
			{
				ret -= ret * discount / 100;
			}
			
			if(ret < 0)
				ret = 0;
			
			return ret;
		}

		// 강화에 대한 확률
		public float GetReinforceProb(int lv, int index, bool isPerfect)
		{
			// The base rate is 100 at level 0 and drops by 10 per level to 20 at level 8; from
			// level 9 up, the starting value of 50 stays. Perfect reinforcement starts at 100. The
			// weapon bonus and the CommonDefine bonus for index are then added, and the result is
			// capped at 100.
			float ret = 50;
			if(isPerfect)	// 풀강은 100% 성공율
				ret = 100;
			else if(lv < 1)	// lv:0일때 100%
				ret = 100;
			else if(lv < 2)
				ret = 90;
			else if(lv < 3)
				ret = 80;
			else if(lv < 4)
				ret = 70;
			else if(lv < 5)
				ret = 60;
			else if(lv < 6)
				ret = 50;
			else if(lv < 7)
				ret = 40;
			else if(lv < 8)
				ret = 30;
			else if(lv < 9)
				ret = 20;
				
			if(BonusReinforce > 0)
			{
				ret += BonusReinforce;
			}

			ret += CommonDefine.GetLastReinforceProb(index);
			if(ret > 100)
				ret = 100;

			return ret;
		}

		static public int GetIdnr(int index)
		{
			// The value is cast to ulong before the shift, so a set top bit does not spread sign
			// bits; a slot starting 0x05 yields 5, and the range is 0 to 255.
			return (int)((ulong)(Define._weapon.At(index) & unchecked((long)0xFF00000000000000)) >> 56);
		}

		static public void SetIdnr(int index, long idnr)
		{
			ulong convert		= 0x00FFFFFFFFFFFFFF;
			// Each setter clears its own byte with a mask and ORs in the shifted value. The value
			// must be 0 to 255; a larger one spills into the bytes above it, except for idnr,
			// whose extra bits shift out.
			long value			= (Define._weapon.At(index) & (long)convert) | idnr << 56;
			Define._weapon.SetAt(index, value);
		}

		static public int GetLv(int index)
		{
			return (int)((Define._weapon.At(index) & 0x00FF000000000000) >> 48);
		}

		public static void SetLv(int index, long lv)
		{
			ulong convert		= 0xFF00FFFFFFFFFFFF;
			long value			= (Define._weapon.At(index) & (long)convert) | lv << 48;
			Define._weapon.SetAt(index, value);
		}

		public static int GetMagicTypeA(int index)
		{
			return (int)((Define._weapon.At(index) & 0x0000FF0000000000) >> 40);
		}

		public static void SetMagicTypeA(int index, long magic)
		{
			ulong convert		= 0xFFFF00FFFFFFFFFF;
			long value			= (Define._weapon.At(index) & (long)convert) | magic << 40;
			Define._weapon.SetAt(index, value);
		}

		public static int GetMagicPointA(int index)
		{
			return (int)((Define._weapon.At(index) & 0x000000FF00000000) >> 32);
		}

		public static void SetMagicPointA(int index, long magic)
		{
			ulong convert		= 0xFFFFFF00FFFFFFFF;
			long value			= (Define._weapon.At(index) & (long)convert) | magic << 32;
			Define._weapon.SetAt(index, value);
		}

		public static int GetMagicTypeB(int index)
		{
			return (int)((Define._weapon.At(index) & 0x00000000FF000000) >> 24);
		}

		public static void SetMagicTypeB(int index, long magic)
		{
			ulong convert		= 0xFFFFFFFF00FFFFFF;
			long value			= (Define._weapon.At(index) & (long)convert) | magic << 24;
			Define._weapon.SetAt(index, value);
		}
		
		public static int GetMagicPointB(int index)
		{
			return (int)((Define._weapon.At(index) & 0x0000000000FF0000) >> 16);
		}
		
		public static void SetMagicPointB(int index, long magic)
		{
			ulong convert		= 0xFFFFFFFFFF00FFFF;
			long value			= (Define._weapon.At(index) & (long)convert) | magic << 16;
			Define._weapon.SetAt(index, value);
		}

		public static int GetMagicStamina(int index)
		{
			return (int)((Define._weapon.At(index) & 0x000000000000FF00) >> 8);
		}

		public static void SetMagicStamina(int index, long stamina)
		{
			ulong convert		= 0xFFFFFFFFFFFF00FF;
			long value			= (Define._weapon.At(index) & (long)convert) | stamina << 8;
			Define._weapon.SetAt(index, value);
		}

		public static int GetReinforceFailCount(int index)
		{
			return (int)(Define._weapon.At(index) & 0x00000000000000FF);
		}

		public static void SetReinforceFailCount(int index, long point)
		{
			ulong convert		= 0xFFFFFFFFFFFFFF00;
			// The fail count sits in the lowest byte without a shift, so a value above 255 spills
			// into the stamina byte.
			long value			= (Define._weapon.At(index) & (long)convert) | point;
			Define._weapon.SetAt(index, value);
		}

		// WeaponInfo Lv 으니까 주의
		public static void SetName(UILabel strName, int idx, int lv, int magicType)
		{
			string wpnName = string.Empty;
			if(magicType > 0)
				strName.color = new Color(0.75f, 0.0f, 1.0f);
			else
				strName.color = Color.white;

			// 10강 단위로 신검이 생긴다
			if(idx>=50)
			{
				// IDs above 50 fold into the level: idx 52 at lv 3 shows the name of 50 with +23.
				lv += (idx - 50) * 10;
				idx = 50;
			}

			// The key takes a two-digit index, for example "WeaponName07".
			wpnName += Localization.Get("WeaponName" + (idx).ToString("D2"));

			if(lv>0)
				wpnName += " +" + lv;

			strName.text = wpnName;
		}
		
		public static string GetMagicDesc(int index, int magicNo)
		{
			string ret = string.Empty;
			
			// magicNo 0 reads the A pair and any other value reads the B pair; a type of 0 means
			// no magic and returns an empty string.
			int magicType = magicNo == 0 ? GetMagicTypeA(index) : GetMagicTypeB(index);
			if( magicType > 0 )
			{
				int magicPoint = magicNo == 0 ? GetMagicPointA(index) : GetMagicPointB(index);
				ret = Localization.Get("MagicDesc" + magicType.ToString("D2"), magicPoint);
			}
			
			return ret;
		}
	};
};
