/*
 * Drives the flying weapon. While the run is active, a tap pushes it up, it moves right at a fixed
 * speed, and it tilts down as it falls. Touching anything but pickups or objects named with "Root"
 * ends the run. After the run stops, it drops with growing speed to y -300 and opens the result
 * window once. Initialize resets the counters and freezes physics before StartGame releases them.
 */
using UnityEngine;

public class GAdventurePlayer : MonoBehaviour {
	private static GAdventurePlayer m_instance;
	
	public static GAdventurePlayer Instance
	{
		get { return m_instance; }
	}


	private Rigidbody 				m_rigidbody;
	private EasyMotion2D.SpriteAnimation m_anim;
	/// <summary>
	/// Distance score; obstacles raise it through runMeter.
	/// </summary>
	private AntiHackInt				m_runMeter = new AntiHackInt(0);
	private int						m_takeGemCount;
	private int						m_takeRuneCount;
	private float 					m_movespeed = 240.0f;
	private float 					m_prevJumpHeight;
	private float 					m_rotationValue;
	private float					m_acceleration;
	private bool 					m_isDied;
	private bool					m_isShowResult;

	public int runMeter
	{
		get { return m_runMeter.Int; }
		set { m_runMeter.Int = value; }
	}
	public int takeGemCount
	{
		set { m_takeGemCount = value; }
		get { return m_takeGemCount; }
	}
	public int takeRuneCount
	{
		set { m_takeRuneCount = value; }
		get { return m_takeRuneCount; }
	}

	public float movespeed
	{
		get { return m_movespeed; }
	}
	
	void Awake() {
		m_instance = this;
		m_rigidbody = GetComponent<Rigidbody>();
		m_anim = GetComponent<EasyMotion2D.SpriteAnimation>();
	}

	// Use this for initialization
	void Start () {
		
	}

	public void Initialize()
	{
		m_rigidbody.Sleep();
		m_rigidbody.isKinematic = true;
		m_anim.Play ("Adventure_weapon00");
		m_runMeter.Int = 0;
		m_takeGemCount = 0;
		m_takeRuneCount = 0;
		m_rotationValue = 0.0f;
		m_acceleration = 1.0f;
		m_isDied = false;
		m_isShowResult = false;
	}

	public void StartGame()
	{
		m_rigidbody.WakeUp();
		m_rigidbody.isKinematic = false;
		m_isDied = true;
		m_anim.Play ("Adventure_weapon01");
		m_prevJumpHeight = transform.localPosition.y;
		Application.targetFrameRate = 60;
	}

	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;
		#region play
		if(GameAdventure.Instance.isGameRunning)
		{
			if(InputHelper.IsPressed)
			{
				// Zeroing velocity first gives every tap the same lift, whatever the current fall
				// speed.
				m_rigidbody.velocity = Vector3.zero;
				m_rigidbody.AddForce(new Vector3(0.0f,70500.0f));
				m_rotationValue = 25.0f;
				GameAdventure.Instance.play_wave("sword_start",1.0f);
			}
			Vector3 pos = transform.localPosition;
			pos.x += dt * m_movespeed;
			transform.localPosition = pos;
			// Tilt only decays while the weapon is lower than last frame. At 500 degrees per
			// second, it goes from +25 to -25 in 0.1 s.
			if(transform.localPosition.y < m_prevJumpHeight)
			{
				m_rotationValue -= dt * 500.0f;
				if(m_rotationValue < -25.0f)
				{
					m_rotationValue = -25.0f;
				}
			}
			m_prevJumpHeight = pos.y;
		}
		else
		{
			if(m_isDied)
			{
				Vector3 pos = transform.localPosition;
				// Fall speed is 720 units/s times an acceleration that starts at 1 and grows by 2
				// per second, so it reaches 1440 units/s after half a second.
				pos.y -= dt * m_movespeed * 3.0f * m_acceleration;
				if(pos.y < -300.0f)
				{
					pos.y = -300.0f;
				}
				m_acceleration += dt * 2.0f;
				transform.localPosition = pos;
			}
			// The flag makes the result window open only once, even though the weapon stays
			// clamped at -300.
			if(transform.localPosition.y <= -300.0f && !m_isShowResult)
			{
				m_isShowResult = true;
				Application.targetFrameRate = 30;
				GameAdventure.Instance.panelAdventure.ShowResultWindow();
			}
		}
		transform.eulerAngles = new Vector3(0.0f,0.0f,m_rotationValue); 
		#endregion
	}

	void OnCollisionEnter(Collision collision)
	{
		string s = collision.gameObject.name;
		if(s.Contains("Root") || !GameAdventure.Instance.isGameRunning)
		{
			return;
		}

		// Pickups are collected by distance in GAdventureItem, so touching them here must not end
		// the run.
		if(s.CompareTo("ObjectGem") == 0)
		{
			return;
		}
		else if(s.CompareTo("ObjectRunePiece") == 0)
		{
			return;
		}
		else
		{
			m_anim.Play ("Adventure_weapon00");
			GameAdventure.Instance.play_wave("mgame_fail",1.0f);
			m_isDied = true;
			m_rigidbody.Sleep();
			m_rigidbody.velocity = Vector3.zero;
			m_rigidbody.isKinematic = true;
			GameAdventure.Instance.panelAdventure.AdventureFinish();
		}
	}
}
