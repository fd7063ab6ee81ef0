/*
 * The battle scene: the stage select opens on start; Initialize(stage) places a sword per owned
 * weapon slot and the stage's enemies. Swords launch on a tap or when the auto timer fills, hit
 * enemies through AttackTo (damage, coins, mana, sword magic), a cleared wave moves to the next
 * stage, and when every sword is broken the result panel shows the run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDefine;
using StaticData;

public class GamePlay : GameBasic
{
	private static GamePlay m_instance;

	public static int _SelectWorld = 0;					// 선택된 지역 (stage / 1000)

	public UIPanelPlay panelPlay;
	public Transform obOthers;							// 게이지 부모
	public GameObject m_obAbilityArea;					// 스킬 2, 5 범위

	[SerializeField] Camera m_camera2d;
	[SerializeField] GameObject[] m_obLandscape;		// 지역별 배경

	List<GClient> m_arrClient = new List<GClient>();
	int m_stageNo;
	bool m_isStarted;
	float m_timerAutoBattle;
	int m_killMob;
	int m_runePiece;
	BigInteger m_coin = 0;
	int m_enemyIdx;

	const float HitRange = 60f;
	const float AreaRange = 150f;

	public static GamePlay Instance { get { return m_instance; } }
	public Camera Camera2d { get { return m_camera2d; } }
	public List<GClient> arrClient { get { return m_arrClient; } }
	public int stageNo { get { return m_stageNo; } }
	public bool isStarted { get { return m_isStarted; } }
	public float timerAutoBattle { get { return m_timerAutoBattle; } }
	public float autoBattleMaxTime { get { return CommonDefine.GetLastSwordWaitTime(); } }
	public int GetKillMobCount { get { return m_killMob; } }
	public int GetRunePieceCount { get { return m_runePiece; } }
	public BigInteger GetCoin { get { return m_coin; } }

	void Awake()
	{
		m_instance = this;

		Define.Instance.read_option();
		Define.Instance.read_information();
	}

	void Start()
	{
		Define.Instance.SubmitScreenRatio(m_camera);

		if (Define.isAbnormalScreen())
		{
			m_camera2d.GetComponent<EasyMotion2D.Camera2D>().screenWidth = 640;
			m_camera2d.GetComponent<EasyMotion2D.Camera2D>().screenHeight = 1280;
		}

		AudioManager.Instance.PlayBGAClip(m_bgm, true);

		m_obAbilityArea.SetActive(false);
		ChangeLandscape(_SelectWorld);

		UIPanelSelectStage panel = GetPanel<UIPanelSelectStage>("PanelSelectStage");
		panel.Show(UIPanelSelectStage._LastSelectStage);
		panel.OnIn();
	}

	void OnDestroy()
	{
		m_instance = null;
		Define._isPause = false;

		CancelInvoke();

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.StopBGA();
		}
	}

	public IEnumerator Initialize(int stage)
	{
		m_stageNo = stage;
		m_killMob = m_runePiece = 0;
		m_coin = 0;
		m_timerAutoBattle = 0f;
		ChangeLandscape(GetWrdNo(stage));

		// 무기 슬롯마다 검을 배치한다.
		for (int i = 0; i < Define._weaponCount.Int; ++i)
		{
			int idnr = iWeapon.GetIdnr(i);
			if (idnr <= 0) continue;

			string name = string.Format("Prefabs/Sword/Blade{0:D2}", Mathf.Min(idnr - 1, 49));
			GSword sword = CreateGameObject(name, transform, Vector3.zero, Vector3.one).GetComponent<GSword>();
			sword.SetIdnr(idnr - 1);
			sword.transform.localPosition = new Vector3(60f + (i % 10) * 60f, 60f - (i / 10) * 40f);
			sword.Initialize(iWeapon.GetLv(i), i, iWeapon.GetMagicTypeA(i), iWeapon.GetMagicPointA(i), iWeapon.GetMagicTypeB(i), iWeapon.GetMagicPointB(i));
			m_arrClient.Add(sword);
		}

		CreateWave();
		panelPlay.UpdateLabel();

		yield return null;

		m_isStarted = true;
	}

	void CreateWave()
	{
		m_arrClient.RemoveAll(c => c is GEnemy);

		int count = StageInfoTable.Instance.GetEnemyRegenCount(m_stageNo);
		int defP = StageInfoTable.Instance.GetEnemyDef(m_stageNo + 1);

		// 한마리 웨이브는 보스(ID 100 이상)
		List<int> ids = new List<int>();
		foreach (int id in EnemyInfoTable.Instance.GetInfo.Keys)
		{
			if ((id >= 100) == (count == 1)) ids.Add(id);
		}

		for (int i = 0; i < count; ++i)
		{
			int idnr = ids[Random.Range(0, ids.Count)];
			EnemyInfoTable.Instance.GetInfo[idnr].HPPoint = CommonDefine.GetEnemyHPPoint(m_stageNo + 1);

			GEnemy enemy = CreateObjectOfPool(string.Format("Prefabs/Enemy/M{0:00}", idnr)).GetComponent<GEnemy>();
			enemy.SetIdnr(idnr);
			enemy.Initialize(m_enemyIdx++, idnr, new Vector3(Random.Range(120f, 540f), Random.Range(150f, 400f)), defP);
			m_arrClient.Add(enemy);
		}
	}

	void Update()
	{
		if (m_obAbilityArea.activeSelf)
		{
			m_obAbilityArea.transform.localPosition = ConvertScreenToLocal(InputHelper.TouchPos);
		}

		if (Define._isPause || !m_isStarted)
			return;

		if (!m_arrClient.Exists(c => c.isAlive(GClient.eType.Sword)))
		{
			m_isStarted = false;

			UIPanelResult panel = GetPanel<UIPanelResult>("PanelResult");
			panel.Show();
			panel.OnIn();
			return;
		}

		if (!m_arrClient.Exists(c => c.isAlive(GClient.eType.Enemy)))
		{
			m_stageNo = Mathf.Min(m_stageNo + 1, 5000);

			if (GetWrdNo(m_stageNo) != _SelectWorld)
			{
				ChangeLandscape(GetWrdNo(m_stageNo));
			}

			foreach (GClient c in m_arrClient)
			{
				if (c is GSword) (c as GSword).Reset();
			}

			m_timerAutoBattle = 0f;
			CreateWave();
			return;
		}

		// 자동 공격, 빈 곳 터치시 전체 공격
		m_timerAutoBattle += Time.deltaTime;
		if (panelPlay.isAllAttack || m_timerAutoBattle >= autoBattleMaxTime)
		{
			m_timerAutoBattle = 0f;
			panelPlay.isAllAttack = false;

			foreach (GClient c in m_arrClient)
			{
				GSword sword = c as GSword;
				if (sword != null && sword.isAlive(GClient.eType.Sword) && sword.GetState == GSword.eState.Idle)
				{
					sword.BeginAttack();
				}
			}
		}
	}

	public void AttackTo(GSword sword)
	{
		for (int i = 0; i < m_arrClient.Count && sword.isAlive(GClient.eType.Sword); ++i)
		{
			GEnemy enemy = m_arrClient[i] as GEnemy;
			if (enemy == null || !enemy.isAlive(GClient.eType.Enemy) || !sword.isCanAttack(enemy.IdxNo))
				continue;
			if (Vector3.Distance(sword.GetCenter(), enemy.GetCenter()) > HitRange)
				continue;

			sword.AddTargets(enemy);

			int m1 = sword.GetMagicType(0), p1 = sword.GetMagicPoint(0), m2 = sword.GetMagicType(1), p2 = sword.GetMagicPoint(1);
			BigInteger att = sword.timerAuraBlade > 0f ? CommonDefine.GetLastAuraBladePoint(sword.attPoint) : sword.attPoint;
			if (Random.Range(0, 100) < CommonDefine.GetLastCriticalProb(sword, m1, p1, m2, p2))
			{
				att = att * (BigInteger)CommonDefine.GetLastCriticalDamagePoint(sword, m1, p1, m2, p2) / (BigInteger)100;
			}

			Damage(enemy, att, sword);
			sword.SetDamage(enemy.defPoint);

			if (Define._manaPoint.Int < CommonDefine.GetLastMaxManaPoint() && Random.Range(0f, 100f) < CommonDefine.GetLastManaRestoreProb())
			{
				Define._manaPoint.Int++;
				Define.Instance.save_information("Bs", false);
				panelPlay.ActivityAbilityButton();
			}

			// 검마법 : 공격 횟수에 따라 폭풍우, 메테오
			Vector3 pos = sword.transform.localPosition;
			if ((m1 == (int)iWeapon.eMagic.LightningStormWhenAttack || m2 == (int)iWeapon.eMagic.LightningStormWhenAttack) &&
				SkillTable.Instance.GetLv(2) > 0 && CommonDefine.GetLastLightningStormProb(sword.attCount, m1, p1, m2, p2) > 0)
			{
				CreateEasy2DEffect("EffAbility02", pos);
				AbilityLightningStormApply(pos, sword);
			}
			if ((m1 == (int)iWeapon.eMagic.MeteoWhenAttack || m2 == (int)iWeapon.eMagic.MeteoWhenAttack) &&
				SkillTable.Instance.GetLv(5) > 0 && CommonDefine.GetLastMeteoProb(sword.attCount, m1, p1, m2, p2) > 0)
			{
				CreateEasy2DEffect("EffAbility05", pos);
				AbilityMeteoApply(pos, sword);
			}
		}
	}

	void Damage(GEnemy enemy, BigInteger att, GSword attacker)
	{
		if (!enemy.SetDamage(att) || enemy.isAlive(GClient.eType.Enemy))
			return;

		m_killMob++;

		BigInteger coin = attacker == null ? CommonDefine.GetEnemyCoin(m_stageNo + 1, 1, 0, 0, 0, 0) :
			CommonDefine.GetEnemyCoin(m_stageNo + 1, 1, attacker.GetMagicType(0), attacker.GetMagicPoint(0), attacker.GetMagicType(1), attacker.GetMagicPoint(1));
		m_coin += coin;
		Define._coin += coin;
		Define._coinTotal += coin;
		Define.Instance.save_information("Bb", false);
		Define.Instance.save_information("Cb", false);
	}

	public void ExceptDeadTarget(int enemyIdxNo)
	{
		foreach (GClient c in m_arrClient)
		{
			GSword sword = c as GSword;
			if (sword != null && sword.aimTarget != null && sword.aimTarget.IdxNo == enemyIdxNo)
			{
				sword.aimTarget = null;
			}
		}
	}

	BigInteger AbilityAttPoint(GSword attacker)
	{
		if (attacker != null)
			return attacker.attPoint;

		BigInteger att = 0;
		foreach (GClient c in m_arrClient)
		{
			if (c.isAlive(GClient.eType.Sword)) att += c.attPoint;
		}
		return att;
	}

	void AreaDamage(Vector3 center, BigInteger att, GSword attacker)
	{
		for (int i = 0; i < m_arrClient.Count; ++i)
		{
			GEnemy enemy = m_arrClient[i] as GEnemy;
			if (enemy != null && enemy.isAlive(GClient.eType.Enemy) && Vector3.Distance(center, enemy.GetCenter()) <= AreaRange)
			{
				Damage(enemy, att, attacker);
			}
		}
	}

	public void AbilityLightningStormApply(Vector3 center, GSword attacker)
	{
		AreaDamage(center, CommonDefine.GetLastLightningStormPoint(AbilityAttPoint(attacker)), attacker);
	}

	public void AbilityMeteoApply(Vector3 center, GSword attacker)
	{
		AreaDamage(center, CommonDefine.GetLastMeteoPoint(AbilityAttPoint(attacker)), attacker);
	}

	public void EnableAbilityArea(bool show, int skillIndex)
	{
		m_obAbilityArea.SetActive(show);

		if (show)
		{
			m_obAbilityArea.transform.localPosition = ConvertScreenToLocal(InputHelper.TouchPos);
		}
	}

	public bool isAreaAbilityRange()
	{
		Vector3 p = m_obAbilityArea.transform.localPosition;
		return p.x >= 30f && p.x <= 630f && p.y >= 100f && p.y <= 490f;
	}

	public void EnableGamePause(bool isPause)
	{
		Define._isPause = isPause;

		foreach (GClient c in m_arrClient)
		{
			c.SetAnimPause(isPause);
		}
	}

	public string CreateRunePiece()
	{
		m_runePiece++;
		Define._runePieceCount.Int++;
		Define.Instance.save_information("Cf", false);

		return "DropRunePiece";
	}

	public int GetWrdNo(int stage)
	{
		return stage / 1000;
	}

	public void ChangeLandscape(int world)
	{
		_SelectWorld = world;

		for (int i = 0; i < m_obLandscape.Length; ++i)
		{
			m_obLandscape[i].SetActive(i == world);
		}
	}

	Vector3 ConvertScreenToLocal(Vector3 screenPos)
	{
		Vector3 pos = transform.InverseTransformPoint(m_camera2d.ScreenToWorldPoint(screenPos));
		pos.z = 0f;
		return pos;
	}

	public Vector3 ConvertEasy2DPositionToUIPosition(Vector3 pos)
	{
		return m_camera[0].ScreenToWorldPoint(m_camera2d.WorldToScreenPoint(pos));
	}

	public Vector3 ConvertUIPositionToEasy2DPosition(Vector3 pos)
	{
		return ConvertScreenToLocal(m_camera[0].WorldToScreenPoint(pos));
	}

	public GameObject Create2DSpriteEffect(string name, Transform parent, Vector3 pos)
	{
		GameObject go = CreateObjectOfPool(name, pos, parent);
		go.GetComponent<OnceAnimation>().initialize(false);

		return go;
	}
}
