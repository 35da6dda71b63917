/*
 * Starts level scenes as the game would and drives them with the example's commands, then checks
 * what the level scripts leave in the shared control, the HUD widgets and the named objects. Save
 * data that a level must see is written beforehand with Saved, because levels read it during their
 * setup frame. Animations are checked through the Animator's recorded state and timing through the
 * "wait" command. In the level names shown, scene Level1 shows "Level 2", so the names count from
 * one.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    /// <summary>
    /// Named uses First, so a name with no object throws instead of giving null.
    /// </summary>
    static Enemy Enemy(string name) { return Named(name).GetComponent<Enemy>(); }

    [Fact]
    public void LevelStartSavesTheContinuePointSetsUpTheLevelAndBringsTheHudIn()
    {
        // Companion 1 is saved as available before the menu runs, so the new level shows
        // Companion1 and not Companion0.
        Saved(saved => saved.companionsAvailable[1] = true);
        Program.Start("MainMenu");
        // The saved level is checked through a fresh GlobalControl that loads the files, so it
        // proves what was written to disk, not what the running control holds.
        Do("MenuScreen.StartNewGame", "wait 0.1");
        Assert.Same(SoundManager.instance.ambientSound, SoundManager.instance.menuMusicSource.clip);
        GlobalControl saved = new GameObject("Check").AddComponent<GlobalControl>();
        saved.Load();
        Assert.Equal("Level0", saved.savedLevel);
        Assert.Equal(1, Control.appLaunches);
        GameObject levelName = Named("LevelName");
        Assert.Equal("Level 1\nThe Landing", levelName.GetComponent<Text>().text);
        Assert.InRange(Enemy("Soldier").healthPoints, 10, 11);
        Assert.True(Named("Companion1").activeSelf);
        Assert.False(Active("Companion0") || Active("LoadingScreen"));
        // A null state means Play was never called: at 0.1 seconds the button bars have not moved,
        // and by 0.8 seconds both have played their move-in animations.
        Assert.Null(State("ButtonsTop"));
        Do("wait 0.7");
        Assert.Equal("InGamBtnTopMoveDown", State("ButtonsTop"));
        Assert.Equal("InGamBtnBottomMoveUp", State("ButtonsBottom"));
        // The tutorial shows about two seconds in and stops time, so it is finished first; only
        // the five seconds after that must hide the level name.
        Do("wait 1.5", "TutorialHolder.finishTutorial", "wait 5");
        Assert.False(levelName.activeSelf);
    }

    [Theory]
    [InlineData(false, 13, 17)]
    [InlineData(true, 25, 32)]
    public void LevelSetupGivesEveryEnemyButTheBossHealthInTheLevelsRange(bool hardcore, int low, int high)
    {
        // The hardcore flag must be on disk before Start, since setup reads it. Normal health
        // falls in 13 to 17 and hardcore in 25 to 32, while the Boss keeps 500 either way.
        Saved(saved => saved.hardcoreON = hardcore);
        Program.Start("Level1");
        Assert.Equal("Level 2\nThe Outpost", Named("LevelName").GetComponent<Text>().text);
        Assert.All(new[] { "Soldier", "Sniper", "ShieldGuard" }, name => Assert.InRange(Enemy(name).healthPoints, low, high));
        Assert.Equal(500, Enemy("Boss").healthPoints);
    }

    [Fact]
    public void HudFollowsTheGameEveryFrame()
    {
        Program.Start("Level1");
        LevelManager level = Find<LevelManager>();
        // These values are set on the shared control after setup, so the next frames must carry
        // them into the HUD texts.
        Control.xPoints = 120;
        Control.healthPoints = 39;
        level.targetFrameRate = 60;
        Do("wait 0.1");
        Assert.Equal("120", level.pointsText.text);
        Assert.Equal("39/100", level.healthText.text);
        // Health 39 of 100 shows red and 40 below does not, so the red warning turns off between
        // 39 and 40.
        Assert.Equal(Color.red, level.healthText.color);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal("MinimapPopUp", State("Minimap"));

        Control.healthPoints = 40;
        Control.shieldButtonOn = false;
        Enemy soldier = Enemy("Soldier");
        // Moving the soldier to x 8 closes the minimap. Marking it dead while it stays there pops
        // the minimap up again, so dead enemies no longer count.
        soldier.transform.position = new Vector3(8f, 0f, 0f);
        Do("wait 0.1");
        Assert.NotEqual(Color.red, level.healthText.color);
        Assert.False(level.shield.GetComponent<Button>().interactable);
        Assert.Equal("MinimapClose", State("Minimap"));
        soldier.isDead = true;
        Do("wait 0.1");
        Assert.Equal("MinimapPopUp", State("Minimap"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GunShopButtonShowsWithItsSoundOnceWhileWeaponryIsOnAndHidesNearEnemies(bool companionPlaced)
    {
        // Unlike Program.Start, this loads Level1 by hand so the companion can be set between the
        // setup frame and the next one. LoadScene only marks the scene pending, and the first
        // RunFrame builds it.
        Scenes.Register();
        EngineLoop.Reset();
        SceneManager.LoadScene("Level1");
        EngineLoop.RunFrame(Program.FrameTime);
        LevelManager level = Find<LevelManager>();
        // A level may place its companion active, so that LevelManager finds its attack controller.
        level.companions[0].SetActive(companionPlaced);
        EngineLoop.RunFrame(Program.FrameTime);
        AudioSource efx = SoundManager.instance.efxSource;
        Assert.False(Active("GunShopButton"));
        Control.weaponryOn = true;
        Do("wait 0.1");
        Assert.Equal("GunShopButtonShow", State("GunShopButton"));
        Assert.Same(level.gunShopSound, efx.clip);
        // Clearing the clip checks that the sound plays once: more frames pass with weaponry still
        // on, and nothing sets it again.
        efx.clip = null;
        Do("wait 0.5");
        Assert.Null(efx.clip);
        Enemy("Soldier").transform.position = new Vector3(8f, 0f, 0f);
        Do("wait 0.1");
        Assert.Equal("GunShopButtonHide", State("GunShopButton"));
    }

    [Fact]
    public void SkipButtonFollowsTheTalkerAndSkippingHidesTheTexts()
    {
        // A saved companion 0 makes Level1 open with a companion line, and the skip button starts
        // at its speaker's place, (496, 360).
        Saved(saved => saved.companionsAvailable[0] = true);
        Program.Start("Level1");
        GameObject skip = Named("SkipButton");
        Assert.True(skip.activeSelf);
        Assert.Equal(new Vector3(496f, 360f, 0f), skip.transform.position);
        Text companionLine = Named("CompanionLine0").GetComponent<Text>();
        companionLine.enabled = false;
        Do("wait 0.1");
        // With the companion line off, the button moves to (640, 360), the centre of the 1280×720
        // screen.
        Assert.Equal(new Vector3(640f, 360f, 0f), skip.transform.position);
        companionLine.enabled = true;
        // The companion line is re-enabled first, so the skip must turn it off again as well as
        // the player's text.
        Do("LevelManager.SkipPlayerText", "wait 0.1");
        Assert.False(skip.activeSelf);
        Assert.False(companionLine.enabled);
        Assert.False(Find<PlayerText>().textComponent.enabled);
        Assert.True(Find<PlayerText>().playerFinishedTalking);
    }

    [Fact]
    public void ShieldGoesOnOnceTakesHitsAndBreaks()
    {
        Program.Start("Level1");
        LevelManager level = Find<LevelManager>();
        // The first call turns the shield on and disables its button. The second, while it is up,
        // only plays the shieldIsActiveAlready clip.
        Do("LevelManager.AcivateShield");
        Assert.True(Control.playerInvincibleOn);
        Assert.False(level.shield.GetComponent<Button>().interactable);
        Do("LevelManager.AcivateShield", "wait 0.1");
        Assert.Same(level.shieldIsActiveAlready, SoundManager.instance.efxSource.clip);
        Shield shield = Find<PlayerController>().shield.GetComponent<Shield>();
        Assert.True(shield.gameObject.activeSelf);

        // Shield health is traced from its full 40, restored at the end: a 25 hit leaves 15, and a
        // second 25 breaks it and ends the player's invincibility.
        Do("shoot normal 25 EnemyBullet");
        Assert.Equal(15, shield.healthPoints);
        Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "-25");
        Do("shoot shotgunBullet 25 EnemyBullet");
        Assert.Equal("ShieldDestroy", shield.GetComponent<Animator>().state);
        Assert.False(Control.playerInvincibleOn);
        Assert.False(Enemy("ShieldGuard").invincible);
        // The break animation keeps the shield object a little longer: still active at 0.4
        // seconds, gone by 0.5, with health back at 40.
        Do("wait 0.4");
        Assert.True(shield.gameObject.activeSelf);
        Do("wait 0.1");
        Assert.False(shield.gameObject.activeSelf);
        Assert.Equal(40, shield.healthPoints);
    }

    [Theory]
    [InlineData("normal", "Bullet", 20, false)]
    [InlineData("rocket", "Bullet", 30, false)]
    [InlineData("beamBullet", "Bullet", 20, true)]
    [InlineData("enemyGuidedRocket", "EnemyBullet", 20, false)]
    [InlineData("sinBullet", "EnemyBullet", 30, true)]
    public void ShieldAnswersEachFamilyOfBullets(string type, string tag, int health, bool bulletLeft)
    {
        Program.Start("Level1");
        Shield shield = Named("GuardShield").GetComponent<Shield>();
        // Each case fires one 10-point shot of the given type and tag, then checks the shield's
        // health and whether the bullet object survives. A surviving beam bullet must have its
        // collider turned off so it cannot hit again.
        Do("shoot " + type + " 10 " + tag);
        Assert.Equal(health, shield.healthPoints);
        Bullet bullet = Find<Bullet>();
        Assert.Equal(bulletLeft, bullet != null);
        if (type == "beamBullet")
            Assert.False(bullet.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void ScoreKillsAndCompanionsAreKept()
    {
        Program.Start("Level1");
        Do("LevelManager.AddPoints 50", "LevelManager.AddDeadBody 2", "LevelManager.SetCompanion 1");
        // Points, kills and companions land on the shared control, and the points text updates at
        // once, without waiting for a frame.
        Assert.Equal(50, Control.xPoints);
        Assert.Equal("50", Find<LevelManager>().pointsText.text);
        Assert.Equal(2, Control.killedEnemies);
        Assert.True(Control.companionsAvailable[1]);
        Do("LevelManager.DeleteCompanion 1");
        Assert.False(Control.companionsAvailable[1]);
    }

    [Fact]
    public void ResumeRunsTimeAgainAndBringsTheHudBack()
    {
        Program.Start("Level1");
        LevelManager level = Find<LevelManager>();
        // Time is stopped and the joystick image hidden first, as a pause would leave them. Resume
        // must undo both, put the joystick at (176, 140) and remove the Resume object.
        Time.timeScale = 0f;
        level.joystick.GetComponent<Image>().enabled = false;
        Do("LevelManager.Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("InGamBtnTopMoveDown", State("ButtonsTop"));
        Assert.True(level.joystick.GetComponent<Image>().enabled);
        Assert.Equal(new Vector2(176f, 140f), level.joystick.GetComponent<RectTransform>().anchoredPosition);
        Assert.False(Active("Resume"));
    }

    [Fact]
    public void TutorialPausesTheFirstLevelAfterTwoSecondsUntilItIsFinished()
    {
        Program.Start("Level0");
        Tutorial tutorial = Find<Tutorial>();
        // The tutorial is still hidden at 1.9 seconds and shown at 2.1, so it opens about two
        // seconds into Level0.
        Do("wait 1.9");
        Assert.False(tutorial.tutorialHolder.activeSelf);
        Do("wait 0.2");
        Assert.True(tutorial.tutorialHolder.activeSelf);
        Assert.False(tutorial.pauseButton.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("CameraBlurOn", State("Main Camera"));
        Animator animator = tutorial.tutorialHolder.GetComponent<Animator>();
        // Pausing the tutorial holder's animation sets its speed to 0, and resuming sets it back
        // to 1.
        Do("TutorialHolder.pauseAnimation");
        Assert.Equal(0f, animator.speed);
        Do("TutorialHolder.resumeAnimation");
        Assert.Equal(1f, animator.speed);
        Do("TutorialHolder.finishTutorial");
        Assert.False(tutorial.tutorialHolder.activeSelf);
        Assert.True(tutorial.pauseButton.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("CameraBlurOff", State("Main Camera"));
    }

    [Fact]
    public void TutorialStaysAwayFromOtherLevels()
    {
        Program.Start("Level1");
        // Three seconds is past the two-second mark where Level0 opens its tutorial, yet in Level1
        // time keeps running.
        Do("wait 3");
        Assert.False(Find<Tutorial>().tutorialHolder.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ShareWritesAScreenshotAndHandsItOn()
    {
        Program.Start("Level1");
        PauseScreen pause = Find<PauseScreen>();
        Assert.False(pause.ailmentLogo.GetComponent<Image>().enabled);
        // The screenshot goes to the cache folder GameTest set up. The file must begin as a PNG
        // does, and its path is the one file handed to the share.
        Do("ShareButton.ClickShare");
        string file = Path.Combine(Application.temporaryCachePath, "Ailment_screenshot.png");
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
        Assert.Equal(new[] { file }, NativeShare.lastShared.files);
        Assert.StartsWith("This game is insane!", NativeShare.lastShared.text);
        // Afterwards time stays stopped and the black screen's text stays on, while the logo image
        // is off again as it was before sharing.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(pause.ailmentLogo.GetComponent<Image>().enabled);
        Assert.True(pause.blackScreen.GetComponentInChildren<Text>().enabled);
    }
}
