/*
 * Runs a player-controlled sword. It waits at its origin until BeginAttack launches it mostly
 * upward. Update then moves it each frame, keeps it inside a play rectangle once it has entered,
 * and turns it at the edges through ChangeDirection, which eases the velocity toward the aim
 * target or a random live enemy over a quarter second. Initialize must run first, because it
 * creates the pooled gauge, fixes the origin and computes the stats. Enemies recorded by
 * AddTargets make isCanAttack false until the next launch or turn clears the list. SetDamage
 * lowers defPoint; at zero it makes m_life negative, and the next Update hides the sword.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GClient를 상속받은 사용자가 조종하는 검이다.
/// </summary>
public class GSword : GClient
{
	/// <summary>
	/// 검의 상태를 나타낸다.
	/// </summary>
	public enum eState
	{
		Idle,						// 대기 상태이다.
		Attack,						// 공격 상태이다.
	}


	/// <summary>
	/// 방향을 나타낸다.
	/// </summary>
	public enum eDirection
	{
		/// <summary>
		/// The values are powers of two so that one horizontal flag and one vertical flag can be
		/// OR-ed into a single int, e.g. Left | Top = 5.
		/// </summary>
		Left = 1,					// 왼쪽
		Right = 2,					// 오른쪽
		Top = 4,					// 위쪽
		Bottom = 8,					// 아래
	}


	[SerializeField]
	CymeDor.SpriteTrail m_trail;							// 트레일 효과

	eState m_state;												// 상태
	/// <summary>
	/// Becomes true only once the whole position lies inside the rectangle after launch, and only
	/// BeginAttack sets it back to false; clamping and bouncing apply only while it is true, so a
	/// launch from below the bottom bound is not stopped.
	/// </summary>
	bool m_isInside;											// 내부 플레이어 영역

	int m_Lv;													// 레벨
	BoxCollider m_collider;										// 박스 콜라이더
	/// <summary>
	/// Seconds spent outside the rectangle in a row; reaching 1 calls Reset.
	/// </summary>
	float m_timerOutside;										// 타이머

	/// <summary>
	/// Percentage bonus to the base speed of 430, computed once in Initialize from both magic
	/// slots.
	/// </summary>
	int m_lastMoveSpeed;										// 이동 속도
	/// <summary>
	/// Edge flags from the last bounce, used when the forced-turn distance runs out.
	/// </summary>
	int m_lastMoveDirection;									// 방향
	/// <summary>
	/// Accumulates seconds so attack is recomputed once per second.
	/// </summary>
	float m_timerSecond;										// 타이머

	/// <summary>
	/// Captured in Initialize; Reset moves the sword back here.
	/// </summary>
	Vector3 m_originPos;										// 초기 위치
	/// <summary>
	/// Set to 1 by ChangeDirection and lowered by 4 per second, so a turn blends over 0.25 s; edge
	/// clamping is skipped while it is above 0.
	/// </summary>
	float m_timerChange;										// 타이머

	GEnemy m_aim;                                               // 제일 가까운 타겟

	UISwordInfo m_obGauge;										// 게이지

	GameObject m_obAbility01;                                   // 능력치 01
	GameObject m_obAbility03;                                   // 능력치 03
	GameObject m_obAbility04;                                   // 능력치 04
	float m_timerAuraBlade;                                     // 타이머
	float m_timerEagleEyes;                                     // 타이머
	float m_timerMotalBlade;                                    // 타이머

	/// <summary>
	/// Local units left before a forced turn; SetDamage sets it to 270 when there is an aim target,
	/// and Update lowers it by the distance moved.
	/// </summary>
	float m_forcedChangeDist;

	int m_attCount;                                             // 공격 몇번이나 했는지

	/// <summary>
	/// Two magic slots, indexed 0 and 1, filled by Initialize.
	/// </summary>
	AntiHackIntArray m_magType = new AntiHackIntArray(2);		// 마법 종류
	AntiHackIntArray m_magPoint = new AntiHackIntArray(2);      // 마법 보너스 포인트

	/// <summary>
	/// Start and end of the velocity blend driven by m_timerChange.
	/// </summary>
	Vector3 m_velocityDest = Vector3.zero;						// 요..
	Vector3 m_velocityOrigin = Vector3.zero;						// 요..
	/// <summary>
	/// Used as a set: key and value are both the enemy's IdxNo.
	/// </summary>
	Dictionary<int, int> m_targets = new Dictionary<int, int>();	// 타겟

	public eState GetState { get { return m_state; } }			// 상태를 얻는다.

	public float timerAuraBlade { get { return m_timerAuraBlade; } set { m_timerAuraBlade = value; } }
	public float timerEagleEyes { get { return m_timerEagleEyes; } set { m_timerEagleEyes = value; } }
	public float timerMotalBlade { get { return m_timerMotalBlade; } set { m_timerMotalBlade = value; } }

    public GEnemy aimTarget { get { return m_aim; } set { m_aim = value; } }

	public int attCount { get { return m_attCount; } set { m_attCount = value; } }


	/// <summary>
	/// 해당 스크립트가 인스턴스 될 때 호출된다.
	/// </summary>
	private void Awake()
	{
	}


	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
	}


	/// <summary>
	/// Instantiate
	/// </summary>
	void OnEnable()
	{
		m_render = GetComponent<EasyMotion2D.SpriteRenderer>();
		m_collider = GetComponent<BoxCollider>();
	}


	/// <summary>
	/// 게임 오브젝트가 파괴될 때 호출된다.
	/// </summary>
	void OnDestroy()
	{
		m_trail = null;
	}


	/// <summary>
	/// 중간 좌표를 얻는다.
	/// </summary>
	/// <returns></returns>
	public override Vector3 GetCenter()
	{
		// Offsets the position by 30 times the velocity, which places the point ahead of the sword
		// along its travel while attacking.
		return transform.localPosition + (m_velocity * 30.0f);
	}


	/// <summary>
	/// Ray에 충돌 체크를 한다.
	/// </summary>
	/// <param name="ray"></param>
	/// <returns></returns>
	public bool isIntersect(Ray ray)
	{
		RaycastHit hit;

		// Tests only this sword's own box collider, at unlimited distance.
		return m_collider.Raycast(ray, out hit, Mathf.Infinity);
	}


	/// <summary>
	/// 초기화하다.
	/// </summary>
	/// <param name="lv"></param>
	/// <param name="idx"></param>
	public void Initialize(int lv, int idx, int magType1, int magPoint1, int magType2, int magPoint2)
	{
        aimTarget = null;
		m_attCount = 0;
		m_Lv = lv;
		m_idx = idx;
		m_timerOutside = 0.0f;
		m_magType.SetAt(0, magType1);
		m_magType.SetAt(1, magType2);
		m_magPoint.SetAt(0, magPoint1);
		m_magPoint.SetAt(1, magPoint2);

		m_type = GClient.eType.Sword;
		m_state = eState.Idle;

		Vector3 euler = transform.eulerAngles;
		euler.z = 90.0f;
		transform.eulerAngles = euler;

		// Prefab indexes stop at 49, so Idnr 52 loads SwordInfo49.
		int idnr = this.Idnr;
		if (idnr >= 49) idnr = 49;
		string name = string.Format("Prefabs/Sword/SwordInfo{0:D2}", idnr);
		m_obGauge = GamePlay.Instance.CreateObjectOfPool(name, GamePlay.Instance.obOthers).GetComponent<UISwordInfo>();
		// The gauge is drawn 10 depth units above the sword sprite.
		m_obGauge.Initialize(m_render.depth + 10);
		m_obGauge.transform.localPosition = transform.localPosition;
		// Must follow the gauge creation and the magic-slot setup, because SetStatePoint reads
		// both.
		SetStatePoint();

		m_originPos = transform.localPosition;
		m_lastMoveSpeed = CommonDefine.GetLastSwordMoveSpeed(GetMagicType(0), GetMagicPoint(0), GetMagicType(1), GetMagicPoint(1));

        if (m_trail != null)
        {
            m_trail.gameObject.SetActive(false);
        }
	}


	/// <summary>
	/// HP 게이지를 갱신한다.
	/// </summary>
	public void UpdateHPGauge()
	{
		if (m_obGauge.gameObject.activeSelf)
		{
			// Dividing as double keeps the fraction of the integral points, e.g. 350 / 500 gives
			// 0.7 instead of 0.
			m_obGauge.SetValue((float)((double)defPoint / (double)defPointMax));
		}
	}


	/// <summary>
	/// 적이 살아있는지 확인한다.
	/// </summary>
	/// <param name="type">검사할 타입</param>
	/// <returns>true면 생존</returns>
	public override bool isAlive(eType type)
	{
		// Alive only while active, of the asked type and with defence above zero.
		return gameObject.activeSelf && type == m_type && defPoint > 0L;
	}


	/// <summary>
	/// 검의 포인트 설정
	/// </summary>
	void SetStatePoint()
	{
		// The weapon table is keyed by Idnr + 1.
		StaticData.iWeapon info = StaticData.WeaponTable.Instance.GetWeapon(Idnr + 1);

		int magType1 = GetMagicType(0);
		int magPoint1 = GetMagicPoint(0);
		int magType2 = GetMagicType(1);
		int magPoint2 = GetMagicPoint(1);

		attPoint = CommonDefine.GetLastAttPoint(info.GetAttPoint(m_Lv), magType1, magPoint1, magType2, magPoint2);
		defPoint = CommonDefine.GetLastDefPoint(info.GetDefPoint(m_Lv), magType1, magPoint1, magType2, magPoint2);
		// The maximum starts equal to the fresh defence, so the gauge ratio begins at 1.
		defPointMax = defPoint;

		maxHealthPoint = (GameDefine.BigInteger)defPoint;
		m_obGauge.SetValue(1.0f);
	}

	/// <summary>
	/// 검의 포인트 설정
	/// </summary>
	void UpdateAttPoint()
	{
		StaticData.iWeapon info = StaticData.WeaponTable.Instance.GetWeapon(Idnr + 1);

		int magType1 = GetMagicType(0);
		int magPoint1 = GetMagicPoint(0);
		int magType2 = GetMagicType(1);
		int magPoint2 = GetMagicPoint(1);

		// Only attack is recomputed here, so current and maximum defence keep their values; Update
		// calls this once per second.
		attPoint = CommonDefine.GetLastAttPoint(info.GetAttPoint(m_Lv), magType1, magPoint1, magType2, magPoint2);
	}


	/// <summary>
	/// 마법의 종류를 얻는다.
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public int GetMagicType(int index)
	{
		return m_magType.At(index);
	}


	/// <summary>
	/// 마법 포인트를 얻는다.
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public int GetMagicPoint(int index)
	{
		return m_magPoint.At(index);
	}


	/// <summary>
	/// 검을 리셋시킨다.
	/// </summary>
	public void Reset()
	{
		// An inactive sword, for example one already destroyed, is left as it is.
		if (!gameObject.activeSelf)
			return;

		m_timerOutside = 0.0f;
		transform.localPosition = m_originPos;

		m_state = eState.Idle;

		Vector3 euler = transform.eulerAngles;
		euler.z = 90.0f;
		transform.eulerAngles = euler;

		if (m_trail != null)
		{
			m_trail.gameObject.SetActive(false);
		}

		GamePlay.Instance.CreateEasy2DEffect("EffDie", transform.localPosition + new Vector3(0, 30.0f));
	}


	/// <summary>
	/// 공격하기 시작한다.
	/// </summary>
    public void BeginAttack()
    {
        m_state = eState.Attack;
        m_isInside = false;
		m_timerChange = 0.0f;
		// The random direction is mostly upward: x in ±0.3 and y in 0.7–1.0, then normalized.
		m_velocity.x = Random.Range(-0.3f, 0.3f);
		m_velocity.y = Random.Range(0.7f, 1.0f);
        m_velocity.Normalize();
        m_velocity.z = 0.0f;

		// Turns the horizontal part toward x = 340; e.g. at x = 200 with x velocity −0.2 it
		// becomes +0.2. Exactly at 340 nothing changes.
		if (transform.localPosition.x < 340.0f && m_velocity.x < 0.0f)
		{
			m_velocity.x *= -1.0f;
		}
		else if (transform.localPosition.x > 340.0f && m_velocity.x > 0.0f)
		{
			m_velocity.x *= -1.0f;
		}

		// A new launch makes every enemy attackable again.
		m_targets.Clear();

		if (m_trail != null)
		{
		}
        GamePlay.Instance.play_wave("sword_start", 1.0f);
	}


	/// <summary>
	/// 타겟을 추가한다. 여기서 타겟은 검이 공격할 대상으로 정해진 녀석들이다.
	/// </summary>
	/// <param name="enemy"></param>
	public void AddTargets(GEnemy enemy)
	{
		int idxNo = enemy.IdxNo;

		// A duplicate IdxNo is ignored.
		if (!m_targets.ContainsKey(idxNo))
		{
			m_targets.Add(idxNo, idxNo);
		}

        // The first live enemy added while no aim is set becomes the aim target.
        if (aimTarget == null && enemy.healthPoint > (GameDefine.BigInteger)0)
        {
            aimTarget = enemy;
        }
	}


	/// <summary>
	/// 공격을 할 수 있는지를 확인한다.
	/// </summary>
	/// <param name="idx"></param>
	/// <returns></returns>
	public bool isCanAttack(int idx)
	{
		return !m_targets.ContainsKey(idx);
	}


	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
		if (GameDefine.Define._isPause)
			return;

		float dt = Time.deltaTime;

		// m_life goes negative only in SetDamage; the sword is moved far off screen and hidden
		// along with its gauge.
		if (m_life < 0.0f)
		{
			GamePlay.Instance.CreateEasy2DEffect("EffDie", transform.localPosition);
			gameObject.transform.localPosition = new Vector3(0, 10000.0f, 0);
			gameObject.SetActive(false);
			m_obGauge.gameObject.SetActive(false);
			GamePlay.Instance.panelPlay.UpdateLabel();
		}

        switch (m_state)
        {
            case eState.Idle: break;

			case eState.Attack:
			{
				// 코너에 해당되는 부분을 갈 수 없게 막는다.
				float LEFT_B = 30.0f;
				float RIGHT_B = 630.0f;
				float BOTTOM_B = 100.0f;
				float TOP_B = 490.0f;

				Vector3 pos = transform.localPosition;

				// 방향을 바꾼다.
				if (m_timerChange > 0.0f)
				{
					// Lowering by 4 per second ends the blend after 0.25 s.
					m_timerChange -= dt * 4.0f;
					if (m_timerChange <= 0.0f)
					{
						m_timerChange = 0.0f;
					}

					// Blends from the old velocity to the new one as the timer falls from 1 to 0.
					m_velocity = Vector3.Lerp(m_velocityOrigin, m_velocityDest, 1.0f - m_timerChange);
				}

				int speed = 430;
				int moveSpeed = m_lastMoveSpeed;
				if (moveSpeed > 0)
				{
					// The bonus is a percentage: a move speed of 20 gives 430 + (int)(430 × 0.2) =
					// 516.
					speed = speed + (int)(speed * (moveSpeed * 0.01f));
				}

				pos = pos + m_velocity * dt * speed;

				// 영역 안쪽
				if (m_isInside)
				{
					// No clamping during a turn, so the sword can drift past the bounds while it
					// blends.
					if (m_timerChange <= 0.0f)
					{
						int position = 0;

						// E.g. pos (20, 500) is clamped to (30, 490) with position Left | Top = 5,
						// which starts a bounce.
						if (pos.x < LEFT_B)
						{
							pos.x = LEFT_B;
							position = (int)eDirection.Left;
						}
						else if (pos.x > RIGHT_B)
						{
							pos.x = RIGHT_B;
							position = (int)eDirection.Right;
						}

						if (pos.y < BOTTOM_B)
						{
							pos.y = BOTTOM_B;
							position |= (int)eDirection.Bottom;
						}
						else if (pos.y > TOP_B)
						{
							pos.y = TOP_B;
							position |= (int)eDirection.Top;
						}

						if (position > 0)
						{
							ChangeDirection(position);
						}
					}
				}
				else
				{
					m_isInside = pos.y >= BOTTOM_B && pos.y <= TOP_B && pos.x >= LEFT_B && pos.x <= RIGHT_B;
				}

				transform.localPosition = pos;

				// Hit checks run after the new position is applied.
				GamePlay.Instance.AttackTo(this);

				// 회전
				Vector3 euler = transform.eulerAngles;
				Vector3 tempVelocity = m_velocity.normalized;

				// 방향을 만든다.
				float angle = Vector3.Angle(Vector3.right, tempVelocity);

				// 위치를 체크한다.
				if (tempVelocity.y > 0.0f)
				{
				}
				else
				{
					angle = angle * -1.0f;
				}

				euler.z = angle;
				transform.eulerAngles = euler;

				// Same rectangle as the clamp, so this counts time before entering or during
				// turns.
				if (pos.x < LEFT_B || pos.x > RIGHT_B || pos.y < BOTTOM_B || pos.y > TOP_B)
				{
					m_timerOutside += dt;

					// 영역 밖에서 시간이 일정 초과 하면 리셋한다.
					if (m_timerOutside >= 1.0f)
					{
						Reset();
					}
				}
				else
				{
					m_timerOutside = 0.0f;
				}

				// 강제로 옆으로 가는 것을 캔슬
				if (m_forcedChangeDist > 0.0f)
				{
					m_forcedChangeDist -= dt * speed;
					if (m_forcedChangeDist <= 0.0f)
					{
						m_forcedChangeDist = 0.0f;

						int position = 0;

						// Builds the opposite flags of the last bounce on each axis and turns
						// again with them.
						if ((m_lastMoveDirection & (int)eDirection.Left) != 0)
						{
							position = (int)eDirection.Right;
						}
						else if ((m_lastMoveDirection & (int)eDirection.Right) != 0)
						{
							position = (int)eDirection.Left;
						}

						if ((m_lastMoveDirection & (int)eDirection.Top) != 0)
						{
							position |= (int)eDirection.Bottom;
						}
						else if ((m_lastMoveDirection & (int)eDirection.Bottom) != 0)
						{
							position |= (int)eDirection.Top;
						}

						ChangeDirection(position);
					}
				}

                break;
			}
        }

		// 타이머
		if (timerAuraBlade > 0.0f)
		{
			// Each ability timer counts down; when it passes below zero it is clamped and effect
			// 1, 3 or 4 is hidden.
			timerAuraBlade -= dt;
			if (timerAuraBlade < 0.0f)
			{
				timerAuraBlade = 0.0f;

				DisableAbilityEff(1);
			}
		}

		if (timerEagleEyes > 0.0f)
		{
			timerEagleEyes -= dt;
			if (timerEagleEyes < 0.0f)
			{
				timerEagleEyes = 0.0f;

				DisableAbilityEff(3);
			}
		}

		if (timerMotalBlade > 0.0f)
		{
			timerMotalBlade -= dt;
			if (timerMotalBlade < 0.0f)
			{
				timerMotalBlade = 0.0f;

				DisableAbilityEff(4);
			}
		}

		m_timerSecond += dt;
		if (m_timerSecond >= 1.0f)
		{
			// Resetting to 0 drops the remainder, so the interval is at least one second.
			m_timerSecond = 0.0f;
			
			UpdateAttPoint();
		}
	}


	/// <summary>
	/// 방향을 바꾼다.
	/// </summary>
	/// <param name="position"></param>
	void ChangeDirection(int position)
	{
		m_lastMoveDirection = position;

		// A turn starts a new pass, so enemies can be listed again.
		m_targets.Clear();

		// 유효 좌표
		float minX = 60.0f;
		float maxX = 600.0f;
		float minY = 90.0f;
		float maxY = 460.0f;

		Vector3 prevMove = m_velocity;

		if ((position & (int)eDirection.Left) != 0)
		{
			m_velocity.x = Mathf.Abs(m_velocity.x);
		}
		else if ((position & (int)eDirection.Right) != 0)
		{
			m_velocity.x = -Mathf.Abs(m_velocity.x);
		}

		if ((position & (int)eDirection.Top) != 0)
		{
			m_velocity.y = Mathf.Abs(m_velocity.y);
		}
		else if ((position & (int)eDirection.Bottom) != 0)
		{
			m_velocity.y = -Mathf.Abs(m_velocity.y);
		}

		// 유효한 클라이언트를 선별한다.
		List<GClient> arrClient = new List<GClient>();
		for (int i = 0; i < GamePlay.Instance.arrClient.Count; i++)
		{
			GClient client = GamePlay.Instance.arrClient[i];
			if (client.isAlive(eType.Enemy) == true)
			{
				// 왼쪽
				if ((position & (int)eDirection.Left) != 0)
				{
					if (client.transform.localPosition.x < minX)
					{
						continue;
					}
				}
				else if ((position & (int)eDirection.Right) != 0)
				{
					if (client.transform.localPosition.x > maxX)
					{
						continue;
					}
				}

				// 상하
				if ((position & (int)eDirection.Top) != 0)
				{
					if (client.transform.localPosition.y > maxY)
					{
						continue;
					}
				}
				else if ((position & (int)eDirection.Bottom) != 0)
				{
					if (client.transform.localPosition.y < minY)
					{
						continue;
					}
				}

				arrClient.Add(client);
			}
		}

        // 타겟이 있다면 타겟을 공격하러 간다.
		if (arrClient.Count > 0)
		{
            // The aim target takes priority, but it is used only when at least one candidate
            // exists.
            if (aimTarget != null)
            {
                m_velocity = aimTarget.transform.localPosition - transform.localPosition;
            }
            else
            {
                int index = Random.Range(0, arrClient.Count);
                m_velocity = arrClient[index].transform.localPosition - transform.localPosition;
            }
		}
		else
		{
			// With no candidate the sword reverses its previous direction.
			m_velocity = -prevMove;
		}

		// The target direction is normalized and stored as the blend end, the blend is restarted
		// at 1, and the previous velocity is restored, so Update eases from it.
		m_velocity.Normalize();
		m_forcedChangeDist = 0.0f;
		m_timerChange = 1.0f;
		m_velocityDest = m_velocity;
		m_velocityOrigin = prevMove;
		m_velocity = prevMove;
	}


	/// <summary>
	/// 능력치 효과를 만든다.
	/// </summary>
	/// <param name="skillIndex">스킬 키값</param>
	public void CreateAbilityEff(int skillIndex)
	{
		// Only indexes 1, 3 and 4 create an effect, parented to the sword with its local transform
		// reset.
		if (skillIndex == 1)
		{
			m_obAbility01 = GamePlay.Instance.CreateObjectOfPool("EffAbility01", transform);
			m_obAbility01.transform.localPosition = Vector3.zero;
			m_obAbility01.transform.localScale = Vector3.one;
			m_obAbility01.transform.localEulerAngles = Vector3.zero;
		}
        else if (skillIndex == 3)
        {
			m_obAbility03 = GamePlay.Instance.CreateObjectOfPool("EffAbility03", transform);
			m_obAbility03.transform.localPosition = Vector3.zero;
			m_obAbility03.transform.localScale = Vector3.one;
			m_obAbility03.transform.localEulerAngles = Vector3.zero;
        }
        else if (skillIndex == 4)
        {
			m_obAbility04 = GamePlay.Instance.CreateObjectOfPool("EffAbility04", transform);
			m_obAbility04.transform.localPosition = Vector3.zero;
			m_obAbility04.transform.localScale = Vector3.one;
			m_obAbility04.transform.localEulerAngles = Vector3.zero;
        }
	}


	/// <summary>
	/// 능력치 효과를 제거한다.
	/// </summary>
	/// <param name="skillIndex">스킬 키값</param>
	public void DisableAbilityEff(int skillIndex)
	{
		// Hides the effect only if it was created.
		if (skillIndex == 1)
		{
			if (m_obAbility01 != null)
			{
				m_obAbility01.SetActive(false);
			}
		}
		else if (skillIndex == 3)
		{
			if (m_obAbility03 != null)
			{
				m_obAbility03.SetActive(false);
			}
		}
		else if (skillIndex == 4)
		{
			if (null != m_obAbility04)
            {
			    m_obAbility04.SetActive(false);
            }
		}
	}


	/// <summary>
	/// 데미지를 입힌다.
	/// </summary>
	/// <param name="dmg"></param>
	public void SetDamage(long dmg)
	{
		// Damage is ignored once defence is gone or the sword is marked dead.
		if (defPoint <= 0 || m_life < 0.0f)
			return;

        if (null != aimTarget)
        {
            // When aiming, a hit starts a 270-unit countdown to a forced turn.
            m_forcedChangeDist = 270.0f;
        }

		defPoint -= dmg;

		if (defPoint <= 0L)
		{
			defPoint = 0L;
			// A negative m_life makes the next Update hide the sword.
			m_life = -1.0f;
		}
		else if (UIPanelTutorial.Instance.GetTutorialEnableOfIndex(0) == 0)
		{
			// With tutorial 0 at value 0, dropping to 70 % or less advances to step 18; e.g. max
			// 1000 triggers at 700.
			if (defPoint <= (long)(defPointMax * 0.7))
			{
				UIPanelTutorial.Instance.SetTutorialStep(18);
				UIPanelTutorial.Instance.ProgressTutorial();
			}
		}
		else
		{
			// Otherwise each non-lethal hit increments m_attCount.
			m_attCount++;
		}

		UpdateHPGauge();
	}
}
