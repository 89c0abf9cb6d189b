/*
 * Classifies a drag between two screen points as a direction string, or null if it fits no case.
 * Distance limits are scaled by screen width so they act the same across resolutions. The map
 * variant reports only horizontal swipes and has no upper limit.
 */
using UnityEngine;

public class Swipe : MonoBehaviour
{
    /// <summary>
    /// The screen's width over 320: 3.375 on a 1080-wide screen.
    /// </summary>
    private static float XMultiplier = Screen.width / 320f;

    public static string CalculateDirection(Vector3 a, Vector3 b)
    {
        string direction = null;

        // Limits are in 320-wide units: on a 1080-wide screen, 15 and 200 become 50.625 and 675
        // pixels.
        float minTraceDistance = 15.0f * XMultiplier;
        float maxTraceDistance = 200.0f * XMultiplier;

        float dx = Mathf.Abs(a.x - b.x);
        float dy = Mathf.Abs(a.y - b.y);

        Vector3 sub = a - b;
        // Only the signs are used: a positive x in a minus b means b lies left of a, so a drag
        // from a to b reads LEFT.
        sub = new Vector3(Mathf.Sign(sub.x), Mathf.Sign(sub.y), Mathf.Sign(sub.z));

        if (dx > dy && dx > minTraceDistance && dx < maxTraceDistance)
        {
            if (sub.x > 0)
            {
                direction = "LEFT";
            }
            else if (sub.x < 0)
            {
                direction = "RIGHT";
            }
        }
        // Needs dy strictly above dx, so it never overwrites the horizontal result; a drag with dx
        // equal to dy stays null.
        if (dy > dx && dy > minTraceDistance && dy < maxTraceDistance)
        {
            if (sub.y > 0)
            {
                direction = "BOTTOM";
            }
            else if (sub.y < 0)
            {
                direction = "TOP";
            }
        }

        return direction;
    }

    public static string CalculateDirectionMap(Vector3 a, Vector3 b)
    {
        string direction = null;

        // This threshold is twice that of CalculateDirection and has no upper bound; mostly
        // vertical drags return null.
        float minTraceDistance = 30.0f * XMultiplier;

        float dx = Mathf.Abs(a.x - b.x);
        float dy = Mathf.Abs(a.y - b.y);

        Vector3 sub = a - b;
        sub = new Vector3(Mathf.Sign(sub.x), Mathf.Sign(sub.y), Mathf.Sign(sub.z));

        if (dx > dy && dx > minTraceDistance)
        {
            if (sub.x > 0)
            {
                direction = "LEFT";
            }
            else if (sub.x < 0)
            {
                direction = "RIGHT";
            }
        }

        return direction;
    }
}
