/*
 * Checks Define's save and load, its number and time helpers, AES and compression, the BigInteger
 * type, and CommonDefine's coin and energy math. Every test runs with a Swedish current culture
 * set in the constructor and restored in Dispose. The save test walks the Saved table. Set writes
 * a run-specific value into each static field by reflection, Get reads it back as invariant text,
 * and Relaunch drops PlayerPrefs' cached data and reruns Define's readers. A value then only
 * survives if it went through storage. Parse splits the "key field slot" entries that Set and Get
 * share.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameDefine;
using UnityEngine;
using Xunit;

public class DefineTests : GameTest
{
    // A Swedish device (a minus sign that is not '-', a decimal comma): saved text must not depend on it, even after a language change.
    readonly CultureInfo m_culture = CultureInfo.CurrentCulture;
    public DefineTests() { CultureInfo.CurrentCulture = new CultureInfo("sv-SE"); }
    /// <summary>
    /// Restoring the culture keeps later tests in the same process off the Swedish format.
    /// </summary>
    public override void Dispose() { CultureInfo.CurrentCulture = m_culture; }

    // The app starting again: PlayerPrefs read back from their file, then Define's read at boot.
    internal static void Relaunch()
    {
        // Nulling the private static cache makes the next PlayerPrefs access go back to storage
        // instead of returning values still held in memory.
        typeof(PlayerPrefs).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Define.Instance.read_option();
        Define.Instance.read_information();
    }

    // Each saved field under the key its callers save it with, and the last slot the callers use of an array.
    static readonly string[] Saved = ("Ba _isPurchase,Bb _coin,Bc _paidBufCount 2,Bd _gemCount,Be _weapon 19,Bg _materialCount 9,Bh _materialTime,"
        + "Bi _stageNo,Bj _energyPoint,Bl _relicLv 16,Bp _rewardState 29,Bq _skillLv,Br _materialLv,Bs _manaPoint,Bt _videoLastTime 1,"
        + "Bu _paidBufLastTime 2,Bv _buyPackageItem 1,Bw _skillCooltime 5,Bx _mission 8,By _missionTime 8,Bz _wordMission 5,Ca _weaponOpenLv,"
        + "Cb _coinTotal,Cc _skillKeeptime 5,Cd _weaponCount,Ce _rune 7,Cf _runePieceCount,Cg _runeSlotCount,Ch _minigameTime 1,"
        + "Ci _minigameCount 1,Cj _weaponMaterialType 19,Ck _adventureLifeCount,Cl _adventureRestoreTime,Cm _adventureBestScore,"
        + "Ay _lastConnectedTime,Za _tutorialNo,Zb _isReview").Split(',');

    /// <summary>
    /// "Be _weapon 19" gives (_weapon, 19), and "Bb _coin" gives slot 0. The two-letter key is
    /// taken separately by the caller.
    /// </summary>
    static (FieldInfo, int) Parse(string entry)
    {
        string[] p = entry.Split(' ');
        return (typeof(Define).GetField(p[1]), p.Length > 2 ? int.Parse(p[2]) : 0);
    }

    // v gives each run its own values: ints 100 + v, times (negative local DateTime binaries) v minutes ago, coins past 64 bits.
    static void Set(string entry, int v)
    {
        // For v = 2, ints become 102, times become now minus two minutes, and a BigInteger field
        // becomes twice the 20-digit constant, which is well beyond a long. The default branch
        // expects a plain int field.
        var (f, slot) = Parse(entry);
        long t = DateTime.Now.AddMinutes(-v).ToBinary();
        switch (f.GetValue(null))
        {
            case AntiHackInt a: a.Int = 100 + v; break;
            case AntiHackIntArray a: a.SetAt(slot, 100 + v); break;
            case AntiHackLongArray a: a.SetAt(slot, t); break;
            case LongArray a: a.SetAt(slot, t); break;
            case BigInteger: f.SetValue(null, new BigInteger("98765432109876543210") * v); break;
            case long: f.SetValue(null, t); break;
            default: f.SetValue(null, 100 + v); break;
        }
    }

    static string Get(string entry)
    {
        var (f, slot) = Parse(entry);
        // Invariant formatting matters because local binaries are negative. Under sv-SE the minus
        // sign is not '-', and without it the values compared across the en-US switch would differ
        // only in how they are written.
        return Convert.ToString(f.GetValue(null) switch
        {
            AntiHackInt a => a.Int,
            AntiHackIntArray a => a.At(slot),
            AntiHackLongArray a => a.At(slot),
            LongArray a => a.At(slot),
            object o => o,
        }, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void SaveKeysAndOptions_ComeBackAfterARelaunch()
    {
        // A new player: energy 10, mana 50, 3 rune slots, 1 weapon slot, skill 0 at level 1, 5 lives, the 8 runes.
        Assert.Equal("10 50 3 1 1 5 8", string.Join(" ", Define._energyPoint.Int, Define._manaPoint.Int, Define._runeSlotCount.Int,
            Define._weaponCount.Int, Define._skillLv, Define._adventureLifeCount.Int, StaticData.iRune.GetHaveRuneCount()));

        // Everything is saved with v = 1 under sv-SE, then overwritten with 3 and read back under
        // en-US. Only what was stored can give the v = 1 snapshot again.
        foreach (string f in Saved) Set(f, 1);
        Define.Instance.save_information();
        string[] all = Saved.Select(Get).ToArray();
        foreach (string f in Saved) Set(f, 3);
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Relaunch();
        Assert.Equal(all, Saved.Select(Get));

        // Each key is saved alone and only that field is disturbed before the relaunch, which
        // shows the key maps to that one field.
        foreach (string f in Saved)
        {
            Set(f, 2);
            string want = Get(f);
            Define.Instance.save_information(f.Substring(0, 2), false);
            Set(f, 3);
            Relaunch();
            Assert.True(PlayerPrefs.HasKey(f.Substring(0, 2)) && want == Get(f), f + ": " + Get(f) + " read back, " + want + " saved");
        }

        Define._enablemusic = Define._enablealarm = Define._enablequality = false;
        Define._language = 1;
        Define.Instance.save_option();
        Define._enablemusic = Define._enablealarm = Define._enablequality = true;
        Define._enablesound = false;
        Define._language = 0;
        Relaunch();
        // Sound was not changed before save_option. It reads back true even though it was set
        // false before the relaunch.
        Assert.Equal((false, true, false, false, 1), (Define._enablemusic, Define._enablesound, Define._enablealarm, Define._enablequality, Define._language));
    }

    [Fact]
    public void NumbersAndTime_UnitsAndDaysAcrossMidnight()
    {
        Define d = Define.Instance;
        string[] digits = { "0", "999", "1000", "1234", "123456789", "1" + new string('0', 78), "1" + new string('0', 81) };
        // Each letter is a factor of 1000, truncated to one decimal. A is 10^3, so 123456789 gives
        // 123.4B. Z is 10^78, and 10^81 rolls over to AA.
        Assert.Equal(new[] { "0", "999", "1.0A", "1.2A", "123.4B", "1.0Z", "1.0AA" }, digits.Select(d.NumberToSpecialUnit));
        Assert.Equal("12.3C", d.NumberToSpecialUnit(new BigInteger(12345678901)));

        DateTime late = new DateTime(2024, 3, 9, 23, 59, 30, DateTimeKind.Local), early = late.AddMinutes(1);
        // DeltaTime is signed, second argument minus first. Swapping the arguments flips 60 to
        // −60.
        Assert.Equal(60, d.DeltaTime(late.ToBinary(), early.ToBinary()).TotalSeconds);
        Assert.Equal(-60, d.DeltaTime(early.ToBinary(), late.ToBinary()).TotalSeconds);
        // GetDayCount counts calendar dates, not 24-hour spans. Sixty seconds across midnight
        // counts as 1, and 23 hours within one date counts as 0.
        Assert.Equal(1, d.GetDayCount(early, late));
        Assert.Equal(0, d.GetDayCount(late, late.AddHours(-23)));
        Assert.Equal(2, d.GetDayCount(early.AddDays(1), late));
        Assert.True(d.GetDayCount(DateTime.Now, DateTime.FromBinary(0)) > 0);
    }

    [Fact]
    public void Cipher_AesAndCompressionRoundTrips()
    {
        string json = "{\"Bb\":\"123456789012345678901\",\"Name\":\"검 é\"}";
        string sealedText = Define.AES_Encrypt(json);
        Assert.DoesNotContain("Bb", sealedText);
        Assert.Equal(json, Define.AES_Decrypt(sealedText));
        // Empty input, and input that is not ciphertext such as an HTML error page, both come back
        // as "" instead of throwing.
        Assert.Equal("", Define.AES_Decrypt(""));
        Assert.Equal("", Define.AES_Decrypt("<html>502 Bad Gateway</html>"));

        string data = json + new string('x', 5000);
        string blob = Define.GetCompressed(data);
        // Five thousand repeated characters compress to under 500 Base64 characters, and the
        // compressed text also survives an AES round trip.
        Assert.True(blob.Length < 500 && Convert.FromBase64String(blob).Length > 0);
        Assert.Equal(data, Define.GetUnCompressed(blob));
        Assert.Equal(data, Define.GetUnCompressed(Define.AES_Decrypt(Define.AES_Encrypt(blob))));
    }

    [Fact]
    public void BigInteger_ArithmeticParseAndText()
    {
        BigInteger big = new BigInteger(" 275000000000000000\n");
        BigInteger huge = big * big + 7;
        // 2.75e17 squared is 75625 × 10^30. Adding 7 puts the 7 in the last of those 30 digits.
        Assert.Equal("75625" + new string('0', 29) + "7", huge.ToString());
        Assert.Equal(big.ToString(), ((huge - 7) / big).ToString());
        Assert.True(5 < big && big > 5 && big >= new BigInteger(275000000000000000) && big <= huge && !(huge < big) && !(big > huge));

        BigInteger hp = 10;
        hp -= 25;
        Assert.True(hp < 0 && hp <= -15 && hp >= -15);
        // Division truncates toward zero: −15 / 2 gives −7 and 7 / 2 gives 3.
        Assert.Equal("-15 -7 3", string.Join(" ", hp, hp / 2, new BigInteger(7) / 2));
        // Evaluated left to right, the multiply happens before the divide, so 1000 * 25 / 100 adds
        // 250 exactly.
        Assert.Equal("1250", (new BigInteger(1000) + new BigInteger(1000) * 25 / 100).ToString());
        Assert.Equal(600L, BigInteger.ToInt64(BigInteger.Multiply(20, 30)));
        Assert.Equal(42, BigInteger.ToInt32(new BigInteger("42")));

        BigInteger[] unset = new BigInteger[2];
        Assert.Equal("0 5", string.Join(" ", unset[0], unset[1] + 5));
        // Default array elements behave as zero in both arithmetic and comparisons.
        Assert.True(unset[0] < 1);
    }

    [Fact]
    public void CommonDefine_CoinBonusAndEnergyRefillReadDefine()
    {
        // Stage 1 pays 10 coins; relic 4 at level 2 adds 10 %, coin magic (type 5) in slot 1 wins over slot 2 (+40 %).
        Assert.Equal("10", CommonDefine.GetEnemyCoin(1, 1, 0, 0, 0, 0).ToString());
        Define._relicLv.SetAt(4, 2);
        Assert.Equal("11", CommonDefine.GetEnemyCoin(1, 1, 0, 0, 0, 0).ToString());
        Assert.Equal("15", CommonDefine.GetEnemyCoin(1, 1, 5, 40, 5, 90).ToString());
        Define._paidBufLastTime.SetAt(0, DateTime.Now.ToBinary());
        // A recent timestamp in slot 0 alone changes nothing. A recent one in slot 1 doubles 15 to
        // 30.
        Assert.Equal("15", CommonDefine.GetEnemyCoin(1, 1, 5, 40, 5, 90).ToString());
        Define._paidBufLastTime.SetAt(1, DateTime.Now.ToBinary());
        Assert.Equal("30", CommonDefine.GetEnemyCoin(1, 1, 5, 40, 5, 90).ToString());

        // 150 s at 60 s a point: two points, the 30 s over carried into the clock, both saved.
        Define._energyPoint.Int = 3;
        Define._materialTime = DateTime.Now.AddSeconds(-150).ToBinary();
        CommonDefine.UpdateEnergyTime();
        // The relaunch shows that UpdateEnergyTime saved both the points and the moved clock.
        Relaunch();
        Assert.Equal(5, Define._energyPoint.Int);
        Assert.InRange(Define.Instance.DeltaTime(Define._materialTime, DateTime.Now.ToBinary()).TotalSeconds, 29, 32);

        // Under a minute adds nothing; relic 7 at level 2 makes the max 12, where the clock stops; a stopped clock refills nothing.
        Define._materialTime = DateTime.Now.AddSeconds(-59).ToBinary();
        CommonDefine.UpdateEnergyTime();
        Assert.Equal(5, Define._energyPoint.Int);
        Define._relicLv.SetAt(7, 2);
        Define._energyPoint.Int = 11;
        Define._materialTime = DateTime.Now.AddSeconds(-150).ToBinary();
        CommonDefine.UpdateEnergyTime();
        // Reaching the maximum stores 0 as the clock, and any extra time is dropped.
        Assert.Equal((12, 0L), (Define._energyPoint.Int, Define._materialTime));
        Define._energyPoint.Int = 4;
        CommonDefine.UpdateEnergyTime();
        Assert.Equal((4, 0L), (Define._energyPoint.Int, Define._materialTime));
    }
}
