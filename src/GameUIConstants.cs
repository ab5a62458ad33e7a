/*
 * Shared colors for popup title and description text, both red.
 */
using UnityEngine;

public static class GameUIConstants
{
    public static Color windowMainTitle = Color.red;
    public static Color windowDesc= Color.red;
}
