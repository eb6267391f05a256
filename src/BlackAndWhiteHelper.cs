/*
 * Static helpers that turn a Guzik's black state into a 0/1 code and check a given code against a
 * Guzik that has the black-and-white feature.
 */
using UnityEngine;

public class BlackAndWhiteHelper : MonoBehaviour
{
    /// <summary>
    /// Black gives 0 and anything else gives 1, and reverse swaps them, so a black Guzik gives 1;
    /// guzik must not be null.
    /// </summary>
    public static int GetBlackOrWhiteFromGuzik (Guzik guzik, bool reverse = false)
    {
        if(reverse ) {
            if (guzik.IsBlack ()) {
                return 1;
            } else {
                return 0;
            }
        } else {
            if (guzik.IsBlack ()) {
                return 0;
            } else {
                return 1;
            }
        }
    }

    /// <summary>
    /// Gives false only for a non-null guzik with the feature where blackOrWhite is 1 and it is not
    /// black, or 0 and it is black; -1 and other values give true.
    /// </summary>
    public static bool  IsBlackAndWhiteOk (Guzik guzik, int blackOrWhite)
    {
        bool isBlackWhiteOk = true;

        if (guzik != null) {
            if (guzik.IsFeatureBlackAndWhite ()) {
                if (blackOrWhite == -1) {
                    if (guzik.IsBlack ()) {
                        blackOrWhite = 0;
                    } else {
                        blackOrWhite = 1;
                    }
                } else {
                    if (blackOrWhite == 1) {
                        if (!guzik.IsBlack ()) {
                            isBlackWhiteOk = false;
                        }
                    }

                    if (blackOrWhite == 0) {
                        if (guzik.IsBlack ()) {
                            isBlackWhiteOk = false;
                        }
                    }
                }
            }
        }

        return isBlackWhiteOk;
    }
}
