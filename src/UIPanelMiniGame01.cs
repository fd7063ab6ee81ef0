/*
 * Runs a 60-second tapping game in which spawned creatures of type 0 must be tapped and type 1
 * avoided. Show resets state, moves the lobby panel far off screen, creates a background, swaps
 * the music and opens the start panel with type 1. Its start button calls StartGame, which records
 * the play time and count. Each Update counts down the clock, queues spawns, takes one queued
 * spawn from a reusable pool, reorders depth by height and checks touches. Tapping a type 1
 * creature ends the game early, and ShowGameResult then disables all creatures and reports the tap
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelMiniGame01 : UIPanelBasic
{
    [SerializeField] private UILabel m_strCoin;
    [SerializeField] private UILabel m_strGem;
    [SerializeField] private UILabel m_strCombatPoint;
    [SerializeField] private UISprite m_progressTime;
    [SerializeField] private UILabel m_strTime;

    float m_timerBlock = 0f;
    float m_timerGame = 0f;
    const float MaxTime = 60f;
    AntiHackInt m_successCount = new AntiHackInt(0);
    AudioClip m_clip;

    enum eOpen { Close, Open, True }
    bool m_isBegin, m_isGameEnd;

    GameObject m_obBackground;
        
    /// <summary>
    /// Pool of every creature created this session, active or not; touch tests, depth sorting and
    /// cleanup all walk it.
    /// </summary>
    List<GClientMiniGame> m_arrObject = new List<GClientMiniGame>();
    /// <summary>
    /// Frame counter for depth sorting.
    /// </summary>
    int m_sorttick;
    float m_timerCreate = 0f;
    /// <summary>
    /// Seconds between spawn rounds; starts at 1.2 and drops 0.01 per successful tap, never below
    /// 0.5.
    /// </summary>
    float m_timeMobGen = 1.2f;

    /// <summary>
    /// Queue of creature types waiting to be spawned.
    /// </summary>
    List<int> m_arrCreate = new List<int>();

    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// Restores lobby music, removes the background, moves the lobby panel back to the origin and
    /// destroys every pooled creature.
    /// </summary>
    void OnDisable()
    {
        m_clip = null;
        if (AudioManager.Instance != null && GameLobby.Instance != null)
        {
            AudioManager.Instance.StopBGA();
            AudioManager.Instance.PlayBGAClip(GameLobby.Instance.m_bgm, true);
        }
        if (m_obBackground != null)
        {
            Destroy(m_obBackground);
            m_obBackground = null;
        }
        if (GameLobby.Instance != null)
        {
            GameLobby.Instance.panelLobby.transform.localPosition = new Vector3(0f, 0f);
            for (int i = 0; i < m_arrObject.Count; ++i)
            {
                Destroy(m_arrObject[i].gameObject);
            }
        }
    }

    public void Show()
    {
        // Resets the shared tap counter kept on GClientMiniGame, which UpdateTouch raises on every
        // hit.
        GClientMiniGame._killCnt = 0;
        m_arrCreate.Clear();
        // Only the references are dropped here; the previous round's creatures are destroyed in
        // OnDisable.
        m_arrObject.Clear();
        m_isDisableBackKey = true;

        m_timerGame = MaxTime;
        m_isBegin = false;
        m_isGameEnd = false;
        m_successCount.Int = 0;
        m_timerCreate = 1.2f;
        m_timeMobGen = 1.2f;

        m_strCoin.text = GameDefine.Define.Instance.NumberToSpecialUnit(GameDefine.Define._coin.ToString());
        m_strGem.text = GameDefine.Define._gemCount.Int.ToString();
        m_strCombatPoint.text = "CP: " + GameDefine.Define.Instance.NumberToSpecialUnit(
            StaticData.WeaponTable.Instance.GetCombatPoint());

        m_strTime.text = ((int)MaxTime).ToString();
        m_progressTime.fillAmount = 1f;

        // Moves the lobby panel 10000 units away while the game runs; OnDisable puts it back.
        GameLobby.Instance.panelLobby.transform.localPosition = new Vector3(10000, 10000);
        m_obBackground = GameLobby.Instance.CreateGameObject("Prefabs/Gen/MiniGame01Back", null, new Vector3(-5000f, 5000f), new Vector3(100f, 100f));

        m_clip = Resources.Load("Sound/bgm_minigame") as AudioClip;
        AudioManager.Instance.StopBGA();
        AudioManager.Instance.PlayBGAClip(m_clip, true);

        var ob_start = GameLobby.Instance.GetPanel<UIPanelMiniGameStart>("PanelMiniGameStart");
        ob_start.Show(1);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isBegin == false) { return; }
        if (m_isGameEnd) { return; }
        float dt = Time.deltaTime;
        if (m_timerGame > 0f)
        {
            m_timerGame -= dt;
            if (m_timerGame <= 0f)
            {
                m_timerGame = 0f;
                m_isGameEnd = true;
            }
            if (m_isGameEnd == true)
            {
                ShowGameResult();
            }
            // Nearest-second display: 0.4 left shows 0.
            m_strTime.text = ((int)(m_timerGame + 0.5f)).ToString();

            m_progressTime.fillAmount = m_timerGame / MaxTime;
        }

        // Each elapsed interval queues two types, each 0 with 80% chance and 1 otherwise; at the
        // starting 1.2 s that is two spawns every 1.2 s.
        m_timerCreate += dt;
        if (m_timerCreate >= m_timeMobGen)
        {
            m_timerCreate = 0f;
            m_arrCreate.Add(UnityEngine.Random.Range(0,100) < 80 ? 0:1);
            m_arrCreate.Add(UnityEngine.Random.Range(0,100) < 80 ? 0:1);
        }
        // The increment runs before the test, so the tick reaches 6 before it passes and depths
        // are recomputed every sixth frame.
        if ((m_sorttick += 1) > 5)
        {
            m_sorttick = 0;
            // Sorted by ascending local y and given depths from 200 up in that order, so a
            // creature higher on the screen gets the larger depth.
            m_arrObject.Sort(CompareClient);

            for (int i = 0; i < m_arrObject.Count; ++i)
            {
                m_arrObject[i].SetDepth(200 + i);
            }
        }
        
        // Touches are tested on every frame the input is held, not only on the first press.
        if (InputHelper.IsPressed && m_isGameEnd == false)
        {
            UpdateTouch();
        }
        // Only one queued spawn is taken per frame, so a spawn round is spread over consecutive
        // frames.
        if (m_arrCreate.Count > 0)
        {
            CreateTouchObject(m_arrCreate[0]);
            m_arrCreate.RemoveAt(0);
        }
    }

    void ShowGameResult()
    {
        for (int i = 0; i < m_arrObject.Count; ++i)
        {
            m_arrObject[i].SetDisable(true);
        }
        var ob_res = GameLobby.Instance.GetPanel<UIPanelResultMiniGame>("PanelResultMiniGame");
        ob_res.ShowMiniGame1(m_successCount.Int);
    }


    /// <summary>
    /// Orders by local y, lowest first; equal heights compare as 0.
    /// </summary>
    int CompareClient(GClient a, GClient b)
    {
        if (a.transform.localPosition.y > b.transform.localPosition.y) return 1;
        if (a.transform.localPosition.y < b.transform.localPosition.y) return -1;
        return 0;
    }

    /// <summary>
    /// Converts the touch to world space through the 2D camera and counts a hit on every creature
    /// whose local position, with z matched to the touch, lies within 65 units.
    /// </summary>
    void UpdateTouch()
    {
        var pos = GameLobby.Instance.Camera2d.ScreenToWorldPoint(InputHelper.TouchPos);
        for (int i = 0; i < m_arrObject.Count; ++i)
        {
            var obPos = m_arrObject[i].transform.localPosition;
            obPos.z = pos.z;
            if ((obPos - pos).magnitude < 65f)
            {
                // Type 0 is the scoring target; a type 1 hit ends the game.
                bool success = m_arrObject[i].Idnr == 0;
                GClientMiniGame._killCnt++;
                GameLobby.Instance.play_wave(success ? "mgame_success" : "mgame_fail");
                if (success)
                {
                    // Each success speeds spawning by 0.01 s; from 1.2 s the 0.5 s floor is
                    // reached after 70 hits.
                    m_timeMobGen -= 0.01f;
                    if (m_timeMobGen < 0.5f) m_timeMobGen = 0.5f;
                    m_successCount.Int++;
                    m_arrObject[i].SetDie();
                }
                else
                {
                    // Ending here stops Update at once; the result panel opens one second later
                    // through Invoke, after the touched creature's animation has started.
                    m_isGameEnd = true;
                    for (int k = 0; k < m_arrObject.Count; ++k)
                    {
                        m_arrObject[k].SetDisable(true);
                    }
                    m_arrObject[i].SetAnim("MiniGame_M01touch", false);
                    Invoke("ShowGameResult", 1f);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns a creature of the given type, reusing an inactive pooled one with the same Idnr
    /// before loading a new prefab, and reinitializes it after activation.
    /// </summary>
    GameObject CreateTouchObject(int type)
    {
        GameObject go = null;
        for (int i = 0; i < m_arrObject.Count; ++i)
        {
            GClient client = m_arrObject[i];
            if (client.Idnr == type && client.gameObject.activeSelf == false)
            {
                go = m_arrObject[i].gameObject;
                break;
            }
        }

        if (go == null)
        {
            string pathprefab = "Prefabs/Gen/" + (type == 0 ? "MiniGame_M00" : "MiniGame_M01");
            // New creatures are made under the lobby transform at 10000,10000 and added to the
            // pool.
            go = GameLobby.Instance.CreateGameObject(pathprefab, GameLobby.Instance.transform, new Vector3(10000f, 10000f), Vector3.one);
            m_arrObject.Add(go.GetComponent<GClientMiniGame>());
        }
        go.SetActive(true);
        go.GetComponent<GClientMiniGame>().Initialize();

        return go;
    }
    public void StartGame()
    {
        m_isBegin = true;
        // Stores the start moment in slot 1 and bumps play count 1; the select panel uses both to
        // decide if the game can be played.
        GameDefine.Define._minigameTime.SetAt(1, System.DateTime.Now.ToBinary());
        GameDefine.Define.Instance.save_information("Ch", false);
        GameDefine.Define._minigameCount.AddValue(1, 1);
        GameDefine.Define.Instance.save_information("Ci", false);
    }
}
