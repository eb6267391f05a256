/*
 * Named colours kept as hex strings in RRGGBBAA or RRGGBB form, the two layouts
 * ColorHelper.hexToColor parses.
 */
using UnityEngine;

public class ColorConfig : MonoBehaviour
{
    public const string BLINK_OUT_RED = "FF8D8DFF";
    public const string BLINK_OUT_YELLOW = "FFCF8DFF";
    public const string BLINK_OUT_GREEN = "8DE7FFFF";
    public const string BLINK_COLOR_CAMERA = "CACACA00";
    /// <summary>
    /// Has six digits, so hexToColor reads it with alpha 255.
    /// </summary>
    public const string BLINK_COLOR_CAMERA_ERROR = "efb4b4";

    public const string LAST_PRESSED_ARROW_LIGHT_WALL = "00DAD0FF";
    public const string LAST_PRESSED_ARROW_NORMAL_WALL = "00FFF4FF";

    public const string FIRST_ARROW_PRESSED_SPRITE_HIGHLIGHT_NORMAL = "00FFF4FF";
    /// <summary>
    /// Both hold the same value as LAST_PRESSED_ARROW_NORMAL_WALL.
    /// </summary>
    public const string FIRST_ARROW_PRESSED_SPRITE_HIGHLIGHT_LIGHT = "00FFF4FF";

    public const string PRESSED_SPRITE_WHITE = "BADFFFFF";
    public const string PRESSED_SPRITE_BLUE = "2D7DC1FF";
    public const string PRESSED_SPRITE_LIGHT_RED = "FF9E9EFF";
    public const string PRESSED_SPRITE_RED = "FF4944FF";


    public const string CONNECTION_LINE_TOUCH_LOCK = "F65A5AFF";
    public const string CONNECTION_LINE_TOUCH_LOCK_GLOW = "F9BD51FF";

    /// <summary>
    /// All three end in the same alpha byte, so the world buttons share one transparency.
    /// </summary>
    public const string BUTTON_WORLD_1 = "BABABA74";
    public const string BUTTON_WORLD_2 = "31313174";
    public const string BUTTON_WORLD_3 = "6A67C374";
}
