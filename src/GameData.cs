/// <summary>
/// Holds a player's saved settings and progress as plain public fields: text speed, window opacity,
/// BGM and SE mute and volume, the player's name, the chosen character and story category, and for
/// each of three characters the unlock flags, reading positions, still-image flags and download
/// flags. The parameterless constructor and Reset assign identical defaults, so a new instance and
/// a reset one hold the same state. Two static tables hold the names of three bool fields each,
/// spelled exactly as the fields are declared.
/// </summary>
public class GameData
{
    // チュートリアル終了？
    public bool tutorial_clear;

    // テキスト速度
    public double text_speed_value;

    // テキストウィンドウの透明度
    public double window_alpha_value;

    // BGM
    public bool bgm_mute;
    /// <summary>
    /// Volume and mute are separate fields, so a muted channel still keeps its own volume value;
    /// both constructor and Reset start it at 0.5.
    /// </summary>
    public double bgm_volume;

    // SE
    public bool se_mute;
    /// <summary>
    /// The SE volume, under this field name as it stands; it starts at 0.5, the same as bgm_volume.
    /// </summary>
    public double se_voluem;

    // ユーザータイプ
    public string user_last_name;
    /// <summary>
    /// The surname and the given name are kept in two separate fields, each with its own default
    /// set in the constructor and in Reset.
    /// </summary>
    public string user_name;

    // 選択しているキャラ
    public GameManager.eCharactor selected_charactor;

    // 選択しているストーリ－ 
    public GameManager.eStoryCategory selected_story;

    // 梶亮司用 ...
    public bool kaji_share;
    /// <summary>
    /// Each character has five release flags (main, three another stories, extra), listed in the
    /// same order as the five reading-position ints that follow.
    /// </summary>
    public bool release_kaji_story;
    public bool release_kaji_another_story_1;
    public bool release_kaji_another_story_2;
    public bool release_kaji_another_story_3;
    public bool release_kaji_extra_story;
    /// <summary>
    /// Each int pairs with the release flag of the same story and starts at 0 in both the
    /// constructor and Reset.
    /// </summary>
    public int kaji_story_index;
    public int kaji_another_story_1_index;
    public int kaji_another_story_2_index;
    public int kaji_another_story_3_index;
    public int kaji_extra_story_index;
    /// <summary>
    /// This character has five still flags, while the other two characters have six each.
    /// </summary>
    public bool kaji_still_1;
    public bool kaji_still_2;
    public bool kaji_still_3;
    public bool kaji_still_4;
    public bool kaji_still_5;

    // 久流馨用 ...
    public bool kuryu_share;
    public bool release_kuryu_story;
    public bool release_kuryu_another_story_1;
    public bool release_kuryu_another_story_2;
    public bool release_kuryu_another_story_3;
    public bool release_kuryu_extra_story;
    public int kuryu_story_index;
    public int kuryu_another_story_1_index;
    public int kuryu_another_story_2_index;
    public int kuryu_another_story_3_index;
    public int kuryu_extra_story_index;
    public bool kuryu_still_1;
    public bool kuryu_still_2;
    public bool kuryu_still_3;
    public bool kuryu_still_4;
    public bool kuryu_still_5;
    /// <summary>
    /// This sixth still flag has no counterpart in the first character's group.
    /// </summary>
    public bool kuryu_still_6;

    // 黒崎秋人用 ...
    public bool kurosaki_share;
    public bool release_kurosaki_story;
    public bool release_kurosaki_another_story_1;
    public bool release_kurosaki_another_story_2;
    public bool release_kurosaki_another_story_3;
    public bool release_kurosaki_extra_story;
    public int kurosaki_story_index;
    public int kurosaki_another_story_1_index;
    public int kurosaki_another_story_2_index;
    public int kurosaki_another_story_3_index;
    public int kurosaki_extra_story_index;
    public bool kurosaki_still_1;
    public bool kurosaki_still_2;
    public bool kurosaki_still_3;
    public bool kurosaki_still_4;
    public bool kurosaki_still_5;
    public bool kurosaki_still_6;

    // 招待用 
    public string invite_code;
    /// <summary>
    /// Pairs with invite_code, which starts as an empty string rather than null.
    /// </summary>
    public bool is_code_inputed;

    /// <summary>
    /// A single download flag that stands apart from the per-story download flags below.
    /// </summary>
    public bool done_dl_first;

    /// <summary>
    /// The download flags cover only the main story and the three another stories of each
    /// character; the extra stories have no download flag.
    /// </summary>
    public bool done_dl_kaji_story;
    public bool done_dl_kaji_another_story_1;
    public bool done_dl_kaji_another_story_2;
    public bool done_dl_kaji_another_story_3;

    public bool done_dl_kuryu_story;
    public bool done_dl_kuryu_another_story_1;
    public bool done_dl_kuryu_another_story_2;
    public bool done_dl_kuryu_another_story_3;

    public bool done_dl_kurosaki_story;
    public bool done_dl_kurosaki_another_story_1;
    public bool done_dl_kurosaki_another_story_2;
    public bool done_dl_kurosaki_another_story_3;

    /// <summary>
    /// Each entry exactly matches the name of an extra-story release field above, so renaming one
    /// of those fields leaves its string here pointing at nothing.
    /// </summary>
    public static string[] CHECK_PROP_INVITE = new string[] { 
        "release_kaji_extra_story",
        "release_kuryu_extra_story",
        "release_kurosaki_extra_story"
    };
    /// <summary>
    /// Each entry exactly matches the name of a per-character share field, so these strings have to
    /// be kept in step with those field names.
    /// </summary>
    public static string[] CHECK_PROP_TWEET = new string[] { 
        "kaji_share",
        "kuryu_share",
        "kurosaki_share"
    };

    //---------------------
    // コンストラクタ
    //---------------------
    public GameData()
    {
        // Every field is given a default here, and Reset repeats the same values line for line, so
        // any change to a default has to be made in both places.
        tutorial_clear = false;
        text_speed_value = 0.5;
        // The float literal 0.8f widens to a double just above 0.8, roughly 0.80000001, rather
        // than exactly 0.8.
        window_alpha_value = 0.8f;
        // A chained assignment runs right to left, so se_mute is set first and bgm_mute then takes
        // the same value.
        bgm_mute = se_mute = false;
        bgm_volume = se_voluem = 0.5;
        user_last_name = "牧野";
        user_name = "結花";
        // None marks that no character has been chosen yet, while the story category starts at
        // Main.
        selected_charactor = GameManager.eCharactor.None;
        selected_story = GameManager.eStoryCategory.Main;
        kaji_share = release_kaji_story = release_kaji_another_story_1
                   = release_kaji_another_story_2 = release_kaji_another_story_3 
                   = release_kaji_extra_story = false;
        kuryu_share = release_kuryu_story = release_kuryu_another_story_1
                   = release_kuryu_another_story_2 = release_kuryu_another_story_3 
                   = release_kuryu_extra_story = false;
        kurosaki_share = release_kurosaki_story = release_kurosaki_another_story_1 
                    = release_kurosaki_another_story_2 = release_kurosaki_another_story_3 
                    = release_kurosaki_extra_story = false;
        kaji_story_index 
                    = kaji_another_story_1_index = kaji_another_story_2_index = kaji_another_story_3_index
                    = kaji_extra_story_index = 0;
        kuryu_story_index
                    = kuryu_another_story_1_index = kuryu_another_story_2_index = kuryu_another_story_3_index 
                    = kuryu_extra_story_index = 0;
        kurosaki_story_index
                    = kurosaki_another_story_1_index = kurosaki_another_story_2_index = kurosaki_another_story_3_index 
                    = kurosaki_extra_story_index = 0;
        kaji_still_1 = kaji_still_2 = kaji_still_3 = kaji_still_4 = kaji_still_5 = false;
        kuryu_still_1 = kuryu_still_2 = kuryu_still_3 = kuryu_still_4 = kuryu_still_5 = kuryu_still_6 = false;
        kurosaki_still_1 = kurosaki_still_2 = kurosaki_still_3 = kurosaki_still_4 = kurosaki_still_5 = kurosaki_still_6 = false;
        // The empty string lets a caller read invite_code's length or contents without a null
        // check.
        invite_code = string.Empty;
        is_code_inputed = false;
        done_dl_first = done_dl_kaji_story = done_dl_kaji_another_story_1 = done_dl_kaji_another_story_2 = done_dl_kaji_another_story_3 = false;
        done_dl_kuryu_story = done_dl_kuryu_another_story_1 = done_dl_kuryu_another_story_2 = done_dl_kuryu_another_story_3 = false;
        done_dl_kurosaki_story = done_dl_kurosaki_another_story_1 = done_dl_kurosaki_another_story_2 = done_dl_kurosaki_another_story_3 = false;
    }

    //---------------------
    // リセット
    public void Reset()
    {
        // These are the same values the constructor assigns, so after Reset every setting, name,
        // unlock flag, position, still flag and download flag is back at its starting default.
        tutorial_clear = false;
        text_speed_value = 0.5;
        window_alpha_value = 0.8f;
        bgm_mute = se_mute = false;
        bgm_volume = se_voluem = 0.5;
        user_last_name = "牧野";
        user_name = "結花";
        selected_charactor = GameManager.eCharactor.None;
        selected_story = GameManager.eStoryCategory.Main;
        kaji_share = release_kaji_story = release_kaji_another_story_1
                   = release_kaji_another_story_2 = release_kaji_another_story_3 
                   = release_kaji_extra_story = false;
        kuryu_share = release_kuryu_story = release_kuryu_another_story_1
                   = release_kuryu_another_story_2 = release_kuryu_another_story_3 
                   = release_kuryu_extra_story = false;
        kurosaki_share = release_kurosaki_story = release_kurosaki_another_story_1 
                    = release_kurosaki_another_story_2 = release_kurosaki_another_story_3 
                    = release_kurosaki_extra_story = false;
        kaji_story_index 
                    = kaji_another_story_1_index = kaji_another_story_2_index = kaji_another_story_3_index
                    = kaji_extra_story_index = 0;
        kuryu_story_index
                    = kuryu_another_story_1_index = kuryu_another_story_2_index = kuryu_another_story_3_index 
                    = kuryu_extra_story_index = 0;
        kurosaki_story_index
                    = kurosaki_another_story_1_index = kurosaki_another_story_2_index = kurosaki_another_story_3_index 
                    = kurosaki_extra_story_index = 0;
        kaji_still_1 = kaji_still_2 = kaji_still_3 = kaji_still_4 = kaji_still_5 = false;
        kuryu_still_1 = kuryu_still_2 = kuryu_still_3 = kuryu_still_4 = kuryu_still_5 = kuryu_still_6 = false;
        kurosaki_still_1 = kurosaki_still_2 = kurosaki_still_3 = kurosaki_still_4 = kurosaki_still_5 = kurosaki_still_6 = false;
        invite_code = string.Empty;
        is_code_inputed = false;
        done_dl_first = done_dl_kaji_story = done_dl_kaji_another_story_1 = done_dl_kaji_another_story_2 = done_dl_kaji_another_story_3 = false;
        done_dl_kuryu_story = done_dl_kuryu_another_story_1 = done_dl_kuryu_another_story_2 = done_dl_kuryu_another_story_3 = false;
        // The download flags are cleared too, so after a reset none of them records an earlier
        // download.
        done_dl_kurosaki_story = done_dl_kurosaki_another_story_1 = done_dl_kurosaki_another_story_2 = done_dl_kurosaki_another_story_3 = false;
    }
}
