using System.Collections.Generic;
using System.Linq;
using GameDefine;
using UnityEngine;
using Xunit;

public class RelicRuneSkillTests : GameTest
{
    static T Tab<T>(UIPanelLobby.eTab tab) where T : Component
    {
        Click(Field<GameObject[]>(GameLobby.Instance.panelLobby, "m_btnTab")[(int)tab]);
        return Find<T>();
    }
    static T Open<T>(UIPanelLobby.eTab tab) where T : Component { EnterLobby(); return Tab<T>(tab); }
    static T Row<T>(object panel, int i) where T : Component { return Field<List<GameObject>>(panel, "m_arrContent")[i].GetComponent<T>(); }
    static bool Tap(object owner, string button) { return Click(Field<GameObject>(owner, button)); }
    static string Box() { return Text(Find<UIPanelMessagebox>(), "m_strContent"); }

    [Fact]
    public void J23_UpgradeRelicsForGoldAndGemsUntilTooPoor()
    {
        Define._coin = 150;
        Define._gemCount.Int = 15;
        Define.Instance.save_information();
        UIPanelRelic panel = Open<UIPanelRelic>(UIPanelLobby.eTab.Relic);
        UIPanelRelicContent gold = Row<UIPanelRelicContent>(panel, 0), gem = Row<UIPanelRelicContent>(panel, 7);
        Assert.Equal("100", Text(gold, "m_strCoin"));
        Assert.Equal("lobby_small_gem", Field<UISprite>(gem, "m_sprCoin").spriteName);
        Assert.True(Tap(gold, "m_btnReinforce"));
        Assert.True(Tap(gem, "m_btnReinforce"));
        Assert.Equal(Localization.Get("RelicName00") + " Lv1", Text(gold, "m_strName"));
        Assert.Equal(string.Format("{0:0.0}% -> {1:0.0}%", 5f, 10f), Text(gold, "m_strStatPoint"));
        Assert.Equal("1 -> 2", Text(gem, "m_strStatPoint"));
        Assert.Equal("400", Text(gold, "m_strCoin"));
        Assert.False(Tap(gold, "m_btnReinforce"));
        Assert.False(Tap(gem, "m_btnReinforce"));
        Assert.NotEqual(0, Define._materialTime);
        Assert.Equal("50", Text(GameLobby.Instance.panelLobby, "m_strCoin"));
        Define.Instance.read_information();
        Assert.Equal((1, 1, "50", 5), (Define._relicLv.At(0), Define._relicLv.At(7), Define._coin.ToString(), Define._gemCount.Int));
        NoScriptExceptions();
    }

    [Fact]
    public void J24_UpgradeARuneWithPieces()
    {
        Define._runePieceCount.Int = 12;
        Define.Instance.save_information();
        UIPanelRune panel = Open<UIPanelRune>(UIPanelLobby.eTab.Rune);
        UIPanelRuneContent rune = Row<UIPanelRuneContent>(panel, 0);
        Assert.Equal("x5", Text(rune, "m_strCost"));
        Assert.True(Tap(rune, "m_btnReinforce"));
        Assert.Equal(Localization.Get("RuneName01") + " Lv2", Text(rune, "m_strName"));
        Assert.Equal("10% -> 15%", Text(rune, "m_strDescNext"));
        Assert.Equal("x7", Text(panel, "m_strRunePieceCount"));
        Assert.False(Tap(rune, "m_btnReinforce"));
        Assert.Equal(1, StaticData.MissionTable.Instance.GetInfo[5].GetCount());
        Define.Instance.read_information();
        Assert.Equal((2, 7), (StaticData.iRune.GetLv(0), Define._runePieceCount.Int));
        NoScriptExceptions();
    }

    [Fact]
    public void J25_EquipAndUnequipRunesUntilNoFreeSlot()
    {
        UIPanelRune panel = Open<UIPanelRune>(UIPanelLobby.eTab.Rune);
        for (int i = 0; i < 3; i++) Assert.True(Tap(Row<UIPanelRuneContent>(panel, i), "m_btnEquip"));
        Assert.True(Tap(Row<UIPanelRuneContent>(panel, 3), "m_btnEquip"));
        Assert.Equal(Localization.Get("eErrorCode_NotEmptyItemSlot"), Box());
        Assert.True(Tap(Row<UIPanelRuneContent>(panel, 1), "m_btnOut"));
        Assert.True(Tap(Row<UIPanelRuneContent>(panel, 3), "m_btnEquip"));
        UISprite[] slots = Field<UISprite[]>(panel, "m_runeEquip");
        Assert.Equal(new[] { "rune00", "rune02", "rune03", "" }, new[] { slots[0].spriteName, slots[1].spriteName, slots[2].spriteName, slots[3].spriteName });
        Assert.True(Field<GameObject>(Row<UIPanelRuneContent>(panel, 1), "m_btnEquip").activeSelf);
        Assert.Equal(10, StaticData.RuneTable.Instance.GetRunePoint(4));
        Define.Instance.read_information();
        Assert.Equal(new[] { 1, 0, 1, 1, 0 }, new[] { 0, 1, 2, 3, 4 }.Select(StaticData.iRune.GetEquip));
        NoScriptExceptions();
    }

    [Fact]
    public void J26_BuyRuneSlotsFourAndFive()
    {
        Define._gemCount.Int = 400;
        Define.Instance.save_information();
        UIPanelRune panel = Open<UIPanelRune>(UIPanelLobby.eTab.Rune);
        GameObject slot4 = Field<GameObject>(panel, "m_btnBuySlot4"), slot5 = Field<GameObject>(panel, "m_btnBuySlot5");
        Assert.Equal("x100", slot4.GetComponentInChildren<UILabel>().text);
        Assert.False(slot5.activeSelf);
        Assert.True(Click(slot4));
        Assert.Equal(Localization.Get("BuyConfirm"), Box());
        Assert.True(Tap(Find<UIPanelMessagebox>(), "m_btbCancel"));
        Assert.Equal((400, 3), (Define._gemCount.Int, Define._runeSlotCount.Int));
        Assert.True(Click(slot4));
        Assert.True(Tap(Find<UIPanelMessagebox>(), "m_btnOK"));
        Assert.Equal("x300", slot5.GetComponentInChildren<UILabel>().text);
        Assert.True(Click(slot5));
        Assert.True(Tap(Find<UIPanelMessagebox>(), "m_btnOK"));
        Assert.False(slot4.activeSelf || slot5.activeSelf);
        Assert.True(Field<UISprite[]>(panel, "m_runeEquip")[4].transform.parent.gameObject.activeSelf);
        Define.Instance.read_information();
        Assert.Equal((0, 5), (Define._gemCount.Int, Define._runeSlotCount.Int));
        NoScriptExceptions();
    }

    [Fact]
    public void J27_UpgradeASkillUnlocksTheNext()
    {
        Define._coin = 150;
        Define.Instance.save_information();
        UIPanelSkill panel = Open<UIPanelSkill>(UIPanelLobby.eTab.Skill);
        UIPanelSkillContent first = Row<UIPanelSkillContent>(panel, 0), next = Row<UIPanelSkillContent>(panel, 1);
        Assert.False(Field<GameObject>(next, "m_btnReinforce").activeSelf);
        Assert.Equal(Localization.Get("SkillGetLv", Localization.Get("SkillName00"), 2), Text(next, "m_strImportant"));
        Assert.True(Tap(first, "m_btnReinforce"));
        Assert.Equal(Localization.Get("SkillName00") + " Lv2", Text(first, "m_strName"));
        Assert.Equal("100 -> 150", Text(first, "m_strPoint"));
        Assert.Equal(Localization.Get("SkillName01") + " Lv1", Text(next, "m_strName"));
        Assert.Equal(Localization.Get("CostMP", 15) + " -> 16", Text(next, "m_strImportant"));
        Assert.False(Tap(first, "m_btnReinforce"));
        Define.Instance.read_information();
        Assert.Equal((2, 1, "50"), (StaticData.SkillTable.Instance.GetLv(0), StaticData.SkillTable.Instance.GetLv(1), Define._coin.ToString()));
        NoScriptExceptions();
    }

    [Fact]
    public void MaxLevelsLockedRelicAndTooFewGemsAreRefused()
    {
        Define._coin = 1000000;
        Define._gemCount.Int = 99;
        Define._relicLv.SetAt(0, 10);
        StaticData.iRune.SetLv(0, 10);
        Define._runePieceCount.Int = 100;
        Define._skillLv = 20;
        Define.Instance.save_information();
        UIPanelRelic relics = Open<UIPanelRelic>(UIPanelLobby.eTab.Relic);
        Assert.Equal("Max", Text(Row<UIPanelRelicContent>(relics, 0), "m_strCoin"));
        Assert.False(Tap(Row<UIPanelRelicContent>(relics, 0), "m_btnReinforce"));
        Assert.Equal(Localization.Get("Relic14Condition"), Text(Row<UIPanelRelicContent>(relics, 14), "m_strStatPoint"));
        Assert.False(Tap(Row<UIPanelRelicContent>(relics, 14), "m_btnReinforce"));
        UIPanelSkill skills = Tab<UIPanelSkill>(UIPanelLobby.eTab.Skill);
        Assert.Equal("MAX", Text(Row<UIPanelSkillContent>(skills, 0), "m_strCost"));
        Assert.False(Tap(Row<UIPanelSkillContent>(skills, 0), "m_btnReinforce"));
        UIPanelRune runes = Tab<UIPanelRune>(UIPanelLobby.eTab.Rune);
        Assert.Equal("50%", Text(Row<UIPanelRuneContent>(runes, 0), "m_strDescNext"));
        Assert.False(Tap(Row<UIPanelRuneContent>(runes, 0), "m_btnReinforce"));
        Assert.True(Tap(runes, "m_btnBuySlot4"));
        Assert.Equal(Localization.Get("NotEnoughGem"), Box());
        Assert.Equal((99, 3, 100, 10, 0), (Define._gemCount.Int, Define._runeSlotCount.Int, Define._runePieceCount.Int, Define._relicLv.At(0), Define._relicLv.At(14)));
        Assert.Equal((20, "1000000"), (StaticData.SkillTable.Instance.GetLv(0), Define._coin.ToString()));
        NoScriptExceptions();
    }
}
