/*
 * Groups sound identifiers as compile-time string constants, so other code can name a clip through
 * a constant rather than a literal; the class defines no behaviour of its own.
 */
using UnityEngine;

public class AudioConfig : MonoBehaviour
{
    public const string ROTATE_LEFT = "rotate_left";
    public const string ROTATE_RIGHT = "rotate_right";
    public const string ROTATE_NEW = "rotate_new";
    public const string NEW_WORLD = "new_world";
    
    public const string WORLD_BG_1 = "world_bg_1";
    public const string WORLD_BG_2 = "world_bg_2";
    public const string FINISHED_NEW = "finished_new";
    public const string WYCISKANIE = "wyciskanie";
    public const string TUMBLING_BOX = "tumbling_box";
    public const string TUMBLING_ROTATE = "tumbling_rotate";

    /// <summary>
    /// From here on, a constant's name and its string value often differ, and callers get the
    /// value, so the value decides which sound is requested.
    /// </summary>
    public const string AOG_CLICK_1 = "aog-click-synth-pure";
    public const string AOG_CLICK_2 = "click_synth";
    public const string AOG_CLICK_3 = "sfx_weapon_charge";
    public const string AOG_CLICK_BACK = "sfx_weapon_charge_back";

    public const string CLICK_KLOCKI_1 = "click";
    public const string CLICK_KLOCKI_2 = "grab";
    public const string CLICK_KLOCKI_3 = "select2";
    public const string GUZIKI_OK = "closedline1";
    public const string GUZIKI_FAIL = "collapse multi";
    public const string LEVEL_FINISHED = "finished";
    public const string GUZIK_TOUCH_BLOCK_ON = "slide loop";
    
    /// <summary>
    /// Has the same value as LEVEL_FINISHED, so both constants select one sound until either string
    /// is changed.
    /// </summary>
    public const string GUZIK_TOUCH_BLOCK_OFF = "finished";
    
    
    public const string CLICK_LEVEL_FINISH = "click_level_finish";

}
