/*
 * Drives the material field screen, where energy refills over time and is spent to collect up to
 * ten material types. Awake wires the buttons and fills a per-slot cost table, and Show starts
 * each material item with the current level and its cost. Update clamps the two-page scroll and
 * refreshes the labels ten times a second. A tap on the field moves the stored energy timestamp
 * back one second. Collect buttons spend energy and start a collect animation, and leaving is
 * blocked while any collect is still running.
 */
using UnityEngine;

public class UIPanelField : UIPanelBasic {

	[SerializeField]
	GameObject m_btnExit;
	[SerializeField]
	GameObject m_btnChargeEnergy;
	[SerializeField]
	GameObject[] m_btnGetMaterial;
	[SerializeField]
	UISprite m_progressTime;
	[SerializeField]
	UILabel m_strTime;
	[SerializeField]
	UILabel m_strCanMaterialNum;
	[SerializeField]
	UIPanel m_panelList;
	[SerializeField]
	UILabel m_strFieldName;
	[SerializeField]
	GameObject[] m_obFieldScreen;
	[SerializeField]
	UILabel[] m_strMaterialNum;
	[SerializeField]
	UISprite[] m_sprMaterialNum;

	[SerializeField]
	UIMaterial[] m_obMaterial;

	float m_timerUpdate;

	/// <summary>
	/// Energy cost per material slot, filled in Awake: slot 0 costs 1, slot 5 costs 12, slot 9
	/// costs 30.
	/// </summary>
	private AntiHackIntArray m_materialCost = new AntiHackIntArray(10);
	Vector3 m_touchPosition = Vector3.zero;

	public GameObject btnExit { get{ return m_btnExit;} }

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener (m_btnExit, onClickButton);
		GameDefine.Define.Instance.AddClickEventListener (m_btnChargeEnergy, onClickButton);
		for (int i = 0; i < m_obFieldScreen.Length; i++) {
			GameDefine.Define.Instance.AddPressEventListener (m_obFieldScreen [i], onPressScreen);
		}
		for (int i = 0; i < m_btnGetMaterial.Length; i++) {
			GameDefine.Define.Instance.AddClickEventListener (m_btnGetMaterial [i], onClickMaterialComplete);
		}
		m_materialCost.SetAt (0, 1);
		m_materialCost.SetAt (1, 2);
		m_materialCost.SetAt (2, 4);
		m_materialCost.SetAt (3, 6);
		m_materialCost.SetAt (4, 9);
		m_materialCost.SetAt (5, 12);
		m_materialCost.SetAt (6, 16);
		m_materialCost.SetAt (7, 20);
		m_materialCost.SetAt (8, 25);
		m_materialCost.SetAt (9, 30);
	}

	void Start () {
	
	}
	
	void OnEnable () {

	}

	void OnDisable()
	{

	}

	public GameObject GetMaterialButton (int ix)
	{
		return m_btnGetMaterial[ix];
	}

	public void Show()
	{
		UpdateLabel ();
		// Level is the number of unlocked slots, and each item gets it together with its own cost.
		int level = GameDefine.Define._materialLv.Int;
		for (int i = 0; i < 10; i++) {
			m_obMaterial [i].Initialize (level, m_materialCost.At (i));
		}

		// The tutorial step is started only once level 6 is reached and tutorial index 3 still
		// reports 0.
		if (GameDefine.Define._materialLv.Int >= 6 && UIPanelTutorial.Instance.GetTutorialEnableOfIndex (3) == 0) {
			UIPanelTutorial.Instance.SetTutorialStep (23);
			UIPanelTutorial.Instance.ProgressTutorial ();
		}

		// The second field page only becomes reachable at level 6 or higher.
		m_obFieldScreen[1].gameObject.SetActive (GameDefine.Define._materialLv.Int >= 6);
		OnIn ();
	}

	public int GetPageNo ()
	{
		// The page is picked by the clip offset, which Update keeps in 0..640, so only the right
		// edge counts as page 1.
		if (m_panelList.clipOffset.x >= 640f) return 1;
		return 0;
	}

	// Update is called once per frame
	void Update () {
		Vector2 clipOffset = m_panelList.clipOffset;
		// Clip offset and panel position are clamped as mirror ranges (0..640 and -640..0), which
		// keeps the list scrolling within its two pages.
		if (clipOffset.x < 0f) {
			clipOffset.x = 0f;
		} else if (clipOffset.x > 640f) {
			clipOffset.x = 640f;
		}
		m_panelList.clipOffset = clipOffset;
		Vector3 localPosition = m_panelList.transform.localPosition;
		if (localPosition.x > 0f) {
			localPosition.x = 0f;
		} else if (localPosition.x < -640f) {
			localPosition.x = -640f;
		}
		m_panelList.transform.localPosition = localPosition;

		m_timerUpdate += Time.deltaTime;
		// The timer resets to 0 and drops any overshoot, so labels refresh about every 0.1 s
		// instead of every frame.
		if (m_timerUpdate >= 0.1f) {
			m_timerUpdate = 0f;
			UpdateLabel ();
		}

		if (InputHelper.IsPress) {
			m_touchPosition = InputHelper.TouchPos;
		}
	}

	public void UpdateLabel ()
	{
		int lastMaxEnergyPoint = CommonDefine.GetLastMaxEnergyPoint ();
		m_strCanMaterialNum.text = string.Format ("{0}/{1}", GameDefine.Define._energyPoint.Int, lastMaxEnergyPoint);

		int level = GameDefine.Define._materialLv.Int;
		for (int i = 0; i < 10; i++) {
			// Slots below the level show their count and use sprite suffix 00, and locked slots
			// are blank with suffix 01; at level 3, slot 2 uses "lobby_material02_00" and slot 3
			// uses "lobby_material03_01".
			m_strMaterialNum[i].text = i < level ? GameDefine.Define._materialCount.At(i).ToString() : string.Empty;
			m_sprMaterialNum[i].spriteName = string.Format("lobby_material{0:00}_{1:00}", i, i < level ? 0 : 1);
		}

		// A zero timestamp counts as not refilling, so it shows as full.
		if (GameDefine.Define._energyPoint.Int >= lastMaxEnergyPoint || GameDefine.Define._materialTime == 0) {
			m_strTime.text = "MAX";
			m_progressTime.fillAmount = 1f;
		}
		else {
			long currentTime = System.DateTime.Now.ToBinary();
			float lastEnergyTime = CommonDefine.GetLastEnergyTime();
			float diffTime = (float)(GameDefine.Define.Instance.DeltaTime(GameDefine.Define._materialTime, currentTime)).TotalSeconds;
			// Negative or too-large elapsed time is treated as a finished interval, which gives
			// "00:00" and a full bar.
			if (diffTime < 0f || diffTime > lastEnergyTime) diffTime = lastEnergyTime;

			// With a 300 s interval and 125 s elapsed, remain is 175, shown as "02:55", and the
			// fill is 125/300 ≈ 0.42.
			int remainTime = (int)(lastEnergyTime - diffTime);
			int remainMin = remainTime / 60;
			int remainSec = remainTime - (remainMin*60);
			m_strTime.text = string.Format ("{0:00}:{1:00}", remainMin, remainSec);
			m_progressTime.fillAmount = diffTime / lastEnergyTime;
		}

		m_strFieldName.text = Localization.Get(string.Format("MatFieldName{0:00}", GetPageNo()));
		m_btnChargeEnergy.SetActive (GameDefine.Define._energyPoint.Int < CommonDefine.GetLastMaxEnergyPoint());
	}

	void onPressScreen (GameObject go, bool isPress)
	{
		// Only the press-down edge counts, and nothing happens once energy is full.
		if (!isPress) return;
		if (GameDefine.Define._energyPoint.Int >= CommonDefine.GetLastMaxEnergyPoint()) return;

		long time = GameDefine.Define._materialTime;
		// Moving the refill start one second earlier makes one more second count as elapsed, so
		// each tap shortens the wait by one second.
		if (time != 0) {
			System.DateTime dt = System.DateTime.FromBinary (time).AddSeconds (-1d);
			GameDefine.Define._materialTime = dt.ToBinary ();
			GameDefine.Define.Instance.save_information ("Bh", false);
			CommonDefine.UpdateEnergyTime ();
			UpdateLabel ();

			GameObject obEffTouch = GameLobby.Instance.CreateObjectOfPool ("EffFieldTouch", transform);
			obEffTouch.transform.localPosition = GameLobby.Instance.ConvertTouchPositionToUIPosition(transform);
			obEffTouch.transform.localScale = Vector3.one;
			obEffTouch.GetComponent<OnceAnimation> ().initialize (false);
		}
	}

	void onClickMaterialComplete (GameObject go)
	{
		for (int i = 0; i < m_btnGetMaterial.Length; i++) {
			if (go == m_btnGetMaterial[i]) {
				// A slot that is already collecting or still locked ignores clicks; with too
				// little energy the click does nothing.
				if (m_obMaterial [i].isEnableProgress ())
					return;
				if (i >= GameDefine.Define._materialLv.Int)
					return;
				
				if (GameDefine.Define._energyPoint.Int >= m_materialCost.At (i)) {
					GameLobby.Instance.play_wave ("button03", 1f);
					// The cost is deducted and saved before the animation begins, from the button
					// to the count label's parent.
					GameDefine.Define._energyPoint.Int -= m_materialCost.At (i);
					GameDefine.Define.Instance.save_information ("Bj", false);
					Vector3 btn = m_btnGetMaterial [i].transform.position;
					Vector3 label = m_strMaterialNum [i].transform.parent.position;
					m_obMaterial [i].BeginCollect (btn, label);
				}
				break;
			}
		}
	}

	void onClickButton (GameObject go)
	{
		if (go == m_btnExit) {
			GameLobby.Instance.play_wave ("button03", 1f);
			OnOut ();
		}
        else if (go == m_btnChargeEnergy) {
			// The charge button opens the energy shop only while energy is below the maximum.
			if (GameDefine.Define._energyPoint.Int < CommonDefine.GetLastMaxEnergyPoint()) {
				UIPanelBuyEnergy ui = GameLobby.Instance.GetPanel<UIPanelBuyEnergy> ("PanelBuyEnergy", true);
				ui.Show ();
			}
		}
	}

	public override void OnOut ()
	{
		// Leaving is refused while any material is mid-collect, so the panel stays open until
		// every collect finishes.
		for (int i = 0; i < m_obMaterial.Length; i++) {
			if (m_obMaterial [i].isEnableProgress ()) {
				return;
			}
		}
		base.OnOut ();
		GameLobby.Instance.panelLobby.gameObject.SetActive (true);
	}
}
