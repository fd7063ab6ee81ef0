/*
 * Combines table lookups with the two sword-magic slots and the paid boosts into the game's final
 * numbers: coin and attack multipliers, critical rate and damage, speed, mana, refill timing and
 * upgrade odds. Every member is static and reads the singleton relic, rune, skill and stage tables
 * plus the static fields on GameDefine.Define, so results change as soon as those tables or boosts
 * change. Most methods add flat or percent bonuses to a base and return it. UpdateEnergyTime is
 * the one method that writes shared state and saves it. The file also defines iPoint, a plain
 * integer pair for atlas coordinates.
 */
using UnityEngine;

/*** <summary>
	공통정의(common_define)
	</summary> */
public class CommonDefine
{
    #region 각종 정보

	#region 몬스터 정보
	/*** <summary>현재 몬스터 HP</summary><br>
	You	: 몬스터의 현재 체력<br> */
	public static GameDefine.BigInteger GetEnemyHPPoint(int x)
	{
		// Reads the stage table directly, with no relic, rune or magic bonus applied.
		return StaticData.StageInfoTable.Instance.GetEnemyHP(x);
	}

	/// <summary>
	/// Returns a whole percent bonus for enemy coins by summing the relic, rune and sword-magic
	/// contributions. Only the first slot whose type is 5 counts, so if both slots carry type 5,
	/// magPoint2 is ignored.
	/// </summary>
	public static long GetEnemyCoinPersent(int magType1, int magPoint1, int magType2, int magPoint2)
	{
		long answer = 0;

		//---------------------------------------------------
		//유물 효과 적용
		int rPoint = StaticData.RelicTable.Instance.GetPoint(4) / 100;
		// Relic points are stored a hundred times finer than a percent, and integer division drops
		// the remainder: 250 gives 2.
		answer += rPoint;
		
		//---------------------------------------------------
		//룬마법 효과 적용
		rPoint = StaticData.RuneTable.Instance.GetRunePoint(2);
		answer += rPoint;





        //---------------------------------------------------
        //검마법 효과 적용
        if (magType1 == (int)StaticData.iWeapon.eMagic.EnemyCoin)
		{
			// The else-if gives slot 1 priority over slot 2.
			answer += magPoint1;
		}
		else if (magType2 == (int)StaticData.iWeapon.eMagic.EnemyCoin)
		{
			answer += magPoint2;
		}

		return answer;
	}

	/*** <summary>적 코인</summary><br>
	You	: 클리어시 나올 적 코인 갯수<br> */
	public static GameDefine.BigInteger GetEnemyCoin(int x, int enemyCount, int magType1, int magPoint1, int magType2, int magPoint2)
    {
		// Starts from the stage's base coin count for stage x.
		GameDefine.BigInteger answer = StaticData.StageInfoTable.Instance.GetEnemyCoin(x);

		long p = GetEnemyCoinPersent(magType1, magPoint1, magType2, magPoint2);

		if(p > 0)
        {
			// Multiplies before dividing so that BigInteger division truncates only once: 1000
			// coins with p = 25 gives 1000 + 25000/100 = 1250.
			answer += answer * (GameDefine.BigInteger)p / (GameDefine.BigInteger)100;
        }

		// A nonzero paid-boost entry at index 1 doubles the result after the percent bonus, so
		// 1250 becomes 2500.
		if (GameDefine.Define._paidBufLastTime.At(1) != 0)
		{
			answer *= 2;
		}
		return answer;
	}
	#endregion
	#region 에너지
	/*** <summary>에너지 포인트 갱신</summary><br>
	You	: 에너지를 충전시킬 시간이 왔을때, 에너지를 갱신<br> */
	public static void UpdateEnergyTime()
    {
        // Refills energy for every full refill period that has passed since _materialTime. A
        // _materialTime of 0 means the clock is stopped, so nothing is added at full energy.
        int currEnergy = GameDefine.Define._energyPoint.Int;
        int maxEnergy = GetLastMaxEnergyPoint();

        if (currEnergy < maxEnergy && GameDefine.Define._materialTime != 0)
        {
            long dtNowTime = System.DateTime.Now.ToBinary();
            float reqTimer = GetLastEnergyTime();

            // The elapsed time comes from the stored binary DateTime to now, measured by
            // Define.DeltaTime.
            System.TimeSpan dTTime = GameDefine.Define.Instance.DeltaTime(GameDefine.Define._materialTime, dtNowTime);
            double dSec = dTTime.TotalSeconds;

            if (dSec >= reqTimer)
            {
                // Example with a 60 s period, 150 s elapsed, energy 3 and max 10: two refills
                // bring energy to 5 and leave 30 s over.
                while (dSec >= reqTimer)
                {
                    dSec -= reqTimer;
                    currEnergy++;

                    if (currEnergy >= maxEnergy)
                    {
                        currEnergy = maxEnergy;
                        // On reaching max, the loop stops and any time left over is dropped.
                        break;
                    }
                }

                // Backdates the clock by the leftover seconds so that partial progress carries
                // into the next call; in the example, the next refill comes 30 s from now. At max
                // energy the clock is reset to 0.
                GameDefine.Define._materialTime = currEnergy >= maxEnergy ? 0 : System.DateTime.Now.AddSeconds(-dSec).ToBinary();
                GameDefine.Define._energyPoint.Int = currEnergy;
                // Saves only when at least one point was added. The "Bh" save below runs on every
                // call that is below max with a running clock.
                GameDefine.Define.Instance.save_information("Bj", false);
            }

            GameDefine.Define.Instance.save_information("Bh", false);
        }
    }
	
	/*** <summary>모험 생명 회복</summary><br>
	You	: 300초마다 생명 하나, 새 플레이어가 가진 5개까지. 최대가 되면 시계를 멈춘다(0).<br> */
	public static void UpdateAdventureLifeTime()
	{
		const int maxLife = 5;
		const double reqTimer = 300.0;
		int currLife = GameDefine.Define._adventureLifeCount.Int;

		if (currLife < maxLife && GameDefine.Define._adventureRestoreTime != 0)
		{
			double dSec = GameDefine.Define.Instance.DeltaTime(GameDefine.Define._adventureRestoreTime, System.DateTime.Now.ToBinary()).TotalSeconds;

			if (dSec >= reqTimer)
			{
				while (dSec >= reqTimer && currLife < maxLife)
				{
					dSec -= reqTimer;
					currLife++;
				}

				GameDefine.Define._adventureRestoreTime = currLife >= maxLife ? 0 : System.DateTime.Now.AddSeconds(-dSec).ToBinary();
				GameDefine.Define._adventureLifeCount.Int = currLife;
				GameDefine.Define.Instance.save_information("Ck", false);
				GameDefine.Define.Instance.save_information("Cl", false);
			}
		}
	}

	/*** <summary>에너지 포인트가 채워지는 시간</summary><br>
	You	: 최종적인 에너지 포인트 채워지는 타이밍.<br>
	return (float) : 채워지는 시간<br> */
	public static float GetLastEnergyTime()
	{
		// Each relic-5 point takes 0.001 s off the 60 s period, so 5000 points gives 55 s.
		float basicAnswer = 60.0f;	//기본 60초

		int countREL = 0;

		//3.2.4 current flow
		//룬에는 적용되지 않는다. flow to rune
		//유물효과[5] 적용
		countREL = StaticData.RelicTable.Instance.GetPoint(5);

		if (countREL > 0)
        {
			basicAnswer -= (countREL * 0.001f);
        }
		
		return basicAnswer;
	}
	
	/*** <summary>최대 에너지 포인트</summary><br>
	You	: 최대 에너지 포인트를 얻어옴. <br>
	return (int) : 최대 에너지 포인트<br> */
	public static int GetLastMaxEnergyPoint()
	{
		// A base of 10 plus one per relic-7 point, so 3 points gives a maximum of 13.
		int basicAnswer = 10;   //기본 보유량

		int countREL = 0;

		//3.2.4 current flow
		//룬에는 적용되지 않는다. flow to rune
		//유물효과[7] 적용
		countREL = StaticData.RelicTable.Instance.GetPoint(7);

		if (countREL > 0)
		{
			basicAnswer += countREL;
		}

		return basicAnswer;
	}
	
	/*** <summary>최대 수리 횟수 얻어오기</summary><br>
	You	: 최대 수리 횟수를 얻어옴. <br>
	return (int) : 최대 수리 횟수<br> */
	public static int GetLastMaxRepairCount()
	{
		return 3;	//기본 3회 가능
	}
	#endregion
	#region 공격력
	/*** <summary>마법 적용시 마법 확률</summary><br>
	You	: 마법 스크롤에 적힌 마법을 적용해서 공격력 처리 <br>
	return (int) : 마법 적용시의 확률<br> */
	public static int GetLastAttProb(int magType1, int magPoint1, int magType2, int magPoint2)
	{
		// The result is a whole percent added to attack, not a probability. GetLastAttPoint
		// applies it.
		int basicAnswer = 0;    //기본 공격력 증가
		
		//---------------------------------------------------
		//유물 효과 적용
		int rPoint = StaticData.RelicTable.Instance.GetPoint(0) / 100;
		// Relic points are divided by 100 with truncation, as in the coin bonus.
		basicAnswer += rPoint;
		
		//---------------------------------------------------
		//PR_DT_RUNE_MAGIC 효과 적용
		rPoint = StaticData.RuneTable.Instance.GetRunePoint(1);
		basicAnswer += rPoint;
		
		//---------------------------------------------------
		//검마법 효과 적용
		if (magType1 == (int)StaticData.iWeapon.eMagic.AttPoint)
		{
			// Slot 1 wins when both slots carry type 1.
			basicAnswer += magPoint1;
		}
		else if (magType2 == (int)StaticData.iWeapon.eMagic.AttPoint)
		{
			basicAnswer += magPoint2;
		}
		
		return basicAnswer;
	}
	
	/*** <summary>최종 공격력</summary><br>
	You	: 모든 효과를 적용시킨 공격력 처리 <br>
	return (int) : 실제로 칼이 입히는 공격력 <br> */
	public static GameDefine.BigInteger GetLastAttPoint(GameDefine.BigInteger p, int magType1, int magPoint1, int magType2, int magPoint2)
	{
		//---------------------------------------------------
		int chk = GetLastAttProb(magType1, magPoint1, magType2, magPoint2);

		if(chk > 0)
        {
			// Attack 500 with chk = 40 becomes 500 + 20000/100 = 700.
			p += p * (GameDefine.BigInteger)chk / (GameDefine.BigInteger)100;
		}

		// Paid-boost index 0 doubles attack after the percent bonus.
		if (GameDefine.Define._paidBufLastTime.At(0) != 0)
		{
			p *= 2;
		}

		return p;
	}
	#endregion
	#region 치명타
	/*** <summary>마법 적용시 치명타 확률</summary><br>
	You	: 마법 스크롤에 적힌 마법을 적용해서 치명타 확률을 알려주는 함수.<br>
	return (int) : 마법 적용시의 치명타 확률<br> */
	public static int GetLastCriticalProb(GSword attacker, int magType1, int magPoint1, int magType2, int magPoint2)
	{
		//3.1 magic! / 고화력 마법
		bool bDaggerOfEagleEyesInfinity = attacker != null ? attacker.timerEagleEyes > 0 : false;

		// The base critical chance is 5 percent. A null attacker skips the skill bonus but keeps
		// the relic and magic bonuses.
		int basicAnswer = 5;
		
		//-------------------------------------------------------------------
		//유물 효과 적용
		int rPoint = StaticData.RelicTable.Instance.GetPoint(1) / 100;
		basicAnswer += rPoint;
		
		//-------------------------------------------------------------------
		//3.1 magic! / 고화력 마법
		if (bDaggerOfEagleEyesInfinity)
		{
			// Skill level L reads entry L-1 of skill 3's point list, so level 1 uses the first
			// entry.
			basicAnswer += StaticData.SkillTable.Instance.GetInfo[3].Point.At(StaticData.SkillTable.Instance.GetLv(3) - 1);
		}

		//-------------------------------------------------------------------
		//검마법 효과 적용
		if (magType1 == (int)StaticData.iWeapon.eMagic.Critical)
		{
			basicAnswer += magPoint1;
		}
		else if (magType2 == (int)StaticData.iWeapon.eMagic.Critical)
		{
			basicAnswer += magPoint2;
		}
		
		return basicAnswer;
	}
	
	/*** <summary>마법 적용시 치명타 공격력</summary><br>
	You	: 마법 스크롤에 적힌 마법을 적용하여 치명타샷 공격력을 알려준다. <br>
	return (int) : 마법 적용시의 치명타샷 공격력<br> */
	public static int GetLastCriticalDamagePoint(GSword attacker, int magType1, int magPoint1, int magType2, int magPoint2)
	{
		//3.1 magic! / 고화력 마법
		bool bBladeOfMortalInfinity = false;

		// Both skill flags stay false for a null attacker, so only the base, relic, rune-3 and
		// magic bonuses apply.
		bool bDaggerOfEagleEyesInfinity = false;

		if (attacker != null)
		{
			bDaggerOfEagleEyesInfinity = attacker.timerEagleEyes > 0;

			bBladeOfMortalInfinity = attacker.timerMotalBlade > 0;
		}

		// The result is a percent of normal damage, so the base of 200 means double damage.
		int basicAnswer = 200;	//기본 치명타샷 대미지는 200%
		
		//-------------------------------------------------------------------
		//유물 효과 적용
		int rPoint = StaticData.RelicTable.Instance.GetPoint(2) / 100;
		basicAnswer += rPoint;
		
		//-------------------------------------------------------------------
		//3.1 magic! / 고화력 마법
		if (bDaggerOfEagleEyesInfinity)
		{
			rPoint = StaticData.RuneTable.Instance.GetRunePoint(6);
			// Rune 6 adds to critical damage only while the attacker's timerEagleEyes is positive.
			basicAnswer += rPoint;
		}

		//-------------------------------------------------------------------
		rPoint = StaticData.RuneTable.Instance.GetRunePoint(3);
		basicAnswer += rPoint;

		//-------------------------------------------------------------------
		//3.1 magic! / 고화력 마법 : 치명타샷 공격력이 max 적용되는 버그가 있어서 수정.(200430)
		if (bBladeOfMortalInfinity)
		{
			// While timerMotalBlade is positive, skill 4's level entry and rune 7 both add to
			// critical damage.
			basicAnswer += StaticData.SkillTable.Instance.GetInfo[4].Point.At(StaticData.SkillTable.Instance.GetLv(4) - 1);

			rPoint = StaticData.RuneTable.Instance.GetRunePoint(7);
			basicAnswer += rPoint;
		}

		//-------------------------------------------------------------------
		//검마법 효과 적용
		if (magType1 == (int)StaticData.iWeapon.eMagic.CriticalDmg)
		{
			// Magic type 3 in slot 1 takes priority over slot 2.
			basicAnswer += magPoint1;
		}
		else if (magType2 == (int)StaticData.iWeapon.eMagic.CriticalDmg)
		{
			basicAnswer += magPoint2;
		}
		
		return basicAnswer;
	}
	#endregion
	#region 이동속도
	/*** <summary>이동속도</summary><br>
	You	: 유물과 검마법을 적용한 이동속도 증가 수치를 알려준다. <br>
	return (int) : 이동속도 증가 수치<br> */
	public static int GetLastSwordMoveSpeed(int magType1, int magPoint1, int magType2, int magPoint2)
	{
		int basicAnswer = 0;    //기본 이동속도

        //-------------------------------------------------------------------
        //유물 효과 적용
        int rPoint = StaticData.RelicTable.Instance.GetPoint(3) / 100;
		// Relic-3 points are truncated to whole units; magic type 4 then adds to them.
		basicAnswer += rPoint;
		
		//-------------------------------------------------------------------
		//검마법 효과 적용
		if (magType1 == (int)StaticData.iWeapon.eMagic.Speed)
		{
			basicAnswer += magPoint1;
		}
		else if (magType2 == (int)StaticData.iWeapon.eMagic.Speed)
		{
			basicAnswer += magPoint2;
		}
		
		return basicAnswer;
	}
	#endregion
	#region 방어력
	/*** <summary>마법 적용시 방어력</summary><br>
	You	: 마법 스크롤에 적힌 마법을 적용하여 방어력을 알려준다.<br>
	return (int) : 마법 적용시의 방어력<br> */
	public static long GetLastDefPoint(long p, int magType1, int magPoint1, int magType2, int magPoint2)
	{
		//유물 효과 적용 - 방어력 상승 유물 키워드가 아직 없다. 2016.4.13

		//룬마법 효과 적용 - 방어력 상승 룬마법 키워드가 아직 없다. 2016.4.13

		//---------------------------------------------------
		//검마법 효과 적용 - 방어력 상승 검마법 키워드가 아직 없다. 2016.4.13
		int chk = 0;

		if (chk > 0)
        {
			p += (long)(p * (chk * 0.01));
        }

        return p;
	}
	#endregion
	#region 마법력 - 스킬 마나 회복, 최대 스킬 마나 등
	/*** <summary>최대 마법력</summary><br> */
	public static int GetLastMaxManaPoint()
	{
		//PR_DT_RELIC_MAX_MANA in pr_data_relic.h
		int basicAnswer = 50;   //기본 마법력의 최대치

		//3.2 relic2
		int countREL = StaticData.RelicTable.Instance.GetPoint(9);

		// Each relic-9 point raises maximum mana by one from the base of 50.
		if (countREL > 0)
        {
			basicAnswer += countREL;
		}

		return basicAnswer;
	}
	
	/*** <summary>마나 회복 확률</summary><br>
	You	: 마법 스크롤에 적힌 마법을 적용하여 마법력을 회복할 확률을 알려준다. <br>
	return (float) : 마나가 회복되는 확률<br> */
	public static float GetLastManaRestoreProb()
	{
		// The result is a percent: relic-10 points add 0.01 each, so 300 points raise 7 to 10.
		float basicAnswer = 7.0f;   //기본 마나 회복 확률

		//3.2 relic2
		int countREL = StaticData.RelicTable.Instance.GetPoint(10);
		if (countREL > 0)
		{
			basicAnswer += (countREL * 0.01f);
		}
		
		return basicAnswer;
	}
	#endregion
	#region 공격주기
	/*** <summary>공격시간</summary><br>
	You	: 검의 공격 대기시간을 알려준다. <br>
	return (float) : 공격 대기시간(초)<br> */
	public static float GetLastSwordWaitTime()
	{
		float basicAnswer = 3.0f;

		// Paid-boost index 2 returns 0.5 s at once, skipping the relic reduction below.
		if (GameDefine.Define._paidBufLastTime.At(2) != 0)
		{
			return 0.5f;
		}

		//3.2 relic2
		//검에는 적용되지 않는다. flow to sword
		int countREL = StaticData.RelicTable.Instance.GetPoint(8);
		if (countREL > 0)
		{
			// Each relic-8 point takes 0.001 s off the 3 s wait.
			basicAnswer -= (countREL * 0.001f);
		}

		return basicAnswer;
	}

	#endregion
	#region 기타
	/*** <summary>강화서 획득 2배 확률</summary><br>
	You	: 강화서 획득 시, 2배로 획득할 확률을 알려준다. <br>
	return (float) : 획득시 2배되는 확률<br> */
	public static float GetLastReinforceGetDoubleProb()
	{
		// Each relic-16 point adds 0.01 percent to the base 5 percent chance of a double reward.
		float basicAnswer = 5.0f;	//기본 2배 획득 확률

		int countREL = StaticData.RelicTable.Instance.GetPoint(16);
		if (countREL > 0)
		{
			basicAnswer += (countREL * 0.01f);
		}

		return basicAnswer;
	}
	
	/*** <summary>강화 확률</summary><br>
	You	: 강화에 성공할 확률을 구해서 검에게 알려줌. <br>
	return (float) : 검에게 알려줄 성공률<br> */
	public static float GetLastReinforceProb(int index)
	{
		float basicAnswer = 0;

		int chk = StaticData.iWeapon.GetIdnr(index);

		//여기서 어느정도 실패했는지를 알아낸다.
		int forecast_start = 2;
		float result = 0;
		// Each recorded failure adds a growing step, starting at 2. Three failures give 2 + 3 + 4
		// = 9.
		int count = StaticData.iWeapon.GetReinforceFailCount(index);

        //받은 인자들로 어느 정도 실패했는지를 판단하자.
        for (int n = 0; n < count; n++)
        {
            result += forecast_start;
            forecast_start++;

            if (result >= 65)
            {
				// Once the running total reaches 65, later failures each add 65.
				forecast_start = 65;
            }
        }

        basicAnswer += result;

		//여기서, 인자에 따라서 영구적으로 확률을 하락시킨다.
		if (chk < 50 && chk < GameDefine.Define._weaponOpenLv.Int)
		{
			// Example: with _weaponOpenLv 10 and a weapon Idnr of 7, this adds (10 - 7) * 5 = 15.
			// An Idnr of 50 or more never gets this addition.
			basicAnswer += (GameDefine.Define._weaponOpenLv.Int - chk) * 5;
		}

		//추가 확률 저장
		int countRel = StaticData.RelicTable.Instance.GetPoint(11);
		if (countRel > 0)
		{
			// Relic-11 points add 0.01 each on top of the failure and level terms.
			basicAnswer += (countRel * 0.01f);
		}
		
		return basicAnswer;
	}
	
	/*** <summary>할인 강화</summary><br>
	You	: 강화 비용을 계산할 때 감소된 값을 반환한다. <br>
	return (int) : 강화비용 감소 퍼센트<br> */
	public static int GetLastDiscountReinforceCost()
	{
		int basicAnswer = 0;

		//3.2.2
		//유물효과가 적용되고 또 적용된다. flow to relic
		int countREL = StaticData.RelicTable.Instance.GetPoint(6) / 100;

		// Returns a whole discount percent from relic 6, truncated, so points below 100 give no
		// discount.
		basicAnswer += countREL; //이렇게 퍼샌트로 계산할 경우.값이 있으면 무조건 뺄셈처리한다.

		return basicAnswer;
	}
	
	/*** <summary>할인 마법 부여</summary><br>
	You	: 마법 부여 비용을 계산할 때 감소된 값을 반환한다.<br>
	return (int) : 마법 부여 비용 감소 퍼센트<br> */
	public static int GetLastDiscountMagicApplyCost()
	{
		int basicAnswer = 0;

		//3.2.2
		//유물효과가 적용되고 또 적용된다. flow to relic
		int countREL = StaticData.RelicTable.Instance.GetPoint(13) / 100;

		// The same truncated-percent rule applies to relic 13 for the magic-application discount.
		basicAnswer += countREL; //이렇게 퍼샌트로 계산할 경우.값이 있으면 무조건 뺄셈처리한다.

		return basicAnswer;
	}
#endregion
#region 재료획득
	/*** <summary>2배 획득 확률</summary><br> */
	public static float GetLastMaterialDoubleHitProb()
	{
		// Relics 12 and 15 both feed this chance, each point adding 0.01 to the base 5 percent.
		float basicAnswer = 5.0f;

		int chk = 0;

		//3.2.2
		//유물효과가 적용되고 또 적용된다. flow to relic
		chk = StaticData.RelicTable.Instance.GetPoint(12);
		if (chk > 0)
		{
			basicAnswer += (chk * 0.01f);
		}

		//3.2.2
		//유물효과가 적용되고 또 적용된다. flow to relic
		chk = StaticData.RelicTable.Instance.GetPoint(15);
		if (chk > 0)
		{
			basicAnswer += (chk * 0.01f);
		}
		
		return basicAnswer;
	}
#endregion
#region 어빌리티 지속시간
	/*** <summary>
	어빌리티의 지속시간
	</summary><br>
	 */
	public static float GetLastAbilityKeeptime(StaticData.iWeapon.eMagic type, int magType1, int magPoint1, int magType2, int magPoint2)
	{
		//***----
		//강화칼 제거로 인해 GetLastAbilityKeeptime 함수가 제대로 작동하지 않고 리턴 0 으로 인해 어빌리티 사용불가 이슈가 발생하여
		//강화도를 검사하지 않도록 기획측에 문의하여 기본 지속시간 20초로 조정합니다.
		//***----
		float basicAnswer = 20;

		// Only the first slot whose type matches the requested magic contributes.
		int magPoint = 0;

        if (magType1 == (int)type)
		{
			magPoint += magPoint1;
		}
		else if (magType2 == (int)type)
		{
			magPoint += magPoint2;
		}
		
		//추가되는 수치가 있으면, 합산 처리한다.
		if (magPoint > 0)
		{
			// The magic point scales the 20 s base by a percent: 50 points gives 20 + 10 = 30 s.
			basicAnswer += (basicAnswer * (magPoint * 0.01f));
		}
		
		return basicAnswer;
	}
	#endregion
	#region 운석
	/*** <summary>운석 떨어지는 횟수</summary><br>
	You	: 몇 발 쏠때 운석 처리를 할 건지 알려주는 함수.(20발 이상 10발씩 쏠때만 떨어진다.) <br>
	return (int) : 몇 발 걸러서 운석?<br> */
	public static int GetLastLightningStormProb(int attCount, int magType1, int magPoint1, int magType2, int magPoint2)
	{
		int basicAnswer = 0;    //기본 출현 횟수
		
		// Returns a nonzero value only on multiples of 10 from 20 upward: 20 gives 10, 30 gives
		// 20, and 25 gives 0.
		if (attCount >= 20 && attCount % 10 == 0)
		{
			basicAnswer += attCount - 20 + 10;
		}
		
		return basicAnswer;
	}
	#endregion
	#region 유성
	/*** <summary>유성 떨어지는 횟수</summary><br>
	You	: 몇 발 쏠때 유성 처리를 할 건지 알려주는 함수.(20발 이상 10씩 쏠때만 떨어진다.) <br>
	return (int) : 몇 발 걸러서 유성?<br> */
	public static int GetLastMeteoProb(int attCount, int magType1, int magPoint1, int magType2, int magPoint2)
	{
		int basicAnswer = 0;    //기본 출현 횟수

		// Uses the same rule as the lightning storm: attack counts 20, 40 and 45 give 10, 30 and
		// 0.
		if (attCount >= 20 && attCount % 10 == 0)
		{
			basicAnswer += attCount - 20 + 10;
		}

		return basicAnswer;
	}
	#endregion
	#region 오라 블레이드 공격력
	/*** <summary>
	오라 블레이드의 공격력
	</summary><br>
	You	: 룬마법 적용시 오라 블레이드 공격을 알려준다.<br>
	return (int) : 오라 블레이드의 공격력<br> */
	public static GameDefine.BigInteger GetLastAuraBladePoint(GameDefine.BigInteger att)
	{
		//3.1 스킬레벨 적용
		int answer = StaticData.SkillTable.Instance.GetInfo[1].Point.At(StaticData.SkillTable.Instance.GetLv(1) - 1);	//현재 공격력에 특정 % 를 곱한 값이다.

		int chk = 0;

		// Rune 4 adds to the skill-1 percent before it is applied, so a skill value of 30 plus a
		// rune value of 10 turns an attack of 1000 into 1400.
		chk = StaticData.RuneTable.Instance.GetRunePoint(4);
		answer += chk;

		att += att * (GameDefine.BigInteger)answer / (GameDefine.BigInteger)100;

		return att;
	}
	#endregion
	#region 운석 공격력
	/*** <summary>
	운석의 공격력
	</summary><br>
	You	: 검마법으로 운석 적용시 운석의 공격력을 알려줌.<br>
	return (int) : 운석의 공격력<br> */
	public static GameDefine.BigInteger GetLastLightningStormPoint(GameDefine.BigInteger att)
	{
		int answer = StaticData.SkillTable.Instance.GetInfo[2].Point.At(StaticData.SkillTable.Instance.GetLv(2) - 1);

		int chk = 0;
		//룬마법 적용

		chk = StaticData.RuneTable.Instance.GetRunePoint(5);
		// Rune 5 adds to skill 2's level percent before the bonus is applied.
		answer += chk;

		att += att * (GameDefine.BigInteger)answer / (GameDefine.BigInteger)100;

		return att;
	}
	#endregion
	#region 유성 공격력
	/*** <summary>
	유성의 공격력
	</summary><br>
	You	: 검 마법으로 유성을 얻은 경우, 유성의 공격력을 알려줌. <br>
	return (int) : 유성의 공격력<br> */
	public static GameDefine.BigInteger GetLastMeteoPoint(GameDefine.BigInteger att)
	{
		int answer = StaticData.SkillTable.Instance.GetInfo[5].Point.At(StaticData.SkillTable.Instance.GetLv(5) - 1);

		int chk = 0;

		//룬마법 적용
		chk = StaticData.RuneTable.Instance.GetRunePoint(8);
		// Rune 8 adds to skill 5's level percent, and the bonus truncates as in the other attack
		// formulas.
		answer += chk;

		att += att * (GameDefine.BigInteger)answer / (GameDefine.BigInteger)100;

		return att;
	}
	#endregion
	#endregion
}

namespace GameDefine
{
	/*** <summary>
	이미지 아틀라스 좌표를 구하기 위함
	</summary><br>
	You	: 아틀라스 좌표를 구하기 위해 필요한 자료구조.<br> */
	public struct iPoint
    {
		public int x;
		public int y;

		public iPoint(int a, int b)
        {
			x = a;
			y = b;
        }

		/// <summary>
		/// Because iPoint is a struct, Set changes only the value it is called on, not copies held
		/// elsewhere.
		/// </summary>
		public void Set(int a, int b)
        {
			x = a;
			y = b;
        }
    }
}
