/*
 * Drives the game from outside, one behaviour per test. Board writes a starting MainSave into the
 * test's folder and Start runs the game on it. The game is then played through GameHost commands
 * such as "drag deck column 2", "tap undo" or "wait 2", or through raw pointer input stepped by
 * EngineHost. Results are read from the scene (column and deck strings, texts, button states) and
 * from the console lines the stubs print for sounds, ads, haptics and the store. Device facts and
 * the SDK's ad flags are static and outlive a test, so tests set the ones they rely on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each job of shared/jobs.md, through the scene the start builds.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void NewGameDealsTheDeckOnAnEmptyBoard()
    {
        Start();
        // Deck strings begin with a comma, so ",a,b" splits into an empty piece plus two values: a
        // length of 3 means two cards are waiting.
        Assert.Equal(3, Deck.GetCards().Split(',').Length);
        Assert.All(new[] { 1, 2, 3, 4 }, n => Assert.Equal("", Column(n)));
        Assert.Equal("0", Game.scoreText[0].text);
        Assert.Equal(1, Game.lvlSys.CurrentLevel);
        Assert.Equal(1, Game.GetMultiplier());
        Assert.Equal(0, Game.GetAvailableUndo());
        Assert.False(GameHost.buttons["undo"].interactable);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PlayingACardStacksItAndTheDeckMovesUp(bool desktop)
    {
        // Column 1 holds a 4, so the deck's 2 cannot merge and stacks on it.
        Board(",2,3", new[] { ",4" });
        Start(desktop);
        // The target is moved down by the game's pointerOffset so the dragged card ends over
        // column 1; the same raw-pointer play runs with and without desktop input.
        Vector3 to = OnScreen(Game.slots[0].position - Vector3.up * Game.pointerOffset);
        // Press on the card Deck.Discard() returns, the one the tests drag from the deck, and let
        // one frame pick it up before moving.
        Input.SetPointer(true, OnScreen(Deck.Discard().position));
        EngineHost.Frame();
        Input.SetPointer(true, to);
        // Holding for 0.3 seconds lets the card travel to the target before release.
        EngineHost.Run(0.3f);
        Input.SetPointer(false, to);
        EngineHost.Frame();
        // Pressed while the new card still flips in, the next card stays in the deck.
        Do("drag deck column 2");
        Assert.Equal("", Column(2));
        Assert.Equal(",4,2", Column(1));
        // The 3 that was behind is now in front and a new card has joined, so two cards still
        // wait.
        Assert.StartsWith(",3,", Deck.GetCards());
        Assert.Equal(3, Deck.GetCards().Split(',').Length);
        Do("drag deck column 2");
        Assert.Equal(",3", Column(2));
    }

    [Fact]
    public void MergesChainUpTheColumnWithAGrowingMultiplier()
    {
        Board(",2,5", new[] { ",3,2" });
        Start();
        // The dropped 2 meets the top 2 and makes a 3, which then meets the 3 below and makes a 4:
        // two merges in one chain.
        Do("drag deck column 1", "wait 0.5");
        Assert.Equal(",4", Column(1));
        Assert.Equal("2 x", Object.FindObjectOfType<Multiplier>().text.text);
        // The score text eases toward its total, so it is read only after two more seconds.
        Do("wait 2");
        // 8 for the first merge, then 16 times the chain multiplier 2.
        Assert.Equal("40", Game.scoreText[0].text);
        Assert.Equal(40, Game.lvlSys.XPCount);
    }

    [Fact]
    public void AWildCardMergesWithAnyCard()
    {
        // Type 2 is the wild type in these saves: the deck's first card and column 2's only card
        // are wild, and Board makes the rest type 1.
        Board(",1,3", new[] { ",5", ",2" }, s => { s.SpawnCardTypes = ",2,1"; s.SlotsCardTypes[1] = ",2"; });
        Start();
        Do("drag deck column 1", "wait 1");
        // The wild 1 counts as the 5 it lands on, so the pair merges into a 6.
        Assert.Equal(",6", Column(1));
        // Dropped on a wild card, the wild takes the dropped card's value.
        Do("drag deck column 2", "wait 1");
        Assert.Equal(",4", Column(2));
        Assert.Equal(",1", ColumnTypes(2));
    }

    [Fact]
    public void A2048ClearsItsColumnRaisesTheMultiplierAndEmptiesTheDiscards()
    {
        // Two 10s merge into the 2048 card, and the save starts with one card already on the
        // discard pile.
        Board(",10,1", new[] { ",10" }, s => s.discard = 1);
        Start();
        Do("drag deck column 1", "wait 1");
        // Making 2048 empties the column instead of leaving a card there.
        Assert.Equal("", Column(1));
        Assert.Equal(2, Game.GetMultiplier());
        Assert.Equal(0, Discard.GetCount());
        Assert.Contains("[sound] merge 2048", Output);
        Do("drag deck column 1");
        // The cleared column takes the next deck card, a 1, as its only card.
        Assert.Equal(",1", Column(1));
    }

    [Fact]
    public void TheDiscardPileTakesTwoCardsThenRefuses()
    {
        Board(",2,3");
        Start();
        Discard.discardTime = 2f;
        Do("drag deck discard");
        Assert.Equal(1, Discard.GetCount());
        Assert.StartsWith(",3,", Deck.GetCards());
        string deck = Deck.GetCards();
        // Refused in the cooldown, as when full: the card goes back and the deck stays.
        Do("drag deck discard");
        Assert.Equal(1, Discard.GetCount());
        Assert.Equal(deck, Deck.GetCards());
        // The deck's position plus pushDir is where its card rests, so the refused card went back.
        Assert.Equal(Deck.GetComponent<Transform>().position + Deck.pushDir, Deck.Discard().position);
        // This drop is taken, as the count of 2 below shows; the later one, past the cooldown, is
        // refused because the pile already holds two.
        Do("wait 1", "drag deck discard");
        deck = Deck.GetCards();
        Do("wait 2", "drag deck discard");
        Assert.Equal(2, Discard.GetCount());
        Assert.Equal(deck, Deck.GetCards());
        Assert.Equal(Deck.GetComponent<Transform>().position + Deck.pushDir, Deck.Discard().position);
    }

    [Fact]
    public void AVideoFreesADiscardSlotUpToTheLevelsLimit()
    {
        Board(",2,3", null, s => { s.CurrentLevel = 2; s.discard = 1; });
        Start();
        // Tapping the pile plays a rewarded video and frees a slot, taking the count from 1 to 0.
        Do("tap discard");
        Assert.Equal(0, Discard.GetCount());
        Assert.Contains("[ad] rewarded video", Output);
        // With the pile back at 1, a second tap leaves it at 1: at level 2 no further slot is
        // freed.
        Do("drag deck discard", "tap discard");
        Assert.Equal(1, Discard.GetCount());
    }

    [Fact]
    public void AnUndoCardGivesAnUndoThatPutsTheBoardBack()
    {
        // Type 0 makes the deck's first card an undo card.
        Board(",2,1", new[] { ",2" }, s => s.SpawnCardTypes = ",0,1");
        Start();
        Do("drag deck column 1");
        // The 2 merges with the 2 into a 3, and playing the undo card grants one undo.
        Assert.Equal(",3", Column(1));
        Assert.Equal(1, Game.GetAvailableUndo());
        // Undo restores the column, the deck's order and its card types, and uses up the undo.
        Do("tap undo");
        Assert.Equal(",2", Column(1));
        Assert.Equal(",2,1", Deck.GetCards());
        Assert.Equal(",0,1", Deck.GetCardTypes());
        Assert.Equal(0, Game.GetAvailableUndo());
    }

    [Fact]
    public void MergePointsRaiseTheLevel()
    {
        // Merging two 5s gives 64 points; 490 plus 64 is 554, past the 500 the assertion below
        // needs at level 1, so the level rises and 54 carries over.
        Board(",5,1", new[] { ",5" }, s => { s.CurrentLevel = 1; s.XPCount = 490; });
        Start();
        // Set after Start, so the reset to 0 checked below comes from the level-up during play.
        PlayerPrefs.SetInt("DiscardCount", 1);
        Do("drag deck column 1");
        Assert.Equal(2, Game.lvlSys.CurrentLevel);
        Assert.Equal(490 + 64 - 500, Game.lvlSys.XPCount);
        Assert.Contains("[sound] level up", Output);
        Assert.Equal(0, PlayerPrefs.GetInt("DiscardCount"));
    }

    [Fact]
    public void TheScoreEasesUpAndTheHighScoreLastsAcrossGames()
    {
        Board(",5,1", new[] { ",5" });
        Start();
        // Right after the drag onto column 1 merges the two 5s, the shown score has not yet
        // reached 64.
        GameHost.Drag(Game.slots[0].position);
        Assert.NotEqual("64", Game.scoreText[0].text);
        Do("wait 2");
        Assert.Equal("64", Game.scoreText[0].text);
        // Deleting the save makes the next Start a new game at score 0, while the 64 high score
        // survives.
        File.Delete(Path.Combine(dir, "MainSave.sav"));
        Start();
        Assert.Equal("0", Game.scoreText[0].text);
        Assert.Equal("64", Game.highScoreText[0].text);
    }

    [Fact]
    public void PausingSavesAndTheNextStartResumes()
    {
        // Every resumable value differs from a new game's, so each one shows whether it came back.
        Board(",2,3", new[] { ",4" }, s => { s.score = 30; s.CurrentLevel = 3; s.XPCount = 20; s.PowerupPoints = 30; s.UndoCount = 1; s.discard = 1; });
        Start();
        // One play, so only one undo snapshot is saved.
        Do("drag deck column 2", "pause");
        string deck = Deck.GetCards();
        Start();
        Assert.Equal("30", Game.scoreText[0].text);
        Assert.Equal(",4", Column(1));
        Assert.Equal(",2", Column(2));
        Assert.Equal(deck, Deck.GetCards());
        Assert.Equal(3, Game.lvlSys.CurrentLevel);
        Assert.Equal(20, Game.lvlSys.XPCount);
        Assert.Equal(30, Game.lvlSys.GetPowerupPoints());
        Assert.Equal(1, Discard.GetCount());
        Assert.Equal(1, Game.GetAvailableUndo());
        // Undo takes back the play made before the pause: column 2 empties and the deck returns to
        // ",2,3".
        Do("tap undo");
        Assert.Equal("", Column(2));
        Assert.Equal(",2,3", Deck.GetCards());
    }

    [Fact]
    public void AFullBoardEndsTheGameWhenNoVideoCanBeWatched()
    {
        // Columns 1 to 3 hold ten cards and column 4 nine ending in a 1, so the deck's 3 stacks
        // there and fills the board.
        Board(",3,1", new[] { NineCards + ",2", NineCards + ",2", NineCards + ",2", NineCards }, s => { s.score = 123; s.CurrentLevel = 3; });
        Start();
        // With no rewarded video to offer, the game ends as soon as the board fills.
        VoodooSauce.rewardedVideoAvailable = false;
        Assert.False(Game.endGame);
        Do("drag deck column 4");
        Assert.Contains("[sound] game over", Output);
        Assert.Contains("[sdk] game finished: 123", Output);
        MainSave save = SaveGameSystem.LoadGame("MainSave");
        // The saved game goes back to score 0 but keeps level 3.
        Assert.Equal(0, save.score);
        Assert.Equal(3, save.CurrentLevel);
        ClearOutput();
        // The output is cleared first, so the interstitial found is the one shown while the lose
        // scene loads during these ten seconds.
        Do("wait 10");
        Assert.Equal("3_Lose_Menu", SceneManager.GetActiveScene().name);
        Assert.Contains("[ad] interstitial", Output);
        Social.ShowLeaderboardUI();
        Assert.Contains("[leaderboard] highscores: 123", Output);
        Do("tap retry");
        // Retry starts an empty board at the kept level.
        Assert.Equal(3, Game.lvlSys.CurrentLevel);
        Assert.Equal("", Column(1));
    }

    [Fact]
    public void WatchingTheSecondChanceVideoTakesThreeCardsOffEachColumn()
    {
        // Rewarded videos are not turned off here, so filling the board opens the second-chance
        // panel.
        Board(",3,3", new[] { NineCards + ",2", NineCards + ",2", NineCards + ",2", NineCards });
        Start();
        Do("drag deck column 4");
        Assert.True(Game.secondChance.gameObject.activeSelf);
        Do("tap watch", "wait 2");
        // Each column loses its top three cards: ten become the seven shown, and column 4's
        // dropped 3 is among those removed.
        Assert.Equal(",1,2,1,2,1,2,1", Column(1));
        Assert.Equal(",1,2,1,2,1,2,1", Column(4));
        Do("drag deck column 1", "wait 6");
        // The next 3 stacks as an eighth card (pieces minus the leading empty one), and six
        // seconds later the game scene is still running.
        Assert.Equal(8, Column(1).Split(',').Length - 1);
        Assert.Equal("2_Game_Phone", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("tap decline")]
    [InlineData("wait 5")]
    public void DecliningOrLettingTheTimerRunOutEndsTheGame(string command)
    {
        Board(",3,1", new[] { NineCards + ",2", NineCards + ",2", NineCards + ",2", NineCards });
        Start();
        // Either declining or letting the panel's timer run its five seconds closes it and
        // finishes the game.
        Do("drag deck column 4", command);
        Assert.False(Game.secondChance.gameObject.activeSelf);
        Assert.Contains("[sdk] game finished", Output);
        Do("wait 10");
        Assert.Equal("3_Lose_Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EveryFourthLoadOfTheGameSceneShowsAnInterstitial()
    {
        Start();
        // Counting the start's own load, two reloads make three loads and no ad; one more makes
        // the fourth.
        LoadGameScene(2);
        Assert.DoesNotContain("[ad] interstitial", Output);
        LoadGameScene(1);
        Assert.Contains("GameRelaunch Ad Showing", Output);
        Assert.Contains("[ad] interstitial", Output);
    }

    [Theory]
    [InlineData(1920, 10f)]
    [InlineData(2160, 11.3f)]
    [InlineData(2280, 11.9f)]
    public void TheCameraFitsTheScreensAspectRatio(int height, float size)
    {
        // Set before Start; the expected sizes are 10 times height over 1920 rounded to one
        // decimal, as 2160 gives 11.25 and 2280 gives 11.875.
        Screen.height = height;
        Start();
        Assert.Equal(size, Camera.main.orthographicSize);
    }

    [Fact]
    public void ADraggedCardMakesWhatItIsOverGlow()
    {
        Start();
        Card root = Game.slots[0].GetComponent<Card>();
        Input.SetPointer(true, OnScreen(Deck.Discard().position));
        EngineHost.Frame();
        // Hovering while still pressed over column 1 for 0.3 seconds makes its root card glow,
        // with a selection haptic and the glow sound.
        Input.SetPointer(true, OnScreen(root.transform.position - Vector3.up * Game.pointerOffset));
        EngineHost.Run(0.3f);
        Assert.True(root.cardDropGlow.enabled);
        Assert.Contains("[haptic] Selection", Output);
        Assert.Contains("[sound] glow", Output);
        // Moving over the discard pile takes the glow off the column and puts it there.
        Input.SetPointer(true, OnScreen(Discard.transform.position - Vector3.up * Game.pointerOffset));
        EngineHost.Run(0.1f);
        Assert.False(root.cardDropGlow.enabled);
        Assert.True(Discard.cardDropGlow.enabled);
    }

    [Fact]
    public void TheThemeButtonSwitchesThemesAndTheChoiceIsKept()
    {
        ThemeSettings theme = Resources.Load<ThemeSettings>("ThemeSettings");
        Start();
        // The game opens in the light theme, with SecondaryColor behind the camera; the theme
        // button switches it to PrimaryColor.
        Assert.Equal(theme.SecondaryColor, Camera.main.backgroundColor);
        Do("tap menu", "tap theme");
        Assert.Equal(theme.PrimaryColor, Camera.main.backgroundColor);
        Assert.Equal(theme.PrimaryColor, Game.slots[0].GetComponent<Card>().border.color);
        Start();
        Assert.Equal(theme.PrimaryColor, Camera.main.backgroundColor);
        // Reopened dark, the scene stays as it was made: borders, glows, texts and icon dark.
        Card root = Game.slots[0].GetComponent<Card>();
        Assert.Equal(theme.PrimaryColor, root.border.color);
        Assert.Equal(theme.PrimaryColor, Deck.Discard().GetComponent<Card>().border.color);
        Assert.Equal(theme.SecondaryColor, root.cardDropGlow.color);
        Assert.Equal(theme.SecondaryColor, Game.scoreText[0].color);
        Assert.Equal(theme.SecondaryColor, Game.cardMultiplierSlot.score.color);
        Assert.Equal("light mode", GameHost.buttons["theme"].image.sprite.name);
    }

    [Fact]
    public void TheVibrationButtonCyclesHighLowOff()
    {
        Start();
        VibrationManager vibration = Global.instance.vibration;
        // From high, each tap steps to low, then off, then high again; the step to low is felt as
        // a MediumImpact.
        Do("tap vibration");
        Assert.Equal(VibrationManager.VibrationSetting.low, vibration.vibrationSetting);
        Assert.Contains("[haptic] MediumImpact", Output);
        Do("tap vibration");
        // Cleared after the tap to off, so only the drag's output is checked for haptics.
        ClearOutput();
        Do("drag deck column 1");
        Assert.Equal(VibrationManager.VibrationSetting.off, vibration.vibrationSetting);
        Assert.DoesNotContain("[haptic]", Output);
        Do("tap vibration");
        Assert.Equal(VibrationManager.VibrationSetting.high, vibration.vibrationSetting);
    }

    [Fact]
    public void TheVibrationButtonHidesWithoutHaptics()
    {
        // With haptics unsupported from the start, the button is hidden and vibration is off.
        MMVibrationManager.supported = false;
        Start();
        Assert.False(GameHost.buttons["vibration"].gameObject.activeSelf);
        Assert.Equal(VibrationManager.VibrationSetting.off, Global.instance.vibration.vibrationSetting);
    }

    [Fact]
    public void EventsPlayTheirSoundsAndTheMusicButtonRestartsTheMusic()
    {
        // Column 2 is empty, so the first 2 stacks there without merging; the second 2 merges with
        // column 1's 2.
        Board(",2,2", new[] { ",2" });
        Start();
        ClearOutput();
        Do("drag deck column 2", "drag deck column 1", "tap menu", "tap music");
        // Only sound and music lines are kept, in order; the menu tap plays its sound and the
        // music tap starts the music again.
        Assert.Equal(new[] { "[sound] glow", "[sound] no merge", "[sound] glow", "[sound] merge", "[sound] no merge", "[sound] menu", "[music] music" },
            Output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[sound]") || l.StartsWith("[music]")));
    }

    [Fact]
    public void TheMenuButtonShowsAndHidesTheMenuButtonsTogether()
    {
        Start();
        string[] menu = { "theme", "music", "purchase" };
        Assert.All(menu, b => Assert.False(GameHost.buttons[b].gameObject.activeSelf));
        Do("tap menu");
        Assert.All(menu, b => Assert.True(GameHost.buttons[b].gameObject.activeSelf));
        Do("tap menu");
        Assert.All(menu, b => Assert.False(GameHost.buttons[b].gameObject.activeSelf));
    }

    [Fact]
    public void SignInComesASecondAfterStartAndTheLeaderboardHandlerReachesTheService()
    {
        Start();
        Assert.Contains("SocialMan Authenticated for Player", Output);
        Assert.False(GameHost.buttons["leaderboard"].gameObject.activeSelf);
        // The leaderboard button is hidden, so its click handler is called directly to check that
        // it reaches the leaderboard service.
        GameHost.buttons["leaderboard"].onClick.Invoke();
        Assert.Contains("[leaderboard]", Output);
        GameHost.buttons["restore"].onClick.Invoke();
        Assert.Contains("[store] restore: nothing owned", Output);
    }

    [Fact]
    public void OnlyACompletedPurchaseRemovesInterstitials()
    {
        Start();
        Do("tap menu", "tap purchase");
        Assert.Contains("[store] purchase remove_ads: not paid", Output);
        // The store always answers unpaid, so the completion is delivered by calling the purchase
        // handler directly.
        Global.instance.IAP.OnPurchaseComplete("remove_ads");
        LoadGameScene(3);
        // The fourth load still reaches the relaunch ad point, but with ads removed no
        // interstitial plays.
        Assert.Contains("GameRelaunch Ad Showing", Output);
        Assert.DoesNotContain("[ad] interstitial", Output);
    }

    [Fact]
    public void WipeDataClearsPreferencesAndWritesABlankSave()
    {
        Board(",5,1", new[] { ",5" }, s => s.CurrentLevel = 4);
        Start();
        Do("drag deck column 1");
        Game.WipeData();
        Assert.False(PlayerPrefs.HasKey("HighScore"));
        MainSave save = SaveGameSystem.LoadGame("MainSave");
        Assert.Equal(1, save.CurrentLevel);
        Assert.Equal(0, save.score);
        // A blank column is saved as a lone comma.
        Assert.Equal(",", save.slots[0]);
    }

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer)]
    [InlineData(RuntimePlatform.WebGLPlayer)]
    public void TextFilesAreWrittenAndReadBack(RuntimePlatform platform)
    {
        Start(desktop: true);
        Application.platform = platform;
        Application.absoluteURL = "https://cards.example/play/index.html";
        // With false the file is overwritten and with true it is appended to; the string and each
        // list item become lines of their own.
        HandleTextFile.WriteString("notes", "first", false);
        HandleTextFile.WriteString("notes", new List<string> { "second", "third" }, true);
        // Carriage returns are dropped, so the check holds for either line ending.
        Assert.Equal("first\nsecond\nthird\n", HandleTextFile.ReadString("notes").Replace("\r", ""));
        HandleTextFile.WriteString("notes", "only", false);
        Assert.Equal("only\n", HandleTextFile.ReadString("notes").Replace("\r", ""));
        // A file never written reads back as an empty string.
        Assert.Equal("", HandleTextFile.ReadString("missing"));
    }

    [Theory]
    [InlineData(1080, 2280, "Phone", "2_Game_X")]
    [InlineData(1536, 2048, "iPad8,1", "2_Game_Pad")]
    [InlineData(1080, 1920, "Phone", "2_Game_Phone")]
    public void LoadGamePicksTheSceneForTheScreen(int width, int height, string model, string scene)
    {
        Start();
        // Set after Start, so only the reload below picks its scene from them: 1080 by 2280 gives
        // the X scene, an iPad model the Pad scene, 1080 by 1920 the Phone one.
        Screen.width = width;
        Screen.height = height;
        SystemInfo.deviceModel = model;
        LoadGameScene(1);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Each reload leaves exactly one GameManager.
        Assert.Single(Object.FindObjectsOfType<GameManager>());
    }
}
