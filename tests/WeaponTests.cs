/*
 * Drives the lobby's weapon tab through UI clicks and checks each weapon action: reinforce,
 * enchant, craft, evolve, transcend, buying slots, compose, sharing the result panel and the
 * weapon book. Every test sets the fields on Define first, then calls Open, which saves them,
 * enters the lobby and opens the tab. Actions go through Press or Make, and the test reads back
 * the panel labels and iWeapon values. Most tests then call read_information and check the
 * reloaded values against the saved ones.
 */
using System.Collections.Generic;
using System.Linq;
using GameDefine;
using StaticData;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
    // A returning player (tutorial done) with these weapons (idnr, lv) in a row of slots, entering the lobby's weapon tab.
    static UIPanelWeapon Open(long coins, int slots, params long[] weapons)
    {
        Define._coin = coins;
        Define._weaponCount.Int = slots;
        Define._tutorialNo = 100 << 24 | 0x111100;
        // Weapons fill the slots in order from slot 0, so any slot past weapons.Length is never
        // written here.
        for (int i = 0; i < weapons.Length; i++) Define._weapon.SetAt(i, weapons[i]);
        Define.Instance.save_information();
        EnterLobby();
        Click(GameLobby.Instance.panelLobby.GetTabMenu(0));
        return Find<UIPanelWeapon>();
    }

    /// <summary>
    /// Packs the weapon id into the bits from 56 up and the level into the bits from 48 up, so W(2,
    /// 3) is 2&lt;&lt;56 | 3&lt;&lt;48; tests OR in lower bits, such as 1L &lt;&lt; 40, for further
    /// fields.
    /// </summary>
    static long W(int idnr, int lv) { return (long)idnr << 56 | (long)lv << 48; }
    /// <summary>
    /// Returns Click's result, so a test can assert with False that a button was refused; frames is
    /// passed on for actions that need more than one frame to settle.
    /// </summary>
    static bool Press(UIPanelWeapon tab, int row, string button, int frames = 1) { return Click(Field<GameObject>(tab.GetContent(row), button), frames); }
    /// <summary>
    /// Builds the label a panel should show: idnr 5 at lv 3 gives the localized "WeaponName05"
    /// followed by " +3", and a level of 0 adds no suffix.
    /// </summary>
    static string Name(int idnr, int lv) { return Localization.Get("WeaponName" + idnr.ToString("D2")) + (lv > 0 ? " +" + lv : ""); }
    static string Message() { return Text(Find<UIPanelMessagebox>(), "m_strContent"); }

    // The making bar runs its course and the result panel shows.
    static UIPanelMakingDone Make(UIPanelWeapon tab, int row, string button)
    {
        // The making panel must appear at once and be gone after four seconds, so a broken
        // animation fails here rather than in the result checks.
        Assert.True(Press(tab, row, button));
        Assert.NotNull(Find<UIPanelMaking>());
        Seconds(4);
        Assert.Null(Find<UIPanelMaking>());
        return Find<UIPanelMakingDone>();
    }

    [Fact]
    public void J13_ReinforceInBothModes()
    {
        UIPanelWeapon tab = Open(3000, 3, W(1, 0), W(2, 3), W(3, 8));
        Assert.Equal("50", Text(tab.GetContent(0), "m_strCoin"));
        Press(tab, 0, "m_btnReinforce");
        // Reinforcing from +0 may raise the level by one or two, so only the range is fixed and
        // the name is checked against whatever level came out.
        Assert.InRange(iWeapon.GetLv(0), 1, 2);
        Assert.Equal(Name(1, iWeapon.GetLv(0)), Text(tab.GetContent(0), "m_strName"));
        // Seeds Unity's random generator so the reinforce at +8 on row 2 fails the same way on
        // every run, leaving the level at 8 with one failure counted.
        Random.InitState(1);
        Press(tab, 2, "m_btnReinforce");
        Assert.Equal(8, iWeapon.GetLv(2));
        Assert.Equal(1, iWeapon.GetReinforceFailCount(2));
        GameObject failed = Field<GameObject>(GameLobby.Instance.panelLobby, "m_obReinforceFailed");
        Assert.True(failed.activeSelf);
        // The failure banner shows for less than a second and then hides itself.
        Seconds(1);
        Assert.False(failed.activeSelf);
        Click(Field<GameObject>(tab, "m_btnPerfect"));
        // After perfect mode is switched on, row 1's cost label changes to the perfect-reinforce
        // price.
        Assert.Equal("2.7A", Text(tab.GetContent(1), "m_strCoin"));
        Press(tab, 1, "m_btnReinforce");
        Assert.Equal(9, iWeapon.GetLv(1));
        // Reaching +9 makes the evolution button visible on that row.
        Assert.True(Field<GameObject>(tab.GetContent(1), "m_btnEvolution").activeSelf);
        // By this point the coins are spent, so the second reinforce on row 0 is refused.
        Assert.False(Press(tab, 0, "m_btnReinforce"));
        Frames(2);
        Assert.Equal("0", Text(GameLobby.Instance.panelLobby, "m_strCoin"));
        int lv0 = iWeapon.GetLv(0);
        Define.Instance.read_information();
        Assert.Equal(new[] { lv0, 9, 8 }, new[] { iWeapon.GetLv(0), iWeapon.GetLv(1), iWeapon.GetLv(2) });
        Assert.Equal(1, iWeapon.GetReinforceFailCount(2));
        Assert.Equal("0", Define._coin.ToString());
        // After the reload the ReinforceSelect preference is expected to read 0, although perfect
        // mode was clicked earlier.
        Assert.Equal(0, PlayerPrefs.GetInt("ReinforceSelect"));
        NoScriptExceptions();
    }

    [Fact]
    public void J15_EnchantAWeapon()
    {
        UIPanelWeapon tab = Open(1100, 2, W(1, 0), W(5, 0));
        Assert.True(Press(tab, 0, "m_btnAddMagic"));
        int a = iWeapon.GetMagicTypeA(0), b = iWeapon.GetMagicTypeB(0);
        Assert.InRange(a, 1, 5);
        Assert.InRange(b, 1, 5);
        Assert.NotEqual(a, b);
        // Enchanting also sets stamina to 100 and swaps the portrait to the weapon_00_01 sprite.
        Assert.InRange(iWeapon.GetMagicPointA(0), 1, 100);
        Assert.Equal(100, iWeapon.GetMagicStamina(0));
        Assert.Equal("weapon_00_01", Field<UISprite>(tab.GetContent(0), "m_portrait").spriteName);
        Assert.Equal(iWeapon.GetMagicDesc(0, 1), Text(tab.GetContent(0), "m_strMagPoint2"));
        // Row 1's enchant is refused and its slot keeps magic type 0.
        Assert.False(Press(tab, 1, "m_btnAddMagic"));
        Assert.Equal(0, iWeapon.GetMagicTypeA(1));
        Define.Instance.read_information();
        Assert.Equal((a, b), (iWeapon.GetMagicTypeA(0), iWeapon.GetMagicTypeB(0)));
        // The one enchant cost 200 of the 1100 coins.
        Assert.Equal("900", Define._coin.ToString());
        NoScriptExceptions();
    }

    [Fact]
    public void J16_CraftNewWeaponsInEmptySlots()
    {
        Define._materialCount.SetAt(0, 2);
        // Bit 40 gives slot 0 a magic type, which is what makes the colour check on the empty slot
        // 1 meaningful.
        UIPanelWeapon tab = Open(0, 4, W(1, 0) | 1L << 40);
        Assert.Equal(Color.white, Field<UILabel>(tab.GetContent(1), "m_strName").color); // an empty slot's name: not slot 0's magic colour
        UIPanelMakingDone done = Make(tab, 1, "m_btnProduction");
        Assert.Equal(Name(1, 0), Text(done, "m_strName"));
        // A newly crafted weapon shows no share board; evolve and compose results do.
        Assert.False(Field<GameObject>(done, "m_shareBoard").activeSelf);
        Click(done.btnExit);
        Make(tab, 2, "m_btnProduction");
        // The two crafts used both units of material 0, so with zero coins the third empty slot
        // cannot be filled.
        Assert.False(Press(tab, 3, "m_btnProduction"));
        Frames(2);
        Assert.Equal("3/4", Text(GameLobby.Instance.panelLobby, "m_strWeaponNum"));
        Define.Instance.read_information();
        // The two crafted slots hold weapon id 1 and slot 3 stays empty.
        Assert.Equal(new[] { 1, 1, 1, 0 }, Enumerable.Range(0, 4).Select(iWeapon.GetIdnr));
        Assert.Equal(0, Define._materialCount.At(0));
        NoScriptExceptions();
    }

    [Fact]
    public void J17_EvolveAPlusNineWeapon()
    {
        Define._materialCount.SetAt(0, 4);
        Define._weaponOpenLv.Int = 4;
        UIPanelWeapon tab = Open(0, 2, W(4, 9), W(1, 9));
        UIPanelMakingDone done = Make(tab, 0, "m_btnEvolution");
        Assert.Equal(Name(5, 0), Text(done, "m_strName"));
        Assert.True(Field<GameObject>(done, "m_shareBoard").activeSelf);
        // An evolve result shows the reinforce bonus text next to the share board.
        Assert.True(Field<GameObject>(done, "m_obReinforceBonusTxt").activeSelf);
        Click(done.btnExit);
        // Closing the result panel shows a message about a new field material.
        Assert.Equal(Localization.Get("NewFieldMaterial", Localization.Get("Material01")), Message());
        Assert.False(Press(tab, 1, "m_btnEvolution"));
        Define.Instance.read_information();
        Assert.Equal((5, 0, 1), (iWeapon.GetIdnr(0), iWeapon.GetLv(0), iWeapon.GetIdnr(1)));
        // Evolving raised the open level from 4 to 5, raised material level to 2, and used 2 of
        // the 4 units of material 0.
        Assert.Equal((5, 2, 2), (Define._weaponOpenLv.Int, Define._materialLv.Int, Define._materialCount.At(0)));
        NoScriptExceptions();
    }

    [Fact]
    public void J18_TranscendAnUltimateWeapon()
    {
        Define._materialLv.Int = 10;
        Define._weaponOpenLv.Int = 50;
        int[] need = { 5, 5, 11 };
        for (int i = 0; i < 3; i++) Define._materialCount.SetAt(7 + i, need[i]);
        // Bit 40 sets magic type 1 and bits 32 up set magic point 60; the check after the reload
        // shows transcend keeps both.
        UIPanelWeapon tab = Open(0, 2, W(50, 9) | 1L << 40 | 60L << 32, W(50, 9));
        UIPanelMakingDone done = Make(tab, 0, "m_btnTranscend");
        // The result panel names the weapon +10, but the save holds id 51 at level 0.
        Assert.Equal(Name(50, 10), Text(done, "m_strName"));
        Assert.False(Press(tab, 1, "m_btnTranscend"));
        Define.Instance.read_information();
        Assert.Equal((51, 0, 1, 60), (iWeapon.GetIdnr(0), iWeapon.GetLv(0), iWeapon.GetMagicTypeA(0), iWeapon.GetMagicPointA(0)));
        Assert.Equal(51, Define._weaponOpenLv.Int);
        // Transcend used up exactly the 5, 5 and 11 units stocked in materials 7 to 9.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { 7, 8, 9 }.Select(Define._materialCount.At));
        NoScriptExceptions();
    }

    [Fact]
    public void J19_BuyWeaponSlots()
    {
        UIPanelWeapon tab = Open(1250, 1, W(1, 0));
        Assert.Equal("200", Text(tab.GetContent(1), "m_strCostAddWeapon"));
        Assert.True(Press(tab, 1, "m_btnAddWeapon"));
        Assert.True(Field<GameObject>(tab.GetContent(1), "m_btnProduction").activeSelf);
        // The second slot costs more: 1250 − 200 − 50 left over shows it took 1000.
        Assert.Equal("1.0A", Text(tab.GetContent(2), "m_strCostAddWeapon"));
        Assert.True(Press(tab, 2, "m_btnAddWeapon"));
        // With 50 coins left the third purchase is refused even after two frames.
        Assert.False(Press(tab, 3, "m_btnAddWeapon", 2));
        Assert.Equal("1/3", Text(GameLobby.Instance.panelLobby, "m_strWeaponNum"));
        Define.Instance.read_information();
        Assert.Equal(3, Define._weaponCount.Int);
        Assert.Equal("50", Define._coin.ToString());
        NoScriptExceptions();
    }

    [Fact]
    public void J20_ComposeTwoPlusNineWeapons()
    {
        UIPanelWeapon tab = Open(0, 3, W(40, 9), W(40, 9), W(40, 9));
        Assert.True(Press(tab, 0, "m_btnCompose"));
        UIPanelCompose compose = Find<UIPanelCompose>();
        // The compose panel first picks slot 1 as the partner for slot 0; clicking the entry whose
        // index is 2 switches it to slot 2.
        Assert.Equal(1, compose.GetDest);
        Click(Engine.Components<UIPanelComposeContent>().Single(c => c.GetIndex == 2).gameObject);
        Assert.Equal(2, compose.GetDest);
        Click(Field<GameObject>(compose, "m_btnCompose"));
        UIPanelComposeRun run = Find<UIPanelComposeRun>();
        Assert.True(run.gameObject.activeSelf);
        // The compose animation takes two seconds before the result panel replaces it.
        Seconds(2);
        UIPanelMakingDone done = Find<UIPanelMakingDone>();
        Assert.Equal(Name(41, 0), Text(done, "m_strName"));
        Assert.True(Field<GameObject>(done, "m_shareBoard").activeSelf);
        Assert.False(run.gameObject.activeSelf);
        Click(done.btnExit);
        Assert.True(Press(tab, 1, "m_btnCompose"));
        // Only one +9 weapon of id 40 remains, so row 1's compose shows an empty list and its
        // button is refused.
        Assert.True(Field<GameObject>(compose, "m_obEmpty").activeSelf);
        Assert.False(Click(Field<GameObject>(compose, "m_btnCompose")));
        Define.Instance.read_information();
        Assert.Equal(2, Define._weaponCount.Int);
        // Slot 0 becomes id 41 at level 0, the partner in slot 2 is removed and the slot count
        // falls from 3 to 2.
        Assert.Equal(new[] { 41, 40, 0 }, Enumerable.Range(0, 3).Select(iWeapon.GetIdnr));
        Assert.Equal((0, 41), (iWeapon.GetLv(0), Define._weaponOpenLv.Int));
        NoScriptExceptions();
    }

    [Fact]
    public void J21_ResultPanelSharesOnTwitterAndFacebook()
    {
        Define._materialCount.SetAt(0, 9);
        UIPanelWeapon tab = Open(0, 2, W(2, 9), W(3, 9));
        UIPanelMakingDone done = Make(tab, 0, "m_btnEvolution");
        // The Twitter stub's TestFail flag forces a failed share, so the failure message can be
        // checked before a real post.
        TwitterKit.Unity.Twitter.TestFail = true;
        Click(Field<GameObject>(done, "m_btnTwitter"), 3);
        Assert.Equal(Localization.Get("FailedShareSNS"), Message());
        TwitterKit.Unity.Twitter.TestFail = false;
        Click(Field<GameObject>(done, "m_btnTwitter"), 3);
        Assert.Equal(Localization.Get("SuccessShareSNS"), Message());
        Assert.Single(TwitterKit.Unity.Twitter.Tweets);
        // A successful share hides the share board.
        Assert.False(Field<GameObject>(done, "m_shareBoard").activeSelf);
        Click(done.btnExit);
        done = Make(tab, 1, "m_btnEvolution");
        Click(Field<GameObject>(done, "m_btnFacebook"), 3);
        // The Facebook share warns first because the stubbed Android check says the app is not
        // installed.
        Assert.Equal(Localization.Get("WarningMsg03"), Message());
        AndroidJavaObject.Answers["IsAppInstalled"] = true;
        Click(Field<GameObject>(done, "m_btnFacebook"), 5);
        var call = AndroidJavaObject.Calls.Last(c => c.Member == "CallFacebookShareDialogWithImage");
        // Stands in for the Java side: argument 3 names the GameObject to call back and argument 4
        // the method, and the reply "true" reports success.
        GameObject.Find((string)call.Args[3]).SendMessage((string)call.Args[4], "true");
        Assert.Equal(Localization.Get("SuccessShareSNS"), Message());
        Define.Instance.read_information();
        iMission share = MissionTable.Instance.GetInfo[(int)eMissionKind.ShareAll];
        // After both shares the ShareAll mission reloads with a count of 1 and its reward ready to
        // collect.
        Assert.Equal((1, iMission.eState.GetReward), (share.GetCount(), share.GetState()));
        NoScriptExceptions();
    }

    [Fact]
    public void J22_WeaponBook()
    {
        Define._weaponOpenLv.Int = 3;
        Open(0, 1, W(3, 0));
        Click(Field<GameObject>(GameLobby.Instance.panelLobby, "m_btnBook"));
        List<GameObject> entries = Field<List<GameObject>>(Find<UIPanelBook>(), "m_arrContent");
        Assert.Equal(WeaponTable.Instance.GetInfo.Count, entries.Count);
        // Entries are zero-based, so entry 2 is labelled No.03.
        Assert.Equal("No.03", Text(entries[2].GetComponent<UIPanelBookContent>(), "m_strName"));
        // With open level 3, entry 2 (weapon 3) shows a white portrait and entry 3 (weapon 4) a
        // black one.
        Assert.Equal(new[] { Color.white, Color.black }, new[] { 2, 3 }.Select(i => Field<UISprite>(entries[i].GetComponent<UIPanelBookContent>(), "m_portrait").color));
        Click(entries[5]);
        // Clicking a locked entry opens nothing, while entry 1 opens the result panel for weapon 2
        // without the share board.
        Assert.Null(Find<UIPanelMakingDone>());
        Click(entries[1]);
        UIPanelMakingDone done = Find<UIPanelMakingDone>();
        Assert.Equal(Name(2, 0), Text(done, "m_strName"));
        Assert.False(Field<GameObject>(done, "m_shareBoard").activeSelf);
        NoScriptExceptions();
    }
}
