/*
 * Runs the example scene as the game does, through Program.Run commands and direct calls on the
 * Player, and checks positions, texts and which objects are on. xUnit makes a new instance for
 * each test, so the field below builds a fresh scene, and DemoScene.Build resets the engine first.
 * Engine state and Player's statics are shared across tests, so tests run one at a time and
 * Dispose zeroes the statics that Reset leaves alone. A frame is 0.02 s at time scale 1, so 50
 * frames are one second.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The ship scripts in the example's scene, frame by frame, as the game runs them.</summary>
public class ShipScriptTests : IDisposable
{
    readonly Player player = DemoScene.Build();

    public void Dispose()
    {
        Player.StatusUpdate = 0;
        Player.bSupperPower = false;
    }

    /// <summary>
    /// Splits on single spaces without dropping empty words, so each command needs exactly one
    /// space between words.
    /// </summary>
    void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(player, command.Split(' '));
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    /// <summary>
    /// True only for an active object, as Find skips the rest.
    /// </summary>
    static bool On(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// A first frame runs Start before StartGame; 60 more frames (1.2 s) bring the ship to (0, -3)
    /// with control on.
    /// </summary>
    void Started() => Do("frames 1", "call Player StartGame", "frames 60");

    void AssertShipAt(float x, float y)
    {
        Assert.Equal(x, player.transform.position.x, 2);
        Assert.Equal(y, player.transform.position.y, 2);
    }

    /// <summary>
    /// 450 frames cover the win dialog, open by frame 212, and the coin count, done by frame 442.
    /// </summary>
    void Won()
    {
        Started();
        player.AddScore(10);
        player.ShowWin();
        Frames(450);
    }

    [Fact]
    public void StartGameFliesTheShipInThenTurnsOnControlAndTheLaser()
    {
        Do("frames 1", "call Player StartGame", "frames 20");
        Assert.False(On("ShopNow") || On("btnStartGame"));
        Assert.InRange(player.transform.position.y, -7f, -5f);
        Assert.False(player.allowControll || On("Laser"));
        Frames(40);
        AssertShipAt(0, -3);
        Assert.True(player.allowControll && On("Laser"));
    }

    [Fact]
    public void TheShipFollowsTheFingerWithItsGapWithinTheScreenUntilReleased()
    {
        Started();
        // The press at screen centre is world (0, 0). Moving to (366, 500) moves the finger by
        // ((366/540 × 2 − 1) × 2.8125, (500/960 × 2 − 1) × 5) = (1.00, 0.21), and the ship keeps
        // its gap, going from (0, -3) to (1, -2.79).
        Do("press 270 480", "frames 1", "move 366 500", "frames 30");
        AssertShipAt(1, -2.79f);
        // Moving from the centre to x 540 would put the ship at 1 + 2.81 = 3.81, but it stops at
        // the screen's edge, 2.81.
        Do("release", "frames 1", "press 270 480", "frames 1", "move 540 480", "frames 30");
        AssertShipAt(2.81f, -2.79f);
        Do("release", "move 0 0", "frames 10");
        AssertShipAt(2.81f, -2.79f);
    }

    [Fact]
    public void SteeringIgnoresAPressBeforeTheStartASecondFingerAndAnItemTap()
    {
        // A press and drag before StartGame leave the ship at (0, -8).
        Do("frames 1", "press 540 480", "frames 1", "move 0 480", "frames 10", "release");
        AssertShipAt(0, -8);
        Do("call Player StartGame", "frames 60");
        // press always sets one finger, so two are set here by hand.
        Input.held = true;
        Input.touchCount = 2;
        player.GetTouchDown();
        Do("frames 1", "move 100 480", "frames 10", "release", "frames 1");
        AssertShipAt(0, -3);
        // After a tap and UseShield, a press at x 174 (world -1.00) held for ten frames does not
        // move the ship.
        Do("press 270 480", "frames 1", "release", "frames 1", "call Player UseShield", "press 174 480", "frames 10");
        AssertShipAt(0, -3);
        // Once the finger moves to x 175, world (175/540 × 2 − 1) × 2.8125 = −0.99, the ship
        // stands at that x.
        Do("move 175 480", "frames 30");
        AssertShipAt(-0.99f, -3);
    }

    [Fact]
    public void DamageLowersHealthFlashesTheWarningAndTheFirstDeathOffersARevive()
    {
        Started();
        // Two hits 6 frames apart take health from 100 to 60 on both text and bar and show the
        // warning, which is gone 6 frames later with no revive offered.
        player.DecreaseDamage(30);
        Frames(6);
        player.DecreaseDamage(10);
        Assert.Equal("60", player.txtHealth.text);
        Assert.Equal(60, player.healthBar.value);
        Assert.True(On("warning"));
        Frames(6);
        Assert.False(On("warning") || player.DialogRevive.activeSelf);
        player.DecreaseDamage(100);
        Assert.Equal("0", player.txtHealth.text);
        Assert.True(player.m_explosion.gameObject.activeSelf && player.DialogRevive.activeSelf);
    }

    [Fact]
    public void DamageShowsOneBelowOneIsStoppedByTheShieldAndTheSecondDeathLoses()
    {
        Started();
        // 99.5 damage leaves 0.5, which shows as 1.
        player.DecreaseDamage(99.5f);
        Assert.Equal("1", player.txtHealth.text);
        player.DecreaseDamage(1);
        player.DialogRevive.SetActive(false);
        // Revived with 30, the ship takes no damage from the next hit. 151 frames (3.02 s) later a
        // hit kills, and the lose dialog opens one frame after, with no second revive.
        player.ResumeGameAds();
        Assert.Equal("30", player.txtHealth.text);
        player.DecreaseDamage(10);
        Assert.Equal("30", player.txtHealth.text);
        Frames(151);
        player.DecreaseDamage(30);
        Assert.False(player.DialogLose.activeSelf);
        Frames(1);
        Assert.True(player.DialogLose.activeSelf);
        Assert.False(player.DialogRevive.activeSelf);
    }

    [Fact]
    public void AddScoreAddsUpOnTheScoreText()
    {
        Do("call Player AddScore 5", "call Player AddScore 7");
        Assert.Equal("12", player.txtScore.text);
    }

    [Fact]
    public void WinFliesTheShipOffThenTurnsHealthIntoCoins()
    {
        Started();
        player.AddScore(10);
        player.ShowWin();
        // Control and the laser are on at frame 99 and off by 102. By frame 212 the ship is near y
        // 8, above the view, and the dialog shows 0 coins, score 10 and health 100.
        Frames(99);
        Assert.True(player.allowControll && On("Laser"));
        Frames(3);
        Assert.False(player.allowControll || On("Laser"));
        Frames(110);
        Assert.True(player.DialogWin.activeSelf);
        Assert.InRange(player.transform.position.y, 7.8f, 8f);
        Assert.Equal(new[] { "0", "10", "100" }, new[] { player.txtTotalCoinWin.text, player.txtTotalScoreWin.text, player.txtTotalHealth.text });
        // By frame 442 the 100 health has become 100 coins.
        Frames(180);
        Assert.InRange(player.goldCount, 1, 99);
        Frames(50);
        Assert.Equal(new[] { "100", "0" }, new[] { player.txtTotalCoinWin.text, player.txtTotalHealth.text });
    }

    [Fact]
    public void NoWinOnceTheShipIsDead()
    {
        Started();
        player.DecreaseDamage(100);
        player.ShowWin();
        Frames(300);
        Assert.False(player.DialogWin.activeSelf);
    }

    [Fact]
    public void DoubleCoinsShowTwiceTheWinsCoins()
    {
        Won();
        player._2endx2coin();
        Assert.Equal("200", player.txtTotalCoinWin.text);
    }

    [Fact]
    public void TheGiftCountsTheCoinsUpToTheDoubledTotal()
    {
        Won();
        // Gold reaches 150 after 50 frames, and the text shows the doubled 200 by frame 150.
        player.AdsIncreaseCoin();
        Frames(50);
        Assert.Equal(150, player.goldCount);
        Frames(100);
        Assert.Equal("200", player.txtTotalCoinWin.text);
    }

    [Fact]
    public void ReviveHidesTheShipThenResumeBringsItBackShielded()
    {
        Started();
        player.DecreaseDamage(100);
        Assert.False(player.listMeshRenderers[0].enabled || On("Laser"));
        // The place moves the ship away, so the test can see that ResumeGame puts it back at (0,
        // -3).
        Do("place Player 1 1", "call Player ResumeGame");
        AssertShipAt(0, -3);
        Assert.Equal("100", player.txtHealth.text);
        Assert.True(On("Laser") && player.listMeshRenderers[0].enabled && player.Shield.activeSelf);
        Assert.False(player.m_explosion.gameObject.activeSelf);
        // The shield blinks: off at frame 123, on by 128 and off by 153, after which a hit of 10
        // counts.
        Frames(123);
        Assert.False(player.Shield.activeSelf);
        Frames(5);
        Assert.True(player.Shield.activeSelf);
        Frames(25);
        Assert.False(player.Shield.activeSelf);
        player.DecreaseDamage(10);
        Assert.Equal("90", player.txtHealth.text);
    }

    [Fact]
    public void DelayShowLoseOpensTheLoseDialogAtTheEndOfTheFrame()
    {
        // The dialog opens only after a frame runs.
        Do("call Player AddScore 3", "call Player delayShowLose");
        Assert.False(player.DialogLose.activeSelf);
        Frames(1);
        Assert.True(player.DialogLose.activeSelf);
        Assert.Equal(new[] { "0", "3" }, new[] { player.txtTotalCoinLose.text, player.txtTotalScoreLose.text });
    }

    [Fact]
    public void ItemsLastTheirTimeAndTheBombFallsAtTheShip()
    {
        Started();
        Do("call Player UseMagnet", "call Player UseDoubleCoin", "call Player UseBom", "call Player UseShield");
        Assert.True(player.bMagnet && player.particleMagnet.activeSelf && player._DoubleCoinEffect.activeSelf && player.Shield.activeSelf);
        Assert.Equal(-3, GameObject.Find("NuclearBom").transform.position.y, 2);
        // The shield is gone by frame 160; magnet and double coins outlast it and are gone by
        // frame 510.
        Frames(160);
        Assert.False(player.Shield.activeSelf);
        Assert.True(player.bMagnet && player._DoubleCoinEffect.activeSelf);
        Frames(350);
        Assert.False(player.bMagnet || player.particleMagnet.activeSelf || player._DoubleCoinEffect.activeSelf);
    }

    [Fact]
    public void UpgradesMarkTheSlotsBringThePetAndTheMissileAndStopAtTheLastSlot()
    {
        Started();
        // Three upgrades bring the pet, mark four slots with _levelWeaponSprite and, after a
        // frame, widen the laser to 0.65. Fifteen upgrades bring the missile and leave
        // StatusUpdate at 9.
        for (int i = 0; i < 3; i++)
            player.UpdateWeapon();
        Assert.True(On("Pet"));
        Assert.Equal(4, player.LevelWeapons.Count(s => s.sprite == player._levelWeaponSprite));
        Frames(1);
        Assert.Equal(0.65f, GameObject.Find("Laser").GetComponent<LineRenderer>().widthMultiplier, 3);
        for (int i = 0; i < 3; i++)
            player.UpdateWeapon();
        Assert.False(player.HomingMissileWeapon.activeSelf);
        for (int i = 0; i < 9; i++)
            player.UpdateWeapon();
        Assert.True(player.HomingMissileWeapon.activeSelf);
        Assert.Equal(9, Player.StatusUpdate);
    }

    [Fact]
    public void TheLaserPutsANewSegmentFirstEachStepAndDrawsThroughThem()
    {
        Started();
        GameObject laser = GameObject.Find("Laser");
        LineRenderer line = laser.GetComponent<LineRenderer>();
        // m_list is static, so the test checks only the change from this count.
        int count = PlayerWeapon_Laser.m_list.Count;
        Player.StatusUpdate = 4;
        // At level 4, one frame puts LaserLevel4 first, sets the width to 0.7 and draws one point
        // per list entry, the second point 0.5 above the laser.
        Frames(1);
        Assert.Equal(count + 1, PlayerWeapon_Laser.m_list.Count);
        Assert.Equal("LaserLevel4", PlayerWeapon_Laser.m_list[0].name);
        Assert.Equal(0.7f, line.widthMultiplier, 3);
        Assert.Equal(count + 1, line.positionCount);
        Assert.Equal(laser.transform.position.y + 0.5f, line.GetPosition(1).y, 3);
        // The child Charge follows the laser off and on, and m_list is empty once the laser is
        // back on.
        laser.SetActive(false);
        Assert.False(laser.transform.GetChild(0).gameObject.activeSelf);
        laser.SetActive(true);
        Assert.True(laser.transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(PlayerWeapon_Laser.m_list);
    }

    [Fact]
    public void SuperPowerWidensTheLaserUntilItEndsAndOtherTimeScalesSpawnNothing()
    {
        Started();
        LineRenderer line = GameObject.Find("Laser").GetComponent<LineRenderer>();
        Player.StatusUpdate = 2;
        // Super power gives width 2 and puts LaserLevel10 first; with it off again, level 2 gives
        // width 0.6.
        Do("super on", "frames 1");
        Assert.Equal(2, line.widthMultiplier);
        Assert.Equal("LaserLevel10", PlayerWeapon_Laser.m_list[0].name);
        Do("super off", "frames 1");
        Assert.Equal(0.6f, line.widthMultiplier, 3);
        int count = PlayerWeapon_Laser.m_list.Count;
        // At time scale 0.5, three frames add no entry.
        Time.timeScale = 0.5f;
        Frames(3);
        Assert.Equal(count, PlayerWeapon_Laser.m_list.Count);
    }

    [Fact]
    public void TheBoltShakesItsMiddlePointsMostAtTheCentreAndUpdateMidPointEndsItAtTheEnd()
    {
        // The bolt is on from the build, so no StartGame is needed. Over 30 frames its ends stay
        // at x -2, point 3 strays at most 0.26 to 0.34 from that line, and point 1 strays at most
        // 0.1 to 0.21.
        LineRenderer line = GameObject.Find("Bolt").GetComponent<LineRenderer>();
        float centre = 0, side = 0;
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            Assert.Equal(7, line.positionCount);
            Assert.Equal(-2, line.GetPosition(0).x);
            Assert.Equal(-2, line.GetPosition(6).x);
            centre = Math.Max(centre, Math.Abs(line.GetPosition(3).x + 2));
            side = Math.Max(side, Math.Abs(line.GetPosition(1).x + 2));
        }
        Assert.InRange(centre, 0.26f, 0.34f);
        Assert.InRange(side, 0.1f, 0.21f);
        // With End at local y 3.5, UpdateMidPoint and one frame leave five points ending at y 3.5.
        Do("place End 0 3.5", "call Bolt UpdateMidPoint", "frames 1");
        Assert.Equal(5, line.positionCount);
        Assert.Equal(3.5f, line.GetPosition(4).y);
    }

    [Fact]
    public void TheWaveSwingsEachPointInTurnHighestAtTheMiddleWhileEnabled()
    {
        GameObject wave = GameObject.Find("Wave");
        LineRenderer line = wave.GetComponent<LineRenderer>();
        // 24 frames are 0.48 s, short of startdelay 0.5, and the inner points are still at y 0.
        Frames(24);
        Assert.All(Enumerable.Range(1, 4), i => Assert.Equal(0, line.GetPosition(i).y));
        float[] high = new float[5], low = new float[5];
        // Over 2.4 s more, point 2 swings to about ±1, the Amplitude; point 1 rises to 0.4 to 0.5,
        // and point 4 never goes above 0.
        for (int f = 0; f < 120; f++)
        {
            Frames(1);
            for (int i = 1; i < 5; i++)
            {
                high[i] = Math.Max(high[i], line.GetPosition(i).y);
                low[i] = Math.Min(low[i], line.GetPosition(i).y);
            }
        }
        Assert.InRange(high[2], 0.9f, 1f);
        Assert.InRange(low[2], -1f, -0.9f);
        Assert.InRange(high[1], 0.4f, 0.5f);
        Assert.Equal(0, high[4]);
        // Once the wave is off, the drawn line stops changing and no longer matches the point's
        // transform.
        wave.SetActive(false);
        Vector3 drawn = line.GetPosition(2);
        Frames(5);
        Assert.Equal(drawn, line.GetPosition(2));
        Assert.NotEqual(drawn, wave.transform.GetChild(2).localPosition);
    }

    [Fact]
    public void ActiveLightningTurnsOnTheFirstCountBoltsAndTheRestOff()
    {
        // AllWeapon[5] is ThunderWeapon, which lists the bolt and then the wave; a count past the
        // end of the list turns every one on.
        ThunderWeaponController thunder = player.AllWeapon[5].GetComponent<ThunderWeaponController>();
        thunder.ActiveLightning(1);
        Assert.True(On("Bolt"));
        Assert.False(On("Wave"));
        thunder.ActiveLightning(10);
        Assert.True(On("Bolt") && On("Wave"));
    }

    [Fact]
    public void SpawnReusesATurnedOffCopyElseMakesANewOne()
    {
        // AllWeapon[1] is the inactive Weapon2, yet its copy is on. Once turned off, the copy is
        // reused and moved to x 3; while it is on, Spawn makes a new one.
        GameObject prefab = player.AllWeapon[1];
        GameObject first = prefab.Spawn(new Vector3(1, 2, 0), Quaternion.identity);
        Assert.NotSame(prefab, first);
        Assert.True(first.activeSelf);
        first.SetActive(false);
        Assert.Same(first, prefab.Spawn(new Vector3(3, 4, 0), Quaternion.identity));
        Assert.True(first.activeSelf);
        Assert.Equal(3, first.transform.position.x);
        Assert.NotSame(first, prefab.Spawn(Vector3.zero, Quaternion.identity));
    }
}
