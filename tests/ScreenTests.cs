/*
 * Tests the screens around the board: the start language, the start menu, the tutorial, music,
 * victory and defeat, the shop, the level map and popup, saving across a restart, and the
 * leaderboard. Each test starts a fresh program through Game.Start, directly or through Defeat. It
 * then checks Program.Show's text dump ("screens:", "music:" and "sounds:" lines), TextMeshPro
 * texts, PlayerPrefs and Global fields. Win and Defeat force an ending by setting the board's
 * StateGame to 1 or 2 after preparing the score, stars or lives, then wait for the ending screen.
 */
using UnityEngine;
using Xunit;

/// The start, the menus, saving, music and the leaderboard.
public class ScreenTests
{
    [Fact]
    public void StartScreenInSystemLanguage()
    {
        string[] langs = { "ru_RU.UTF-8", "it_IT.UTF-8", "ja_JP.UTF-8" };
        // These are the dialog indexes expected for each locale, which Start passes in through
        // LC_ALL. English-locale tests elsewhere read index 1.
        int[] picked = { 0, 5, 1 };
        for (int i = 0; i < langs.Length; i++)
        {
            Game.Start(langs[i]);
            Assert.Equal(Global.dialog_help[picked[i]], Game.Text("help"));
            Assert.Equal(Global.dialog_arcade[picked[i]], Game.Text("arcade-label"));
            Assert.Contains("music: music-menu", Program.Show());
        }
    }

    [Fact]
    public void StartMenu()
    {
        Game.Start();
        // Each click on music toggles it; a second click brings the menu track back.
        Program.Click("music");
        Assert.Contains("music: none", Program.Show());
        Assert.Equal("music-off", Game.Find("music-icon").GetComponent<SpriteRenderer>().sprite.name);
        Program.Click("music");
        Assert.Contains("music: music-menu", Program.Show());
        Assert.Contains("leaderboard", Game.Output(() => Program.Click("leaders")));
        // Logic mode sets select_arcadelogicgame to 1 and opens the board with the tutorial on
        // top.
        Program.Click("logic");
        Program.Wait(1);
        Assert.Equal(1, Global.select_arcadelogicgame);
        Assert.StartsWith("screens: board, tutorial", Program.Show());

        Game.Start();
        // With level_open saved as 2, arcade opens the map, whereas a fresh start goes to the
        // tutorial.
        Game.Map(2);
        Assert.Equal(0, Global.select_arcadelogicgame);
        Assert.StartsWith("screens: map\n", Program.Show());
    }

    [Fact]
    public void TutorialStepsThroughSimonIntoLevel1()
    {
        Game.Start();
        Program.Click("arcade");
        Program.Wait(1);
        Assert.Equal(Global.dialog_cat_saimon[1], Game.Text("simon"));
        string[][] lines = { Global.dialog_cat_saimon2, Global.dialog_cat_saimon3, Global.dialog_cat_saimon4, Global.dialog_cat_saimon5,
            Global.dialog_cat_saimon6, Global.dialog_cat_saimon7, Global.dialog_cat_saimon8, Global.dialog_cat_saimon9 };
        Vector3 pointer = Game.mc.ObjAll[4].transform.position;
        // Each of the eight next clicks shows the following Simon line.
        foreach (string[] line in lines)
        {
            Program.Click("next");
            Assert.Equal(line[1], Game.Text("simon"));
        }
        // Compares ObjAll[13]'s current x with ObjAll[4]'s x recorded at the start of the
        // tutorial.
        Assert.NotEqual(pointer.x, Game.mc.ObjAll[13].transform.position.x);
        // The ninth next, the same count PlayLevel1 uses, leaves the tutorial for level 1.
        Program.Click("next");
        Program.Wait(0.5f);
        Assert.StartsWith("screens: board\nmusic: music-game\n", Program.Show());
        Assert.Equal(0, Global.select_level);
        Assert.Equal(0, Game.board.StateGame);
    }

    [Fact]
    public void SameTrackKeepsPlayingAfterAReplacement()
    {
        Game.Start();
        Game.PlayLevel1();
        Assert.Contains("music: music-game\n", Program.Show());
        GameObject playing = Game.Find("music-game");
        // Asking for the track that is already playing must not destroy its object.
        Game.mc.setMusic(5);
        Program.Frame(false);
        Assert.True(playing);
    }

    static void Win(int score, int stars)
    {
        Global.num_score = score;
        Global.star_level = stars;
        // StateGame 1 ends the level as a win; the 2 s wait lets the victory screen open.
        Game.board.StateGame = 1;
        Program.Wait(2);
    }

    [Fact]
    public void VictoryKeepsStarsAndRecordAndContinuesToTheShop()
    {
        Game.Start();
        Game.PlayLevel1();
        Win(120, 25);
        string screen = Program.Show();
        Assert.StartsWith("screens: board, victory\nmusic: music-victory\n", screen);
        Assert.Contains("new-record: 120", screen);
        Assert.Equal(2, Game.mc.ObjAll[21].transform.localScale.z);
        // 25 stars rates 3, and a score of 120 over no record sets the record.
        Assert.Equal(3, Global.num_star_level[0]);
        Assert.Equal(120, Global.num_score_level[0]);
        Program.Click("continue");
        Program.Wait(0.5f);
        Assert.True(Game.Shown("shop"));
        // Continue advances to level index 1, opens level 2 and adds the score to the total saved
        // under "score".
        Assert.Equal(1, Global.select_level);
        Assert.Equal(2, Global.open_level);
        Assert.Equal(120, Global.score_all_game);
        Assert.Equal(120, PlayerPrefs.GetInt("score", 0));
    }

    [Fact]
    public void VictoryRules_RecordOnATieBestStarsKeptUnlockOnlyFromTheHighestLevel()
    {
        Game.Start();
        Game.PlayLevel1();
        Global.num_score_level[0] = 90;
        Global.num_star_level[0] = 3;
        Global.open_level = 3;
        // 90 ties the record and still shows as new. The 5 stars rate only 1, so the stored 3
        // stays.
        Win(90, 5);
        Assert.Contains("new-record: 90", Program.Show());
        Assert.Equal(3, Global.num_star_level[0]);
        Program.Click("continue");
        // Level index 0 is not the highest open level, so winning it leaves open_level at 3.
        Assert.Equal(3, Global.open_level);

        Game.Start();
        Game.PlayLevel1();
        Global.num_score_level[0] = 90;
        Win(50, 0);
        Assert.Null(Game.Find("new-record"));
        Assert.Equal(90, Global.num_score_level[0]);
    }

    [Fact]
    public void StarRating_ShareOfTheLevelsStars()
    {
        Game.Start();
        Game.PlayLevel1();
        int[] stars = { 20, 19, 13, 12, 5, 4 };
        // The ratings change between 19 and 20, between 12 and 13, and between 4 and 5 stars.
        int[] rating = { 3, 2, 2, 1, 1, 0 };
        for (int i = 0; i < stars.Length; i++)
        {
            Global.star_level = stars[i];
            Assert.Equal(rating[i], Game.board.return_num_starvictory());
        }
    }

    static void Defeat(params int[] items)
    {
        Game.Start();
        Game.PlayLevel1(false, items);
        // Defeat: on the last life, StateGame 2 ends the level as a loss.
        Global.cat_life = 1;
        Game.board.StateGame = 2;
        Program.Wait(0.5f);
    }

    [Fact]
    public void DefeatResetsLivesAndPowerUpsThenShop()
    {
        Defeat(1, 2, 3, 4);
        string screen = Program.Show();
        Assert.StartsWith("screens: board, defeat\nmusic: music-defeat\n", screen);
        Assert.Contains("defeat-title: Defeat", screen);
        // Defeat restores 3 lives and zeroes every power-up count that was saved.
        Assert.Equal(3, Global.cat_life);
        Assert.Equal(new int[4], Global.item_game);
        Program.Click("toshop");
        Program.Wait(0.5f);
        Assert.StartsWith("screens: board, shop\nmusic: music-shop\n", Program.Show());
    }

    [Fact]
    public void ShopSelectsBuysRefusesAndSaves()
    {
        Defeat();
        Global.num_monet = 100;
        Program.Click("toshop");
        Program.Wait(0.5f);
        Program.Show();
        // The first click only selects slot3 and shows its text; clicking the selected slot again
        // buys it.
        Program.Click("slot3");
        Assert.Equal(Global.dialog_shop3[1], Game.Text("shop-text"));
        Assert.Equal(0, Global.item_game[0]);
        Program.Click("slot3");
        Assert.Equal(1, Global.item_game[0]);
        // One slot3 purchase costs 30 coins, so 100 becomes 70 and a second buy leaves 40.
        Assert.Equal("70", Game.Text("shop-coins"));
        Program.Click("buy");
        Assert.Equal(2, Global.item_game[0]);
        Assert.Equal(40, Global.num_monet);

        Program.Click("slot2");
        // slot2 is refused at 40 coins, so lives stay at 3.
        Program.Click("buy");
        Assert.Equal(40, Global.num_monet);
        Assert.Equal(3, Global.cat_life);
        Global.num_monet = 100;
        Global.cat_reaction = 10;
        Program.Click("slot1");
        // Even with 100 coins, slot1 is refused when cat_reaction is 10, and nothing is charged.
        Program.Click("buy");
        Assert.Equal(100, Global.num_monet);
        Assert.Equal(10, Global.cat_reaction);
        Assert.Contains("sounds: button, buy, button, buy, button, refused, button, refused\n", Program.Show());

        Program.Click("exit");
        Program.Wait(1);
        Assert.True(Game.Shown("map"));
        // Leaving the shop saved item_game0 as 2.
        Assert.Equal(2, PlayerPrefs.GetInt("item_game0", 0));
    }

    [Fact]
    public void ShopSlotsMapToTheirCounters()
    {
        Defeat();
        Program.Click("toshop");
        Program.Wait(0.5f);
        Global.num_monet = 1000;
        // One buy of each slot: slot2 adds a life, slots 3 to 6 add one each to item_game 0 to 3,
        // and slot1 sets cat_reaction to 1. Together they cost 300 coins.
        foreach (int slot in new int[] { 2, 3, 4, 5, 6, 1 })
        {
            Program.Click("slot" + slot);
            Program.Click("buy");
        }
        Assert.Equal(1, Global.cat_reaction);
        Assert.Equal(4, Global.cat_life);
        Assert.Equal(new int[] { 1, 1, 1, 1 }, Global.item_game);
        Assert.Equal(1000 - 300, Global.num_monet);
    }

    [Fact]
    public void LevelMapAndPopup()
    {
        Game.Start();
        PlayerPrefs.SetInt("num_star_level0", 2);
        PlayerPrefs.SetInt("num_score_level1", 77);
        Game.Map(3);
        string screen = Program.Show();
        // With 3 levels open, labels run up to 3 and level 4 is drawn at half alpha.
        Assert.Contains("textlevel: 3\n", screen);
        Assert.DoesNotContain("textlevel: 4\n", screen);
        Assert.Equal(0.5f, Game.Find("level4").GetComponent<SpriteRenderer>().color.a);
        Transform stars = Game.Find("level1").transform.FindChild("allstar");
        // The 2 stars saved for level index 0 light star2 fully and leave star3 at 0.2 alpha.
        Assert.Equal(1, stars.FindChild("star2").GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0.2f, stars.FindChild("star3").GetComponent<SpriteRenderer>().color.a);

        // Clicking a locked level opens no popup.
        Program.Click("level4");
        Assert.Null(Game.Find("popup"));
        Program.Click("level2");
        Assert.Equal("Level 2", Game.Text("popup-level"));
        // The popup for level 2 shows the record saved under num_score_level1.
        Assert.Equal("77", Game.Text("popup-record"));
        Program.Click("popup-close");
        Program.Wait(1);
        Assert.Null(Game.Find("popup"));
        Program.Click("level2");
        Program.Click("popup-play");
        Program.Wait(0.5f);
        Assert.StartsWith("screens: board\n", Program.Show());
        Assert.Equal(1, Global.select_level);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Game.Start();
        Game.PlayLevel1(false, 0, 0, 2);
        Win(30, 25);
        Program.Click("continue");
        // keepSave reloads the saved prefs file into the new start, so progress and power-ups come
        // back.
        Game.Start(keepSave: true);
        Program.Click("arcade");
        Program.Wait(1.5f);
        Assert.True(Game.Shown("map"));
        Assert.Equal(30, Global.score_all_game);
        Assert.Equal(3, Global.num_star_level[0]);
        Assert.Equal(30, Global.num_score_level[0]);
        Assert.Equal(2, Global.item_game[2]);
    }

    [Fact]
    public void EachScreenPlaysItsTrackUnlessMusicIsOff()
    {
        Defeat();
        Program.Click("toshop");
        Program.Wait(0.5f);
        Assert.Contains("music: music-shop", Program.Show());
        Program.Click("exit");
        Program.Wait(1);
        Assert.Contains("music: music-map", Program.Show());
        // Turning music off on the map keeps it off on the board that starts next.
        Program.Click("map-music");
        Assert.Contains("music: none", Program.Show());
        Assert.Null(Game.Find("map-music-on"));
        Program.Click("level1");
        Program.Click("popup-play");
        Assert.Contains("music: none", Program.Show());
    }

    [Fact]
    public void LeaderboardShowsTheSubmittedScore()
    {
        Game.Start();
        PlayerPrefs.SetInt("score", 250);
        // Opens the map and the popup of level 1, which must be closed before the leaderboard
        // button can be reached; the printed output must include the saved 250.
        Game.Map(2, 1);
        Assert.Contains("250", Game.Output(() =>
        {
            Program.Click("popup-close");
            Program.Wait(1);
            Program.Click("map-leaders");
        }));
    }
}
