/*
 * Runs the game's screens as a per-frame state machine keyed by typegames. Each state owns one
 * panel in typeGames: it sets itself up on the first frame it finds that panel inactive, and on
 * later frames it polls taps through test_but or a direct 2D raycast to move to another state.
 * Index 0 is the play field, driven through its match3 component; it usually stays active
 * alongside a menu while init_menu sets StateGame to 3, and StartGame sets it back to 0. Progress,
 * coins and items live in static Global fields, which save_game and load_game copy to and from
 * PlayerPrefs. Awake sets the language index that every text lookup uses.
 */
using UnityEngine;
using TMPro;


public class maincontrolgame : MonoBehaviour {
	/// <summary>
	/// Current state of the Update switch: 0 is play, 1–8 are the menus below, and any other value
	/// falls into the play branch. It is copied into Global.typeGame every frame.
	/// </summary>
	public int typegames;
	

	/// <summary>
	/// TextMeshPro objects in fixed slots 0–11, filled with localized dialog strings by the states
	/// below.
	/// </summary>
	public GameObject[] stext;
	/// <summary>
	/// set_animate touches only the first four entries, so the array needs at least four.
	/// </summary>
	public GameObject[] stopAnimator;
	/// <summary>
	/// One panel per state: entry n is the panel of typegames n, and entry 0 also carries the
	/// match3 component used throughout.
	/// </summary>
	public GameObject[] typeGames;
	
	/// <summary>
	/// Tap targets compared by transform in test_but; the states use slots 0–16.
	/// </summary>
	public GameObject[] ButtonControl;
	/// <summary>
	/// Slots 0–1 swap the tutorial button, 2–3 swap the start-menu music toggle, and slot 4 onward
	/// is picked by bonus_friends + 3 in the gift state.
	/// </summary>
	public Sprite[] ButtonSprite;
    /// <summary>
    /// Scene objects addressed by fixed index; the states below use slots 0 to 36.
    /// </summary>
    public GameObject[] ObjAll;

    /// <summary>
    /// Shop and menu texts in fixed slots 0–20.
    /// </summary>
    public GameObject[] TextShop;
    public GameObject[] ObjShop;
    /// <summary>
    /// One marker per level in the level menu; only markers below Global.open_level react to taps.
    /// </summary>
    public GameObject[] ObjPatch;
    
    /// <summary>
    /// Clips 0–4 are played at the camera position with PlayClipAtPoint; 2 plays on a purchase and
    /// 3 when a purchase is refused.
    /// </summary>
    public AudioClip[] Sound;
    
    /// <summary>
    /// Music prefabs; setMusic keeps one instance alive at a time and tells them apart by name.
    /// </summary>
    public GameObject[] gMusic;

    /// <summary>
    /// Prices of shop items 0–5, shown in TextShop[2..7] and charged in set_item_buy.
    /// </summary>
    public int[] ShopCost;
	
    /// <summary>
    /// Scratch values reused by vSetGetVector3 and vSetColor. Both are structs, so callers receive
    /// copies and later calls don't change earlier results.
    /// </summary>
    Vector3 v3Temp;
    Color cTemp;

    /// <summary>
    /// The backfon child of the panel last opened by init_menu; case 1 waits for its alpha to reach
    /// 0.
    /// </summary>
    Transform backfon;

    /// <summary>
    /// Step counter of the tutorial dialog in case 2; it is reset on entry and by StartGame.
    /// </summary>
    int frame_menu;

    /// <summary>
    /// Index of the highlighted shop item.
    /// </summary>
    int shop_select;

    /// <summary>
    /// The single live music instance, named after its prefab so setMusic can tell whether the
    /// requested track is already playing.
    /// </summary>
    GameObject music;

    Vector3 vSetGetVector3(float x, float y, float z)
    {
        v3Temp.x = x;
        v3Temp.y = y;
        v3Temp.z = z;
        return v3Temp;
    }

    Color vSetColor(float r, float g, float b, float a)
    {
        cTemp.r = r;
        cTemp.g = g;
        cTemp.b = b;
        cTemp.a = a;
        return cTemp;
    }

    /// <summary>
    /// With music off, destroys any running instance and creates none. With music on, keeps the
    /// current instance if its name matches gMusic[id_music] and otherwise replaces it; e.g. two
    /// calls to setMusic(2) from the level menu leave the track playing without a restart. The
    /// prefab name is copied onto the clone because Instantiate adds a (Clone) suffix, which would
    /// make the name check fail every time.
    /// </summary>
    public void setMusic(int id_music)
    {

        if (Global.music_onoff == false)
        {
            if (music)
                Destroy(music);
        }
        else
        {
            if (music)
            {
                if (music.name != gMusic[id_music].name)
                {
                    Destroy(music);
                    music = (GameObject)Instantiate(gMusic[id_music]);
                    music.name = gMusic[id_music].name;
                }
            }
            else
            {
                music = (GameObject)Instantiate(gMusic[id_music]);
                music.name = gMusic[id_music].name;
            }
        }
    }

    /// <summary>
    /// Sets every stext text to sorting order 4; several states call it again when they open.
    /// </summary>
    void set_order()
    {
        for (int i = 0; i < stext.Length; i++)
            stext[i].GetComponent<TextMeshPro>().sortingOrder = 4;
    }

    /// <summary>
    /// Enables or disables the Animator on the first four stopAnimator objects, skipping inactive
    /// ones. init_menu passes false to freeze them while a menu is open, and true resumes them.
    /// </summary>
    void set_animate(bool animate)
    {
        for (int i = 0; i < 4; i++)
            if (stopAnimator[i].activeSelf == true)
                stopAnimator[i].GetComponent<Animator>().enabled = animate;
    }

    /// <summary>
    /// Deactivates every panel, then reactivates at most the two given indices. set_game(0, id)
    /// shows the play field with one menu, and set_game(0, 0) shows the play field alone. An index
    /// with no panel, such as the 100 passed in Awake, turns nothing on.
    /// </summary>
    void set_game(int id1, int id2)
    {
        for (int i = 0; i < typeGames.Length; i++)
        {
            typeGames[i].SetActive(false);
            if ((i == id1) || (i == id2))
                typeGames[i].SetActive(true);
        }

    }

    /// <summary>
    /// Returns true when any panel other than id_no_test is active.
    /// </summary>
    bool test_active(int id_no_test)
    {
        for (int i = 0; i < typeGames.Length; i++)
            if ((i != id_no_test) && (typeGames[i].activeSelf))
                return true;
        return false;
    }

    /// <summary>
    /// True only on the frame the left mouse button is released over ButtonControl[id]. A
    /// zero-direction 2D raycast at the cursor's world point returns the collider under it, and
    /// that collider's transform must be the button's own transform. Every call raycasts again, so
    /// the shop can check several buttons in one frame independently.
    /// </summary>
    bool test_but(int id)
    {
        if (Input.GetMouseButtonUp(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit)
                if (hit.transform == ButtonControl[id].transform)
                {
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// Caches the backfon child of the given panel; only case 1 reads it.
    /// </summary>
    void set_backfon(int id)
    {
        backfon = typeGames[id].transform.FindChild("backfon");
    }

    /// <summary>
    /// Keeps the star's RGB and sets alpha to 1 for an earned star or 0.2 for an unearned one.
    /// </summary>
    void set_star(Transform gstar, bool type)
    {
        Color col = gstar.GetComponent<SpriteRenderer>().color;
        if (type)
            gstar.GetComponent<SpriteRenderer>().color = vSetColor(col.r, col.g, col.b, 1);
        else
            gstar.GetComponent<SpriteRenderer>().color = vSetColor(col.r, col.g, col.b, 0.2f);
    }

    /// <summary>
    /// Refreshes every level marker from Global progress. The selected level hides its number and
    /// gets ObjAll[22] placed 0.18 left of and 0.2 below the marker, with ObjAll[23] placed on it.
    /// Levels at or above open_level are locked: their stars and number are hidden and the marker
    /// is drawn at half alpha. Unlocked levels light one star per num_star_level and leave the rest
    /// faint; e.g. 2 lights star1 and star2 and leaves star3 at 0.2.
    /// </summary>
    void set_level_txt()
    {
        Transform gstar, textlevel;

        for (int i = 0; i < ObjPatch.Length; i++)
        {

            textlevel = ObjPatch[i].transform.FindChild("textlevel");
            textlevel.GetComponent<TextMeshPro>().sortingOrder = 4;
            if (Global.select_level == i)
            {
                textlevel.gameObject.SetActive(false);
                ObjAll[22].transform.position = vSetGetVector3(ObjPatch[i].transform.position.x - 0.18f, ObjPatch[i].transform.position.y - 0.2f, ObjPatch[i].transform.position.z);
                ObjAll[23].transform.position = ObjPatch[i].transform.position;
            }
            else
            {
                // Re-shows a number hidden on an earlier pass; the locked branch below hides it
                // again when needed.
                if (textlevel.gameObject.activeSelf == false)
                    textlevel.gameObject.SetActive(true);
            }

            gstar = ObjPatch[i].transform.FindChild("allstar");
            // With open_level 3, markers 0–2 are playable and 3 onward are locked. The unlocked
            // branch never shows the number, so the selected level's number stays hidden.
            if (i >= Global.open_level)
            {
                gstar.gameObject.SetActive(false);
                textlevel.gameObject.SetActive(false);
                ObjPatch[i].GetComponent<SpriteRenderer>().color = vSetColor(1, 1, 1, 0.5f);
            }
            else
            {
                ObjPatch[i].GetComponent<SpriteRenderer>().color = vSetColor(1, 1, 1, 1);
                gstar.gameObject.SetActive(true);
                // All three stars are dimmed first so stars from an earlier refresh don't stay
                // lit.
                set_star(gstar.transform.FindChild("star1"), false);
                set_star(gstar.transform.FindChild("star2"), false);
                set_star(gstar.transform.FindChild("star3"), false);
                if (Global.num_star_level[i] > 0)
                    set_star(gstar.transform.FindChild("star1"), true);
                if (Global.num_star_level[i] > 1)
                    set_star(gstar.transform.FindChild("star2"), true);
                if (Global.num_star_level[i] > 2)
                    set_star(gstar.transform.FindChild("star3"), true);
            }
        }
    }

    /// <summary>
    /// Passes five per-level integers to match3.init_level based on Global.select_level. Level 0
    /// and any value outside 1–32 take the default row, so an out-of-table select_level still
    /// starts a board, using level 0's settings.
    /// </summary>
    void init_level()
    {
        
        switch (Global.select_level)
        {
            default: typeGames[0].GetComponent<match3>().init_level( 3,  0,  5,  3,  0); break;
            case 1: typeGames[0].GetComponent<match3>().init_level(  3,  0,  7,  4,  0); break;
            case 2: typeGames[0].GetComponent<match3>().init_level(  3,  0,  8,  0,  0); break;
            case 3: typeGames[0].GetComponent<match3>().init_level(  4,  0,  9,  3,  0); break;
            case 4: typeGames[0].GetComponent<match3>().init_level(  4,  0, 10,  4,  0); break;
            case 5: typeGames[0].GetComponent<match3>().init_level(  4,  0, 12,  3,  1); break;
            case 6: typeGames[0].GetComponent<match3>().init_level(  4,  0, 14,  0,  0); break;
            case 7: typeGames[0].GetComponent<match3>().init_level(  5,  0, 10,  4,  0); break;
            case 8: typeGames[0].GetComponent<match3>().init_level(  5,  0, 12,  0,  0); break;
            case 9: typeGames[0].GetComponent<match3>().init_level(  5,  0, 15,  2,  1); break;
            case 10: typeGames[0].GetComponent<match3>().init_level( 5,  5, 10,  1,  0); break;
            case 11: typeGames[0].GetComponent<match3>().init_level( 5,  6, 12,  0,  0); break;
            case 12: typeGames[0].GetComponent<match3>().init_level( 5,  7, 14,  4,  0); break;
            case 13: typeGames[0].GetComponent<match3>().init_level( 5,  8, 15,  1,  0); break;
            case 14: typeGames[0].GetComponent<match3>().init_level( 5,  9, 16,  2,  1); break;
            case 15: typeGames[0].GetComponent<match3>().init_level( 5, 10, 17,  0,  0); break;
            case 16: typeGames[0].GetComponent<match3>().init_level( 5, 10, 18,  3,  0); break;
            case 17: typeGames[0].GetComponent<match3>().init_level( 5, 10, 19,  1,  0); break;
            case 18: typeGames[0].GetComponent<match3>().init_level( 5,  5, 20,  4,  0); break;
            case 19: typeGames[0].GetComponent<match3>().init_level( 5,  5, 21,  2,  1); break;
            case 20: typeGames[0].GetComponent<match3>().init_level( 5,  5, 22,  2,  0); break;
            case 21: typeGames[0].GetComponent<match3>().init_level( 6,  5, 10,  1,  0); break;
            case 22: typeGames[0].GetComponent<match3>().init_level( 6,  6, 12,  2,  0); break;
            case 23: typeGames[0].GetComponent<match3>().init_level( 6,  7, 12,  4,  0); break;
            case 24: typeGames[0].GetComponent<match3>().init_level( 6,  8, 15,  1,  1); break;
            case 25: typeGames[0].GetComponent<match3>().init_level( 6,  9, 15,  2,  0); break;
            case 26: typeGames[0].GetComponent<match3>().init_level( 6, 10, 16,  2,  0); break;
            case 27: typeGames[0].GetComponent<match3>().init_level( 6, 10, 17,  3,  1); break;
            case 28: typeGames[0].GetComponent<match3>().init_level( 7, 10, 18,  1,  0); break;
            case 29: typeGames[0].GetComponent<match3>().init_level( 8,  5, 19,  4,  0); break;
            case 30: typeGames[0].GetComponent<match3>().init_level( 7,  4, 20,  3,  0); break;
            case 31: typeGames[0].GetComponent<match3>().init_level( 8,  3, 21,  2,  0); break;
            case 32: typeGames[0].GetComponent<match3>().init_level( 8,  3, 25,  2,  0); break;
        }

    }

	/// <summary>
	/// Picks the language index used by every Global.dialog_* lookup: 0–5 for the six listed system
	/// languages and 1 for any other. It then fills the first two stext texts, raises the text
	/// order and hides all panels with set_game(100, 100). When typegames is 0, the next Update
	/// finds the play panel inactive and shows it.
	/// </summary>
	void Awake () {
		
		Global.Select_Language = 1;
		
  		if (Application.systemLanguage == SystemLanguage.Russian)
		
  			Global.Select_Language = 0;
		
  		else if (Application.systemLanguage == SystemLanguage.English)
		
  			Global.Select_Language = 1;
		
  		else if (Application.systemLanguage == SystemLanguage.German)
		
  			Global.Select_Language = 2;
		
  		else if (Application.systemLanguage == SystemLanguage.Spanish)
		
  			Global.Select_Language = 3;
		
  		else if (Application.systemLanguage == SystemLanguage.French)
		
  			Global.Select_Language = 4;
		
  		else if (Application.systemLanguage == SystemLanguage.Italian)
		
  			Global.Select_Language = 5;

        stext[0].GetComponent<TextMeshPro>().text = Global.dialog_help[Global.Select_Language];
        stext[1].GetComponent<TextMeshPro>().text = Global.dialog_milk[Global.Select_Language];

        set_order();
        set_game(100, 100);

    }
	
	
	/// <summary>
	/// Sets the sprite sorting order of up to three ObjAll entries; an id2 or id3 equal to id1 is
	/// skipped, so set_layer(0,0,0,3) changes only ObjAll[0]. The tutorial uses 3 to bring its
	/// current objects forward and 0 to send them back.
	/// </summary>
	void set_layer(int id1, int id2, int id3, int set) {
		ObjAll[id1].GetComponent<SpriteRenderer>().sortingOrder = set;
		if (id1 != id2) ObjAll[id2].GetComponent<SpriteRenderer>().sortingOrder = set;
		if (id1 != id3) ObjAll[id3].GetComponent<SpriteRenderer>().sortingOrder = set;
	}
	
	/// <summary>
	/// Copies the four pspritecat entries and the current sprite from ObjAll[5] onto go1. Both
	/// objects need a catanimate component with at least four entries.
	/// </summary>
	void cat_copy(GameObject go1) {
		
		for (int i=0; i < 4; i++)
			go1.GetComponent<catanimate>().pspritecat[i] = ObjAll[5].GetComponent<catanimate>().pspritecat[i];
		go1.GetComponent<SpriteRenderer>().sprite = ObjAll[5].GetComponent<SpriteRenderer>().sprite;
	
	}
	
	/// <summary>
	/// Common entry step for menus: shows the play panel plus panel id, caches that panel's
	/// backfon, freezes the stopAnimator objects, clears the match3 game zone and sets its
	/// StateGame to 3. Callers run it only while their panel is inactive. Activating the panel here
	/// is what sends the state to its input branch on the next frame.
	/// </summary>
	void init_menu(int id) {
		set_game(0, id);
		set_backfon(id);
		set_animate(false);
		typeGames[0].GetComponent<match3>().ClearGameZona();
		typeGames[0].GetComponent<match3>().StateGame = 3;
	}

    /// <summary>
    /// Shows item_game[0..3] in TextShop[10..13], cat_life in TextShop[9] and cat_reaction in
    /// TextShop[8]; item_game needs at least four entries.
    /// </summary>
    void set_shop_num_item()
    {
        for (int i = 0; i < 4; i++)
            TextShop[10+i].GetComponent<TextMeshPro>().text = Global.item_game[i].ToString();
        TextShop[9].GetComponent<TextMeshPro>().text =  Global.cat_life.ToString();
        TextShop[8].GetComponent<TextMeshPro>().text = Global.cat_reaction.ToString();
    }

    /// <summary>
    /// Returns the description of shop item id in the current language. Id 0 and any unlisted id
    /// take the default case, whose text depends on Global.select_arcadelogicgame: 0 gives
    /// dialog_shop1, any other value gives dialog_shop1s.
    /// </summary>
    string get_text_shop(int id)
    {
        switch (id)
        {
            default: if (Global.select_arcadelogicgame == 0)
                    return Global.dialog_shop1[Global.Select_Language];
                else
                    return Global.dialog_shop1s[Global.Select_Language];
            case 1: return Global.dialog_shop2[Global.Select_Language];
            case 2: return Global.dialog_shop3[Global.Select_Language];
            case 3: return Global.dialog_shop4[Global.Select_Language];
            case 4: return Global.dialog_shop5[Global.Select_Language];
            case 5: return Global.dialog_shop6[Global.Select_Language];
        }
    }

    /// <summary>
    /// Buys item id if Global.num_monet covers ShopCost[id]; otherwise it plays Sound[3] and
    /// changes nothing. Item 0 raises cat_reaction, which is refused once it exceeds 9, so it never
    /// passes 10. Items 1–5 raise cat_life or one item_game counter. Coins are deducted only after
    /// the switch, so a refused item costs nothing. E.g. with 50 coins and a price of 30 for item
    /// 2, item_game[0] rises by one and 20 coins remain.
    /// </summary>
    void set_item_buy(int id)
    {

        if (ShopCost[id] > Global.num_monet)
        {
            AudioSource.PlayClipAtPoint(Sound[3], Camera.main.transform.position);
            return;
        }
        
        switch (id)
        {
            default: if (Global.cat_reaction > 9)
                {
                    AudioSource.PlayClipAtPoint(Sound[3], Camera.main.transform.position);
                    return;
                }
                else
                    Global.cat_reaction++; break;
            case 1: Global.cat_life++; break;
            // Shop slots 2, 3, 4 and 5 map to item_game 0, 2, 3 and 1, not in index order.
            case 2: Global.item_game[0]++; break;
            case 3: Global.item_game[2]++; break;
            case 4: Global.item_game[3]++; break;
            case 5: Global.item_game[1]++; break;
        }
        Global.num_monet -= ShopCost[id];
        AudioSource.PlayClipAtPoint(Sound[2], Camera.main.transform.position);
        // Refreshes the coin count and the item counts shown in the shop.
        TextShop[14].GetComponent<TextMeshPro>().text = Global.num_monet.ToString();
        set_shop_num_item();
    }
	
	/// <summary>
	/// Sets the sorting order of every shop text and shop sprite; the shop uses (4, 3) on entry and
	/// (0, 0) when leaving for the level menu.
	/// </summary>
	void set_shop_layer(int order_text, int order_obj) {
		for (int j=0; j < TextShop.Length; j++) 
			TextShop[j].GetComponent<TextMeshPro>().sortingOrder = order_text;
		for (int j=0; j < ObjShop.Length; j++) 
			ObjShop[j].GetComponent<SpriteRenderer>().sortingOrder = order_obj;
	}

	/// <summary>
	/// Starts play: it resets the tutorial counter, resumes the animators, switches the state to 0,
	/// calls match3.InitStart(0), shows only the play panel, plays track 5 and loads the selected
	/// level's settings. StateGame is set to 0 only after the level is configured.
	/// </summary>
	void StartGame() {
        frame_menu = 0;
        set_animate (true);
		typegames = 0; 
		typeGames [0].GetComponent<match3> ().InitStart (0);
		set_game (0, 0);
		setMusic (5);
		init_level ();
		typeGames [0].GetComponent<match3> ().StateGame = 0;
	}

    /// <summary>
    /// Writes progress, cat stats and three per-index arrays to PlayerPrefs, with the index
    /// appended to the key (e.g. item_game0, num_star_level5), then flushes with PlayerPrefs.Save.
    /// </summary>
    public void save_game()
    {
        PlayerPrefs.SetInt("score", Global.score_all_game);
        PlayerPrefs.SetInt("level_open", Global.open_level);
        PlayerPrefs.SetInt("level_select", Global.select_level);
        PlayerPrefs.SetInt("cat_life", Global.cat_life);
        PlayerPrefs.SetInt("cat_reaction", Global.cat_reaction);
        for (int i = 0; i < Global.item_game.Length; i++)
            PlayerPrefs.SetInt("item_game" + i.ToString(), Global.item_game[i]);
        for (int i = 0; i < Global.num_star_level.Length; i++)
            PlayerPrefs.SetInt("num_star_level" + i.ToString(), Global.num_star_level[i]);
        for (int i = 0; i < Global.num_score_level.Length; i++)
            PlayerPrefs.SetInt("num_score_level" + i.ToString(), Global.num_score_level[i]);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// Reads back what save_game writes, with defaults for a fresh install: open_level 1,
    /// select_level 0, cat_life 3 and 0 for everything else. A fresh install therefore has
    /// open_level below 2, which start_game and case 7 treat as the tutorial path. Array entries
    /// with no saved key load as 0.
    /// </summary>
    public void load_game()
    {
        Global.score_all_game = PlayerPrefs.GetInt("score", 0);

        //                                                      ******** read save level
        Global.open_level = PlayerPrefs.GetInt("level_open", 1);
        Global.select_level = PlayerPrefs.GetInt("level_select", 0);

		Global.cat_life = PlayerPrefs.GetInt("cat_life", 3);
		Global.cat_reaction = PlayerPrefs.GetInt("cat_reaction", 0);
		for (int i=0; i < Global.item_game.Length; i++)
			Global.item_game[i] = PlayerPrefs.GetInt("item_game"+i.ToString(), 0);

        for (int i = 0; i < Global.num_star_level.Length; i++)
            Global.num_star_level[i] = PlayerPrefs.GetInt("num_star_level"+i.ToString(), 0);
        for (int i = 0; i < Global.num_score_level.Length; i++)
            Global.num_score_level[i] = PlayerPrefs.GetInt("num_score_level"+i.ToString(), 0);
    }
    /// <summary>
    /// Runs one step of the state machine each frame. Each menu case follows the same pattern:
    /// while its panel is inactive it runs setup, which activates the panel. After that it handles
    /// taps and may change typegames, and the new state sets itself up on the next frame.
    /// </summary>
    void Update()
    { 
        Global.typeGame = typegames;

        switch (typegames)
        {
            // State 0 (and any unlisted value) is play. It reshows the play panel if a menu hid
            // it, then reads match3.StateGame: 2 leads to the defeat state 6 and 1 to the victory
            // state 4.
            default:
                if (typeGames[0].gameObject.activeSelf == false)
                {
                    set_game(0, 0); set_animate(true);
                }
                if (typeGames[0].GetComponent<match3>().StateGame == 2) typegames = 6;
                if (typeGames[0].GetComponent<match3>().StateGame == 1) typegames = 4;
                break; // typegames next

            case 1: // open menu
                if (typeGames[1].gameObject.activeSelf == false)
                {
                    init_menu(1);
                }
                else
                {
                    // Button 0 starts the menuclose animation. Play resumes only once the backfon
                    // alpha reads exactly 0, and that check runs every frame whether or not the
                    // button was pressed.
                    if (test_but(0))
                    {
                        typeGames[1].GetComponent<Animator>().Play(Animator.StringToHash("menuclose"));
                    }

                    Color col = backfon.GetComponent<SpriteRenderer>().color;
                    if (col.a == 0)
                    {
                        set_animate(true);
                        typegames = 0;
                        typeGames[0].GetComponent<match3>().close_mmenu();
                        set_game(0, 0);
                    }
                }
                break; // typegames next


            // Tutorial dialog. Setup fills both texts, brings ObjAll[0] forward, puts ObjAll[4] at
            // ObjAll[0]'s x and y, shows ObjAll[12] and hides ObjAll[8]. Each release on button 1
            // plays Sound[0] and advances frame_menu. Steps 1–8 move ObjAll[4] to the next object
            // and change which objects sit at order 3, and step 9 calls StartGame.
            case 2: // cat and rabbit in save place
                if (typeGames[2].gameObject.activeSelf == false)
                {
                    frame_menu = 0;
                    init_menu(2);
					stext[2].GetComponent<TextMeshPro>().text = Global.dialog_cat_kak[Global.Select_Language];
					stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon[Global.Select_Language];
					set_layer(0,0,0,3);
					ObjAll[4].transform.position = vSetGetVector3( ObjAll[0].transform.position.x, ObjAll[0].transform.position.y, 0);
					ObjAll[4].SetActive(true);
                    ObjAll[12].SetActive(true);
                    ObjAll[8].SetActive(false);
                    // ButtonSprite[0] is shown on the tutorial button until step 8 swaps in
                    // ButtonSprite[1].
                    ButtonControl[1].GetComponent<SpriteRenderer>().sprite = ButtonSprite[0];
                    
                        ObjAll[4].GetComponent<SpriteRenderer>().sortingOrder = 3; 
                }
                else
                {
                    if (test_but(1))
                    {
						AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);
                        frame_menu++;
                        // Each step first drops the previous step's objects back to order 0 and
                        // then raises the next ones, so only the current objects are drawn
                        // forward.
                        switch (frame_menu)
                        {
                            default: break;
                            case 1:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon2[Global.Select_Language];
									set_layer(0,0,0,0);
									set_layer(1,1,3,3);
                                    ObjAll[2].GetComponent<TextMeshPro>().sortingOrder = 4;
                                    ObjAll[4].transform.position = vSetGetVector3(ObjAll[1].transform.position.x, ObjAll[1].transform.position.y, 0);
                                    break;
                            case 2:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon3[Global.Select_Language];
									set_layer(1,1,3,0);
									set_layer(5,5,5,3);
                                    ObjAll[2].GetComponent<TextMeshPro>().sortingOrder = 0;
                                    ObjAll[4].transform.position = vSetGetVector3(ObjAll[5].transform.position.x, ObjAll[5].transform.position.y, 0);
                                    break;
                            case 3:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon4[Global.Select_Language];
									set_layer(5,5,5,0);
									set_layer(6,6,6,3);
                                    ObjAll[7].GetComponent<TextMeshPro>().sortingOrder = 4;
                                    ObjAll[4].transform.position = vSetGetVector3(ObjAll[6].transform.position.x, ObjAll[6].transform.position.y, 0);
                                    break;
                            // Step 4 hides ObjAll[4] and ObjAll[12], shows ObjAll[8] and copies
                            // ObjAll[5]'s sprites onto ObjAll[9]–[11]; step 5 reverses the
                            // visibility.
                            case 4:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon5[Global.Select_Language];
									ObjAll[7].GetComponent<TextMeshPro>().sortingOrder = 0;
									set_layer(6,6,6,0);
                                    ObjAll[8].SetActive(true);
                                    ObjAll[4].SetActive(false);
                                    ObjAll[12].SetActive(false);
                                    cat_copy(ObjAll[9]);
                                    cat_copy(ObjAll[10]);
                                    cat_copy(ObjAll[11]); 
                                    break;
                            case 5:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon6[Global.Select_Language];
									set_layer(13,13,13,3);
                                    ObjAll[8].SetActive(false);
                                    ObjAll[12].SetActive(true);
                                    ObjAll[4].SetActive(true);
                                    ObjAll[4].transform.position = vSetGetVector3(ObjAll[13].transform.position.x, ObjAll[13].transform.position.y, 0);
                                    break;
                            case 6:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon7[Global.Select_Language];
									set_layer(13,13,13, 0);
									set_layer(14,15,16, 3);
                                    ObjAll[4].transform.position = vSetGetVector3(ObjAll[14].transform.position.x, ObjAll[14].transform.position.y, 0);
                                    break;
                            case 7:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon8[Global.Select_Language];
									set_layer(14,15,16,0);
                                    ObjAll[17].GetComponent<TextMeshPro>().sortingOrder = 4;
                                    ObjAll[4].transform.position = vSetGetVector3(ObjAll[17].transform.position.x, ObjAll[17].transform.position.y, 0);
                                    break;
                            case 8:
									stext[3].GetComponent<TextMeshPro>().text = Global.dialog_cat_saimon9[Global.Select_Language];
									ObjAll[17].GetComponent<TextMeshPro>().sortingOrder = 0;
                                    ButtonControl[1].GetComponent<SpriteRenderer>().sprite = ButtonSprite[1];
                                    ObjAll[4].SetActive(false);
                                    break;
                            // StartGame sets typegames to 0, so later presses no longer reach this
                            // switch.
                            case 9: StartGame(); break;
                        }
                    } // typegames next
                }
                break;


            // Shop. Setup hides the level, plays track 1, lays the shop over the play field, shows
            // the six prices in TextShop[2..7] and the description of item 0, and moves the
            // ObjAll[18] highlight onto ButtonControl[2].
            case 3: // open shop
                if (typeGames[3].gameObject.activeSelf == false)
                {
                    typeGames[0].GetComponent<match3>().set_noactive_level();
                    setMusic(1);
                    init_menu(3);
                    set_shop_layer(4, 3);
                    typeGames[0].GetComponent<match3>().ClearZonaBalls();
                    for (int i = 0; i < 6; i++) 
                        TextShop[2 + i].GetComponent<TextMeshPro>().text = ShopCost[i].ToString();
                    shop_select = 0; // origin
                    TextShop[0].GetComponent<TextMeshPro>().text = Global.dialog_cat_shop[Global.Select_Language];
                    TextShop[1].GetComponent<TextMeshPro>().text = get_text_shop(shop_select);
                    TextShop[14].GetComponent<TextMeshPro>().text = Global.num_monet.ToString();
                    ObjAll[18].transform.position = vSetGetVector3(ButtonControl[2].transform.position.x, ButtonControl[2].transform.position.y, ObjAll[18].transform.position.z);
                    set_shop_num_item();
                }
                else
                {
                    // Buttons 2–7 are items 0–5. The highlight moves on every tap, but
                    // set_item_buy runs only when the tapped item was already selected, because
                    // the check comes before shop_select is updated. Setup selects item 0, so the
                    // first tap on item 0 buys it at once, while the first tap on item 3 only
                    // selects it.
                    for (int i = 0; i < 6; i++)
                        if (test_but(2 + i))
                        {
                            ObjAll[18].transform.position = vSetGetVector3(ButtonControl[2 + i].transform.position.x, ButtonControl[2 + i].transform.position.y, ObjAll[18].transform.position.z);
                            if (shop_select == i)
                                set_item_buy(i); 
                            shop_select = i;
                            AudioSource.PlayClipAtPoint(Sound[1], Camera.main.transform.position);
                            TextShop[1].GetComponent<TextMeshPro>().text = get_text_shop(shop_select);
                        }
                    
                    // Button 8 buys the highlighted item directly.
                    if (test_but(8)) set_item_buy(shop_select);

                    // Button 9 saves, lowers the shop layers, sets Global.star_send and moves to
                    // the level menu.
                    if (test_but(9))
                    {

                        save_game();
                        typegames = 5;
                        set_shop_layer(0, 0);
                        Global.star_send = true;
                    }

                }
                break; // typegames next

            // Victory. Setup resets the three ObjAll[19..21] animations to svstart, stores the
            // higher of the saved and new star counts, and compares this run's Global.num_score
            // with the level record.
            case 4: // small menu game party
                if (typeGames[4].gameObject.activeSelf == false)
                {
                    typeGames[0].GetComponent<match3>().set_noactive_level();
                    typeGames[0].GetComponent<match3>().ClearZonaBalls();
                    ObjAll[19].GetComponent<Animator>().Play(Animator.StringToHash("svstart"));
                    ObjAll[20].GetComponent<Animator>().Play(Animator.StringToHash("svstart"));
                    ObjAll[21].GetComponent<Animator>().Play(Animator.StringToHash("svstart"));
                    init_menu(4);
                    set_order();
                    if (Global.num_star_level[Global.select_level] < typeGames[0].GetComponent<match3>().return_num_starvictory())
                        Global.num_star_level[Global.select_level] = typeGames[0].GetComponent<match3>().return_num_starvictory();
                    stext[4].GetComponent<TextMeshPro>().text = Global.dialog_victory[Global.Select_Language];
                    stext[5].GetComponent<TextMeshPro>().text = Global.dialog_record[Global.Select_Language];
                    stext[6].GetComponent<TextMeshPro>().text = Global.num_score_level[Global.select_level].ToString();
                    // A score equal to the record also counts as new. stext[6] keeps the old
                    // record unless it was below 1, in which case it shows the new score too. E.g.
                    // old 0 and new 350 shows 350 twice, while old 200 and new 350 shows 200 and
                    // 350.
                    if (Global.num_score >= Global.num_score_level[Global.select_level])
                    {
                        stext[7].SetActive(true);
                        stext[8].SetActive(true);
                        stext[7].GetComponent<TextMeshPro>().text = Global.dialog_new_record[Global.Select_Language];
                        stext[8].GetComponent<TextMeshPro>().text = Global.num_score.ToString();
                        if (Global.num_score_level[Global.select_level] < 1) stext[6].GetComponent<TextMeshPro>().text = Global.num_score.ToString();
                        Global.num_score_level[Global.select_level] = Global.num_score;
                    }
                    else
                    {
                        stext[7].SetActive(false);
                        stext[8].SetActive(false);
                    }
                    setMusic(0);
                }
                else
                {
                    // Plays the earned stars in turn. A further star starts only once the previous
                    // star object's localScale.z exceeds 1.9, and the code reads that value as the
                    // trigger. Play is called again on every frame the condition holds.
                    switch (typeGames[0].GetComponent<match3>().return_num_starvictory())
                    {
                        default: break;
                        case 1:
                            ObjAll[19].GetComponent<Animator>().Play(Animator.StringToHash("sv1")); break;
                        case 2:
                            ObjAll[19].GetComponent<Animator>().Play(Animator.StringToHash("sv1"));
                            if (ObjAll[19].transform.localScale.z > 1.9f)
                                ObjAll[20].GetComponent<Animator>().Play(Animator.StringToHash("sv1"));
                            break;
                        case 3:
                            ObjAll[19].GetComponent<Animator>().Play(Animator.StringToHash("sv1"));
                            if (ObjAll[19].transform.localScale.z > 1.9f)
                                ObjAll[20].GetComponent<Animator>().Play(Animator.StringToHash("sv1"));
                            if (ObjAll[20].transform.localScale.z > 1.9f)
                                ObjAll[21].GetComponent<Animator>().Play(Animator.StringToHash("sv1"));
                            break;
                    }
                    // Button 10 goes to the shop and moves to the next level, clamped to the last
                    // index of num_star_level. If that reaches open_level, one more level unlocks;
                    // e.g. open_level 3 and select_level 2 become select_level 3 and open_level 4.
                    // The run's score is added to the total and cleared, and everything is saved.
                    if (test_but(10))
                    {
                        AudioSource.PlayClipAtPoint(Sound[1], Camera.main.transform.position);
                        typegames = 3;
                        if (Global.select_level < (Global.num_star_level.Length - 1))
                            Global.select_level++;
                        else
                            Global.select_level = (Global.num_star_level.Length - 1);
                        if (Global.select_level == Global.open_level) Global.open_level++;
                        Global.score_all_game += Global.num_score;
                        Global.num_score = 0;
                        save_game();
                    }
                }
                break; // nextgames

            // Level menu. Setup builds the markers with set_level_txt, plays track 2, shows
            // ObjAll[36], and hides ObjAll[24] together with its star sprites ObjAll[27..29].
            case 5: // menu level and score and music
                if (typeGames[5].gameObject.activeSelf == false)
                {
                    typeGames[0].GetComponent<match3>().set_noactive_level();
                    init_menu(5);
                    set_level_txt();
                    setMusic(2);
                    ObjAll[36].SetActive(true);
                    ObjAll[24].SetActive(false);
                    ObjAll[27].GetComponent<SpriteRenderer>().enabled = ObjAll[28].GetComponent<SpriteRenderer>().enabled = ObjAll[29].GetComponent<SpriteRenderer>().enabled = false;
                }
                else
                {
                    // A localScale.z of 0 on ObjAll[24] is taken as the end of its close
                    // animation: the star sprites are cleared and the object is hidden, which
                    // turns the marker taps below back on.
                    if (ObjAll[24].transform.localScale.z == 0)
                    {
                        ObjAll[27].GetComponent<SpriteRenderer>().enabled = ObjAll[28].GetComponent<SpriteRenderer>().enabled = ObjAll[29].GetComponent<SpriteRenderer>().enabled = false;
                        ObjAll[24].SetActive(false);
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                        // While ObjAll[24] is hidden, taps reach the music toggle ObjAll[30], the
                        // leaderboard ObjAll[31] and the unlocked markers. While it is shown, only
                        // ObjAll[25] (close) and ObjAll[26] (start) respond.
                        if ((ObjAll[24].activeSelf == false) && hit)
                        {
                            if (hit.transform == ObjAll[30].transform)
                            {
                                // Flipping the flag and then calling setMusic(2) stops the track
                                // or starts it again; ObjAll[32] is shown while music is on.
                                if (Global.music_onoff) 
                                {
                                    ObjAll[32].SetActive(false);
                                    Global.music_onoff = false;
                                    setMusic(2);
                                }
                                else 
                                {
                                    ObjAll[32].SetActive(true);
                                    Global.music_onoff = true;
                                    setMusic(2);
                                }
                            }
                            if (hit.transform == ObjAll[31].transform)
                            {
								AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);
                                GetComponent<Highscore>().showLeaderBoard();
                            }
                            // Only markers below open_level are tested, so locked levels ignore
                            // taps. A hit lights one star sprite per earned star, fills the record
                            // and level texts at order 7, shows ObjAll[24], selects the level and
                            // calls Highscore.ConnectSubmitScore.
                            for (int i = 0; i < Global.open_level; i++)
                                if (hit.transform == ObjPatch[i].transform)
                                {
                                    if (Global.num_star_level[i] > 0) ObjAll[27].GetComponent<SpriteRenderer>().enabled = true;
                                    if (Global.num_star_level[i] > 1) ObjAll[28].GetComponent<SpriteRenderer>().enabled = true;
                                    if (Global.num_star_level[i] > 2) ObjAll[29].GetComponent<SpriteRenderer>().enabled = true;

                                    TextShop[15].GetComponent<TextMeshPro>().sortingOrder = TextShop[16].GetComponent<TextMeshPro>().sortingOrder = TextShop[17].GetComponent<TextMeshPro>().sortingOrder = 7;
                                    TextShop[15].GetComponent<TextMeshPro>().text = Global.dialog_record[Global.Select_Language];
                                    TextShop[16].GetComponent<TextMeshPro>().text = Global.num_score_level[i].ToString();
                                    // i + 1 is passed to string.Format, so marker 0 is reported as
                                    // level 1.
                                    TextShop[17].GetComponent<TextMeshPro>().text = string.Format(Global.dialog_level[Global.Select_Language], i + 1);

                                    ObjAll[24].SetActive(true);
                                    AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);
                                    Global.select_level = i;
                                    ObjAll[36].SetActive(false);
                                    gameObject.GetComponent<Highscore>().ConnectSubmitScore();

                                }
                        }
                        else
                        {
                            if (hit)
                            {
                                if (hit.transform == ObjAll[25].transform)
                                {
                                    ObjAll[24].GetComponent<Animator>().Play(Animator.StringToHash("menuclose"));
                                    AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);
                                    ObjAll[36].SetActive(true);
                                }

                                // Start hides ObjAll[24] at once and starts the selected level
                                // without the close animation.
                                if (hit.transform == ObjAll[26].transform)
                                {
                                    ObjAll[24].SetActive(false);
                                    StartGame();
                                }
                            }

                        }
                    }
                    // The play panel is switched off only once the menu child of panel 5 has
                    // scaled past 0.9 on x; until then it stays active behind the menu.
                    if (typeGames[0].activeSelf == true)
                        if (typeGames[5].transform.FindChild("menu").transform.localScale.x > 0.9)
                            typeGames[0].SetActive(false);
                }
                break;

            // Defeat. Setup plays track 3, shows the defeat text, and resets cat_life to 3 and
            // every item_game counter to 0. Button 11 then goes to the shop, where button 9 writes
            // the reset values to PlayerPrefs.
            case 6: // defeat game
                if (typeGames[6].gameObject.activeSelf == false)
                {
                    typeGames[0].GetComponent<match3>().set_noactive_level();
                    typeGames[0].GetComponent<match3>().ClearZonaBalls();
                    init_menu(6);
                    set_order();
                    setMusic(3);
                    stext[9].GetComponent<TextMeshPro>().text = Global.dialog_defeat[Global.Select_Language];
                    Global.cat_life = 3;
                    for (int i = 0; i < Global.item_game.Length; i++) Global.item_game[i] = 0;
                }
                else
                {
                    if (test_but(11))
                    {
                        AudioSource.PlayClipAtPoint(Sound[1], Camera.main.transform.position);
                        typegames = 3;
                    }
                }
                break;

            // Start menu. Setup hides the play panel, shows buttons 12 and 13 and ObjAll[35],
            // plays menushow and track 4, and fills the three labels at order 8.
            case 7: // menu game continue, start and sound and mix arcade
                if (typeGames[7].gameObject.activeSelf == false)
                {
                    init_menu(7);
                    set_order();
                    setMusic(4);
                    typeGames[0].SetActive(false);
                    ButtonControl[12].SetActive(true);
                    ButtonControl[13].SetActive(true);
                    ObjAll[35].SetActive(true);
                    typeGames[7].GetComponent<Animator>().Play(Animator.StringToHash("menushow"));
                    TextShop[18].GetComponent<TextMeshPro>().text = Global.dialog_logic[Global.Select_Language];
                    TextShop[19].GetComponent<TextMeshPro>().text = Global.dialog_arcade[Global.Select_Language];
                    TextShop[20].GetComponent<TextMeshPro>().text = Global.dialog_play[Global.Select_Language];
                    TextShop[18].GetComponent<TextMeshPro>().sortingOrder = 8;
                    TextShop[19].GetComponent<TextMeshPro>().sortingOrder = 8;
                    TextShop[20].GetComponent<TextMeshPro>().sortingOrder = 8;
                }
                else
                {
                    // Once the panel's localScale.z reads 0 after start_game plays menuclose,
                    // open_level below 2 leads to the tutorial (state 2) and anything else to the
                    // level menu (state 5).
                    if (typeGames[7].transform.localScale.z == 0)
                    {
                        if (Global.open_level < 2)
                            typegames = 2; else typegames = 5;

                    }
                    // Buttons 14 and 15 set select_arcadelogicgame to 0 or 1, which get_text_shop
                    // reads for item 0's description, and then start.
                    if (test_but(14)) { Global.select_arcadelogicgame = 0; start_game(); }
                    if (test_but(15)) { Global.select_arcadelogicgame = 1; start_game(); }
                    // Button 12 toggles music and swaps ObjAll[33] between ButtonSprite[2] (on)
                    // and ButtonSprite[3] (off).
                    if (test_but(12))
                    {
                        if (Global.music_onoff) { ObjAll[33].GetComponent<SpriteRenderer>().sprite = ButtonSprite[3]; Global.music_onoff = false; setMusic(4); }
                        else { ObjAll[33].GetComponent<SpriteRenderer>().sprite = ButtonSprite[2]; Global.music_onoff = true; setMusic(4); }
                    }
                    if (test_but(13)) 
                    {
						AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);
						GetComponent<Highscore>().showLeaderBoard(); 
					}
                }
                break;

            // Gift. Setup shows panel 8 over the play field and sets match3's StateGame to 3. A
            // bonus_friends value from 1 to item_game.Length picks ButtonSprite[bonus_friends + 3]
            // and adds Random.Range(3, 6), that is 3 to 5, to item_game[bonus_friends - 1]; e.g. 2
            // shows ButtonSprite[5] and adds to item_game[1]. Any other value grants nothing but
            // still shows the texts and plays Sound[4].
            case 8: // api friends gift
                if (typeGames[8].gameObject.activeSelf == false)
                {
                    set_game(0, 8);
                    typeGames[0].GetComponent<match3>().StateGame = 3;
                    set_order();
                    int bonusfriends = typeGames[0].GetComponent<match3>().bonus_friends;
                    if ((bonusfriends >= 1) && (bonusfriends <= Global.item_game.Length)) {							
						ObjAll[34].GetComponent<SpriteRenderer>().sprite = ButtonSprite[bonusfriends + 3];
						Global.item_game[bonusfriends - 1] += Random.Range(3, 6);
						typeGames[0].GetComponent<match3>().init_buttonitem();
					}
					AudioSource.PlayClipAtPoint(Sound[4], Camera.main.transform.position);
                    stext[10].GetComponent<TextMeshPro>().text = Global.dialog_podarok[Global.Select_Language];
                    stext[11].GetComponent<TextMeshPro>().text = Global.dialog_priz[Global.Select_Language];
                }
                else
                {
                    // Button 16 clears bonus_friends, sets match3's StateGame to 0 and returns to
                    // play.
                    if (test_but(16))
                    {
                        AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);
                        typeGames[0].GetComponent<match3>().bonus_friends = 0;
                        typeGames[0].GetComponent<match3>().StateGame = 0;
                        set_game(0, 0);
                        typegames = 0;
                    }
                }
                break; // typegames next

        }
    }

    /// <summary>
    /// Shared by both start-menu buttons: it plays menuclose and loads saved progress. When
    /// open_level is below 2 it shows the play panel right away. It also hides buttons 12 and 13
    /// and ObjAll[35]. The state itself changes later, in case 7, once the panel's scale reads 0.
    /// </summary>
    void start_game()
    {
        typeGames[7].GetComponent<Animator>().Play(Animator.StringToHash("menuclose"));
        AudioSource.PlayClipAtPoint(Sound[0], Camera.main.transform.position);
        load_game();

        if (Global.open_level < 2)
            typeGames[0].SetActive(true);

        ButtonControl[12].SetActive(false);
        ButtonControl[13].SetActive(false);
        ObjAll[35].SetActive(false);
    }

}
