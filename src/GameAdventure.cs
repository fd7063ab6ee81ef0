/*
 * Controls the adventure mode scene. Awake publishes the singleton and loads options and
 * information, and Start fits the three 2D cameras to the screen. GameInitialize puts the player,
 * cameras and three parallax strips of three tiles at their start positions and hides pooled
 * objects. Update makes the front camera follow the player; while the game runs it also scrolls
 * the other two cameras at 0.2 and 0.5 of the player's speed. It moves tiles forward as cameras
 * pass them and spawns an obstacle every 1.6 s, giving some of them an item.
 */
using UnityEngine;

/// <summary>
/// 모험모드
/// </summary>
public class GameAdventure : GameBasic
{
	private static GameAdventure m_instance;			// singleton

	[SerializeField]
	UnityEngine.Camera m_camera2d;						// 카메라 03

	[SerializeField]
	UnityEngine.Camera m_camera2dLayer01;				// 카메라 01
	
	[SerializeField]
	UnityEngine.Camera m_camera2dLayer02;				// 카메라 02

	[SerializeField]
	Transform m_layer0;									// 하늘

	[SerializeField]
	Transform[] m_layer1;								// 먼산

    [SerializeField]
    Transform[] m_layer2;								// 산

    [SerializeField]
    Transform[] m_layer3;								// 땅

	[SerializeField]
	GAdventurePlayer m_obPlayer;						// 플레이어
	
	[SerializeField]
	UIPanelAdventure m_panelAdventure;					// 메인 UI

	/// <summary>
	/// Current tile slot (0–2) for each of the three strips, derived from its camera's x.
	/// </summary>
	int[] m_layerindex = new int[3];					// 인덱스
	/// <summary>
	/// Saved in Start and restored in OnDestroy.
	/// </summary>
	int m_targetRatePrev;								// 이전 프레임레이트
	bool m_isGameRunning;								// 게임중
    float m_timerObstacle;								// 타이머
    /// <summary>
    /// Obstacles spawned since the last one that carried an item.
    /// </summary>
    int m_itemCount;									// 아이템 카운팅
    /// <summary>
    /// Alternates the item kind between 1 and 2.
    /// </summary>
    int m_itemCountType;								// 아이템 타입

	const float MaxGenTime = 1.6f;						// 장애물 간격 타이머


	/// <summary>
	/// 해당 스크립트가 인스턴스 될 때 호출된다.
	/// </summary>
	void Awake()
	{
		m_instance = this;

		// 옵션을 읽는다.
		GameDefine.Define.Instance.read_option();

		// 정보를 읽는다.
		GameDefine.Define.Instance.read_information();
	}


    /// <summary>
    /// 싱글턴 인스턴스
    /// </summary>
    public static GameAdventure Instance { get { return m_instance; } }


    public UnityEngine.Camera camera2d { get { return m_camera2d; } }


	/// <summary>
	/// 게임이 시작되었는지 확인
	/// </summary>
	public bool isGameRunning { get { return m_isGameRunning; } set { m_isGameRunning = value; } }


	/// <summary>
	/// 플레이어 객체를 얻는다.
	/// </summary>
	public GAdventurePlayer GetPlayer { get { return m_obPlayer; } }


	/// <summary>
	/// UI 객체를 얻는다.
	/// </summary>
	public UIPanelAdventure panelAdventure { get { return m_panelAdventure; } }


	// Use this for initialization
	void Start()
	{
		// 스크린비율에 따라 설정
		GameDefine.Define.Instance.SubmitScreenRatio(m_camera);

		m_targetRatePrev = Application.targetFrameRate;

		// 특수 화면비율일때는 추가 화면을 더 보여준다.
		if (GameDefine.Define.isAbnormalScreen())
		{
			// On unusual screen ratios all three cameras use 640 × 1280, so more of the scene is
			// shown.
			m_camera2d.GetComponent<EasyMotion2D.Camera2D>().screenWidth = 640.0f;
			m_camera2d.GetComponent<EasyMotion2D.Camera2D>().screenHeight = 1280.0f;
			m_camera2dLayer01.GetComponent<EasyMotion2D.Camera2D>().screenWidth = 640.0f;
			m_camera2dLayer01.GetComponent<EasyMotion2D.Camera2D>().screenHeight = 1280.0f;
			m_camera2dLayer02.GetComponent<EasyMotion2D.Camera2D>().screenWidth = 640.0f;
			m_camera2dLayer02.GetComponent<EasyMotion2D.Camera2D>().screenHeight = 1280.0f;
		}
	}


	/// <summary>
	/// OnEnable
	/// </summary>
	void OnEnable()
	{
	}


	void OnDisable()
	{
	}


	/// <summary>
	/// 게임오브젝트가 파괴될 때 호출된다.
	/// </summary>
	void OnDestroy()
	{
		m_instance = null;

		Application.targetFrameRate = m_targetRatePrev;

		CancelInvoke();
	}


	/// <summary>
	/// 게임을 초기화한다.
	/// </summary>
	public void GameInitialize()
	{
		isGameRunning = false;
		m_layerindex[0] = 0;
		m_layerindex[1] = 0;
		m_layerindex[2] = 0;
		m_timerObstacle = 0.0f;
		m_itemCount = 0;
		m_itemCountType = 0;

		m_obPlayer.Initialize();
		m_obPlayer.transform.localPosition = Vector3.zero;
		m_camera2d.transform.localPosition = new Vector3(60, 0, -10);
		m_camera2dLayer01.transform.localPosition = new Vector3(60, 0, -10);
		m_camera2dLayer02.transform.localPosition = new Vector3(60, 0, -10);

		m_layer0.transform.localPosition = new Vector3(60, 156, 0);
		// Tiles sit 640 apart starting at x = 60, matching the camera start of x = 60.
		m_layer1[0].transform.localPosition = new Vector3(60, -225, 0);
		m_layer1[1].transform.localPosition = new Vector3(700, -225, 0);
		m_layer1[2].transform.localPosition = new Vector3(1340, -225, 0);
		m_layer2[0].transform.localPosition = new Vector3(60, -260, 0);
		m_layer2[1].transform.localPosition = new Vector3(700, -260, 0);
        m_layer2[2].transform.localPosition = new Vector3(1340, -260, 0);
        m_layer3[0].transform.localPosition = new Vector3(60, -428, 0);
        m_layer3[1].transform.localPosition = new Vector3(700, -428, 0);
        m_layer3[2].transform.localPosition = new Vector3(1340, -428, 0);

		// 오브젝트를 비활성화시킨다.
		for (int i = 0; i < m_arrPoolObject.Count; i++)
		{
			m_arrPoolObject[i].go.SetActive(false);
		}
	}


	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
		float dt = Time.deltaTime;

		// The front camera follows the player every frame, even while the game is not running.
		GameDefine.Define.SetLocalPosition(m_camera2dLayer02.transform, m_obPlayer.transform.localPosition.x + 60.0f, 0.0f, -10.0f);

		if (isGameRunning)
		{
			// The sky camera moves at 0.2 and the far-hill camera at 0.5 of player speed, which
			// gives the parallax.
			GameDefine.Define.SetLocalPositionX(m_camera2d.transform, m_camera2d.transform.localPosition.x + dt * m_obPlayer.movespeed * 0.2f);
			GameDefine.Define.SetLocalPositionX(m_camera2dLayer01.transform, m_camera2dLayer01.transform.localPosition.x + dt * m_obPlayer.movespeed * 0.5f);

			UpdateLandscape(dt);
		}
	}


	/// <summary>
	/// 풍경화를 업데이트한다.
	/// </summary>
	void UpdateLandscape(float dt)
	{
		GameDefine.Define.SetLocalPosition(m_layer0.transform, m_camera2d.transform.localPosition.x, 156, 0);

		// 순환 개체 갱신
		int temp = (int)((m_camera2d.transform.localPosition.x - 100) / 640) % 3;
		if (m_layerindex[0] != temp)
		{
			GameDefine.Define.SetLocalPositionX(m_layer1[m_layerindex[0]].transform, m_layer1[m_layerindex[0]].transform.localPosition.x + 640 * 3.0f);
			m_layerindex[0] = temp;
		}

		temp = (int)((m_camera2dLayer01.transform.localPosition.x - 100) / 640) % 3;
		if (m_layerindex[1] != temp)
		{
			GameDefine.Define.SetLocalPositionX(m_layer2[m_layerindex[1]].transform, m_layer2[m_layerindex[1]].transform.localPosition.x + 640 * 3.0f);
			m_layerindex[1] = temp;
		}

        temp = (int)((m_camera2dLayer02.transform.localPosition.x - 100) / 640) % 3;
        if (m_layerindex[2] != temp)
        {
            GameDefine.Define.SetLocalPositionX(m_layer3[m_layerindex[2]].transform, m_layer3[m_layerindex[2]].transform.localPosition.x + 640 * 3.0f);
            m_layerindex[2] = temp;
        }

        // 장애물
        m_timerObstacle -= dt;
        if (m_timerObstacle <= 0.0f)
        {
            // Spawns one obstacle every MaxGenTime seconds.
            m_timerObstacle = MaxGenTime;

            // Random.Range with ints excludes the upper bound, so Obstacle00 to Obstacle07.
            string name = string.Format("Prefabs/Adventure/Obstacle{0:00}", UnityEngine.Random.Range(0, 8));
            GameObject go = CreateObjectOfPool(name, transform);
            // Placed 400 units ahead of the front camera.
            go.transform.localPosition = new Vector3(m_camera2dLayer02.transform.localPosition.x + 400, 0);
			// An item goes on every 5th obstacle, every 7th once runMeter is above 50, and every
			// 10th once it is above 100.
			int genSection = 5;
			if (GAdventurePlayer.Instance.runMeter > 100)
			{
				genSection = 10;
			}
			else if (GAdventurePlayer.Instance.runMeter > 50)
			{
				genSection = 7;
			}

			if (++m_itemCount >= genSection)
			{
				m_itemCount = 0;

				// 아이템
				go.SendMessage("Initialize", m_itemCountType++ % 2 == 0 ? 1 : 2);
			}
        }
	}
}
