/*
 * Tests the match-3 board through the Game helpers. Each test starts a fresh program, either
 * directly or through Play, and lays known tile layouts with Lay. It then drives swaps, clicks and
 * timed waits through Program and checks the rows, counters, texts and screens. In Program.Rows(),
 * index 0 is board row 1 (the bottom row), a lowercase letter is a caged ("Electric") tile, and
 * '*' is a placed piece. Tests share process-wide Global and PlayerPrefs state, which Game.Start
 * resets and Game.cs runs without parallelism.
 */
using System;
using UnityEngine;
using Xunit;

/// The board.
public class BoardTests
{
    /// <summary>
    /// Enters level 1 with the items saved as item_game0, 1 and so on, then lays OneMove so the
    /// board holds exactly its single known move.
    /// </summary>
    static void Play(bool logic = false, params int[] items)
    {
        Game.Start();
        Game.PlayLevel1(logic, items);
        // Only the enemy's look changes to cat H; it keeps the lives the level gave it.
        Game.Enemy('H', Global.cat_life_enemey);
        Game.Lay(Game.OneMove);
    }

    /// The matched tiles fly at the enemy and hit it in about half a second.
    static void Hits()
    {
        Program.Wait(1);
    }

    [Fact]
    public void SwapClearsThreeSwapsBackOrIsRefusedAndNewTilesFallIn()
    {
        Play();
        // Tiles (4,1) and (5,1) hold C and D, so row 1 becomes EEBDCABC, which has no three in a
        // row, and the swap goes back.
        Program.Swap(4, 1, 5, 1);
        // These cells are two columns apart, so they are not neighbours and the swap is refused
        // outright.
        Program.Swap(1, 2, 3, 2);
        Program.Wait(1);
        Assert.Equal("EEBCDABC", Program.Rows()[0]);
        Assert.Equal("BCEABCDA", Program.Rows()[1]);

        int score = Global.num_score, coins = Global.num_monet;
        // This is OneMove's move: E drops to (3,1) and completes E E E in row 1, which the asserts
        // expect to give +6 score and +3 coins.
        Program.Swap(3, 2, 3, 1);
        Program.Wait(0.1f);
        Assert.Equal(score + 6, Global.num_score);
        Assert.Equal(coins + 3, Global.num_monet);
        Assert.Contains("textmoneyanimate: +3$", Program.Show());
        Game.Settle();
        // Settle waits for the refill, so none of the five laid rows may still show an empty '.'
        // cell.
        foreach (string row in Program.Rows().AsSpan(0, 5).ToArray()) Assert.DoesNotContain(".", row);
    }

    [Fact]
    public void SwapOntoATileAtXZeroTakesItsFirstLeg()
    {
        Game.Start();
        // This must come after Start, which resets dx to 0. Shifting both the Tile lookup and the
        // board by 0.5 puts tile (4,1) exactly at x 0.
        Game.dx = 0.5f;
        Game.board.transform.position = new Vector3(0.5f, 0, 0);
        Game.PlayLevel1();
        Game.Lay(Game.NoMove);
        Transform from = Game.Tile(5, 1), onto = Game.Tile(4, 1);
        Assert.Equal(0, onto.position.x);
        // A press on (5,1), a held move over (4,1) and a release there make one drag swap.
        Engine.Frame(Program.step, from.position, true);
        Engine.Frame(Program.step, onto.position, true);
        Engine.Frame(Program.step, onto.position, false);
        Program.Wait(0.2f);
        bool moved = false;
        foreach (Transform clone in Game.board.goZonaAnimate.transform)
            if (clone.GetComponent<catanimate>().pspritecat[0] == Game.Cat('D') && clone.position.x < 0.9f) moved = true;
        Assert.True(moved);
    }

    [Fact]
    public void SwapRules_NeighboursOnlyAndNoCagedTile()
    {
        Play();
        Program.Swap(1, 1, 2, 2);
        Program.Swap(1, 1, 3, 1);
        // Naming a tile "Electric" cages it, and a swap from a caged tile must start no animation.
        Game.Tile(2, 1).name = "Electric";
        Program.Swap(2, 1, 3, 1);
        Assert.Equal(0, Game.Count(Game.board.goZonaAnimate));
        // The lowercase e is the caged tile at (2,1), which is still in place.
        Assert.Equal("EeBCDABC", Program.Rows()[0]);
    }

    /// <summary>
    /// Lays the rows and swaps column's row-2 tile down into row 1. The 0.1 s wait is long enough
    /// for matched tiles to appear in goZonaDestroy.
    /// </summary>
    static void Match(string[] rows, int column = 3)
    {
        Game.Lay(rows);
        Program.Swap(column, 2, column, 1);
        Program.Wait(0.1f);
    }

    [Fact]
    public void MatchRules_CagedTileOrOneAboveTheLineDoesNotMatch()
    {
        Play();
        // Caging the E at (1,1) leaves only two free E tiles, so there is no match.
        Game.Tile(1, 1).name = "Electric";
        Match(Game.OneMove);
        Assert.Equal(0, Game.Count(Game.board.goZonaDestroy));

        Game.Tile(1, 1).name = "Ball";
        Game.Lay(Game.OneMove);
        foreach (int column in new int[] { 1, 2 })
        {
            Transform t = Game.Tile(column, 1);
            // Making the tiles kinematic stops them from falling back. Lifted to y 3.8, the E
            // tiles of columns 1 and 2 sit off the line the swap completes.
            t.GetComponent<Rigidbody2D>().isKinematic = true;
            t.position = new Vector3(t.position.x, 3.8f, 0);
        }
        Program.Swap(3, 2, 3, 1);
        Program.Wait(0.1f);
        Assert.Equal(0, Game.Count(Game.board.goZonaDestroy));
    }

    [Fact]
    public void EnemyTakesHitsAndIsReplacedByTheNextCat()
    {
        Play();
        Game.Enemy('E', 5);
        int kills = int.Parse(Game.Text("kills"));
        // The enemy looks like cat E, so this E E E match hits it: 5 lives drop to 2.
        Match(Game.OneMove);
        Hits();
        Assert.Equal(2, Global.cat_life_enemey);
        Assert.Equal("2", Game.Text("textheartenemey"));

        Game.Settle();
        // Taken after Settle, goObject[2]'s cat is expected to become the next enemy's look.
        Sprite next = Game.board.goObject[2].GetComponent<catanimate>().pspritecat[0];
        // With 2 lives the same match kills this enemy, which moves kills down by one and brings
        // in an enemy with at least 3 lives.
        Game.Enemy('E', 2);
        Match(Game.OneMove);
        Hits();
        Assert.Equal(next, Game.board.goObject[4].GetComponent<catanimate>().pspritecat[0]);
        Assert.Equal((kills - 1).ToString(), Game.Text("kills"));
        Assert.True(Global.cat_life_enemey >= 3);
    }

    [Fact]
    public void TheLastEnemyWinsTheLevel()
    {
        Play();
        // Counts the kills text down to 0. Each round a one-life enemy dies to a single match, and
        // the round after the last one shows victory.
        for (int kill = int.Parse(Game.Text("kills")) - 1; kill >= 0; kill--)
        {
            Game.Settle();
            Game.Enemy('E', 1);
            Match(Game.OneMove);
            Hits();
            Assert.Equal(kill.ToString(), Game.Text("kills"));
        }
        Assert.True(Game.Shown("victory"));
    }

    [Fact]
    public void RunningOutCostsALifeAndTheLastOneLoses()
    {
        Play();
        Global.cat_life = 2;
        // Waits up to 200 s, one second at a time, until the clock runs out and a life is lost.
        for (int i = 0; i < 200 && Global.cat_life == 2; i++) Program.Wait(1);
        Assert.Equal(1, Global.cat_life);
        Assert.Equal(0, Game.board.StateGame);
        // The clock restarts from the enemy's lives times four seconds, less up to one second
        // already passed. For example, 10 lives gives 39 to 40.
        Assert.InRange(Game.Seconds(), Global.cat_life_enemey * 4 - 1, Global.cat_life_enemey * 4);
        for (int i = 0; i < 200 && !Game.Shown("defeat"); i++) Program.Wait(1);
        Assert.True(Game.Shown("defeat"));
    }

    [Fact]
    public void LimitRules_MovesCountOnlyMatchingSwaps()
    {
        Play(true);
        // In logic mode the limit is the starting lives rounded down to a multiple of 3, so 10
        // lives gives "9".
        Assert.Equal((Game.lives / 3 * 3).ToString(), Game.limit);
        int moves = int.Parse(Game.Text("clock"));
        Program.Swap(4, 1, 5, 1);
        Program.Wait(1);
        // A swap that goes back does not use up a move.
        Assert.Equal(moves.ToString(), Game.Text("clock"));
        Match(Game.OneMove);
        Assert.Equal((moves - 1).ToString(), Game.Text("clock"));
    }

    /// <summary>
    /// Row 1 is EEBEEABC with an E at (3,2) above the B, so Match's swap makes five E tiles in
    /// columns 1 to 5.
    /// </summary>
    static readonly string[] FiveInARow = { "DABCDABC", "BCDABCDA", "DABCDABC", "BCEABCDA", "EEBEEABC" };

    [Fact]
    public void ClearingFiveAtOnceAddsAStar()
    {
        Play();
        Global.star_level = 0;
        Match(FiveInARow);
        Assert.Equal(1, Global.star_level);
        // 64/25 is 2.56, compared to three decimal places.
        Assert.Equal(64f / 25, Game.board.goObject[11].transform.localScale.x, 3);
        Assert.Contains("stars", Program.Show());
    }

    [Fact]
    public void HintAfterFiveSecondsAndANewDealWithNoMove()
    {
        Play();
        int hints = 0;
        for (int i = 0; i < 180 && hints == 0; i++)
        {
            // Runs single frames, up to 180 of them, until hint effects appear, then expects three
            // of them at once.
            Program.Frame(false);
            foreach (GameObject go in Engine.All())
                if (go.name == "effect-hint(Clone)") hints++;
        }
        Assert.Equal(3, hints);

        Game.Lay(Game.NoMove);
        Transform old = Game.Tile(1, 1);
        Program.Wait(8);
        // A destroyed Unity object converts to false, so this shows that the old deal was replaced
        // after 8 s with no move.
        Assert.False(old);
        Game.Settle();
        // A full new deal is 5 rows of 8, which is 40 tiles.
        Assert.Equal(40, Game.Count(Game.board.goZonaBalls));
    }

    [Fact]
    public void CagesOnLevelsWithACageChance()
    {
        Game.Start(seed: 3);
        // Saving a record for level index 10 and opening 11 levels lets level 11 be picked from
        // the map.
        PlayerPrefs.SetInt("num_score_level10", 1);
        Game.Map(11, 11);
        Program.Click("popup-play");
        Game.Settle();
        Assert.Equal(5, Game.board.ElectricRandom);
        int cages = 0;
        foreach (string row in Program.Rows())
            foreach (char c in row)
                if (char.IsLower(c)) cages++;
        Assert.True(cages > 0);
    }

    [Fact]
    public void PowerUpsActOnTheCellNearestTheirButton()
    {
        // The saved counts are key 1, yarn 2, star 1 and dynamite 1, by item_game index 0 to 3.
        Play(false, 1, 2, 1, 1);
        Game.Tile(1, 1).name = "Electric";
        Game.Tile(6, 3).name = "Electric";
        Program.Click("key");
        // Row 1 and row 3 no longer show lowercase letters, so the key freed both cages.
        Assert.Equal("EEBCDABC", Program.Rows()[0]);
        Assert.Equal("DABCDABC", Program.Rows()[2]);
        Assert.Null(Game.Find("key"));

        Transform yarn = Game.Tile(3, 1);
        Program.Click("yarn");
        Program.Wait(1);
        Assert.False(yarn);
        // The yarn count drops from 2 to 1 and the yarn removed tile (3,1).
        Assert.Equal("1", Game.Text("yarn-count"));
        Game.Settle();

        // These four cells are (7,1) and its neighbours; (6,2) is diagonal to it and must survive.
        Transform[] star = { Game.Tile(7, 1), Game.Tile(6, 1), Game.Tile(8, 1), Game.Tile(7, 2) };
        Transform spared = Game.Tile(6, 2);
        Program.Click("star");
        Program.Click("dynamite");
        Program.Wait(1.5f);
        foreach (Transform t in star) Assert.False(t);
        Assert.True(spared);
        // Index 4 is column 5, where the piece now sits as '*'.
        Assert.Equal('*', Program.Rows()[0][4]);
        // Both buttons had a count of 1, so using them hides them.
        Assert.Null(Game.Find("dynamite"));
        Assert.Null(Game.Find("star"));
    }

    [Fact]
    public void Dynamite_GoesOffBesideACagedTile()
    {
        Play(false, 0, 0, 1);
        Game.Tile(4, 1).name = "Electric";
        // These blast cells lie around the caged tile (4,1), which must survive.
        Transform[] blast = { Game.Tile(3, 1), Game.Tile(3, 2), Game.Tile(4, 2) };
        Transform caged = Game.Tile(4, 1);
        Engine.TakeSounds();
        Program.Click("dynamite");
        Program.Wait(3);
        foreach (Transform t in blast) Assert.False(t);
        Assert.True(caged);
        Assert.Contains("explosion", Engine.TakeSounds());
        // After going off, the dynamite leaves no '*' in row 1.
        Assert.DoesNotContain('*', Program.Rows()[0]);
    }

    [Fact]
    public void Hint_ProbesPastAPieceAndDealsAgainWithNoMove()
    {
        Play(false, 0, 0, 1);
        // NoMove with the dynamite piece added still offers no swap, so the hint check looks past
        // the piece and a new deal follows.
        Game.Lay(Game.NoMove);
        Program.Click("dynamite");
        Program.Wait(1.5f);
        Assert.Equal('*', Program.Rows()[0][4]);
        Transform old = Game.Tile(1, 1);
        Program.Wait(7);
        Assert.False(old);
    }

    [Fact]
    public void MilkRoundEndsWhenTheMilkLandsOnABox()
    {
        Game.Start();
        // A record on level index 5 together with 6 open levels makes level 6 playable from the
        // map.
        PlayerPrefs.SetInt("num_score_level5", 1);
        Game.Map(6, 6);
        Program.Click("popup-play");
        Program.Wait(0.5f);
        Assert.Equal(Global.dialog_milk[1], Game.Text("milk-text"));
        Program.Click("close");
        Program.Wait(1);
        Assert.StartsWith("screens: board\n", Program.Show());
        Assert.Null(Game.Find("enemy"));
        Assert.Equal("Milk", Game.Text("enemy-name"));
        Game.Settle();
        // Row 1 is a row of boxes, shown as '#'.
        Assert.Equal("########", Program.Rows()[0]);
        int column = -1, row = -1;
        // Rows()[r] is board row r+1, so this finds the milk's string column and its row index.
        for (int r = 1; r < 8; r++)
            if (Program.Rows()[r].IndexOf('M') >= 0) { row = r; column = Program.Rows()[r].IndexOf('M'); }
        Assert.True(row >= 1);
        Assert.True(Game.board.milk_creat);
        Assert.InRange(Game.Seconds(), 50, 60);
        // Tile columns are 1-based, so string column c is Tile column c+1. If M is at Rows()[3]
        // (row 4), rows 3 and 2 below it are destroyed and the milk drops onto the boxes.
        for (int r = row; r >= 2; r--) Game.board.destroy_klubok(Game.Tile(column + 1, r).gameObject);
        Program.Wait(2);
        Assert.Contains("milk", Program.Show());
        Assert.True(Game.Shown("enemy"));
        Assert.Null(Game.Find("milk-panel"));
        Assert.False(Game.board.milk_creat);
    }

    [Fact]
    public void FriendGiftGivesAPowerUp()
    {
        Play();
        // Clearing the record that PlayLevel1 saved lets the friend's gift open after this win.
        Global.num_score_level[0] = 0;
        Global.star_level = 3;
        Match(FiveInARow);
        Program.Wait(0.5f);
        Assert.StartsWith("screens: board, gift\n", Program.Show());
        Assert.Equal(Global.dialog_podarok[1], Game.Text("gift-title"));
        // item_game[2] is dynamite, as the gift picture confirms; it started at 0, so the gift
        // adds 3 to 5.
        Assert.InRange(Global.item_game[2], 3, 5);
        Assert.Equal("gift-dynamite", Game.Find("gift-picture").GetComponent<SpriteRenderer>().sprite.name);
        Program.Click("take");
        Program.Wait(0.2f);
        Assert.StartsWith("screens: board\n", Program.Show());
        Assert.Equal(0, Game.board.StateGame);
    }

    [Fact]
    public void WeatherAtALevelStart()
    {
        Game.Start();
        int rain = 0, snow = 0;
        for (int i = 0; i < 400; i++)
        {
            // Re-runs the level start 400 times with seed 1. Rain and snow must never show
            // together, and each must come up somewhere between 35 and 85 times.
            Game.board.init_level(3, 0, 5, 3, 0);
            bool r = Game.board.goEffectPogoda[0].activeSelf, s = Game.board.goEffectPogoda[1].activeSelf;
            Assert.False(r && s);
            if (r) rain++;
            if (s) snow++;
        }
        Assert.InRange(rain, 35, 85);
        Assert.InRange(snow, 35, 85);
    }
}
