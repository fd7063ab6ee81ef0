/*
 * Runs a 60-second card-matching game over 30 cards. Show resets state, fills the currency labels,
 * switches the music and opens the start panel with type 0. That panel's start button calls
 * StartGame, which records the play time and count and starts ResetCard. ResetCard deals 15 random
 * weapon pairs, shows every face for MaxTimeShow seconds, then turns them down, while Update
 * counts down the same preview before the game clock runs. Card clicks arrive through
 * SelectedCard, each second card opened is checked by InvokeCheckOpenedCard, and m_timerBlock
 * shuts out clicks while that runs. The game ends on time out or when all cards are matched, and
 * the result panel gets the match count and elapsed time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPanelMiniGame00 : UIPanelBasic
{
    [SerializeField] private UILabel m_strCoin;
    [SerializeField] private UILabel m_strGem;
    [SerializeField] private UILabel m_strCombatPoint;
    [SerializeField] private UISprite m_progressTime;
    [SerializeField] private UILabel m_strTime;
    /// <summary>
    /// Indexed 0 to 29 by Show, ResetCard and the click handlers, so it needs at least 30 entries.
    /// </summary>
    [SerializeField] private UIPanelMiniGame00Content[] m_cards;
    [SerializeField] private UILabel m_strTimeShowing;

    /// <summary>
    /// Nonzero while an opened pair is being resolved; SelectedCard ignores clicks until
    /// InvokeCheckOpenedCard sets it back to 0.
    /// </summary>
    float m_timerBlock = 0f;
    float m_timerGame = 0f;
    /// <summary>
    /// Counts down the preview in which all faces are shown; the game clock does not move until it
    /// reaches 0.
    /// </summary>
    float m_timerShowing = 0f;
    const float MaxTime = 60f;
    const float MaxTimeShow = 5;
    AudioClip m_clip;

    enum eOpen { Close, Open, True }
    /// <summary>
    /// Weapon id dealt to each of the 30 card slots; the two slots of a pair share an id.
    /// </summary>
    int[] m_weaponIdnr = new int[30];
    /// <summary>
    /// Per-slot eOpen value stored as int; True marks a matched card.
    /// </summary>
    int[] m_open = new int[30];
    /// <summary>
    /// Slots turned up in the current attempt, in click order; clicks are blocked as soon as it
    /// reaches two, so it never holds more.
    /// </summary>
    List<int> m_arrOpened = new List<int>();
    AntiHackInt m_successCount = new AntiHackInt(0);
    bool m_isBegin, m_isGameEnd;

    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// Drops the mini-game clip and puts the lobby music back, skipping this when either singleton
    /// is gone.
    /// </summary>
    void OnDisable()
    {
        m_clip = null;
        if (AudioManager.Instance != null && GameLobby.Instance != null)
        {
            AudioManager.Instance.StopBGA();
            AudioManager.Instance.PlayBGAClip(GameLobby.Instance.m_bgm, true);
        }
    }

    public void Show()
    {
        m_isDisableBackKey = true;

        // Resets every per-round field so a panel reused from an earlier round starts clean.
        m_successCount.Int = 0;
        m_timerGame = MaxTime;
        m_timerShowing = MaxTimeShow;
        m_isBegin = false;
        m_isGameEnd = false;
        m_strTimeShowing.text = m_timerShowing.ToString("F1");
        m_arrOpened.Clear();

        m_strCoin.text = GameDefine.Define.Instance.NumberToSpecialUnit(GameDefine.Define._coin.ToString());
        m_strGem.text = GameDefine.Define._gemCount.Int.ToString();
        m_strCombatPoint.text = "CP: " + GameDefine.Define.Instance.NumberToSpecialUnit(
            StaticData.WeaponTable.Instance.GetCombatPoint());

        m_strTime.text = ((int)MaxTime).ToString();
        m_progressTime.fillAmount = 1f;
        // Turns every card face down and gives it its slot index for click routing.
        for (int i = 0; i < 30; ++i)
        {
            m_cards[i].Initialize(i);
        }

        m_clip = Resources.Load("Sound/bgm_minigame") as AudioClip;
        AudioManager.Instance.StopBGA();
        AudioManager.Instance.PlayBGAClip(m_clip, true);
        var ob_start = GameLobby.Instance.GetPanel<UIPanelMiniGameStart>("PanelMiniGameStart");
        ob_start.Show(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves until StartGame, and nothing after the game has ended.
        if (m_isBegin == false) { return; }
        if (m_isGameEnd) { return; }
        float dt = Time.deltaTime;
        // Preview phase returns early, so the game clock starts only on the frame after the
        // preview hits 0.
        if (m_timerShowing > 0f)
        {
            m_timerShowing -= dt;
            if (m_timerShowing <= 0f) { m_timerShowing = 0f; }
            m_strTimeShowing.text = m_timerShowing.ToString("F1");
            return;
        }
        if (m_timerGame > 0f)
        {
            float prev = m_timerGame;
            m_timerGame -= dt;
            // All-clear is only tested when the whole-second part of the clock changes, e.g. 57.02
            // falling to 56.99, so a finished board ends the game within about a second.
            if ((int)prev != (int)m_timerGame)
            {
                if (isAllClear() == true) { m_isGameEnd = true; }
            }
            if (m_timerGame <= 0f)
            {
                m_timerGame = 0f;
                m_isGameEnd = true;
            }
            if (m_isGameEnd == true)
            {
                var ob_res = GameLobby.Instance.GetPanel<UIPanelResultMiniGame>("PanelResultMiniGame");
                // Elapsed time is MaxTime minus what is left: ending with 12.3 remaining reports
                // 47.7 of 60.
                ob_res.ShowMiniGame0(m_successCount.Int, MaxTime - m_timerGame, MaxTime);
            }
            // Rounds to the nearest second: 59.4 shows 59, 59.6 shows 60.
            m_strTime.text = ((int)(m_timerGame + 0.5f)).ToString();
            m_strTimeShowing.text = string.Empty;

            m_progressTime.fillAmount = m_timerGame / MaxTime;
        }
    }

    /// <summary>
    /// True only when all 30 slots are matched.
    /// </summary>
    bool isAllClear()
    {
        bool result = true;
        for (int i = 0; i < 30; ++i)
        {
            if (m_open[i] != (int)eOpen.True) { result = false; break; }
        }
        return result;
    }

    /// <summary>
    /// Deals a new board and plays the preview; started by StartGame.
    /// </summary>
    IEnumerator ResetCard()
    {
        List<int> arrWeapon = new List<int>();
        // Weapon ids 1 to 40; each pair draws one and removes it, so no two pairs share an id.
        for (int i = 1; i <= 40; ++i) { arrWeapon.Add(i); }
        List<int> arrIndex = new List<int>();
        for (int i = 0; i < 30; ++i)
        {
            arrIndex.Add(i);
            m_open[i] = (int)eOpen.Close;
        }
        // Each pass pulls two distinct unused slots out of arrIndex, so after 15 passes all 30
        // slots are filled exactly once.
        for (int i = 0; i < 15; ++i)
        {
            int ixA = UnityEngine.Random.Range(0, arrIndex.Count);
            int a = arrIndex[ixA];
            arrIndex.RemoveAt(ixA);
            int ixB = UnityEngine.Random.Range(0, arrIndex.Count);
            int b = arrIndex[ixB];
            arrIndex.RemoveAt(ixB);

            int ixW = UnityEngine.Random.Range(0, arrWeapon.Count);
            int w = arrWeapon[ixW];
            arrWeapon.RemoveAt(ixW);

            m_weaponIdnr[a] = w;
            m_weaponIdnr[b] = w;
        }

        for (int i = 0; i < 30; ++i)
        {
            m_cards[i].OpenCard(m_weaponIdnr[i]);
        }
        // Faces stay up for MaxTimeShow seconds, the same span Update counts down in
        // m_timerShowing.
        yield return new WaitForSeconds(MaxTimeShow);
        for (int i = 0; i < 30; ++i)
        {
            m_cards[i].Initialize(i);
        }
    }

    /// <summary>
    /// A matching pair is marked True and scored, then held for 0.5 s; a miss stays visible for 1
    /// s, then is turned face down and reset to Close.
    /// </summary>
    IEnumerator InvokeCheckOpenedCard()
    {
        int index0 = m_arrOpened[0];
        int index1 = m_arrOpened[1];

        if (m_weaponIdnr[index0] == m_weaponIdnr[index1])
        {
            m_timerBlock = 0.5f;
            m_open[index0] = (int)(eOpen.True);
            m_open[index1] = (int)(eOpen.True);
            m_successCount.Int++;
            m_cards[index0].Successed();
            m_cards[index1].Successed();
            GameLobby.Instance.play_wave("mgame_success");
            yield return new WaitForSeconds(m_timerBlock);
        }
        else
        {
            m_timerBlock = 1f;
            yield return new WaitForSeconds(m_timerBlock);
            m_open[index0] = (int)(eOpen.Close);
            m_open[index1] = (int)(eOpen.Close);
            m_cards[index0].Initialize(index0);
            m_cards[index1].Initialize(index1);
        }

        // Clearing the pair and the block last re-enables SelectedCard only after the outcome has
        // been applied.
        m_arrOpened.Clear();
        m_timerBlock = 0f;
    }
    
    public void SelectedCard(int index)
    {
        // Clicks are ignored during the preview, while a pair is being resolved, and once the
        // clock reaches 0.
        if (m_timerShowing > 0f || m_timerBlock > 0f || m_timerGame <= 0f) { return; }

        GameLobby.Instance.play_wave("button03");
        // Only face-down cards open; clicking an open or matched card plays the sound but changes
        // nothing.
        if (m_open[index] == (int)eOpen.Close)
        {
            m_open[index] = (int)eOpen.Open;
            m_cards[index].OpenCard(m_weaponIdnr[index]);

            m_arrOpened.Add(index);
        }

        if (m_arrOpened.Count >= 2)
        {
            // Blocks clicks at once, before the coroutine runs, so a third card cannot be opened
            // in the meantime.
            m_timerBlock = 1f;
            StartCoroutine(InvokeCheckOpenedCard());
        }
    }
    public void StartGame()
    {
        m_isBegin = true;
        // Stores the start moment as a binary DateTime in slot 0 and bumps play count 0; the
        // select panel reads both to decide if the game can be played.
        GameDefine.Define._minigameTime.SetAt(0, System.DateTime.Now.ToBinary());
        GameDefine.Define.Instance.save_information("Ch", false);
        GameDefine.Define._minigameCount.AddValue(0, 1);
        GameDefine.Define.Instance.save_information("Ci", false);

        StartCoroutine(ResetCard());
    }
}
