/*
 * Fills a weapon detail popup from one packed weapon value and slides it in; the OK button slides
 * it out again. Show reads the weapon's id, level and magic type through the StaticData.iWeapon
 * helpers, looks up the table entry, writes the labels and portrait, and only then calls OnIn.
 */
using UnityEngine;

public class UIPanelWeaponInfo : UIPanelBasic
{
    [SerializeField] private GameObject m_btnOK;
    [SerializeField] private UISprite m_portrait;
    [SerializeField] private UILabel m_strName;
    [SerializeField] private UILabel m_strAttPoint;
    [SerializeField] private UILabel m_strDefPoint;
    [SerializeField] private UILabel m_strMagicPoint1;
    [SerializeField] private UILabel m_strMagicPoint2;
    [SerializeField] private UISprite m_sprMagicStamina;


	private void Awake () {
        GameDefine.Define.Instance.AddClickEventListener(m_btnOK, onClickOK);
    }

    void Start() { }

    public void Show(int index)
    {
        // index is decoded rather than used as a table key; the id taken from it is what
        // WeaponTable.GetWeapon receives.
        int wpIndex = StaticData.iWeapon.GetIdnr(index);
        int wpLv = StaticData.iWeapon.GetLv(index);
        int magicType = StaticData.iWeapon.GetMagicTypeA(index);
        StaticData.iWeapon wInfo = StaticData.WeaponTable.Instance.GetWeapon(wpIndex);
        // name
        StaticData.iWeapon.SetName(m_strName, wpIndex, wpLv, magicType);

        // The portrait number is padded to two digits, so portrait 7 gives "weapon_07_00".
        m_portrait.spriteName = string.Format("weapon_{0:00}_00", wInfo.GetPortrait());
        m_portrait.MakePixelPerfect();

        m_strAttPoint.text = Localization.Get("AttPoint", GameDefine.Define.Instance.NumberToSpecialUnit(wInfo.GetAttPoint(wpLv)));
        m_strDefPoint.text = Localization.Get("DefPoint", GameDefine.Define.Instance.NumberToSpecialUnit(wInfo.GetDefPoint(wpLv)));
        m_strMagicPoint1.text = StaticData.iWeapon.GetMagicDesc(index, 0);
        m_strMagicPoint2.text = StaticData.iWeapon.GetMagicDesc(index, 1);

        // The stamina bar's parent is hidden for weapons with no magic type; fillAmount takes 0 to
        // 1, so a stamina of 45 fills 0.45.
        m_sprMagicStamina.transform.parent.gameObject.SetActive(magicType > 0);
        if (magicType > 0)
        {
            m_sprMagicStamina.fillAmount = StaticData.iWeapon.GetMagicStamina(index)/ 100f;
        }
 
        OnIn();
    }

    private void onClickOK(GameObject go)
    {
        GameLobby.Instance.play_wave("button03", 1f);
        OnOut();
    }
}
