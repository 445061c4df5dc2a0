using System;
using UnityEngine;
using TMPro;

/// <summary>
/// Builds the game's scene in code, as Unity would load it: the camera with the screen
/// controller, the nine screens and the board. Art and sounds are blank named placeholders.
/// </summary>
public static class Scene
{
    public const float floorTop = -6.2f;
    public const float left = -4f;
    static GameObject prefabs;

    static GameObject Obj(string name, GameObject parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Pic(string name, GameObject parent, float x, float y, float z)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        return go;
    }

    static GameObject Text(string name, GameObject parent, float x, float y, float z, string text = "")
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<TextMeshPro>().text = text;
        return go;
    }

    /// A picture that only takes clicks.
    static GameObject Button(string name, GameObject parent, float x, float y, float z)
    {
        GameObject go = Pic(name, parent, x, y, z);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1.2f, 1.2f);
        box.isTrigger = true;
        return go;
    }

    static GameObject Animated(GameObject go)
    {
        go.AddComponent<Animator>();
        return go;
    }

    static void Clip(GameObject go, string name, Action<GameObject, float> pose)
    {
        go.GetComponent<Animator>().AddClip(name, 0.5f, pose);
    }

    static void Scale(GameObject go, int axis, float value)
    {
        Vector3 s = go.transform.localScale;
        if (axis == 0) s.x = value; else s.z = value;
        go.transform.localScale = s;
    }

    static void Alpha(GameObject go, float a)
    {
        SpriteRenderer r = go.transform.FindChild("backfon").GetComponent<SpriteRenderer>();
        r.color = new Color(r.color.r, r.color.g, r.color.b, a);
    }

    static AudioClip[] Sounds(params string[] names)
    {
        AudioClip[] clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++) clips[i] = new AudioClip(names[i]);
        return clips;
    }

    static Sprite[] Frames(string cat)
    {
        return new Sprite[] { new Sprite(cat), new Sprite(cat + "2"), new Sprite(cat + "3"), new Sprite(cat + "4") };
    }

    static GameObject Cat(string name, GameObject parent, float x, float y, float z, Sprite[] frames)
    {
        GameObject go = Pic(name, parent, x, y, z);
        go.GetComponent<SpriteRenderer>().sprite = frames[0];
        go.AddComponent<catanimate>().pspritecat = (Sprite[])frames.Clone();
        return go;
    }

    /// A piece that falls on its slider like a tile.
    static GameObject Body(GameObject go, int layer)
    {
        go.layer = layer;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        go.AddComponent<SliderJoint2D>();
        return go;
    }

    static GameObject Prefab(string name)
    {
        return Pic(name, prefabs, 0, 0, 0);
    }

    /// A piece on the tile layer: the hint reads a cat from it, so it carries one whose only
    /// frame is its own sprite.
    static GameObject Piece(string name)
    {
        return Cat(name, prefabs, 0, 0, 0, new Sprite[] { new Sprite(name) });
    }

    /// Column and row (from 1, as `show` numbers them) of a board position.
    public static Vector3 Cell(int column, int row)
    {
        return new Vector3(left + column - 0.5f, floorTop + row - 0.5f, 0);
    }

    /// Builds the whole scene and returns the screen controller on the main camera.
    public static maincontrolgame Build()
    {
        prefabs = Obj("prefabs", null, 0, 0, 0);
        prefabs.SetActive(false);

        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        maincontrolgame mc = cam.AddComponent<maincontrolgame>();
        cam.AddComponent<Highscore>();
        mc.typegames = 7;

        string[] screens = { "board", "milk", "tutorial", "shop", "victory", "map", "defeat", "start", "gift" };
        mc.typeGames = new GameObject[screens.Length];
        for (int i = 0; i < screens.Length; i++)
            mc.typeGames[i] = Obj(screens[i], null, 0, 0, i == 0 ? 0 : -1);
        GameObject board = mc.typeGames[0], milk = mc.typeGames[1], tutorial = mc.typeGames[2], shop = mc.typeGames[3];
        GameObject victory = mc.typeGames[4], map = mc.typeGames[5], defeat = mc.typeGames[6], start = mc.typeGames[7], gift = mc.typeGames[8];

        mc.Sound = Sounds("click", "button", "buy", "refused", "gift");
        mc.ButtonSprite = new Sprite[] { new Sprite("button-next"), new Sprite("button-play"), new Sprite("music-on"), new Sprite("music-off"),
            new Sprite("gift-key"), new Sprite("gift-yarn"), new Sprite("gift-dynamite"), new Sprite("gift-star") };
        mc.gMusic = new GameObject[6];
        string[] music = { "music-victory", "music-shop", "music-map", "music-defeat", "music-menu", "music-game" };
        for (int i = 0; i < music.Length; i++) mc.gMusic[i] = Obj(music[i], prefabs, 0, 0, 0);
        mc.ShopCost = new int[] { 50, 100, 30, 40, 60, 20 };

        // The screens' texts and buttons.
        mc.stext = new GameObject[]
        {
            Text("help", start, 0, 3, -2), Text("milk-text", milk, 0, 2, -2), Text("tutorial-title", tutorial, 0, 6, -2),
            Text("simon", tutorial, 0, 5, -2), Text("victory-title", victory, 0, 5, -2), Text("record-label", victory, -1, 1, -2),
            Text("record", victory, 1, 1, -2), Text("new-record-label", victory, -1, 0, -2), Text("new-record", victory, 1, 0, -2),
            Text("defeat-title", defeat, 0, 5, -2), Text("gift-title", gift, 0, 5, -2), Text("prize", gift, 0, 3, -2)
        };
        mc.TextShop = new GameObject[21];
        mc.TextShop[0] = Text("shop-title", shop, 0, 6, -2);
        mc.TextShop[1] = Text("shop-text", shop, 0, 5, -2);
        for (int i = 0; i < 6; i++) mc.TextShop[2 + i] = Text("price" + (i + 1), shop, -3.75f + i * 1.5f, 1.5f, -2);
        string[] counts = { "reaction", "lives", "keys", "yarns", "dynamites", "stars", "shop-coins" };
        for (int i = 0; i < counts.Length; i++) mc.TextShop[8 + i] = Text(counts[i], shop, -4.5f + i * 1.5f, -2, -2);
        mc.TextShop[18] = Text("logic-label", start, 2, 0, -3);
        mc.TextShop[19] = Text("arcade-label", start, -2, 0, -3);
        mc.TextShop[20] = Text("title", start, 0, 5, -2);

        mc.ButtonControl = new GameObject[17];
        mc.ButtonControl[0] = Button("close", milk, 0, -3, -2);
        mc.ButtonControl[1] = Button("next", tutorial, 0, -8.5f, -2);
        for (int i = 0; i < 6; i++) mc.ButtonControl[2 + i] = Button("slot" + (i + 1), shop, -3.75f + i * 1.5f, 3, -2);
        mc.ButtonControl[8] = Button("buy", shop, -1.5f, -4, -2);
        mc.ButtonControl[9] = Button("exit", shop, 1.5f, -4, -2);
        mc.ButtonControl[10] = Button("continue", victory, 0, -3, -2);
        mc.ButtonControl[11] = Button("toshop", defeat, 0, -3, -2);
        mc.ButtonControl[12] = Button("music", start, -3, -6, -2);
        mc.ButtonControl[13] = Button("leaders", start, 3, -6, -2);
        mc.ButtonControl[14] = Button("arcade", start, -2, 0, -2);
        mc.ButtonControl[15] = Button("logic", start, 2, 0, -2);
        mc.ButtonControl[16] = Button("take", gift, 0, -3, -2);

        // ObjAll: the tutorial's pictures, the shop's highlight, the victory stars, the map's parts.
        Sprite[] simonFrames = Frames("simon");
        mc.ObjAll = new GameObject[37];
        for (int i = 0; i < 18; i++)
        {
            float x = -3.5f + (i % 6) * 1.4f, y = 3 - (i / 6) * 2;
            if (i == 2 || i == 7 || i == 17) mc.ObjAll[i] = Text("tutorial" + i, tutorial, x, y, -2);
            else if (i == 5 || i == 9 || i == 10 || i == 11) mc.ObjAll[i] = Cat("tutorial" + i, tutorial, x, y, -2, simonFrames);
            else mc.ObjAll[i] = Pic("tutorial" + i, tutorial, x, y, -2);
        }
        mc.ObjAll[18] = Pic("highlight", shop, 0, 3, -1.5f);
        for (int i = 0; i < 3; i++)
        {
            GameObject star = Animated(Pic("vstar" + (i + 1), victory, -1.5f + i * 1.5f, 3, -2));
            Clip(star, "svstart", (g, t) => Scale(g, 2, 0));
            Clip(star, "sv1", (g, t) => Scale(g, 2, 2 * t));
            mc.ObjAll[19 + i] = star;
        }
        GameObject menu = Obj("menu", map, 0, 0, -1);
        mc.ObjAll[22] = Pic("marker", map, 0, 0, -1.2f);
        mc.ObjAll[23] = Pic("marker-cat", map, 0, 0, -1.2f);
        GameObject popup = Animated(Pic("popup", map, 0, 0, -3));
        Clip(popup, "popupshow", (g, t) => Scale(g, 2, 1));
        Clip(popup, "menuclose", (g, t) => Scale(g, 2, 1 - t));
        mc.ObjAll[24] = popup;
        mc.ObjAll[25] = Button("popup-close", popup, 1.5f, -1.5f, -4);
        mc.ObjAll[26] = Button("popup-play", popup, -1.5f, -1.5f, -4);
        for (int i = 0; i < 3; i++) mc.ObjAll[27 + i] = Pic("popup-star" + (i + 1), popup, -1 + i, 1, -4);
        mc.TextShop[15] = Text("popup-record-label", popup, -1, 0, -4);
        mc.TextShop[16] = Text("popup-record", popup, 1, 0, -4);
        mc.TextShop[17] = Text("popup-level", popup, 0, 2, -4);
        mc.ObjAll[30] = Button("map-music", map, -3, -7, -2);
        mc.ObjAll[31] = Button("map-leaders", map, 3, -7, -2);
        mc.ObjAll[32] = Pic("map-music-on", map, -3, -7, -2.5f);
        mc.ObjAll[33] = Pic("music-icon", start, -3, -6, -2.5f);
        mc.ObjAll[34] = Pic("gift-picture", gift, 0, 1, -2);
        mc.ObjAll[35] = Pic("start-decoration", start, 0, -3, -1.5f);
        mc.ObjAll[36] = Pic("map-decoration", map, 0, -5, -1.5f);
        mc.ObjShop = new GameObject[] { Pic("shop-back", shop, 0, 0, -1.5f), Pic("shop-coin", shop, 4.5f, -2, -2) };

        // The level map: 33 tiles with their number and stars.
        mc.ObjPatch = new GameObject[33];
        for (int i = 0; i < 33; i++)
        {
            GameObject tile = Button("level" + (i + 1), menu, -3.75f + (i % 6) * 1.5f, 5 - (i / 6) * 1.6f, -1.5f);
            Text("textlevel", tile, tile.transform.position.x, tile.transform.position.y, -1.6f, (i + 1).ToString());
            GameObject allstar = Obj("allstar", tile, tile.transform.position.x, tile.transform.position.y - 0.4f, -1.6f);
            for (int s = 1; s <= 3; s++) Pic("star" + s, allstar, tile.transform.position.x - 0.6f + s * 0.3f, tile.transform.position.y - 0.4f, -1.6f);
            mc.ObjPatch[i] = tile;
        }

        // Screen animations: the start menu closes, the milk screen fades, the map's menu grows.
        Animated(start);
        Clip(start, "menushow", (g, t) => Scale(g, 2, 1));
        Clip(start, "menuclose", (g, t) => Scale(g, 2, 1 - t));
        Pic("backfon", milk, 0, 0, -1.1f);
        Animated(milk);
        Clip(milk, "milkshow", (g, t) => Alpha(g, 1));
        Clip(milk, "menuclose", (g, t) => Alpha(g, 1 - t));
        Animated(map);
        Clip(map, "mapshow", (g, t) => Scale(g.transform.FindChild("menu").gameObject, 0, t));
        popup.SetActive(false);

        BuildBoard(mc, board);
        return mc;
    }

    static void BuildBoard(maincontrolgame mc, GameObject board)
    {
        match3 m = board.AddComponent<match3>();
        m.Sound = Sounds("match", "stars", "unused", "cage-open", "key", "yarn", "dynamite", "explosion", "star", "star-blast", "milk", "hero-hit");
        m.layerBall = 1 << 8;
        m.buttonlayer = 1 << 5;

        m.goZonaBalls = Obj("balls", board, 0, 4.5f, 0);
        m.goZonaBalls.layer = 2;
        BoxCollider2D zone = m.goZonaBalls.AddComponent<BoxCollider2D>();
        zone.size = new Vector2(8, 1);
        zone.isTrigger = true;
        m.goZonaAnimate = Obj("animate", board, 0, 0, 0);
        m.goZonaDestroy = Obj("destroy", board, 0, 0, 0);
        Obj("floor", board, 0, floorTop - 0.5f, 0).AddComponent<BoxCollider2D>().size = new Vector2(8, 1);

        // Eight cats; each tile is a copy of one.
        string cats = "ABCDEFGH";
        m.goBalls = new GameObject[cats.Length];
        for (int i = 0; i < cats.Length; i++)
        {
            GameObject ball = Body(Cat("cat" + cats[i], prefabs, 0, 0, 0, Frames(cats[i].ToString())), 8);
            ball.tag = "Ball";
            m.goBalls[i] = ball;
        }

        m.goObject = new GameObject[20];
        m.goObject[0] = Animated(Pic("coin", board, -4, 8, 0));
        m.goObject[1] = Pic("mode", board, -1, 8, 0);
        m.goObject[2] = Cat("next-cat", board, 3.5f, 6, 0, Frames("A"));
        m.goObject[3] = Animated(Cat("simon", board, -3, 6.5f, 0, Frames("simon")));
        m.goObject[4] = Animated(Cat("enemy", board, 2, 6.5f, -20, Frames("A")));
        m.goObject[5] = Animated(Pic("hero-life", board, -3, 5.5f, 0));
        m.goObject[6] = Animated(Pic("enemy-life", board, 2, 5.5f, 0));
        Text("textheathero", m.goObject[5], -3, 5.5f, 0);
        Text("textheartenemey", m.goObject[6], 2, 5.5f, 0);
        string[] powers = { "key", "yarn", "dynamite" };
        for (int i = 0; i < 3; i++) m.goObject[7 + i] = Animated(Button(powers[i], board, -3.5f + i * 2, -8, 0));
        m.goObject[16] = Animated(Button("star", board, 2.5f, -8, 0));
        foreach (int b in new int[] { 7, 8, 9, 16 }) m.goObject[b].layer = 5;
        m.goObject[10] = Obj("cells", board, 0, 0, 0);
        for (int row = 1; row <= 6; row++)
            for (int column = 1; column <= 8; column++)
            {
                Vector3 p = Cell(column, row);
                Obj("cell", m.goObject[10], p.x, p.y, 0).AddComponent<zonaover>();
            }
        m.goObject[11] = Pic("starbar", board, 0, 7.5f, 0);
        m.goObject[12] = Prefab("piece-yarn");
        m.goObject[13] = Body(Piece("piece-dynamite"), 8);
        m.goObject[13].tag = "item";
        m.goObject[14] = Prefab("piece-dynamite-flying");
        m.goObject[15] = Prefab("piece-star");
        m.goObject[18] = Pic("milk-panel", board, 2, 6.5f, 0);
        m.goObject[18].SetActive(false);
        m.goObject[19] = Body(Piece("piece-milk"), 8);
        m.goObject[19].tag = "item";
        foreach (int p in new int[] { 12, 13, 14, 15, 19 }) m.goObject[p].AddComponent<klubokmove>();

        string[] txt = { "coins", "clock", "kills", "txt3", "enemy-name", "txt5", "txt6", "key-count", "yarn-count", "dynamite-count", "score", "star-count" };
        m.goTxt = new GameObject[txt.Length];
        for (int i = 0; i < txt.Length; i++) m.goTxt[i] = Text(txt[i], board, -4 + (i % 6) * 1.6f, i < 6 ? 9 : -9, 0);
        m.goTxt[0].AddComponent<Animator>();

        string[] effects = { "effect-vanish", "effect-money", "effect-cat", "effect-cage", "effect-button", "effect-hint", "effect-star", "effect-explosion", "effect-milk" };
        m.goEffects = new GameObject[effects.Length];
        for (int i = 0; i < effects.Length; i++) m.goEffects[i] = Prefab(effects[i]);
        Text("textmoneyanimate", m.goEffects[1], 0, 0, 0);
        m.goEffectElectric = Prefab("cage");
        m.goPrefabBomb = Prefab("bomb");
        m.goPrefabThunder = Prefab("thunder");
        m.goPrefabWatch = Prefab("watch");
        m.spriteType = new Sprite[] { new Sprite("clock"), new Sprite("moves") };

        // A row of boxes fills row 1 on the milk levels.
        m.level_obj = new GameObject[33];
        for (int i = 0; i < 33; i++)
        {
            m.level_obj[i] = Obj("level-board" + (i + 1), board, 0, 0, 0);
            m.level_obj[i].SetActive(false);
            if (i == 5 || i == 9 || i == 14 || i == 19 || i == 24 || i == 27)
                for (int column = 1; column <= 8; column++)
                {
                    Vector3 p = Cell(column, 1);
                    GameObject box = Pic("box", m.level_obj[i], p.x, p.y, 0);
                    box.tag = "box";
                    box.AddComponent<BoxCollider2D>();
                }
        }
        m.goEffectPogoda = new GameObject[] { Pic("rain", board, 0, 0, -0.5f), Pic("snow", board, 0, 0, -0.5f) };
        foreach (GameObject weather in m.goEffectPogoda) weather.SetActive(false);
        mc.stopAnimator = new GameObject[] { m.goObject[3], m.goObject[4], m.goObject[5], m.goObject[6] };
    }
}
