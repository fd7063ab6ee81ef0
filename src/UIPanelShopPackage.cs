/*
 * Detail popup for the package rows 6 and 7, opened from the shop row's dollar button. Show fills
 * in the fixed contents and the price of the given table entry. Buy sends the purchase event only
 * while the matching _buyPackageItem flag is 0, and the popup closes after either button.
 */
using UnityEngine;

public class UIPanelShopPackage : UIPanelBasic
{
    [SerializeField]
    private GameObject m_btnExit;
    [SerializeField]
    private GameObject m_btnBuy;

    [SerializeField]
    private UILabel m_strTitle;
    [SerializeField]
    private UILabel m_strGemPoint;
    [SerializeField]
    private UILabel m_strCoinPoint;
    [SerializeField]
    private UILabel m_strCost;
    [SerializeField]
    private UILabel m_strAtt_x2;
    [SerializeField]
    private UILabel m_strCoin_x2;
    [SerializeField]
    private UILabel m_strRemoveAD;
    [SerializeField]
    private UILabel m_strAutoAttack;

    /// <summary>
    /// Table entry passed to Show. onClickBuy reads its ID, so Show must run before Buy is clicked.
    /// </summary>
    private StaticData.iShop m_data;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
        GameDefine.Define.Instance.AddClickEventListener(m_btnBuy, onClickBuy);
    }

    void Start()
    {

    }

    /// <summary>
    /// Gem and coin amounts are fixed text for each ID, and an ID other than 6 or 7 leaves the
    /// labels from the last Show. The price uses hundredths: Cost 999 shows "$9.99".
    /// </summary>
    public void Show(StaticData.iShop data, UIPanelShopContent content)
    {
        m_data = data;
        m_strTitle.text = Localization.Get("ShopName" + data.ID.ToString("D2"));

        if (m_data.ID == 6)
        {
            m_strGemPoint.text = "+600";
            m_strCoinPoint.text = "+50,000";
            m_strCost.text = "$" + ((int)data.Cost * 0.01f).ToString("F2");
            // The item lines reuse the shop names of rows 04, 05 and 03. Package 6 leaves the
            // ShopName03 line empty.
            m_strAtt_x2.text = Localization.Get("ShopName04") + " 1EA";
            m_strCoin_x2.text = Localization.Get("ShopName05") + " 1EA";
            m_strAutoAttack.text = string.Empty;
        }
        else if (m_data.ID == 7)
        {
            m_strGemPoint.text = "+2,800";
            m_strCoinPoint.text = "+500,000";
            m_strCost.text = "$" + ((int)data.Cost * 0.01f).ToString("F2");
            m_strAtt_x2.text = Localization.Get("ShopName04") + " 1EA";
            m_strCoin_x2.text = Localization.Get("ShopName05") + " 1EA";
            m_strAutoAttack.text = Localization.Get("ShopName03") + " 1EA";
        }
        // Shows the remove-ads line only while _isPurchase is not above zero, the same test the
        // shop rows use.
        m_strRemoveAD.text = (GameDefine.Define._isPurchase > 0 ? string.Empty : Localization.Get("RemoveAD"));
    }

    private void onClickExit(GameObject go)
    {
        OnOut();
    }

    private void onClickBuy(GameObject go)
    {
        if (m_data.ID == 6)
        {
            // Flag slots 0 and 1 are the same ones SetButtonEnable checks for rows 6 and 7, so a
            // bought package is not sent twice.
            if (GameDefine.Define._buyPackageItem.At(0) == 0)
            {
                GameLobby.Instance.SendPurchaseEvent(6);
            }
        }
        else if (m_data.ID == 7)
        {
            if (GameDefine.Define._buyPackageItem.At(1) == 0)
            {
                GameLobby.Instance.SendPurchaseEvent(7);
            }
        }
        OnOut();
    }
}
