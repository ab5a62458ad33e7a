// Stand-in for LeanTween's test helper LeanTest (the members LeanTester.cs uses).
using UnityEngine;

public static class LeanTest
{
    public static bool testsFinished;

    public static string formatB(string str)
    {
        return "<b>" + str + "</b>";
    }

    public static void overview()
    {
        Debug.Log(formatB("Test overview:") + " finished " + testsFinished + " after " + Time.realtimeSinceStartup.ToString("F1") + "s");
    }
}
