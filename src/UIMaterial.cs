/*
 * Shows one material slot in the field UI and runs its timed collection. Initialize sets the
 * energy label, name visibility and symbol sprite from whether the slot index is below the
 * unlocked level, and hides any leftover collect effect. BeginCollect stores the effect's start
 * and end positions and shows the progress bar; Update fills it at 0.9 per second, about 1.1
 * seconds in all, then grants the material, updates the energy timer, saves, plays effects when
 * the slot's page is shown and counts the mission event.
 */
using UnityEngine;

public class UIMaterial : MonoBehaviour
{
    [SerializeField] UISprite m_sprSymbol;
    [SerializeField] UILabel m_strName;
    [SerializeField] UILabel m_strEnegry;
    [SerializeField] UISprite m_progress;
    [SerializeField] UILabel m_strProgress;
    [SerializeField] GameObject m_obProgress;
    [SerializeField] int m_index;

    GameObject m_matEffGetMat;
    UIGetMat m_matGet;

    Vector3 m_p1, m_p2;

	void Awake () { }
    void Start()
    {
    }

    public void Initialize(int mLv,int cost)
    {
        m_obProgress.SetActive(false);

        // For m_index 2, mLv 3 and cost 15 the label reads "E15" and the sprite is
        // "field_material02_00"; at mLv 2 the label empties and the sprite ends in "_01".
        m_strEnegry.text = (m_index < mLv) ? "E" + cost : string.Empty;
        m_strName.gameObject.SetActive(m_index < mLv);
        m_sprSymbol.spriteName = string.Format("field_material{0:00}_{1:00}", m_index, (m_index < mLv) ? 0 : 1);
        m_sprSymbol.MakePixelPerfect();

        if(m_matEffGetMat != null)
        {
            // The old effect is moved far off-screen and deactivated before its reference is
            // dropped.
            m_matEffGetMat.transform.localPosition = new Vector3(10000, 10000);
            m_matEffGetMat.SetActive(false);
            m_matEffGetMat = null;
        }
    }
	// Update is called once per frame
	void Update () {
        if(m_obProgress.activeSelf)
        {
            m_progress.fillAmount = m_progress.fillAmount + Time.deltaTime * 0.9f;
            if (m_progress.fillAmount >= 1.0f)
            {
                m_progress.fillAmount = 1.0f;
                m_obProgress.SetActive(false);

                GameLobby.Instance.play_wave("mining", 1f);

                // A roll in 0 to 100 is compared with the probability, so a value of 25 doubles
                // about one collection in four.
                bool is_double_hit = Random.Range(0.0f, 100.0f) < CommonDefine.GetLastMaterialDoubleHitProb();
                GameDefine.Define._materialCount.AddValue(m_index, is_double_hit ? 2 : 1);
                GameDefine.Define.Instance.save_information("Bg", false);
                // At or above maximum energy the material timer is cleared; otherwise it starts
                // only when not already running, so an existing start time is kept.
                if (GameDefine.Define._energyPoint.Int >= CommonDefine.GetLastMaxEnergyPoint())
                {
                    GameDefine.Define._materialTime = 0;
                }
                else if (GameDefine.Define._materialTime == 0)
                {
                    GameDefine.Define._materialTime = System.DateTime.Now.ToBinary();
                }
                GameDefine.Define.Instance.save_information("Bh", false);

                // Five slots per page, so index 7 is on page 1.
                int pageno = m_index / 5;
                UIPanelField panel = GameLobby.Instance.GetPanel<UIPanelField>("PanelField");
                if (panel.GetPageNo() == pageno)
                {
                    CreateEffGetMat();
                    if (is_double_hit)
                    {
                        GameObject eff = GameLobby.Instance.CreateObjectOfPool("EffDouble", m_p1, transform.parent);
                        eff.GetComponent<OnceAnimation>().initialize(false);
                        // The second effect created 0.4 seconds later overwrites m_matEffGetMat,
                        // so Initialize hides only the later one.
                        Invoke("CreateEffGetMat", 0.4f);
                    }
                }
                MissionManager.Instance.IncreaseEventCount((int)StaticData.iMission.eIndex.IncMat);		
            }
        }
	}

    void CreateEffGetMat()
    {
        m_matEffGetMat = GameLobby.Instance.CreateObjectOfPool("EffGetMat" + m_index.ToString("D2"), transform);
        m_matEffGetMat.transform.position = m_p1;
        m_matEffGetMat.GetComponent<UIGetMat>().Initialize(m_p1, m_p2);		
    }
    public void BeginCollect(Vector3 p1, Vector3 p2)
    {
        m_progress.fillAmount = 0.0f;
        m_p1 = p1;
        m_p2 = p2;
        m_obProgress.SetActive(true);
    }
    /// <summary>
    /// True while a collection is in progress.
    /// </summary>
    public bool isEnableProgress()
    {
        return m_obProgress.activeSelf;
    }
}
