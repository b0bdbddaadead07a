/*
 * Plays the game through Example.Build and Example.Touch, then checks the returned status string,
 * scene objects, captured console lines and PlayerPrefs. Each test builds a level by index and
 * chosen look, then feeds script lines such as "wait 3.5", "hold 0.5" or "cd". The constructor
 * resets every shared static, because GameManager fields, the kept SoundManager and the
 * PlayerPrefs file would otherwise carry over between tests run in one process.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game played through the scene that example/ builds and the touches it delivers.</summary>
public class GameTests
{
    /// <summary>
    /// Receives all Console output for this test. Sound lines written by AudioSource.Play and Stop
    /// and the "[ad]" lines land here, so assertions on it check what played and in which order.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    static LevelScript Level => Example.level;
    static PlayerController Player => Example.player;
    static float Mask => GameUI._Instance.mask.y;
    static int Score => GameManager.score;

    public GameTests()
    {
        Console.SetOut(log);
        // Removes the file PlayerPrefs writes beside the program, so stored diamonds and win
        // counts read as 0 again.
        PlayerPrefs.DeleteAll();
        // The SoundManager is kept across scene loads, so it is destroyed and the static cleared
        // here; otherwise one test's instance would still be found by the next.
        if (SoundManager._soundManager) UnityEngine.Object.Destroy(SoundManager._soundManager.gameObject);
        SoundManager._soundManager = null;
        GameManager.score = GameManager.itemClick = 0;
        GameManager.cdNotfullbtn = GameManager.isCdFull = GameManager.updateFlag = GameManager.isSuperBullet
            = GameManager.isGameUI = GameManager.hasPower = GameManager.isChoosed = false;
    }

    static string Play(int level, params string[] lines)
    {
        Example.Build(level, 0);
        return Touch(lines);
    }

    /// <summary>
    /// Only the status from the last line is returned; earlier statuses are discarded.
    /// </summary>
    static string Touch(params string[] lines)
    {
        string status = null;
        foreach (string line in lines) status = Example.Touch(line);
        return status;
    }

    // Tower 0 rises, the player clears it, walks on, and tower 1 rises and is cleared.
    static readonly string[] ToBoss = { "wait 3.5", "hold 4", "wait 6.5", "hold 2", "wait 6.5" };

    [Fact]
    public void LevelStartShowsTheLevelRaisesTowerZeroAndStartsFiring()
    {
        PlayerPrefs.SetInt("diamondNum", 7);
        Assert.EndsWith("level=3 score=0 diamonds=7 pieces=29 stage=0 cd=charging boss=hidden win=hidden", Play(3, "wait 1"));
        Assert.False(GameManager._gameManager.GameStarted);
        Assert.Contains("[ad] open banner", log.ToString());
        Assert.Contains("[sound] play BG", log.ToString());
        Touch("wait 2.5");
        // By 3.5 s in all, tower 0 has risen to y = 0.5 + 29.
        Assert.Equal(0.5f + 29, Level.Towers[0].transform.position.y);
        Assert.Equal(Level.FinalColor, Level.ringMaterials[0].materials[2].color);
        Assert.True(GameManager._gameManager.GameStarted && GameManager._gameManager.CanFire);
    }

    [Fact]
    public void ChosenCannonIsTheOnlyLookShown()
    {
        Example.Build(0, 4);
        Transform body = Player.transform;
        string[] shown = Enumerable.Range(0, body.childCount).Select(body.GetChild)
            .Where(t => t.gameObject.activeSelf && t.name != "ShootPoint").Select(t => t.name).ToArray();
        Assert.Equal(new[] { "cube4(Clone)" }, shown);
    }

    [Fact]
    public void HoldingFiresAndReleasingStops()
    {
        Play(0, "wait 3.5", "hold 0.5", "wait 0.3");
        // A range is used because 0.5 s of holding can break 4 or 5 pieces depending on how shots
        // fall on frames.
        Assert.InRange(Score, 4, 5);
        Assert.True(Mask < 78);
        Touch("wait 3");
        // The score is unchanged after release, while the gauge creeps back to exactly 78.
        Assert.InRange(Score, 4, 5);
        Assert.Equal(78, Mask);
    }

    [Fact]
    public void ABulletBreaksOnePieceThatLeavesGrowsFadesAndGoes()
    {
        Play(0, "wait 3.5");
        Transform piece = Level.Towers[0].transform.GetChild(0);
        Touch("hold 0.01", "wait 0.6");
        Assert.Null(piece.parent);
        Assert.Equal(29, Level.Towers[0].transform.childCount);
        // The broken piece is detached from the tower, scaled up past 2 and fully transparent with
        // the Fade shader on every material.
        Assert.True(piece.localScale.x > 2 && piece.GetComponent<MeshRenderer>().materials.All(m => m.color.a == 0 && m.shader.name == "Fade"));
        Assert.Contains("score=1 diamonds=0 pieces=28", Touch("wait 0.3"));
        Assert.False(piece);
    }

    [Fact]
    public void ChargedCdFiresOneSuperBulletThroughSeveralPieces()
    {
        Play(0, "wait 3.5");
        // A gauge of 3 lets one ordinary shot take it to 0, which the status reports as charged.
        GameUI._Instance.mask.y = 3;
        Assert.Contains("cd=charged", Touch("hold 0.01", "wait 0.3"));
        Assert.Equal(0, Mask);
        Assert.Contains("[sound] play FullCd", log.ToString());
        Touch("cd", "wait 0.4");
        Assert.Contains("[sound] play BulletFire", log.ToString());
        // After the super bullet the gauge is back at 78, within 0.1.
        Assert.Equal(78, Mask, 0.1);
        Assert.InRange(Score, 4, 6);
        Assert.False(GameManager.isCdFull);
    }

    [Fact]
    public void UnchargedCdOpensTheRewardedAdAndStopsTheMusic()
    {
        Play(0, "cd");
        Assert.EndsWith("[ad] open dj_mfzs\n[sound] stop BG\n", log.ToString().Replace("\r", ""));
    }

    [Fact]
    public void ClearedStagesSendThePlayerAlongTheirTwoPositionsToTheNextTower()
    {
        Play(0, "wait 3.5", "hold 4");
        Assert.True(Player.IsMoving);
        Assert.Equal(Color.white, Level.ringMaterials[0].materials[0].color);
        Assert.False(Level.RotatingRings[0].activeSelf);
        Assert.Contains("pieces=9 stage=1", Touch("wait 3.5"));
        Assert.Equal(new Vector3(0, 0, 10), Player.transform.position);
        Assert.Equal(new Vector3(0, 0, 1), Player.transform.forward);
        Assert.Contains("stage=2", Touch("wait 3.5", "hold 2", "wait 6.5"));
        Assert.Equal(new Vector3(0, 0, 20), Player.transform.position);
    }

    [Fact]
    public void BossStageCountsTheTreasureThenFiresWithoutTheGauge()
    {
        // ToBoss clears stages 0 and 1, so the boss stage starts with 11 pieces and the cd already
        // charged.
        Assert.Contains("pieces=11 stage=2 cd=charged boss=shown", Play(0, ToBoss));
        while (Level.Towers[2].transform.childCount > 1) Touch("hold 0.02", "wait 0.3");
        Assert.True(GameManager.hasPower);
        Assert.False(Level.RotatingRings[2].activeSelf || Player.TimeImage.gameObject.activeSelf);
        float mask = Mask;
        Touch("hold 0.02", "wait 0.3");
        // An unchanged gauge shows that shots at the treasure no longer spend it.
        Assert.Equal(mask, Mask);
        Assert.Equal(2, Level.TreasureScript.TreasureHealth);
    }

    [Fact]
    public void BreakingTheTreasureWinsAndPaysDiamonds()
    {
        Play(0, ToBoss);
        Treasure chest = Level.TreasureScript;
        Vector3 start = chest.transform.position;
        // Holding 2 s breaks the treasure, and the win shows within the following 6 s.
        Assert.EndsWith("diamonds=4 pieces=0 stage=2 cd=charged boss=shown win=shown", Touch("hold 2", "wait 6"));
        Assert.True(GameManager._gameManager.LevelComplere);
        Assert.Equal(start.y, chest.transform.position.y, 0.01);
        Assert.Equal(270, chest.TrunkDoor.transform.localEulerAngles.x, 0.1);
        Assert.True(chest.transform.forward.z < 0);
        Assert.True(chest.DiamondObj.activeSelf && !chest.DiamondObj2.activeSelf && Level.ConfetiEffect.activeSelf);
        Assert.Contains("[sound] play Win", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("WinTime"));
        int score = Score;
        Touch("hold 1", "wait 1");
        Assert.Equal(score, Score);
    }

    [Fact]
    public void OneSoundManagerIsKeptAcrossSceneLoads()
    {
        Example.Build(0, 0);
        SoundManager kept = SoundManager._soundManager;
        // Building level 1 loads a new scene; the manager kept by the first build must stay the
        // only one.
        Example.Build(1, 0);
        Assert.Same(kept, SoundManager._soundManager);
        Assert.Same(kept, UnityEngine.Object.FindObjectOfType<SoundManager>());
        // The duplicate is destroyed before its Start could play the music again.
        Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("[sound] play BG"));
        kept.play("Win");
        kept.stop("BG");
        Assert.EndsWith("[sound] play Win\n[sound] stop BG\n", log.ToString().Replace("\r", ""));
    }

    [Theory]
    [InlineData(8, 8, 4)]
    [InlineData(9, 9, 8)]
    [InlineData(3, 2, 0)]
    [InlineData(100, 100, 0)]
    public void DiamondRewardStepsEveryTenWinsAndSkipsReplays(int wins, int level, int paid)
    {
        PlayerPrefs.SetInt("WinTime", wins);
        Example.Build(level, 0);
        // With no treasure health left, the win follows by itself within the 4.5 s wait.
        Level.TreasureScript.TreasureHealth = 0;
        Assert.Contains($"diamonds={paid} ", Touch("wait 4.5"));
        Assert.Equal(paid == 0 ? wins : wins + 1, PlayerPrefs.GetInt("WinTime"));
    }

    [Fact]
    public void CdGaugeCreepsBackOnlyTo78AndIsFullOnceAShotTakesItToZero()
    {
        Play(0, "wait 3.5");
        GameUI._Instance.mask.y = 77.5f;
        // Starting at 77.5, the gauge creeps up within 0.2 s but stops at 78.
        Touch("wait 0.2");
        Assert.Equal(78, Mask);
        // 3.9 + 0.1 creep − 4 for the shot lands on 0.
        GameUI._Instance.mask.y = 3.9f;
        Assert.Contains("cd=charged", Touch("hold 0.01", "wait 1"));
        Assert.Equal(0, Mask);
    }

    [Fact]
    public void FiringWaitsFireRateBetweenShotsAndNeverWhileMoving()
    {
        Play(0, "wait 3.5", "hold 0.1");
        // One shot costs 4 and the gauge creeps back 0.5 during the hold: 78 − 4 + 0.5 = 74.5.
        Assert.Equal(78 - 4 + 0.5f, Mask, 0.01);
        // With IsMoving forced on, no shot fires, so the score stays at the one piece already
        // broken and the gauge refills to 78.
        Player.IsMoving = true;
        Touch("hold 0.5", "wait 0.3");
        Assert.Equal(1, Score);
        Assert.Equal(78, Mask, 0.01);
    }
}
