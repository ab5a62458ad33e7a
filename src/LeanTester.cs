using UnityEngine;
using System.Collections;


/// <summary>
/// Runs when a timeout has been reached 
/// </summary>
public class LeanTester : MonoBehaviour
{
    /// <summary>
    /// The amount of seconds after which the LeeanTest tests will fail
    /// </summary>
    public float timeout = 15;


    // Use this for initialization
    public void Start() {
        StartCoroutine(timeoutCheck());
    }


    /// <summary>
    /// Runs when a timeout has been reached 
    /// </summary>
    private IEnumerator timeoutCheck() {
        // Real time since startup keeps the timeout in real seconds, unaffected by Time.timeScale.
        float pauseEndTime = Time.realtimeSinceStartup + timeout;
        while (Time.realtimeSinceStartup < pauseEndTime) {
            yield return 0;
        }
        // Checked once at expiry; finished tests produce no report.
        if (!LeanTest.testsFinished) {
            UnityEngine.Debug.Log(LeanTest.formatB("Tests timed out!"));
            LeanTest.overview();
        }
    }
}
