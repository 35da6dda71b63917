/*
 * Drives the main menu end to end: each test starts a scene with Program.Start, steps it with Do
 * commands (named menu or shop actions and timed waits), then checks the active scene, the state
 * names State reports, UI texts and the Control fields that hold progress and points. Saved writes
 * stored progress, so tests that need an earlier game call it before starting the scene. Shop
 * tests use UnityPurchasing.paying to get paid or declined answers and read store messages from
 * log. The localization test switches language and restores English in finally.
 */
using System.Linq;
using CompleteProject;
using Localization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void IntroPlaysTheMenuMusicAndLoadsTheMenuAfter42Seconds()
    {
        Program.Start("Intro");
        AudioSource music = SoundManager.instance.menuMusicSource;
        Assert.True(music.isPlaying);
        Assert.Same(SoundManager.instance.menuMusicTrack, music.clip);
        // The 0.1-second margins around 42 seconds pin the switch: at 41.9 the intro is still
        // active, and after another 0.2 (42.1 in total) MainMenu has loaded.
        Do("wait 41.9");
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Do("wait 0.2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuShowsThePointsAndSlidesInTheStartBarOnTheFirstGameAndTheContinueBarAfter()
    {
        Program.Start("MainMenu");
        Assert.False(Active("ResetWindow"));
        // Before any time passes the start bar has no state yet; it only slides in after the
        // 0.25-second wait.
        Assert.Null(State("ButtonsBarStart"));
        Control.xPoints = 70;
        Do("wait 0.25");
        Assert.Equal("70", Named("YourPoints").GetComponent<Text>().text);
        Assert.Equal("PauseBtnMoveDown", State("ButtonsBarStart"));
        Assert.Null(State("ButtonsBarContinue"));

        // Clearing firstGameEver in the save makes a fresh MainMenu show the continue bar instead
        // of the start bar.
        Saved(saved => saved.firstGameEver = false);
        Program.Start("MainMenu");
        Do("wait 0.25");
        Assert.Equal("PauseBtnMoveDown", State("ButtonsBarContinue"));
        Assert.Null(State("ButtonsBarStart"));
    }

    [Fact]
    public void NewGameStartsAtOnceTheFirstTime()
    {
        Program.Start("MainMenu");
        Do("MenuScreen.StartNewGame");
        Assert.Equal("Level0", SceneManager.GetActiveScene().name);
        // Starting the first game clears firstGameEver, so later menus treat the player as
        // returning.
        Assert.False(Control.firstGameEver);
    }

    [Fact]
    public void NewGameOverASaveAsksFirstNoGoesBackAndYesResetsTheProgressButKeepsThePoints()
    {
        // Stored progress (9 kills, Level5) makes StartNewGame ask for confirmation instead of
        // loading a level.
        Saved(saved => { saved.firstGameEver = false; saved.killedEnemies = 9; saved.savedLevel = "Level5"; saved.xPoints = 300; });
        Program.Start("MainMenu");
        Do("MenuScreen.StartNewGame");
        Assert.True(Named("ResetWindow").activeSelf);
        Assert.Equal("PauseBtnMoveDown", State("ResetWindow"));
        Assert.Equal("PauseBtnMoveUp", State("ButtonsBarContinue"));
        // No reverses both moves: the reset window goes up and the continue bar comes back down.
        Do("MenuScreen.No");
        Assert.Equal("PauseBtnMoveUp", State("ResetWindow"));
        Assert.Equal("PauseBtnMoveDown", State("ButtonsBarContinue"));
        // After Yes, MainMenu is still active at 0.4 seconds and Level0 by 0.5; kills reset to 0
        // while the 300 points survive.
        Do("MenuScreen.Yes", "wait 0.4");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Do("wait 0.1");
        Assert.Equal("Level0", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Control.killedEnemies);
        Assert.Equal(300, Control.xPoints);
    }

    [Fact]
    public void ContinueOpensTheSavedLevel()
    {
        Saved(saved => { saved.firstGameEver = false; saved.savedLevel = "Level3"; });
        Program.Start("MainMenu");
        // ResumeGame still opens Level3 after this field is overwritten, so the level it opens
        // comes from the save rather than from Control.savedLevel.
        Control.savedLevel = "Level0";
        Do("MenuScreen.ResumeGame");
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OptionsToggleAndExitQuits()
    {
        Program.Start("MainMenu");
        Do("MenuScreen.Options");
        Assert.Equal("OptionsMenuAppear", State("OptionsBar"));
        // A second Options call toggles the bar back out.
        Do("MenuScreen.Options");
        Assert.Equal("OptionsMenuDisappear", State("OptionsBar"));
        bool quit = false;
        System.Action quitting = () => quit = true;
        // The handler is detached right after ExitGame so it does not stay on the static event.
        Application.quitting += quitting;
        Do("MenuScreen.ExitGame");
        Application.quitting -= quitting;
        Assert.True(quit);
    }

    [Fact]
    public void ShopSlidesDownInPlaceOfTheBarAndBack()
    {
        Program.Start("MainMenu");
        GameObject description = Named("ButtonDescription");
        Do("MenuScreen.Shop");
        // Opening the shop hides the button description and swaps the bars; BackFromShop reverses
        // both moves.
        Assert.False(description.activeSelf);
        Assert.Equal("PauseBtnMoveUp", State("ButtonsBarStart"));
        Assert.Equal("PauseBtnMoveDown", State("ShopBar"));
        Do("MenuScreen.BackFromShop");
        Assert.Equal("PauseBtnMoveDown", State("ButtonsBarStart"));
        Assert.Equal("PauseBtnMoveUp", State("ShopBar"));
    }

    [Fact]
    public void ShopShowsItsLabelsAndTheStoreAnswersUnpaid()
    {
        Program.Start("MainMenu");
        Purchaser shop = Find<Purchaser>();
        Assert.Equal("Watch\nan ad", shop.PPriceText1.text);
        Assert.Equal(new[] { "200", "2000", "5000", "15000", "0.99 GBP" },
            new[] { shop.PPointsText1, shop.PPointsText2, shop.PPointsText3, shop.PPointsText4, shop.PPriceText2 }.Select(t => t.text));
        // Without paying set, the store declines the purchase, so points stay at 0 and the failure
        // is logged with PaymentDeclined.
        Do("Purchaser.Buy2ndPoints");
        Assert.Equal(0, Control.xPoints);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'product_2nd_points', PurchaseFailureReason: PaymentDeclined", log.ToString());
        Do("Purchaser.RestorePurchases");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", log.ToString());
        // Restore is refused on Linux and proceeds on iPhone; the platform is set back before the
        // assertion.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Do("Purchaser.RestorePurchases");
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Contains("RestorePurchases continuing: True", log.ToString());
    }

    [Fact]
    public void PaidPurchasesAddTheirPointsAndSaveThemAndAnUnknownProductAddsNone()
    {
        Program.Start("MainMenu");
        // paying is reset in finally so a throwing purchase cannot leave it switched on.
        UnityPurchasing.paying = true;
        try
        {
            Do("Purchaser.Buy2ndPoints", "Purchaser.Buy3rdPoints", "Purchaser.Buy4thPoints");
        }
        finally
        {
            UnityPurchasing.paying = false;
        }
        // The three packs add 2000 + 5000 + 15000 = 22000 points.
        Assert.Equal(22000, Control.xPoints);
        Control.xPoints = 0;
        // Zeroing and reloading shows the purchases were saved, since 22000 comes back from
        // storage.
        Control.LoadPointsAndGameSettings();
        Assert.Equal(22000, Control.xPoints);
        // An unrecognized product id adds nothing and only logs a message.
        Find<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product("product_unknown")));
        Assert.Equal(22000, Control.xPoints);
        Assert.Contains("Unrecognized product: 'product_unknown'", log.ToString());
    }

    [Fact]
    public void TextsFollowTheLanguageAndAMissingKeyLeavesTheText()
    {
        Program.Start("MainMenu");
        Text newGame = Named("NewGame").GetComponent<Text>();
        Assert.Equal("New game", newGame.text);
        // A Localize whose key is missing leaves its Text as "kept"; looking up that key returns
        // an empty string.
        Localize missing = new GameObject("Missing").AddComponent<Localize>();
        missing.localizationKey = "nokey";
        Text kept = missing.gameObject.AddComponent<Text>();
        kept.text = "kept";
        LocalizeMeshText mesh = new GameObject("Mesh").AddComponent<LocalizeMeshText>();
        mesh.localizationKey = "newgame";
        TextMesh meshText = mesh.gameObject.AddComponent<TextMesh>();
        // The wait lets the mesh component fill its TextMesh, which then keeps the English text
        // after the switch, unlike the menu Text.
        Do("wait 0.1");
        Assert.Equal("New game", meshText.text);
        LocalizeBase.SetCurrentLanguage(SystemLanguage.German);
        try
        {
            Assert.Equal("Neues Spiel", newGame.text);
            Assert.Equal("kept", kept.text);
            Assert.Equal("New game", meshText.text);
            // The escaped backslash shows that the German entry holds a literal backslash-n, while
            // the English label uses a real line break.
            Assert.Equal("Werbung\\nansehen", LocalizeBase.GetLocalizedString("watchad"));
            Assert.Equal("", LocalizeBase.GetLocalizedString("nokey"));
        }
        finally
        {
            LocalizeBase.SetCurrentLanguage(SystemLanguage.English);
        }
    }
}
