/*
 * Runs a falling-ball match-three board. Each cleared ball whose type equals the current enemy cat
 * flies to that cat and takes one point off its life, while a move counter or countdown clock
 * costs the hero a life when it runs out. Balls are spawned onto slider joints inside goZonaBalls;
 * a pointer drag swaps the type sprites of two orthogonal neighbours, testMatch3 reparents every
 * straight triple into goZonaDestroy, and DestroyMatch3 empties that zone each frame while
 * spawning replacements and paying out coins, score and stars. Swaps are shown by clones in
 * goZonaAnimate whose names encode their targets, and matches are rescanned only after that zone
 * empties and the last spawned body has gone to sleep. StateGame gates Update and spawning, and
 * item buttons, bombs, stars and milk mode mostly act by moving balls into goZonaDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class match3 : MonoBehaviour
{
    /// <summary>
    /// Physics layer the pointer-down raycast uses to hit item buttons, kept apart from layerBall
    /// so button presses and ball drags are resolved separately.
    /// </summary>
    public LayerMask buttonlayer;
    /// <summary>
    /// Parent of every live ball; its BoxCollider2D width sets how many columns initBalls spawns,
    /// and its position is the spawn row.
    /// </summary>
    public GameObject goZonaBalls;
    /// <summary>
    /// Holds the temporary clones that play swap animations; Update treats the board as still
    /// moving while this has any child.
    /// </summary>
    public GameObject goZonaAnimate;
    /// <summary>
    /// Queue of balls marked for removal: matching, bombs and items only reparent balls here, and
    /// DestroyMatch3 does the removal on later frames.
    /// </summary>
    public GameObject goZonaDestroy;
    public GameObject goZonaFloor;
    /// <summary>
    /// Text objects addressed by fixed index: 0 coins, 1 clock or moves, 2 remaining kills, 4 cat
    /// name, 10 score, and 7, 8, 9, 11 item counts.
    /// </summary>
    public GameObject[] goTxt;
    /// <summary>
    /// Scene objects addressed by fixed index; 2 shows the next enemy, 4 the current enemy whose
    /// type is compared with cleared balls, 10 parents the grid cells, 18 is the milk panel, and 7,
    /// 8, 9, 16 are item buttons.
    /// </summary>
    public GameObject[] goObject;
    /// <summary>
    /// Ball prefabs, one per type; random picks use Random.Range(0, difficulty), so only the first
    /// difficulty entries appear.
    /// </summary>
    public GameObject[] goBalls;
    public GameObject[] goFloor;
    public AudioClip[] Sound;
    public GameObject[] goEffects;
    public Sprite[] spriteType;
    /// <summary>
    /// Game state: 3 makes Update return at once, 1 and 2 stop initBalls from spawning, 1 also
    /// stops the clock; it is set to 1 when the kill counter reaches zero and to 2 when hero life
    /// drops below one.
    /// </summary>
    public int StateGame = 0;

    /// <summary>
    /// Number of ball types in play and a factor in enemy life, move count and clock length; Start
    /// clamps it to goBalls.Length.
    /// </summary>
    public int difficulty = 6;
    public int nFloor = 2;
    /// <summary>
    /// Tile count times (1 + nFloor), computed by InitFloor and shown in goTxtNumFloor.
    /// </summary>
    private int FloorNum = 0;
    public GameObject goTxtNumFloor;

    /// <summary>
    /// Percent chance, checked against Random.Range(0, 100), that a new ball gets the Electric
    /// overlay; Electric balls are skipped by matching and cannot be swapped until destroy_triger
    /// clears them.
    /// </summary>
    [Range(0, 50)]
    public int ElectricRandom = 10;
    private string ElectricName = "Electric";
    public GameObject goEffectElectric;

    /// <summary>
    /// Percent chance of a Thunder ball, rolled only if neither Electric nor Bomb was picked for
    /// the same ball.
    /// </summary>
    [Range(0, 20)]
    public int ThunderRandom = 10;
    private string ThunderName = "Thunder";
    public GameObject goEffectThunder;
    public GameObject goPrefabThunder;

    /// <summary>
    /// Percent chance of a Watch ball, rolled last and only when no other special was given.
    /// </summary>
    [Range(0, 30)]
    public int WatchRandom = 10;
    public int WatchAddTime = 1;
    private string WatchName = "Watch";
    public GameObject goPrefabWatch;
    public GameObject goEffectWatch;

    /// <summary>
    /// Percent chance of a Bomb ball, rolled only when the Electric roll failed.
    /// </summary>
    [Range(0, 30)]
    public int bombRandom = 5;
    private string bombName = "Bomb";
    public GameObject goPrefabBomb;
    public GameObject goPrefabExplosion;

    public bool txtbonus = true;
    public GameObject goPrefabTxt;
    public GameObject goPrefabScore;
    public int iAllScore = 0;
    private int iAllShowScore = 0;
    public int txtOneBonusBall = 5;
    public GameObject goPrefabTime;
    public int iTimeMinute = 0;
    public int iTimeSec = 0;
    public float fTimeTime = 1;
    /// <summary>
    /// Remaining spawn allowance; initBalls refuses to spawn below one, and Start adds maxBallScena
    /// to it.
    /// </summary>
    public int addBallGame = 0;
    /// <summary>
    /// Cap on balls spawned by initBalls for one fill; replacements from DestroyMatch3 do not count
    /// toward it.
    /// </summary>
    public int maxBallScena = 40;
    /// <summary>
    /// Seconds between two initBalls calls, so a fill of 40 balls at 0.1 takes about 4 seconds.
    /// </summary>
    public float timeCreateBalls = 0.1f;
    /// <summary>
    /// Balls spawned in the current fill; it also picks the column, and zero makes initBalls clear
    /// the zone first.
    /// </summary>
    private int nBalls = 0;
    public LayerMask layerBall;
    public LayerMask layerFloor;
    /// <summary>
    /// Time accumulated toward the next spawn, reset after each initBalls call.
    /// </summary>
    private float timeStart = 0.0f;

    /// <summary>
    /// Most recently created physics body; Update waits for it to wake and then sleep again before
    /// rescanning for matches.
    /// </summary>
    private Transform Sleeping = null;
    /// <summary>
    /// Set once Sleeping has been seen awake, so a body that was asleep from the start does not
    /// trigger the rescan.
    /// </summary>
    private bool SleepingTest = false;
    /// <summary>
    /// Seconds without a removal before a hint is shown; when no move exists the board is refilled
    /// instead.
    /// </summary>
    public float timeHelpCpuMatch3 = 5;
    private float timeHelp = 0;
    /// <summary>
    /// First ball of the current drag; cleared after a swap so the next drag starts fresh.
    /// </summary>
    private GameObject PreviousBall = null;
    /// <summary>
    /// Drag state: 0 nothing picked, 1 first ball picked, 2 swap done and further balls ignored
    /// until the button is released.
    /// </summary>
    private int selectBalls = 0;
    /// <summary>
    /// Request to run testMatch3 once the animation zone is empty.
    /// </summary>
    private bool bTestMatch3 = false;
    /// <summary>
    /// Triple recorded by minitestMatch3 in hint mode; slot 0 being non-null is how HelpCpuMiniTest
    /// knows a triple was found.
    /// </summary>
    private Transform[] helpTestMatch3 = new Transform[3];
    /// <summary>
    /// Ball diameter, the grid step for spawning, neighbour probes and swap distance; it is zero
    /// until initBalls or InitFloor sets it.
    /// </summary>
    private float radiusX2Ball = 0;
    /// <summary>
    /// Nonzero lets a long chain switch maincontrolgame.typegames to 8.
    /// </summary>
    public int bonus_friends = 0;
    /// <summary>
    /// One object per level; init_level activates only the selected one.
    /// </summary>
    public GameObject[] level_obj;
    /// <summary>
    /// Weather effects; init_level shows the first with a 15 percent chance, the second with
    /// another 15, and neither otherwise.
    /// </summary>
    public GameObject[] goEffectPogoda;

    /// <summary>
    /// Scratch values reused by the setter helpers below so no new struct is built at each call.
    /// </summary>
    Vector3 v3Temp = new Vector3();
    Quaternion qTemp = new Quaternion();
    Color cTemp = new Color();
    Vector2 v2Temp = new Vector2();

    /// <summary>
    /// Fills the shared scratch vector and returns it; Vector2 is a struct, so callers get a copy
    /// and later calls do not change earlier results.
    /// </summary>
    private Vector2 vSetGetVector2(float x, float y)
    {
        v2Temp.x = x;
        v2Temp.y = y;
        return v2Temp;
    }
    /// <summary>
    /// Same pattern for Vector3; the returned value is a copy, so storing it is safe across calls.
    /// </summary>
    private Vector3 vSetGetVector3(float x, float y, float z)
    {
        v3Temp.x = x;
        v3Temp.y = y;
        v3Temp.z = z;
        return v3Temp;
    }
    private Quaternion vSetGetQuaternion(float x, float y, float z, float w)
    {
        qTemp.x = x;
        qTemp.y = y;
        qTemp.z = z;
        qTemp.w = w;
        return qTemp;
    }
    private Color vSetColor(float r, float g, float b, float a)
    {
        cTemp.r = r;
        cTemp.g = g;
        cTemp.b = b;
        cTemp.a = a;
        return cTemp;
    }

    /// <summary>
    /// Index in goBalls of the cat shown as the next enemy; it becomes the current enemy when the
    /// current one is defeated.
    /// </summary>
    private int cats_next = 0;
    /// <summary>
    /// Enemies still to beat; reaching zero sets StateGame to 1.
    /// </summary>
    private int cats_kill_num = 0;
    /// <summary>
    /// Moves left in move mode; lowered only by swaps that produced a match.
    /// </summary>
    private int num_moves = 0;
    /// <summary>
    /// Stars needed for a full bar, reset by init_level to five per enemy to beat.
    /// </summary>
    private int max_star = 10;

    void set_score()
    {
        goTxt[10].GetComponent<TextMeshPro>().text = Global.num_score.ToString();
    }
    void set_kill_cats()
    {
        goTxt[2].GetComponent<TextMeshPro>().text = cats_kill_num.ToString();
    }
    /// <summary>
    /// Rolls a new enemy life; the int overload of Random.Range excludes its upper bound, so
    /// difficulty 6 gives 3 to 26.
    /// </summary>
    void set_life_enemey()
    {
        Global.cat_life_enemey = UnityEngine.Random.Range(3, 15 + difficulty * 2);
        goObject[6].transform.FindChild("textheartenemey").GetComponent<TextMeshPro>().text = Global.cat_life_enemey.ToString();
    }
    /// <summary>
    /// Shows hero life and plays the hit sound and animations, so it serves both level start and
    /// each lost life.
    /// </summary>
    void set_life_hero()
    {
        goObject[5].transform.FindChild("textheathero").GetComponent<TextMeshPro>().text = Global.cat_life.ToString();
        AudioSource.PlayClipAtPoint(Sound[11], Camera.main.transform.position);
        goObject[3].GetComponent<Animator>().Play(Animator.StringToHash("simonuron"));
        goObject[5].GetComponent<Animator>().Play(Animator.StringToHash("lunaops"));
    }

    /// <summary>
    /// Shows the stock of item id_item in text id and hides button id_button once the stock is
    /// below one, optionally with a vanish effect; a restocked button is shown again.
    /// </summary>
    void set_num_button_txt(int id, int id_item, int id_button, bool effect)
    {
        goTxt[id].gameObject.GetComponent<TextMeshPro>().text = Global.item_game[id_item].ToString();
        if (Global.item_game[id_item] < 1)
        {
            if (effect)
            {
                GameObject em = (GameObject)Instantiate(goEffects[4], goObject[id_button].transform.position, Quaternion.identity);
                Destroy(em, 4);
            }
            goObject[id_button].gameObject.SetActive(false);
        }
        else
        {
            if (!goObject[id_button].gameObject.activeSelf)
            {
                goObject[id_button].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Clamps the star count to max_star and scales the bar width in proportion, 64 units when
    /// full; with max_star 10 and 5 stars the width is 32.
    /// </summary>
    void set_starlife()
    {
        if (Global.star_level > max_star) Global.star_level = max_star;
        float width = 64.0f / max_star * Global.star_level;
        goObject[11].transform.localScale = vSetGetVector3(width, goObject[11].transform.localScale.y, goObject[11].transform.localScale.z);
    }
    /// <summary>
    /// Converts stars into 0 to 3 by thresholds of 20, 50 and 80 percent of max_star; with max_star
    /// 10, 8 stars give 3, 5 give 2, 2 give 1 and 1 gives 0.
    /// </summary>
    public int return_num_starvictory()
    {
        float percent = max_star * 0.01f;
        if (Global.star_level >= percent * 80) return 3;
        if (Global.star_level >= percent * 50) return 2;
        if (Global.star_level >= percent * 20) return 1;
        return 0;
    }
    /// <summary>
    /// Hides the object of the selected level.
    /// </summary>
    public void set_noactive_level()
    {
        level_obj[Global.select_level].gameObject.SetActive(false);
    }
    /// <summary>
    /// Resets the board for a level. Clearing and InitStart(3) leave Update paused until
    /// close_mmenu sets StateGame to 0.
    /// </summary>
    public void init_level(int level_difficulty, int chance_kletka, int catskill_num, int podarok, int milk_drops)
    {


        ClearZonaBalls();
        InitStart(3);
        bonus_friends = podarok;
        difficulty = level_difficulty;
        ElectricRandom = chance_kletka;
        for (int i = 0; i < level_obj.Length; i++)
        {
            level_obj[i].SetActive(false);
        }
        // Children are activated one by one, since activating a parent does not reactivate
        // children that were switched off earlier.
        foreach (Transform t in level_obj[Global.select_level].transform)
        {
            t.gameObject.SetActive(true);
        }
        level_obj[Global.select_level].SetActive(true);



        // The next enemy and the current enemy are drawn independently, so they can be the same
        // type.
        cats_next = UnityEngine.Random.Range(0, difficulty);
        set_cats_enemey(2, cats_next);
        set_cats_enemey(4, UnityEngine.Random.Range(0, difficulty));

        cats_kill_num = catskill_num;
        // Five stars per enemy, so 2 kills give max_star 10.
        max_star = cats_kill_num * 5;
        set_kill_cats();
        set_life_enemey();
        set_life_hero();
        // A positive milk count switches into milk mode, which makes logic_pre_init use a fixed 20
        // moves or 60 seconds instead of values derived from enemy life.
        if (milk_drops > 0)
        {
            milk_creat = true;
            milk_num = milk_drops;
            Camera.main.GetComponent<maincontrolgame>().typegames = 1;
        }
        else
        {
            milk_creat = false;
            milk_num = 0;
        }
        // logic_game(true) sets the clock or move count from the enemy life just rolled, so it
        // must follow set_life_enemey.
        logic_game(true);
        Global.star_level = 0;
        goTxt[0].GetComponent<TextMeshPro>().text = string.Format("{0}", Global.num_monet);
        init_buttonitem();
        set_score();
        set_starlife();

        for (int i = 0; i < goEffectPogoda.Length; i++)
        {
            goEffectPogoda[i].SetActive(false);
        }
        // One roll from 0 to 99: below 15 picks the first weather, 15 to 29 the second.
        int r = UnityEngine.Random.Range(0, 100);
        if (r < 15)
        {
            goEffectPogoda[0].SetActive(true);
        }
        else if (r < 30)
        {
            goEffectPogoda[1].SetActive(true);
        }

    }
    /// <summary>
    /// Refreshes all four item counters without effects; text 11 pairs with button 16.
    /// </summary>
    public void init_buttonitem()
    {
        set_num_button_txt(7, 0, 7, false);
        set_num_button_txt(8, 1, 8, false);
        set_num_button_txt(9, 2, 9, false);
        set_num_button_txt(11, 3, 16, false);
    }
    /// <summary>
    /// Resets per-round counters and the state; registering this object in Global.match3game lets
    /// other scripts reach the board.
    /// </summary>
    public void InitStart(int iState)
    {
        nBalls = 0;
        timeStart = 0.0f;
        timeHelp = 0.0f;
        selectBalls = 0;
        iAllShowScore = 0;
        iAllScore = 0;
        fTimeTime = 1;
        StateGame = iState;
        Global.match3game = gameObject;
    }
    void SetTxtFloor()
    {
        if (goTxtNumFloor)
        {
            goTxtNumFloor.GetComponent<TextMesh>().text = FloorNum.ToString();
        }
    }
    /// <summary>
    /// Lays floor tiles behind the balls in rows one ball diameter apart inside goZonaFloor's box;
    /// every tile uses prefab nFloor modulo goFloor.Length. Example: 6 by 8 tiles with nFloor 2
    /// give FloorNum 48 + 96 = 144.
    /// </summary>
    void InitFloor()
    {
        if (!goZonaFloor) return;
        if (goFloor == null) return;
        // Old tiles are destroyed first so repeated calls do not stack grids.
        foreach (Transform t in goZonaFloor.transform)
        {
            Destroy(t.gameObject);
        }
        FloorNum = 0;
        Vector2 v = goZonaFloor.transform.GetComponent<BoxCollider2D>().size;
        radiusX2Ball = goBalls[0].GetComponent<CircleCollider2D>().radius * 2;
        int width = (int)(v.x / radiusX2Ball);
        int height = (int)(v.y / radiusX2Ball);
        float x = (goZonaFloor.transform.position.x - v.x + radiusX2Ball) * 0.5f;
        float y = (goZonaFloor.transform.position.y + v.y - radiusX2Ball) * 0.5f;
        int id_floor = 0;
        for (int n1 = 0; n1 < height; n1++)
        {
            for (int n2 = 0; n2 < width; n2++)
            {
                id_floor = nFloor % goFloor.Length;
                GameObject goTile = (GameObject)Instantiate(goFloor[id_floor], vSetGetVector3((x + n2 * radiusX2Ball), (y - n1 * radiusX2Ball), goZonaFloor.transform.position.z + 0.2f), Quaternion.identity);
                goTile.transform.parent = goZonaFloor.transform;
                FloorNum++;
            }
        }
        FloorNum = FloorNum + FloorNum * nFloor;
        SetTxtFloor();
    }
    /// <summary>
    /// Starts paused in state 3; difficulty is clamped so Random.Range(0, difficulty) never indexes
    /// past goBalls.
    /// </summary>
    void Start()
    {
        InitStart(3);
        addBallGame = addBallGame + maxBallScena;
        if (difficulty > goBalls.Length)
        {
            difficulty = goBalls.Length;
        }
    }
    /// <summary>
    /// Spawns one ball of type id_goBall at a point and gives it at most one special; returns null
    /// for an unknown type.
    /// </summary>
    GameObject creatOneBall(int id_goBall, float x, float y, float z)
    {
        if (id_goBall >= goBalls.Length) return null;

        GameObject goBall = (GameObject)Instantiate(goBalls[id_goBall], vSetGetVector3(x, y, z), Quaternion.identity);
        goBall.GetComponent<Rigidbody2D>().fixedAngle = true;
        goBall.GetComponent<CircleCollider2D>().enabled = true;
        goBall.transform.parent = goZonaBalls.transform;
        // The joint is anchored at the spawn point at 90 degrees, so the ball only slides along
        // the vertical line of its column.
        SliderJoint2D sldj = goBall.GetComponent<SliderJoint2D>();
        sldj.connectedAnchor = vSetGetVector2(x, y);
        sldj.enableCollision = true;
        sldj.angle = 90;
        // Remembered so Update can tell when the board has come to rest after this spawn.
        Sleeping = goBall.transform;
        bool enableEffect = false;
        int rnd = UnityEngine.Random.Range(0, 100);
        // Electric is checked first and hides its overlay sprite; each later special needs
        // enableEffect still false, so a ball carries one special at most.
        if (ElectricRandom > 0 && rnd < ElectricRandom && goEffectElectric)
        {
            GameObject goe = (GameObject)Instantiate(goEffectElectric, vSetGetVector3(x, y, -1), Quaternion.identity);
            goe.transform.parent = goBall.transform;
            // The ball's name marks its special; matching, swapping and bomb code compare names,
            // not components.
            goBall.name = ElectricName;
            enableEffect = true;
            goe.GetComponent<SpriteRenderer>().enabled = false;
        }
        rnd = UnityEngine.Random.Range(0, 100);
        if (bombRandom > 0 && !enableEffect && rnd < bombRandom)
        {
            GameObject goe = (GameObject)Instantiate(goPrefabBomb, vSetGetVector3(x, y, -1), Quaternion.identity);
            goe.transform.parent = goBall.transform;
            goe.name = bombName;
            goBall.name = bombName;
            enableEffect = true;
        }
        rnd = UnityEngine.Random.Range(0, 100);
        if (ThunderRandom > 0 && !enableEffect && rnd < ThunderRandom)
        {
            GameObject goe = (GameObject)Instantiate(goPrefabThunder, vSetGetVector3(x, y, -1), Quaternion.identity);
            goe.transform.parent = goBall.transform;
            goe.name = ThunderName;
            goBall.name = ThunderName;
            enableEffect = true;
        }
        rnd = UnityEngine.Random.Range(0, 100);
        if (WatchRandom > 0 && !enableEffect && rnd < WatchRandom)
        {
            GameObject goe = (GameObject)Instantiate(goPrefabWatch, vSetGetVector3(x, y, -1), Quaternion.identity);
            goe.transform.parent = goBall.transform;
            goe.name = WatchName;
            goBall.name = WatchName;
            enableEffect = true;
        }

        return goBall;
    }
    /// <summary>
    /// Only Ball and item tags are removed; disabling the collider at once hides the object from
    /// raycasts during the two seconds before it is destroyed.
    /// </summary>
    void Destroyone(Transform t)
    {
        if (t.tag == "Ball" || t.tag == "item")
        {
            t.GetComponent<CircleCollider2D>().enabled = false;
            Destroy(t.gameObject, 2);
        }
    }
    /// <summary>
    /// Schedules every ball in all three zones for removal and restarts the fill count, so the next
    /// initBalls begins a new fill.
    /// </summary>
    public void ClearZonaBalls()
    {
        foreach (Transform t in goZonaBalls.transform)
        {
            Destroyone(t);
        }
        foreach (Transform t in goZonaAnimate.transform)
        {
            Destroyone(t);
        }
        foreach (Transform t in goZonaDestroy.transform)
        {
            Destroyone(t);
        }
        nBalls = 0;
    }
    /// <summary>
    /// Spawns one ball per call in the top row, in column nBalls modulo width, and stops once
    /// maxBallScena balls are out or the state is 1 or 2. Example: zone width 7 and diameter 1 give
    /// width 7, and column 0 sits at centre - 3 + 0.5, width / 2 being integer division.
    /// </summary>
    void initBalls(int id_goBalls)
    {
        if (StateGame == 1 || StateGame == 2) return;
        if (nBalls >= maxBallScena || id_goBalls >= goBalls.Length || addBallGame < 1) return;
        // Zero means a new fill, possibly after ClearGameZona found no moves, so old balls are
        // cleared first.
        if (nBalls == 0)
        {
            ClearZonaBalls();
        }
        Vector2 v = goZonaBalls.transform.GetComponent<BoxCollider2D>().size;
        radiusX2Ball = goBalls[id_goBalls].GetComponent<CircleCollider2D>().radius * 2;
        int width = (int)(v.x / radiusX2Ball);
        // A zone narrower than one ball gives zero columns; returning here avoids a modulo by zero
        // below.
        if (width < 1) return;
        float x = goZonaBalls.transform.position.x - width / 2 * radiusX2Ball;
        x += nBalls % width * radiusX2Ball;
        x += radiusX2Ball * 0.5f;
        creatOneBall(id_goBalls, x, goZonaBalls.transform.position.y, goZonaBalls.transform.position.z);
        nBalls++;

        iAllShowScore = iAllScore - 1;

    }
    /// <summary>
    /// Checks a line of three centred on t, with rh and rh2 on opposite sides. All three must be at
    /// or below y 3.7, outside the animation zone, not Electric, tagged Ball and share
    /// pspritecat[0]. In normal mode they are reparented to goZonaDestroy; in hint mode they are
    /// only stored in helpTestMatch3, overwriting any earlier triple.
    /// </summary>
    private void minitestMatch3(Transform t, RaycastHit2D rh, RaycastHit2D rh2, bool helpTest)
    {
        if (!t || !rh || !rh2) return;
        if (rh.transform.position.y <= 3.7f)
        {
            if (rh2.transform.position.y <= 3.7f)
            {
                if (t.transform.position.y <= 3.7f)
                {
                    if (rh2.transform.parent != goZonaAnimate.transform && rh.transform.parent != goZonaAnimate.transform && t.transform.parent != goZonaAnimate.transform)
                    {
                        if (rh.transform.name != ElectricName && rh2.transform.name != ElectricName && t.transform.name != ElectricName)
                        {
                            if (rh.transform.tag == "Ball" && rh2.transform.tag == "Ball" && t.transform.tag == "Ball")
                            {
                                if (t.transform.GetComponent<catanimate>().pspritecat[0] == rh.transform.GetComponent<catanimate>().pspritecat[0] &&
                                    t.transform.GetComponent<catanimate>().pspritecat[0] == rh2.transform.GetComponent<catanimate>().pspritecat[0])
                                {
                                    if (!helpTest)
                                    {
                                        // The parent checks leave already marked balls untouched,
                                        // since one ball can belong to more than one triple.
                                        if (rh2.transform.parent != goZonaDestroy.transform) rh2.transform.parent = goZonaDestroy.transform;
                                        if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
                                        if (t.transform.parent != goZonaDestroy.transform) t.transform.parent = goZonaDestroy.transform;
                                    }
                                    else
                                    {
                                        helpTestMatch3[0] = t;
                                        helpTestMatch3[1] = rh.transform;
                                        helpTestMatch3[2] = rh2.transform;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// A Raycast with zero direction reports only what lies at its origin, so these are point
    /// probes one diameter above, below, left and right. As every ball is tested as a centre, a row
    /// of four yields two overlapping triples and all four balls are marked.
    /// </summary>
    private void testMatch(Transform t, bool helpTest)
    {
        RaycastHit2D rHit = Physics2D.Raycast(vSetGetVector2(t.position.x, t.position.y + radiusX2Ball), vSetGetVector2(0, 0), radiusX2Ball, (int)layerBall);
        RaycastHit2D rHit2 = Physics2D.Raycast(vSetGetVector2(t.position.x, t.position.y - radiusX2Ball), vSetGetVector2(0, 0), radiusX2Ball, (int)layerBall);
        minitestMatch3(t, rHit, rHit2, helpTest);
        rHit = Physics2D.Raycast(vSetGetVector2(t.position.x - radiusX2Ball, t.position.y), vSetGetVector2(0, 0), radiusX2Ball, (int)layerBall);
        rHit2 = Physics2D.Raycast(vSetGetVector2(t.position.x + radiusX2Ball, t.position.y), vSetGetVector2(0, 0), radiusX2Ball, (int)layerBall);
        minitestMatch3(t, rHit, rHit2, helpTest);
    }
    /// <summary>
    /// GetComponentsInChildren also returns the zone itself and nested children, so only objects
    /// tagged Ball are tested.
    /// </summary>
    private void testMatch3(bool helpTest)
    {
        Transform[] goArray = goZonaBalls.GetComponentsInChildren<Transform>();
        if (goBalls.Length == 0) return;
        foreach (Transform t in goArray)
        {
            if (t.gameObject.tag == "Ball")
            {
                testMatch(t, helpTest);
            }
        }
    }
    /// <summary>
    /// Finds the floor prefab whose sprite matches goChecker and returns the entry before it in
    /// goFloor; the first entry or no match gives null.
    /// </summary>
    private GameObject CheckedFloor(GameObject goChecker)
    {
        Sprite sp = goChecker.GetComponent<SpriteRenderer>().sprite;
        for (int i = 0; i < goFloor.Length; i++)
        {

            if (goFloor[i].GetComponent<SpriteRenderer>().sprite == sp)
            {
                if (i > 0)
                {
                    return goFloor[i - 1];
                }
                else
                {
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the four orthogonal neighbours one diameter away, not the object itself.
    /// </summary>
    private void zonaStarDestroy(GameObject go)
    {
        RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - radiusX2Ball, go.transform.position.y), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + radiusX2Ball, go.transform.position.y), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x, go.transform.position.y - radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x, go.transform.position.y + radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
    }

    /// <summary>
    /// Marks all eight neighbours in the 3 by 3 square around go; the centre is not probed.
    /// </summary>
    private void zonaBombDestroy(GameObject go)
    {
        RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - radiusX2Ball, go.transform.position.y), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + radiusX2Ball, go.transform.position.y), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + radiusX2Ball, go.transform.position.y + radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + radiusX2Ball, go.transform.position.y - radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - radiusX2Ball, go.transform.position.y - radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - radiusX2Ball, go.transform.position.y + radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x, go.transform.position.y - radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x, go.transform.position.y + radiusX2Ball), vSetGetVector2(0, 0), 0, (int)layerBall);
        if (rh)
        {
            if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
        }

    }

    /// <summary>
    /// Probes the row out to five diameters each side; i = 0 probes the centre twice, so up to 11
    /// balls are marked.
    /// </summary>
    private void zonaBlastDestroyX(GameObject go)
    {
        for (int i = 0; i < 6; i++)
        {
            RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - radiusX2Ball * i, go.transform.position.y), vSetGetVector2(0, 0), 0, (int)layerBall);
            if (rh)
            {
                if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
            }
            rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + radiusX2Ball * i, go.transform.position.y), vSetGetVector2(0, 0), 0, (int)layerBall);
            if (rh)
            {
                if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
            }
        }
    }

    /// <summary>
    /// Probes the column out to nine diameters each way, up to 19 balls counting the centre.
    /// </summary>
    private void zonaBlastDestroyY(GameObject go)
    {
        for (int i = 0; i < 10; i++)
        {
            RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x, go.transform.position.y - radiusX2Ball * i), vSetGetVector2(0, 0), 0, (int)layerBall);
            if (rh)
            {
                if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
            }
            rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x, go.transform.position.y + radiusX2Ball * i), vSetGetVector2(0, 0), 0, (int)layerBall);
            if (rh)
            {
                if (rh.transform.parent != goZonaDestroy.transform) rh.transform.parent = goZonaDestroy.transform;
            }
        }
    }
    /// <summary>
    /// Gives display object iset the look and type sprites of ball type id_set, copying over the
    /// target's own pspritecat length; 4 is the enemy compared in DestroyMatch3, 2 previews the
    /// next one.
    /// </summary>
    private void set_cats_enemey(int iset, int id_set)
    {
        goObject[iset].GetComponent<SpriteRenderer>().sprite = goBalls[id_set].GetComponent<SpriteRenderer>().sprite;
        for (int i = 0; i < goObject[iset].GetComponent<catanimate>().pspritecat.Length; i++)
        {
            goObject[iset].GetComponent<catanimate>().pspritecat[i] = goBalls[id_set].GetComponent<catanimate>().pspritecat[i];
        }
    }
    /// <summary>
    /// With init true, sets the mode icon and either the move count for mode 1 or the clock.
    /// Example: enemy life 10 and difficulty 6 give 10 / 3 * 6 = 18 moves with integer division, or
    /// 10 * 7 = 70 seconds shown as 01:10; milk mode uses 20 moves or 60 seconds.
    /// </summary>
    private void logic_pre_init(bool init)
    {
        int timegame = 0;
        if (init)
        {
            goObject[1].GetComponent<SpriteRenderer>().sprite = spriteType[Global.select_arcadelogicgame];
            // In milk mode the name text shows the milk dialog, so no cat name is drawn.
            if (!milk_creat)
            {
                set_name_cat();
            }
            if (Global.select_arcadelogicgame == 1)
            {
                if (!milk_creat)
                {
                    num_moves = Global.cat_life_enemey / 3 * difficulty;
                }
                else
                {
                    num_moves = 20;
                }
            }
            else
            {
                if (!milk_creat)
                {
                    timegame = Global.cat_life_enemey * (difficulty + 1);
                }
                else
                {
                    timegame = 60;
                }
                iTimeMinute = timegame / 60;
                // Seconds below ten get a leading zero from the second format.
                iTimeSec = timegame - iTimeMinute * 60;
                if (iTimeSec > 9)
                {
                    goTxt[1].GetComponent<TextMeshPro>().text = string.Format("0{0}:{1}", iTimeMinute, iTimeSec);
                }
                else
                {
                    goTxt[1].GetComponent<TextMeshPro>().text = string.Format("0{0}:0{1}", iTimeMinute, iTimeSec);
                }
            }
        }

    }

    /// <summary>
    /// The hero loses one life, and below one the state becomes 2, which stops spawning. A new
    /// enemy life and a new clock or move count follow, so the same timeout does not fire again on
    /// the next frame.
    /// </summary>
    private void lose_life()
    {
        Global.cat_life--;
        set_life_hero();
        if (Global.cat_life < 1)
        {
            StateGame = 2;
        }
        set_life_enemey();
        logic_pre_init(true);
        GameObject em = (GameObject)Instantiate(goEffects[2], goObject[3].transform.position, Quaternion.identity);
        Destroy(em.gameObject, 3.5f);
    }
    /// <summary>
    /// Called every frame with init false. In move mode it shows the count and costs a life at
    /// zero; in clock mode it adds frame time and, once a full second has passed and the state is
    /// not 1, counts down one second.
    /// </summary>
    private void logic_game(bool init)
    {
        logic_pre_init(init);
        if (Global.select_arcadelogicgame == 1)
        {
            goTxt[1].GetComponent<TextMeshPro>().text = num_moves.ToString();
            if (num_moves < 1) lose_life();
        }
        else
        {
            fTimeTime += Time.deltaTime;
            if (fTimeTime >= 1 && StateGame != 1)
            {

                iTimeSec -= 1;
                fTimeTime = 0;
                // Borrow from the minutes, so 1:00 becomes 0:59.
                if (iTimeSec < 0 && iTimeMinute > 0)
                {
                    iTimeSec = 59;
                    iTimeMinute -= 1;
                    if (iTimeMinute < 0) iTimeMinute = 0;
                }
                // Passing below 0:00 costs a life, and lose_life resets the clock before it is
                // shown.
                if (iTimeSec < 0 && iTimeMinute == 0)
                {
                    lose_life();
                }
                if (iTimeSec < 10)
                {
                    goTxt[1].GetComponent<TextMeshPro>().text = string.Format("0{0}:0{1}", iTimeMinute, iTimeSec);
                }
                else
                {
                    goTxt[1].GetComponent<TextMeshPro>().text = string.Format("0{0}:{1}", iTimeMinute, iTimeSec);
                }

            }
        }
    }

    /// <summary>
    /// Runs every frame over goZonaDestroy. A ball whose collider is still on is seen for the first
    /// time: its physics stop, a replacement of random type drops into its column, and it counts as
    /// removed. Balls of the enemy's type fly to the enemy and cost it a life point on arrival;
    /// others spin and are destroyed.
    /// </summary>
    private void DestroyMatch3()
    {

        int iRemoved = 0;

        bool enemyDefeated = false;
        Transform coinAnchor = null;
        bool enable_animate_cats = false;

        Transform[] goArray = goZonaDestroy.GetComponentsInChildren<Transform>();
        foreach (Transform t in goArray)
        {
            if (t.gameObject.tag == "Ball")
            {
                // The shown sprite may be an animation frame or hidden by a swap clone, so the
                // type sprite is restored and made visible before removal.
                if (t.GetComponent<catanimate>().pspritecat[0] != t.GetComponent<SpriteRenderer>().sprite)
                {
                    t.GetComponent<SpriteRenderer>().sprite = t.GetComponent<catanimate>().pspritecat[0];
                }
                if (!t.GetComponent<SpriteRenderer>().enabled)
                {
                    t.GetComponent<SpriteRenderer>().enabled = true;
                }

                enable_animate_cats = false;
                // Flying to the enemy is off while the milk panel is shown.
                if (goObject[4].GetComponent<catanimate>().pspritecat[0] == t.GetComponent<catanimate>().pspritecat[0] && !goObject[18].activeSelf)
                {
                    enable_animate_cats = true;
                }

                if (t.GetComponent<CircleCollider2D>().enabled)
                {
                    t.GetComponent<SliderJoint2D>().enabled = false;
                    t.GetComponent<Rigidbody2D>().isKinematic = true;
                    t.GetComponent<CircleCollider2D>().enabled = false;
                    t.GetComponent<catanimate>().enabled = false;
                    // The replacement spawns above the zone top by the ball's distance from y 0,
                    // so it keeps its column and falls into the gap.
                    creatOneBall(UnityEngine.Random.Range(0, difficulty), t.position.x, goZonaBalls.transform.position.y + Mathf.Abs(t.position.y), t.position.z);

                    if (!enable_animate_cats)
                    {
                        // Balls whose colour is clear get no burst effect.
                        if (t.GetComponent<SpriteRenderer>().color != Color.clear)
                        {
                            GameObject go = (GameObject)Instantiate(goEffects[0], t.position, Quaternion.identity);
                            Destroy(go.gameObject, 2.5f);
                        }
                        Destroy(t.gameObject, 0.5f);
                    }
                    // The second ball removed in this frame gives the coin popup position, so a
                    // single removal pays no coins.
                    if (iRemoved == 1) coinAnchor = t;
                    iRemoved++;
                    // Each ball adds 1 score here; the coin payout below adds the count again.
                    Global.num_score = Global.num_score + 1;
                    set_score();


                }

                // Runs every frame for balls still in the zone: rotation about the down axis at
                // 180 degrees per second, and removal once the quaternion's y part turns positive
                // if the 0.5 second delay has not already done it.
                if (!enable_animate_cats)
                {
                    t.Rotate(Vector3.down, 180 * Time.deltaTime);
                    if (t.transform.rotation.y > 0)
                    {
                        Destroy(t.gameObject);
                    }
                }
                else
                {
                    // Moves 20 units per second toward the enemy at z -20; within 0.1 units the
                    // ball hits.
                    t.position = Vector3.MoveTowards(t.position, goObject[4].transform.position, 20 * Time.deltaTime);
                    float distance = Vector2.Distance(t.position, goObject[4].transform.position);
                    t.position = vSetGetVector3(t.position.x, t.position.y, -20);
                    if (distance < 0.1f)
                    {
                        // Life stops at zero, and any hit while it is zero flags a defeat.
                        if (Global.cat_life_enemey > 0)
                        {
                            Global.cat_life_enemey--;
                        }
                        if (Global.cat_life_enemey == 0)
                        {
                            enemyDefeated = true;
                        }
                        goObject[4].GetComponent<Animator>().Play(Animator.StringToHash("catenemeyscale"));
                        goObject[6].GetComponent<Animator>().Play(Animator.StringToHash("lunaops"));

                        goObject[6].transform.FindChild("textheartenemey").GetComponent<TextMeshPro>().text = Global.cat_life_enemey.ToString();
                        Destroy(t.gameObject);
                    }
                }
            }
        }
        // The defeated enemy is replaced by the "next" cat, a new next cat is drawn and its life
        // is rerolled. When the kill counter reaches zero, the level is won (StateGame 1).
        if (enemyDefeated)
        {
            // Balls of the beaten enemy's type still in the zone are destroyed at once, before
            // goObject[4] takes the next type.
            foreach (Transform t in goArray)
            {
                if (t.gameObject.tag == "Ball")
                {
                    if (goObject[4].GetComponent<catanimate>().pspritecat[0] == t.GetComponent<catanimate>().pspritecat[0])
                    {
                        Destroy(t.gameObject);
                    }
                }
            }
            GameObject cats = (GameObject)Instantiate(goEffects[2], goObject[4].transform.position, Quaternion.identity);
            Destroy(cats.gameObject, 3.5f);
            set_cats_enemey(4, cats_next);
            cats_next = UnityEngine.Random.Range(0, difficulty);
            set_cats_enemey(2, cats_next);
            set_life_enemey();

            if (cats_kill_num > 0)
            {
                cats_kill_num--;
                set_kill_cats();
            }
            if (cats_kill_num == 0)
            {

                StateGame = 1;

            }
            // Rerolls the clock or move count for the new enemy.
            logic_game(true);
        }
        // Coins equal balls removed this frame, capped at 9999 after adding. Example: 3 removed
        // give +3 coins, +3 score on top of the 3 above, and a +3$ popup.
        if (iRemoved > 0 && coinAnchor)
        {
            Global.num_monet += iRemoved;
            Global.num_score = Global.num_score + iRemoved;
            set_score();
            if (Global.num_monet > 9999) Global.num_monet = 9999;
            goObject[0].GetComponent<Animator>().Play(Animator.StringToHash("scale"));
            goTxt[0].GetComponent<Animator>().Play(Animator.StringToHash("scaletext"));
            goTxt[0].GetComponent<TextMeshPro>().text = string.Format("{0}", Global.num_monet);
            GameObject em = (GameObject)Instantiate(goEffects[1], vSetGetVector3(coinAnchor.position.x, coinAnchor.position.y, -200), Quaternion.identity);
            em.transform.FindChild("textmoneyanimate").GetComponent<TextMeshPro>().text = string.Format("+{0}$", iRemoved);
            Destroy(em.gameObject, 2);

        }
        // Any removal restarts the hint timer.
        if (iRemoved > 0) timeHelp = 0;
        // Five or more removals in one frame add one star; once stars exceed 3 with bonus_friends
        // set and a zero score recorded for this level, maincontrolgame.typegames becomes 8.
        if (iRemoved > 4)
        {
            AudioSource.PlayClipAtPoint(Sound[1], Camera.main.transform.position);
            Global.star_level += 1;
            set_starlife();
            if (Global.star_level > 3 && bonus_friends > 0 && Global.num_score_level[Global.select_level] == 0)
            {
                Camera.main.GetComponent<maincontrolgame>().typegames = 8;
            }

        }

        if (iRemoved > 0)
        {
            AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);

        }
        // With the level at state 1, nBalls is reset while state 1 keeps initBalls from refilling.
        if (StateGame == 1)
        {
            ClearGameZona();
        }

    }

    /// <summary>
    /// Encodes a swap animation into the clone's name as "ID:endX:endY:startX:startY", where ID is
    /// the instance ID of the ball the clone flies to; animateProcess parses it back.
    /// </summary>
    private void setAnimate(int InstanceID, GameObject go, Vector3 vPosStart, Vector3 vPosEnd)
    {
        go.name = string.Format("{0}:{1}:{2}:{3}:{4}", InstanceID, vPosEnd.x, vPosEnd.y, vPosStart.x, vPosStart.y);
    }
    /// <summary>
    /// Replaces a ball's look with a physics-free clone in goZonaAnimate that flies to tMove. After
    /// a match the start is (0, 0), so the clone makes one trip; otherwise it flies there and back.
    /// The real ball and its children stay hidden meanwhile.
    /// </summary>
    private void animateInit(Transform oTransform, Transform tMove, bool yesMatch)
    {
        GameObject go = (GameObject)Instantiate(oTransform.gameObject, oTransform.position, oTransform.rotation);
        go.transform.parent = goZonaAnimate.transform;
        go.GetComponent<CircleCollider2D>().enabled = false;
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        if (yesMatch)
        {
            setAnimate(tMove.GetInstanceID(), go, vSetGetVector3(0, 0, 0), tMove.position);
        }
        else
        {
            setAnimate(tMove.GetInstanceID(), go, oTransform.position, tMove.position);
        }

        oTransform.GetComponent<SpriteRenderer>().enabled = false;
        foreach (Transform t in oTransform)
        {
            t.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Ends a one-way trip: finds the ball with the given ID, copies type sprites 1 to 3 from the
    /// clone, shows it, replaces its children with the clone's, and destroys the clone.
    /// </summary>
    private void animateOver(int InstanceID, Transform animateObject)
    {
        foreach (Transform t in goZonaBalls.transform)
        {
            if (t.GetInstanceID() == InstanceID)
            {
                for (int i = 1; i < 4; i++)
                {
                    t.GetComponent<catanimate>().pspritecat[i] = animateObject.GetComponent<catanimate>().pspritecat[i];
                }
                t.GetComponent<SpriteRenderer>().enabled = true;
                foreach (Transform t2 in t)
                {
                    Destroy(t2.gameObject);
                }
                foreach (Transform t2 in animateObject)
                {
                    t2.parent = t.transform;
                }

                break;
            }
        }
        Destroy(animateObject.gameObject);

    }
    /// <summary>
    /// Ends a round trip by showing the ball and its children again, except children named
    /// "bubble", then destroying the clone.
    /// </summary>
    private void animateOverBack(int InstanceID, Transform animateObject)
    {
        foreach (Transform t in goZonaBalls.transform)
        {
            if (t.GetInstanceID() == InstanceID)
            {
                t.GetComponent<SpriteRenderer>().enabled = true;
                foreach (Transform t2 in t)
                {
                    if (t2.name != "bubble")
                    {
                        t2.gameObject.SetActive(true);
                    }
                }
            }
        }
        Destroy(animateObject.gameObject);
    }
    /// <summary>
    /// Moves each clone 3 units per second toward its target, where a leg counts as absent when
    /// both its coordinates are 0. With the end set it flies there and on arrival either finishes
    /// when the start is absent, or rewrites its name with a zero end to fly back; after returning
    /// it calls animateOverBack. Arrival means within a tenth of a diameter on both axes.
    /// </summary>
    private void animateProcess()
    {
        Transform[] goArray = goZonaAnimate.GetComponentsInChildren<Transform>();
        foreach (Transform t in goArray)
        {
            if (t != null && t.gameObject != null && t.gameObject.tag == "Ball")
            {
                // Empty parts, as from doubled colons, are skipped so the five values land in
                // fields 0 to 4.
                string[] parts = t.name.Split(new Char[] { ':' });
                string[] fields = new string[6];
                int count = 0;
                foreach (string part in parts)
                {
                    if (count > fields.Length) break;
                    if (part.Trim() != "")
                    {
                        fields[count] = part;
                        count++;
                    }
                }
                int InstanceID = Convert.ToInt32(fields[0]);
                float x1 = Convert.ToSingle(fields[1]);
                float y1 = Convert.ToSingle(fields[2]);
                float x2 = Convert.ToSingle(fields[3]);
                float y2 = Convert.ToSingle(fields[4]);

                float snap = radiusX2Ball * 0.1f;
                float x = 0;
                float y = 0;
                if (x1 != 0 || y1 != 0)
                {
                    t.position = Vector3.MoveTowards(t.position, vSetGetVector3(x1, y1, t.position.z), 3 * Time.deltaTime);
                    x = Mathf.Abs(t.transform.position.x - x1);
                    y = Mathf.Abs(t.transform.position.y - y1);
                }
                else
                {
                    t.position = Vector3.MoveTowards(t.position, vSetGetVector3(x2, y2, t.position.z), 3 * Time.deltaTime);
                    x = Mathf.Abs(t.transform.position.x - x2);
                    y = Mathf.Abs(t.transform.position.y - y2);
                }
                if (x < snap && y < snap)
                {
                    if (x2 == 0 && y2 == 0)
                    {
                        animateOver(InstanceID, t);
                    }
                    else
                    {
                        if (x1 != 0 || y1 != 0)
                        {
                            t.name = string.Format("{0}:{1}:{2}:{3}:{4}", InstanceID, 0, 0, x2, y2);
                        }
                        else
                        {
                            animateOverBack(InstanceID, t);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drag logic: the first ball picked is stored, and the next different one under the pointer
    /// must be an orthogonal neighbour, with neither ball Electric, or the pick resets. The type
    /// sprites are then swapped and a full match scan runs.
    /// </summary>
    private void SetBalls(Transform oTransform)
    {
        if (selectBalls == 2)
        {
            return;
        }
        if (selectBalls == 0)
        {
            PreviousBall = oTransform.gameObject;
            selectBalls = 1;
        }
        else
        {
            if (PreviousBall != oTransform.gameObject)
            {
                if (PreviousBall == null)
                {
                    selectBalls = 0;
                    return;
                }
                // With diameter 1, an offset of (1, 0) passes; (1, 1) is within 1.5 but both
                // offsets exceed 0.5, so diagonals are turned away.
                float distance = Vector2.Distance(oTransform.position, PreviousBall.transform.position);
                if (distance > radiusX2Ball * 1.5f)
                {
                    selectBalls = 0;
                    return;
                }
                if (radiusX2Ball * 0.5f < Mathf.Abs(oTransform.position.x - PreviousBall.transform.position.x))
                {
                    if (radiusX2Ball * 0.5f < Mathf.Abs(oTransform.position.y - PreviousBall.transform.position.y))
                    {
                        selectBalls = 0;
                        return;
                    }
                }

                if (PreviousBall.name == ElectricName || oTransform.name == ElectricName)
                {
                    selectBalls = 0;
                    return;
                }
                bool yesMatch = false;
                selectBalls = 2;
                Sprite spr = oTransform.GetComponent<catanimate>().pspritecat[0];
                oTransform.GetComponent<catanimate>().pspritecat[0] = PreviousBall.GetComponent<catanimate>().pspritecat[0];
                PreviousBall.GetComponent<catanimate>().pspritecat[0] = spr;
                // Runs in normal mode, so any triple found is marked at once; the swap counts only
                // if one of the two balls ended in goZonaDestroy.
                testMatch3(false);

                foreach (Transform t in goZonaDestroy.transform)
                {
                    if (t.GetInstanceID() == oTransform.GetInstanceID() && !yesMatch)
                    {
                        yesMatch = true;
                        // Names carry the special type (Bomb, Thunder, Watch), so they are
                        // exchanged once, even when both balls matched, to make the special travel
                        // with the swapped sprite.
                        string swapName = oTransform.name;
                        oTransform.name = PreviousBall.name;
                        PreviousBall.name = swapName;
                    }
                    if (t.GetInstanceID() == PreviousBall.transform.GetInstanceID() && !yesMatch)
                    {
                        yesMatch = true;
                        string swapName = PreviousBall.name;
                        PreviousBall.name = oTransform.name;
                        oTransform.name = swapName;
                    }
                }
                // Without a match the type sprites go back, and the clones fly out and return.
                if (!yesMatch)
                {
                    PreviousBall.GetComponent<catanimate>().pspritecat[0] = oTransform.GetComponent<catanimate>().pspritecat[0];
                    oTransform.GetComponent<catanimate>().pspritecat[0] = spr;
                }
                else
                {
                    // Only matching swaps spend a move.
                    if (Global.select_arcadelogicgame == 1) num_moves--;
                }
                // Both clones are made after the decision, each flying to the other ball.
                animateInit(PreviousBall.transform, oTransform, yesMatch);
                animateInit(oTransform, PreviousBall.transform, yesMatch);
                PreviousBall = null;
            }
        }
    }
    /// <summary>
    /// Returns the child of goObject[10] closest to gc, or gc itself when there are none.
    /// </summary>
    private GameObject GetCell(GameObject gc)
    {
        GameObject go = gc;
        float nearest = 10000.0f;
        float distance = 0;
        foreach (Transform t in goObject[10].transform)
        {
            distance = Vector2.Distance(gc.transform.position, t.position);
            if (nearest > distance)
            {
                nearest = distance;
                go = t.gameObject;
            }
        }
        return go;
    }
    /// <summary>
    /// Index 0 of GetComponentsInChildren is the parent, and the int Random.Range excludes its
    /// upper bound, so a random child cell is returned.
    /// </summary>
    private GameObject GetCellRandom()
    {

        Transform[] buttonArray = goObject[10].GetComponentsInChildren<Transform>();
        return buttonArray[UnityEngine.Random.Range(1, buttonArray.Length)].gameObject;
    }
    /// <summary>
    /// A held pointer drags balls through SetBalls, release ends the drag, and a press on the
    /// button layer uses an item. Each item lowers its stock and updates its button, then either
    /// clears all Electric balls (button 7) or launches a projectile whose klubokmove component is
    /// aimed at the nearest cell.
    /// </summary>
    private void ControlBalls()
    {

        if (Input.GetMouseButton(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit)
            {
                // Only balls in goZonaBalls can be dragged; clones and marked balls are skipped.
                if (hit.transform.gameObject.tag == "Ball" && hit.transform.parent == goZonaBalls.transform)
                {
                    SetBalls(hit.transform);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            selectBalls = 0;
        }
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity, (int)buttonlayer);
            if (hit)
            {
                if (goObject[7].activeSelf && hit.transform.gameObject == goObject[7].gameObject)
                {
                    goObject[7].gameObject.GetComponent<Animator>().Play(Animator.StringToHash("keyopendoor"));
                    Global.item_game[0]--;
                    AudioSource.PlayClipAtPoint(Sound[4], Camera.main.transform.position);
                    clear_all_kletka();
                    set_num_button_txt(7, 0, 7, true);
                }
                else if (goObject[8].activeSelf && hit.transform.gameObject == goObject[8].gameObject)
                {
                    goObject[8].gameObject.GetComponent<Animator>().Play(Animator.StringToHash("downbuttonklubok"));
                    Global.item_game[1]--;
                    set_num_button_txt(8, 1, 8, true);
                    AudioSource.PlayClipAtPoint(Sound[5], Camera.main.transform.position);
                    GameObject go = (GameObject)Instantiate(goObject[12], goObject[8].transform.position, Quaternion.identity);
                    go.GetComponent<klubokmove>().cell = GetCell(goObject[8]);

                }
                else if (goObject[9].activeSelf && hit.transform.gameObject == goObject[9].gameObject)
                {
                    goObject[9].gameObject.GetComponent<Animator>().Play(Animator.StringToHash("downbutton"));
                    Global.item_game[2]--;
                    set_num_button_txt(9, 2, 9, true);
                    AudioSource.PlayClipAtPoint(Sound[6], Camera.main.transform.position);
                    GameObject go = (GameObject)Instantiate(goObject[14], goObject[9].gameObject.transform.position, goObject[14].transform.rotation);
                    go.GetComponent<klubokmove>().cell = GetCell(goObject[9]);
                }
                else if (goObject[16].activeSelf && hit.transform.gameObject == goObject[16].gameObject)
                {
                    goObject[16].gameObject.GetComponent<Animator>().Play(Animator.StringToHash("clickstar"));
                    Global.item_game[3]--;
                    set_num_button_txt(11, 3, 16, true);
                    AudioSource.PlayClipAtPoint(Sound[8], Camera.main.transform.position);
                    GameObject go = (GameObject)Instantiate(goObject[15], goObject[16].gameObject.transform.position, goObject[14].transform.rotation);
                    go.GetComponent<klubokmove>().cell = GetCell(goObject[16]);
                }
            }
        }
    }

    /// <summary>
    /// Tests the ball at (x, y) as a swap partner: the type sprites are swapped, scanned in hint
    /// mode and swapped back. The triple found lists balls by their swapped places, so the slot
    /// whose restored sprite occurs only once is given to the other ball of the pair, and the hint
    /// marks where the sprites sit now. Slot 0 is nulled afterwards so the next test starts empty.
    /// </summary>
    private bool HelpCpuMiniTest(Transform t, float x, float y, float radiusBall)
    {
        RaycastHit2D rHit = Physics2D.Raycast(vSetGetVector2(x, y), Vector2.zero, radiusBall, (int)layerBall);
        if (rHit)
        {
            if (rHit.transform.name != ElectricName)
            {
                if (rHit.transform.position.y <= 3.7f)
                {
                    Sprite oldSprite = t.GetComponent<catanimate>().pspritecat[0];
                    Sprite neighbourSprite = rHit.transform.GetComponent<catanimate>().pspritecat[0];

                    t.GetComponent<catanimate>().pspritecat[0] = neighbourSprite;
                    rHit.transform.GetComponent<catanimate>().pspritecat[0] = oldSprite;
                    testMatch3(true);
                    rHit.transform.GetComponent<catanimate>().pspritecat[0] = neighbourSprite;
                    t.GetComponent<catanimate>().pspritecat[0] = oldSprite;
                    if (helpTestMatch3[0] != null)
                    {
                        int oldCount = 0;
                        int neighbourCount = 0;
                        int oldIndex = 0;
                        int neighbourIndex = 0;
                        for (int i = 0; i < helpTestMatch3.Length; i++)
                        {
                            if (helpTestMatch3[i].GetComponent<catanimate>().pspritecat[0] == oldSprite)
                            {
                                oldCount++;
                                oldIndex = i;
                            }
                            if (helpTestMatch3[i].GetComponent<catanimate>().pspritecat[0] == neighbourSprite)
                            {
                                neighbourCount++;
                                neighbourIndex = i;
                            }
                        }
                        if (oldCount == 1)
                        {
                            helpTestMatch3[oldIndex] = rHit.transform;
                        }
                        if (neighbourCount == 1)
                        {
                            helpTestMatch3[neighbourIndex] = t.transform;
                        }

                        for (int i = 0; i < helpTestMatch3.Length; i++)
                        {
                            // Balls whose colour is clear get no hint effect.
                            if (helpTestMatch3[i].GetComponent<SpriteRenderer>().color != Color.clear)
                            {
                                GameObject go = (GameObject)Instantiate(goEffects[5], helpTestMatch3[i].position, Quaternion.identity);
                                Destroy(go, 2);
                            }
                        }
                        helpTestMatch3[0] = null;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Looks for the first legal swap, trying each ball at or below y 3.7 with the ball above,
    /// below, right and left, and stops at the first hint. False means no move exists, and Update
    /// then refills the board.
    /// </summary>
    private bool HelpCpuMatch3()
    {
        foreach (Transform t in goZonaBalls.transform)
        {
            if (t.tag == "Ball" && t.name != ElectricName)
            {
                if (t.position.y <= 3.7f)
                {
                    if (HelpCpuMiniTest(t, t.position.x, t.position.y + radiusX2Ball, radiusX2Ball)) return true;
                    if (HelpCpuMiniTest(t, t.position.x, t.position.y - radiusX2Ball, radiusX2Ball)) return true;
                    if (HelpCpuMiniTest(t, t.position.x + radiusX2Ball, t.position.y, radiusX2Ball)) return true;
                    if (HelpCpuMiniTest(t, t.position.x - radiusX2Ball, t.position.y, radiusX2Ball)) return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Resetting nBalls makes the next initBalls clear all zones and start a new fill.
    /// </summary>
    public void ClearGameZona()
    {
        nBalls = 0;
    }

    /// <summary>
    /// Per-frame order: state 3 pauses everything; then input, animations, spawn timer, hint timer,
    /// and clock or moves. The match scan needs the last spawned body to have settled and the
    /// animation zone to be empty, where a length of 1 means only the zone itself. Removal runs
    /// every frame.
    /// </summary>
    void Update()
    {



        if (StateGame == 3) return;
        ControlBalls();
        animateProcess();



        timeStart += Time.deltaTime;
        if (timeStart >= timeCreateBalls)
        {
            initBalls(UnityEngine.Random.Range(0, difficulty));
            timeStart = 0.0f;
        }

        timeHelp += Time.deltaTime;
        if (timeHelp >= timeHelpCpuMatch3)
        {
            if (!HelpCpuMatch3())
            {
                ClearGameZona();
            }
            timeHelp = 0;
        }



        logic_game(false);

        if (Sleeping && !Sleeping.GetComponent<Rigidbody2D>().IsSleeping())
        {
            SleepingTest = true;
        }
        if (Sleeping && SleepingTest && Sleeping.GetComponent<Rigidbody2D>().IsSleeping())
        {
            bTestMatch3 = true;
            SleepingTest = false;
            Sleeping = null;
            // With milk drops left and none on the board, one is placed on a random cell through
            // create_dinami with object 19; only a success spends a drop and resets the round.
            if (milk_num > 0 && !milk_creat)
            {

                GameObject zonabox = GetCellRandom();
                if (zonabox)
                {
                    if (create_dinami(zonabox.GetComponent<zonaover>().cell, 19))
                    {
                        milk_creat = true;
                        milk_num--;
                        logic_pre_init(true);
                    }
                }
            }
        }
        Transform[] goArray = goZonaAnimate.GetComponentsInChildren<Transform>();
        if (goArray.Length == 1 && bTestMatch3)
        {
            testMatch3(false);

            bTestMatch3 = false;

        }

        DestroyMatch3();
        goArray = goZonaAnimate.GetComponentsInChildren<Transform>();
        // Keeps a scan pending while clones still move, so matches they create are found
        // afterwards.
        if (goArray.Length != 1)
        {
            bTestMatch3 = true;
        }
    }

    /// <summary>
    /// Turns an Electric ball back into an ordinary one: it is renamed "Ball", gets an effect and
    /// optional sound, and its children, the overlay, are destroyed.
    /// </summary>
    public void destroy_triger(GameObject obj, bool sound)
    {
        if (obj.name == ElectricName)
        {
            obj.name = "Ball";
            GameObject goe = (GameObject)Instantiate(goEffects[3], obj.transform.position, Quaternion.identity);
            Destroy(goe, 3);
            if (sound)
            {
                AudioSource.PlayClipAtPoint(Sound[3], Camera.main.transform.position);
            }
            foreach (Transform t in obj.transform)
            {
                Destroy(t.gameObject);
            }
        }
    }
    /// <summary>
    /// Frees all Electric balls, then scans, since freed balls may complete triples.
    /// </summary>
    public void clear_all_kletka()
    {
        foreach (Transform t in goZonaBalls.transform)
        {
            destroy_triger(t.gameObject, false);
        }
        testMatch3(false);
    }


    /// <summary>
    /// Marks an object for removal by the next DestroyMatch3.
    /// </summary>
    public void destroy_klubok(GameObject obj)
    {

        obj.transform.parent = goZonaDestroy.transform;

    }
    /// <summary>
    /// Marks the four orthogonal neighbours and the object itself, with effect and sound; null is
    /// ignored.
    /// </summary>
    public void destroy_star(GameObject obj)
    {

        if (!obj) return;
        zonaStarDestroy(obj);
        obj.transform.parent = goZonaDestroy.transform;
        GameObject star_effect = (GameObject)Instantiate(goEffects[6], obj.transform.position, goEffects[6].transform.rotation);
        Destroy(star_effect, 2);
        AudioSource.PlayClipAtPoint(Sound[9], Camera.main.transform.position);
    }

    /// <summary>
    /// Replaces a ball cell with a copy of goObject[id] using the same slide physics, returning
    /// true on success. Null, already marked or non-Ball cells fail, and so does a cell already
    /// showing that sprite; a box is blown up through dinamit_boom instead, except for id 19. id 13
    /// slides at 50 degrees instead of 90.
    /// </summary>
    public bool create_dinami(GameObject cell, int id)
    {

        if (!cell) return false;
        if (cell.transform.parent == goZonaDestroy.transform) return false;
        if (cell.tag == "box" && id == 19) return false;
        if (cell.tag == "box")
        {
            dinamit_boom(cell, cell);
            return false;
        }
        if (cell.tag != "Ball") return false;
        if (cell.GetComponent<SpriteRenderer>().sprite == goObject[id].GetComponent<SpriteRenderer>().sprite) return false;

        GameObject bomb_create = (GameObject)Instantiate(goObject[id], cell.transform.position, goObject[id].transform.rotation);
        bomb_create.GetComponent<Rigidbody2D>().fixedAngle = true;
        bomb_create.GetComponent<CircleCollider2D>().enabled = true;
        bomb_create.transform.parent = goZonaBalls.transform;
        SliderJoint2D sldj = bomb_create.GetComponent<SliderJoint2D>();
        sldj.connectedAnchor = vSetGetVector2(cell.transform.position.x, cell.transform.position.y);
        sldj.enableCollision = true;
        if (id == 13)
        {
            sldj.angle = 50;
        }
        else
        {
            sldj.angle = 90;
        }
        Sleeping = bomb_create.transform;

        // The old ball is marked and renamed "error", so its name no longer matches any special.
        cell.transform.parent = goZonaDestroy.transform;
        cell.transform.name = "error";
        bomb_create = (GameObject)Instantiate(goEffects[6], cell.transform.position, goEffects[6].transform.rotation);
        Destroy(bomb_create, 2);
        return true;
    }
    /// <summary>
    /// Runs when the milk object reaches cell: an Electric-named object not tagged Ball, or a box,
    /// ends milk mode with an effect, restores the enemy view and resets the round.
    /// </summary>
    public void milk_gameover(GameObject cell, GameObject obj)
    {

        if (!cell) return;
        if ((cell.name == ElectricName && cell.tag != "Ball") || cell.tag == "box")
        {
            GameObject milk_effect = (GameObject)Instantiate(goEffects[8], obj.transform.position, Quaternion.identity);
            Destroy(milk_effect, 3);
            Destroy(obj);
            AudioSource.PlayClipAtPoint(Sound[10], Camera.main.transform.position);
            milk_creat = false;
            Enable_Disable_Milk(false);
            logic_pre_init(true);
        }
    }
    /// <summary>
    /// An Electric cell or a box blows up the 3 by 3 square around the cell; obj is destroyed
    /// unless it is a box, and a box cell is hidden.
    /// </summary>
    public void dinamit_boom(GameObject cell, GameObject obj)
    {

        if (!cell) return;
        if (cell.name == ElectricName || cell.tag == "box")
        {
            zonaBombDestroy(cell);
            GameObject go = (GameObject)Instantiate(goEffects[7], obj.transform.position, Quaternion.identity);
            Destroy(go, 2);
            if (obj.tag != "box") Destroy(obj);
            if (cell.tag == "box")
            {
                cell.SetActive(false);
            }
            AudioSource.PlayClipAtPoint(Sound[7], Camera.main.transform.position);


        }
    }
    /// <summary>
    /// Language 0 uses the first name list, any other value the second.
    /// </summary>
    private void set_name_cat()
    {
        if (Global.Select_Language == 0)
        {
            goTxt[4].GetComponent<TextMeshPro>().text = Global.name_cat0[UnityEngine.Random.Range(0, Global.name_cat0.Length)];
        }
        else
        {
            goTxt[4].GetComponent<TextMeshPro>().text = Global.name_cat1[UnityEngine.Random.Range(0, Global.name_cat1.Length)];
        }
    }
    /// <summary>
    /// True shows the milk panel and hides the enemy and its life; false does the reverse and draws
    /// a cat name.
    /// </summary>
    private void Enable_Disable_Milk(bool flag)
    {
        goObject[4].SetActive(!flag);
        goObject[6].SetActive(!flag);
        goObject[18].SetActive(flag);
        if (flag)
        {
            goTxt[4].GetComponent<TextMeshPro>().text = Global.dialog_milk_txt[Global.Select_Language];
        }
        else
        {
            set_name_cat();
        }
    }

    /// <summary>
    /// Resumes play in state 0 with one milk drop pending and the milk panel shown; Update places
    /// the drop once the board settles.
    /// </summary>
    public void close_mmenu()
    {
        StateGame = 0;
        milk_creat = false;
        milk_num = 1;
        Enable_Disable_Milk(true);
    }

    /// <summary>
    /// Milk drops still to place; Update places one only while milk_creat is false.
    /// </summary>
    public int milk_num = 0;
    /// <summary>
    /// True while milk mode holds the board; it blocks new drops and cat naming until milk_gameover
    /// clears it.
    /// </summary>
    public bool milk_creat = false;
}
