/*
 * Drives the in-battle HUD. A repeating invoke, running only while the panel is enabled, refreshes
 * the currency, stage, mana and combat-point labels ten times a second. Update turns each new
 * press into a sword attack or an all-attack flag. It also runs the word-mission event: a letter
 * drifts across the screen, a tap plays a catch animation whose event starts a short flight into
 * the word row, and landing records the letter and redraws that row. Start reads buff, word-quest
 * and skill state once to decide which HUD rows are visible.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
public class UIPanelPlay : UIPanelBasic
{
	[SerializeField] private GameObject m_btnExit = null;
	[SerializeField] private GameObject m_btnAuto = null;
	[SerializeField] private GameObject m_btnFireSword = null;
	[SerializeField] private UIBuff[] m_buff = null;
	[SerializeField] private UILabel m_strCoin = null;
	[SerializeField] private UILabel m_strGem = null;
	[SerializeField] private UILabel m_strCombatPoint = null;
	[SerializeField] private UILabel m_strStageNo = null;
	[SerializeField] private UISprite m_progressAuto = null;
	[SerializeField] private UISprite m_sprManaPoint = null;
	[SerializeField] private UILabel m_strManaPoint = null;
	[SerializeField] private GameObject m_obWordQuest = null;
	[SerializeField] private UILabel m_strWordToday = null;
	[SerializeField] private UILabel m_strWordQuestProgress = null;
	/// <summary>
	/// Parallel per-letter label arrays indexed by letter position; SetWordMissionLabel shows
	/// exactly one of each pair, so each needs at least as many entries as the current word has
	/// letters.
	/// </summary>
	[SerializeField] private UILabel[] m_strWordEnable = null;
	[SerializeField] private UILabel[] m_strWordDisable = null;
	/// <summary>
	/// Start and ActivityAbilityButton index slots 0 to 5, so six entries are expected.
	/// </summary>
	[SerializeField] private UIAbility[] m_obAbility = null;
	[SerializeField] private Animation m_animFlyWord = null;
	[SerializeField] private GameObject m_obDragMessage = null;
	[SerializeField] private Transform[] m_abnormalScreenUp = null;

	/// <summary>
	/// True while a press is held, so Update reacts once per press rather than every frame.
	/// </summary>
	private bool m_isTouch = false;
	/// <summary>
	/// Seconds the fly-word has been hidden; reset every 60 seconds when a spawn roll is made.
	/// </summary>
	private float m_timerWordMissionAppear = 0f;
	/// <summary>
	/// Counts down from 1 to 0 during the catch flight; above zero means the letter is flying to
	/// its slot.
	/// </summary>
	private float m_timerWordMissionCatch = 0f;
	private Vector3 m_wordMissionSouc = Vector3.zero;
	private Vector3 m_wordMissionDest = Vector3.zero;
	private float m_timerShowMessage   = 0f;
	/// <summary>
	/// Set when a press hits no idle sword; while true the auto-battle bar is drawn full.
	/// </summary>
	private bool m_isAllAttack = false;
	public bool isAllAttack { get { return m_isAllAttack; } set { m_isAllAttack = value; } } 
	//-------------------------------------------------------------------------------
	private void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener(m_animFlyWord.gameObject, onClickFlyWord);
	}	
	//-------------------------------------------------------------------------------
	private void	Start()
	{
		UpdateLabel();
		// Three paid buff slots; a slot shows only when its last-purchase time is nonzero.
		for(int i=0; i<3; ++i)
		{
			m_buff[i].gameObject.SetActive(GameDefine.Define._paidBufLastTime.At(i) != 0);
		}
		// The quest row stays hidden once five letters have been collected.
		m_obWordQuest.SetActive(StaticData.WordMission.Instance.GetCurrentWordEnableCount() < 5);
		SetWordMissionLabel();
		m_animFlyWord.gameObject.SetActive(false);
		for(int i=0; i<6; ++i)
		{
			m_obAbility[i].gameObject.SetActive(StaticData.SkillTable.Instance.GetLv(i) > 0);
		}
		// On screens flagged as abnormal, each listed element is lifted 150 units; this runs only
		// in Start, so the offset is applied once.
		if(GameDefine.Define.isAbnormalScreen())
		{
            for(int i=0; i<m_abnormalScreenUp.Length; i++)
			{
				m_abnormalScreenUp[i].localPosition += new Vector3(0f, 150f);
			}
		}
	}
	//-------------------------------------------------------------------------------
	private void OnEnable()
	{
			// Starts at once and repeats every 0.1 s; OnDisable cancels it, so labels and the
			// drag-message timer freeze while the panel is hidden.
			InvokeRepeating("UpdateLabel", 0f, .1f);
	}	
	//-------------------------------------------------------------------------------
	private void OnDisable()
	{
		CancelInvoke();
	}	
	//-------------------------------------------------------------------------------
	public void SetWordMissionLabel()
	{
		int cnt = 0;
		// Letter i counts as collected when mission slot i + 1 is positive, so the stored slots
		// are one-based; both label variants get the same letter and only one is visible.
		char[] arr = StaticData.WordMission.Instance.GetCurrentWord().ToCharArray();
		for(int i=0; i<arr.Length; ++i)
		{
			bool isEnable = GameDefine.Define._wordMission.At(i + 1) > 0;
			m_strWordEnable[i].gameObject.SetActive(isEnable);
			m_strWordDisable[i].gameObject.SetActive(!isEnable);
			m_strWordEnable[i].text  = arr[i].ToString();
			m_strWordDisable[i].text = arr[i].ToString();

			if(isEnable) { ++cnt; }
		}
		if(m_obWordQuest.activeSelf)
		{
			// Progress reads as cnt out of a fixed 5; at 5 the title turns gold and gets a
			// completed suffix, otherwise it is green.
			m_strWordQuestProgress.text = Localization.Get("WordQuestRun", cnt, 5);
			m_strWordToday.text = Localization.Get("WordQuestTitle");
			if(cnt >= 5) 
			{ 
				m_strWordToday.color = new Color(253.0f/255.0f, 189.0f/255.0f, 22.0f/255.0f);
				m_strWordToday.text += string.Format("({0})", Localization.Get("Complete"));
			}
			else          
			{
				m_strWordToday.color = Color.green;
			}
		}
	}
	//-------------------------------------------------------------------------------
	public void ShowDrawSkillMessage()
	{
		// Restarting the timer means a repeated call gives a full 3 seconds again; UpdateLabel
		// hides the message.
		m_timerShowMessage = 0f;
		m_obDragMessage.SetActive(true);
	}
	//-------------------------------------------------------------------------------
	public void UpdateLabel()
	{
		// stageNo is zero-based, so a stored 4999 shows STAGE 5000, and anything above 5000 shows
		// MAX STAGE.
		int stageNum = GamePlay.Instance.stageNo + 1;

		m_strCoin.text = GameDefine.Define.Instance.NumberToSpecialUnit(GameDefine.Define._coin.ToString());
		m_strGem.text = GameDefine.Define._gemCount.Int.ToString();
		m_strStageNo.text = (stageNum > 5000) ? "MAX STAGE" : "STAGE " + stageNum.ToString();
		m_strManaPoint.text = string.Format("{0}/{1}", GameDefine.Define._manaPoint.Int, CommonDefine.GetLastMaxManaPoint());
		
		// Ratio of current to max mana, e.g. 30 of 120 gives a fill of 0.25.
		m_sprManaPoint.fillAmount = (float)GameDefine.Define._manaPoint.Int / (float)CommonDefine.GetLastMaxManaPoint();
		
		GameDefine.BigInteger attPoint = new GameDefine.BigInteger(0);
		// Combat point sums each weapon slot's attack at its level with both magic bonuses
		// applied; slots with no weapon id are skipped.
		for(int i=0; i<GameDefine.Define._weaponCount.Int; ++i)
		{
			int idnr = StaticData.iWeapon.GetIdnr(i);
			if(idnr <= 0) { continue; }
			
			StaticData.iWeapon weapon = StaticData.WeaponTable.Instance.GetWeapon(idnr);
			int magicTypeA  = StaticData.iWeapon.GetMagicTypeA(i);
			int magicPointA = StaticData.iWeapon.GetMagicPointA(i);
			int magicTypeB  = StaticData.iWeapon.GetMagicTypeB(i);
			int magicPointB = StaticData.iWeapon.GetMagicPointB(i);
			attPoint += CommonDefine.GetLastAttPoint(weapon.GetAttPoint(StaticData.iWeapon.GetLv(i)), magicTypeA, magicPointA, magicTypeB, magicPointB);
		}
		m_strCombatPoint.text = "CP: " + GameDefine.Define.Instance.NumberToSpecialUnit(attPoint);

		if(m_obDragMessage.activeSelf)
		{
			// Counts in the 0.1 s repeat step rather than real time, so 30 calls make the 3-second
			// display.
			m_timerShowMessage += 0.1f;
			if(m_timerShowMessage >= 3f)
			{
				m_timerShowMessage = 0f;
				m_obDragMessage.SetActive(false);
			}
		}
	}
	//-------------------------------------------------------------------------------
	public UIAbility GetAbilityButton(int ix) { return m_obAbility[ix]; }
	//-------------------------------------------------------------------------------
	public void ActivityAbilityButton()
	{
		for(int i=0; i<6; ++i)
		{
			if(m_obAbility[i].gameObject.activeSelf)
			{
				m_obAbility[i].ActivityAbilityButton();
			}
		}
	}
	//-------------------------------------------------------------------------------
	private void Update()
	{
		// Nothing here, including touch handling and the fly-word, advances while paused or before
		// the battle starts.
		if(GameDefine.Define._isPause || !GamePlay.Instance.isStarted) { return; }

		var dt = Time.deltaTime;
		// The auto bar shows the battle timer over its max, or full while an all-attack is
		// pending.
		m_progressAuto.fillAmount = m_isAllAttack?1f:(GamePlay.Instance.timerAutoBattle / GamePlay.Instance.autoBattleMaxTime);
		// Only the first frame of a press triggers a weapon-area check.
		if(InputHelper.IsPress)
		{
			if(!m_isTouch)
			{
				m_isTouch = true;
				onClickWeaponArea(m_btnFireSword);
			}
		}
		else { m_isTouch = false; }
		
		UpdateFlyWord(dt);
	}
	//-------------------------------------------------------------------------------
	void UpdateFlyWord(float dt)
	{
		if(!GamePlay.Instance.isStarted) { return; }

		// While hidden, a spawn is attempted every 60 s; the timer resets even when the result
		// panel is open or the roll fails.
		if(!m_animFlyWord.gameObject.activeSelf)
		{
			m_timerWordMissionAppear += dt;
			if(m_timerWordMissionAppear >= 60f)
			{
				m_timerWordMissionAppear = 0f;
				if(GamePlay.Instance.isPanelEnable("PanelResult")) { return; }

				// Random.Range(0, 100) yields 0 to 99, so > 75 passes for 76 to 99, a 24 percent
				// chance per attempt.
				if(Random.Range(0, 100) > 75 && m_obWordQuest.activeSelf && StaticData.WordMission.Instance.GetCurrentWordEnableCount() < 5)
				{
					char[] arr = StaticData.WordMission.Instance.GetCurrentWord().ToCharArray();
					// Picks one of the first five letters, so the current word must have at least
					// five characters.
					char cPut = arr[Random.Range(0, 5)];
					m_animFlyWord.GetComponentInChildren<UILabel>().text = cPut.ToString();
					m_animFlyWord.transform.localPosition = new Vector3(750f, 0f, 0f);
					m_animFlyWord.gameObject.SetActive(true);
					// Both clips are sampled at time 0 to clear any pose left from the previous
					// run before the drift clip plays.
					m_animFlyWord.GetClip("FlyWordMission01").SampleAnimation(m_animFlyWord.gameObject, 0f);
					m_animFlyWord.GetClip("FlyWordMission00").SampleAnimation(m_animFlyWord.gameObject, 0f);
					m_animFlyWord.Play("FlyWordMission00");
					GamePlay.Instance.play_wave("word_notic", 1f);
				}
			}
			return;
		}
		if(m_animFlyWord.IsPlaying("FlyWordMission00"))
		{
			var pos = m_animFlyWord.transform.localPosition;
			// Drifts left at 160 units per second; from 750 to past -100 is 850 units, about 5.3
			// s, before it disappears unclaimed.
			pos.x -= dt * 160f;
			m_animFlyWord.transform.localPosition = pos;

			// Past the left edge it hides; otherwise, if tutorial 1 is not done and the letter has
			// passed x 570 (about 1.1 s in), the tutorial is moved to step 20.
			if(pos.x < -100f)
			{
				m_animFlyWord.gameObject.SetActive(false);
			}
			else if(UIPanelTutorial.Instance.GetTutorialEnableOfIndex(1) == 0 && pos.x <= 570f)
			{
				UIPanelTutorial.Instance.SetTutorialStep(20);
				UIPanelTutorial.Instance.ProgressTutorial();
			}
		}
		else if(m_timerWordMissionCatch > 0f)
		{
			// The timer falls at 2.8 per second, so the flight from 1 to 0 takes about 0.36 s.
			m_timerWordMissionCatch -= dt * 2.8f;
			if(m_timerWordMissionCatch <= 0f)
			{
				m_timerWordMissionCatch = 0f;
				m_animFlyWord.gameObject.SetActive(false);

				// The letter is read back from the label set at spawn, recorded, and the word row
				// redrawn.
				char[] arr = m_animFlyWord.GetComponentInChildren<UILabel>().text.ToCharArray();
				if(arr.Length > 0)
				{
					StaticData.WordMission.Instance.SetCollectWord(arr[0]);
					SetWordMissionLabel();
				}
			}
			// Progress is 1 - timer, so at timer 0 the object sits on its destination.
			m_animFlyWord.transform.position = Vector3.Lerp(m_wordMissionSouc, m_wordMissionDest, 1f-m_timerWordMissionCatch);
		}
	}
	//-------------------------------------------------------------------------------
	void onExitBattle() 
	{ 		
		// Fades out over 0.5 s to black, loads the lobby scene, then fades in over 0.5 s.
		AutoFade.LoadLevel("GameLobby", 0.5f, 0.5f, Color.black);
	}
	//-------------------------------------------------------------------------------
	void onAnimationEvent(string strName)
	{
		// Called by name from an animation event; only the catch event is handled.
		if(strName == "obWordMission")
		{
			char[] arr = m_animFlyWord.GetComponentInChildren<UILabel>().text.ToCharArray();
			if(arr.Length > 0)
			{
				char[] cur = StaticData.WordMission.Instance.GetCurrentWord().ToCharArray();
				// The caught letter is matched to the word's first equal character; that slot's
				// enabled label becomes the flight target and the catch countdown starts, which
				// UpdateFlyWord then animates.
				for(int i=0; i<cur.Length; ++i)
				{
					if(arr[0] == cur[i])
					{
						m_timerWordMissionCatch = 1f;
						m_wordMissionSouc = m_animFlyWord.transform.position;
						m_wordMissionDest = m_strWordEnable[i].transform.position;
						
						// A letter already collected also spawns a rune-piece drop at the letter's
						// position, converted into the game's 2D space.
						if(StaticData.WordMission.Instance.isCollectedWord(cur[i]))
						{
							string strRunePiece = GamePlay.Instance.CreateRunePiece();
							GameObject go = GamePlay.Instance.CreateObjectOfPool(strRunePiece, GamePlay.Instance.transform);
							go.transform.localPosition = GamePlay.Instance.ConvertUIPositionToEasy2DPosition(m_animFlyWord.transform.position);
							go.GetComponent<GObjectDrop>().Initialize();
						}         
						break;
					}
				}
			}
		}
	}
	//-------------------------------------------------------------------------------
	void onClickFlyWord(GameObject go)
	{
		// Ignores repeat taps during the catch clip; leaving the drift clip stops the leftward
		// movement in UpdateFlyWord.
		if(m_animFlyWord.IsPlaying("FlyWordMission01")) { return; }

		m_animFlyWord.GetClip("FlyWordMission01").SampleAnimation(m_animFlyWord.gameObject, 0f);
		m_animFlyWord.GetClip("FlyWordMission00").SampleAnimation(m_animFlyWord.gameObject, 0f);
		m_animFlyWord.Play("FlyWordMission01");
	}
	//-------------------------------------------------------------------------------
	void onClickButton(GameObject go)
	{
		GamePlay.Instance.play_wave("button03", 1f);
		
		if(go == m_btnExit)
		{
			// Asks for confirmation; only the confirm callback leaves the battle.
			GamePlay.Instance.ShowTwoButtonMessagebox(Localization.Get("BattleExit"), onExitBattle, null);
		}
		else if(go == m_btnAuto)
		{
		}
	}
	//-------------------------------------------------------------------------------
	void onClickWeaponArea(GameObject go)
	{
		if(!GamePlay.Instance.isStarted) { return; }

		// Casts a ray from the touch point through the 2D camera and starts the first living, idle
		// sword it crosses, so at most one sword attacks per press.
		Ray ray = GamePlay.Instance.Camera2d.ScreenPointToRay(InputHelper.TouchPos);
		var listClient = GamePlay.Instance.arrClient;
		for(int i=0; i<listClient.Count; ++i)
		{
			if(listClient[i].isAlive(GClient.eType.Sword))
			{
				GSword sword = listClient[i] as GSword;
				if(sword.GetState == GSword.eState.Idle && sword.isIntersect(ray))
				{
					sword.BeginAttack();
					return;
				}
			}
		}

		// A press that hits no idle sword raises the all-attack flag instead.
		m_isAllAttack = true;
	}
}
//------------------------------------------------------------------------------- end of file
