/*
 * Parses a hex colour string into a Unity Color after removing any "0x" and "#".
 */
using System.Globalization;
using UnityEngine;

public class ColorHelper : MonoBehaviour
{
   

    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        byte r = 255;
        byte g = 255;
        byte b = 255;
        byte a = 255;
        // Eight digits are read as RRGGBBAA; any other length uses the first six as RRGGBB with
        // alpha 255, e.g. "#102030" gives bytes 16, 32, 48, 255. Fewer than six digits make
        // Substring throw.
        if (hex.Length == 8) {
            r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        } else {
            r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
           
        }
        // The Color32 bytes convert implicitly to a Color with channels from 0 to 1.
        return new Color32(r, g, b, a);
    }
}
