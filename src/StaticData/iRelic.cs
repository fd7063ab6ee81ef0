/*
 * Holds a relic's per-level point and cost arrays, which Create(maxLv) sizes, so Create must run
 * before either getter. GetReinforceCost returns the last cost at or beyond MaxLv. GetPoint
 * returns 0 for levels of 0 or less and reads Point at lv - 1 after clamping lv to MaxLv, so with
 * MaxLv 10, level 12 reads index 9.
 */
namespace StaticData
{
	using GameDefine;
	using dorrovik;
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;
	
	public class iRelic
	{
		public int				ID;
		public int				PointType;
		public int				CostType;
		public AntiHackIntArray		Point;
		public BigInteger[]		Cost;
		public ObscuredInt		MaxLv;

		public void Create(int maxLv)
		{
			MaxLv	= maxLv;
			Point	= new AntiHackIntArray(MaxLv);
			Cost	= new BigInteger[MaxLv];
		}
		public BigInteger GetReinforceCost(int lv)
		{
			if(lv >= MaxLv)
			{
				return Cost[MaxLv - 1];
			}
			
			return Cost[lv];
		}

		public int GetPoint(int lv)
		{
			if(lv <= 0)	// 0레벨은 보정이 없다
				return 0;

			if(lv >= MaxLv)	// 한페이지당 10강까지라 최대로 올라갈 수 있는 수치
			{
				lv = MaxLv;
			}

			return Point.At(lv - 1);
		}
	};
}
