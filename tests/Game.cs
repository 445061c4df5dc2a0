using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using TMPro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Drives the game as the program does: a fresh process, frames, clicks and swaps.
static class Game
{
    /// Five rows (top first) in which no swap makes three in a row.
    public static readonly string[] NoMove = { "DABCDABC", "BCDABCDA", "DABCDABC", "BCDABCDA", "DABCDABC" };
    /// NoMove with one move: E from (3,2) down to (3,1) makes E E E in row 1.
    public static readonly string[] OneMove = { "DABCDABC", "BCDABCDA", "DABCDABC", "BCEABCDA", "EEBCDABC" };
    public static float dx = 0;
    /// The enemy's lives and the limit shown as the level started, before the first deal's
    /// matches hit it.
    public static int lives;
    public static string limit;

    /// Global's values as the program starts. A type's static constructor runs once a process
    /// (invoking it again does nothing), so Start puts these back.
    static readonly Dictionary<FieldInfo, object> globals = Globals();

    static Dictionary<FieldInfo, object> Globals()
    {
        var values = new Dictionary<FieldInfo, object>();
        foreach (FieldInfo f in typeof(Global).GetFields(BindingFlags.Public | BindingFlags.Static))
            values[f] = f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null);
        return values;
    }

    public static maincontrolgame mc { get { return Program.game; } }
    public static match3 board { get { return Program.game.typeGames[0].GetComponent<match3>(); } }

    /// A fresh start of the program: Global's defaults, the given language and seed; no save
    /// unless keepSave.
    public static void Start(string lang = "en_US.UTF-8", int seed = 1, bool keepSave = false)
    {
        Environment.SetEnvironmentVariable("LC_ALL", lang);
        Environment.SetEnvironmentVariable("SEED", seed.ToString());
        foreach (var g in globals) g.Key.SetValue(null, g.Value is Array a ? a.Clone() : g.Value);
        PlayerPrefs.DeleteAll();
        if (keepSave)
            foreach (string line in File.ReadAllLines(PlayerPrefs.file))
                PlayerPrefs.SetInt(line.Split('=')[0], int.Parse(line.Split('=')[1]));
        Social.boards.Clear();
        dx = 0;
        Program.Start();
        Program.Wait(0.1f);
    }

    /// Through the start screen (with these power-ups saved) and the tutorial into level 1. A
    /// record of 1 is saved for level 1, so the friend's gift doesn't open.
    public static void PlayLevel1(bool logic = false, params int[] items)
    {
        PlayerPrefs.SetInt("num_score_level0", 1);
        for (int i = 0; i < items.Length; i++) PlayerPrefs.SetInt("item_game" + i, items[i]);
        Program.Click(logic ? "logic" : "arcade");
        Program.Wait(1);
        for (int i = 0; i < 9; i++) Program.Click("next");
        lives = Global.cat_life_enemey;
        limit = Text("clock");
        Settle();
    }

    /// Opens the level map with `open` levels open and clicks level N.
    public static void Map(int open, int level = 0)
    {
        PlayerPrefs.SetInt("level_open", open);
        Program.Click("arcade");
        Program.Wait(1.5f);
        if (level > 0) Program.Click("level" + level);
    }

    public static GameObject Find(string name)
    {
        foreach (GameObject go in Engine.All())
            if (go.name == name && go.activeInHierarchy) return go;
        return null;
    }

    public static string Text(string name)
    {
        GameObject go = Find(name);
        return go == null ? null : go.GetComponent<TextMeshPro>().text;
    }

    /// The clock's mm:ss in seconds.
    public static int Seconds()
    {
        string clock = Text("clock");
        return int.Parse(clock.Substring(0, 2)) * 60 + int.Parse(clock.Substring(3));
    }

    public static bool Shown(string screen) { return Find(screen) != null; }

    public static int Count(GameObject zone)
    {
        int n = 0;
        foreach (Transform t in zone.transform) n++;
        return n;
    }

    /// Runs until no tile moves or is being removed for a while.
    public static void Settle()
    {
        int quiet = 0;
        for (int i = 0; i < 900 && quiet < 20; i++)
        {
            Program.Frame(false);
            bool still = Count(board.goZonaDestroy) == 0 && Count(board.goZonaAnimate) == 0;
            foreach (Transform t in board.goZonaBalls.transform)
                if (!t.GetComponent<Rigidbody2D>().IsSleeping()) still = false;
            quiet = still ? quiet + 1 : 0;
        }
    }

    public static Transform Tile(int column, int row)
    {
        Vector3 p = Scene.Cell(column, row);
        foreach (Transform t in board.goZonaBalls.transform)
            if (Math.Abs(t.position.x - p.x - dx) < 0.3f && Math.Abs(t.position.y - p.y) < 0.3f) return t;
        return null;
    }

    public static Sprite Cat(char letter) { return board.goBalls[letter - 'A'].GetComponent<catanimate>().pspritecat[0]; }

    /// Gives the tiles of rows N..1 (top first) these cats.
    public static void Lay(string[] rows, int bottom = 1)
    {
        for (int i = 0; i < rows.Length; i++)
            for (int c = 0; c < 8; c++)
                Tile(c + 1, bottom + rows.Length - 1 - i).GetComponent<catanimate>().pspritecat[0] = Cat(rows[i][c]);
    }

    /// Makes the enemy look like this cat, with these lives.
    public static void Enemy(char letter, int lives)
    {
        board.goObject[4].GetComponent<catanimate>().pspritecat[0] = Cat(letter);
        Global.cat_life_enemey = lives;
    }

    /// What the program prints while the action runs.
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); }
        finally { Console.SetOut(console); }
        return sw.ToString();
    }
}
