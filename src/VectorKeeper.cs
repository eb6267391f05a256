/*
 * Static helpers comparing vectors after MathHelper.Round with 1 on each component, so slightly
 * different float values that round alike count as equal.
 */
using UnityEngine;

public class VectorKeeper : MonoBehaviour
{
    /// <summary>
    /// Reference directions tested by IsGuzikVisible; a Guzik's right vector must match one of
    /// these three after rounding.
    /// </summary>
    public static Vector3 guzikVisibleUp1 = new Vector3(0.7f, 0.5f, -0.5f);
    public static Vector3 guzikVisibleUp2 = new Vector3(-0.7f, 0.5f, -0.5f);
    public static Vector3 guzikVisibleUp3 = new Vector3(0f, -0.7f, -0.7f);

    public static bool IsSameRoundedVector(Vector3 vectorIn1, Vector3 vectorIn2)
    {
        bool result = false;

        Vector3 roundedVector1 = new Vector3(MathHelper.Round(vectorIn1.x, 1), MathHelper.Round(vectorIn1.y, 1), MathHelper.Round(vectorIn1.z, 1));
        Vector3 roundedVector2 = new Vector3(MathHelper.Round(vectorIn2.x, 1), MathHelper.Round(vectorIn2.y, 1), MathHelper.Round(vectorIn2.z, 1));

        // The second vector's components are already rounded, so rounding them again leaves them
        // unchanged.
        if (roundedVector1.x.Equals(MathHelper.Round(roundedVector2.x, 1)) &&
            roundedVector1.y.Equals(MathHelper.Round(roundedVector2.y, 1)) &&
            roundedVector1.z.Equals(MathHelper.Round(roundedVector2.z, 1)))
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns true if the rounded input equals any of the three reference vectors after rounding;
    /// all three checks run, and a match in any of them keeps the result true.
    /// </summary>
    public static bool IsGuzikVisible(Vector3 guzikRight)
    {
        bool result = false;

        Vector3 roundedRight = new Vector3(MathHelper.Round(guzikRight.x, 1), MathHelper.Round(guzikRight.y, 1), MathHelper.Round(guzikRight.z, 1));
        if (roundedRight.x.Equals(MathHelper.Round(guzikVisibleUp1.x, 1)) &&
            roundedRight.y.Equals(MathHelper.Round(guzikVisibleUp1.y, 1)) &&
            roundedRight.z.Equals(MathHelper.Round(guzikVisibleUp1.z, 1)))
        {
            result = true;
        }
        if (roundedRight.x.Equals(MathHelper.Round(guzikVisibleUp2.x, 1)) &&
            roundedRight.y.Equals(MathHelper.Round(guzikVisibleUp2.y, 1)) &&
            roundedRight.z.Equals(MathHelper.Round(guzikVisibleUp2.z, 1)))
        {
            result = true;
        }
        if (roundedRight.x.Equals(MathHelper.Round(guzikVisibleUp3.x, 1)) &&
            roundedRight.y.Equals(MathHelper.Round(guzikVisibleUp3.y, 1)) &&
            roundedRight.z.Equals(MathHelper.Round(guzikVisibleUp3.z, 1)))
        {
            result = true;
        }

        return result;
    }
}
