/*
 * Switches scenes from one instance whose canvas survives scene loads. OpenScene starts an async
 * load with activation held back, shows the animated loading2 screen and runs WaitLoad. WaitLoad
 * lets the scene activate once loading reaches 0.9, waits the given duration, then waits until
 * isSuccessLoading is set. The loading2 coroutine sets that flag after its fade-out, and the
 * WaitLoad callback then hides loading2 and clears _loading so another switch can start. StartGame
 * is the first scene's entry and is gated on the privacy toggle.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 全局场景，是预载之类场景的壳，用于过场、渐变。需要使用背景显示的，在外部用这个
/// 方法传递场景名字进行切换。
/// </summary>
public class PuzzleTransition : MonoBehaviour
{
    /// <summary>
    /// Found by name in Awake and kept across scene loads.
    /// </summary>
    private static GameObject canvasObject;
    [SerializeField] private GameObject m_overlay;
    [SerializeField] private GameObject otherObj;

    [SerializeField] private GameObject[] changeIconList;
    [SerializeField] private Image loadingProgress;//加载界面1
    [SerializeField] private GameObject loading1;//loading界面2
    [SerializeField] private GameObject loading2;//loading界面
    [SerializeField] private GameObject startGame;
    [SerializeField] private Toggle confirmPoricy;

    private AsyncOperation _scene;
    private bool _loading;


    private bool isSuccessShow = false;
    private bool isSuccessLoading = false;

    private const float tipsInterval = 0.3f;

    public void SetSuccessShow() {
        isSuccessShow = true;
    }

    private static PuzzleTransition instance;

    public static PuzzleTransition Instance {
        get { return instance; }
    }

    private void Awake()
    {
       
        // Any later copy removes itself and its object, so only the first instance handles
        // transitions.
        if (Instance != null)
        {
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }
     
        instance = this;
        loadingProgress.transform.parent.gameObject.SetActive(false);
        
        canvasObject = GameObject.Find("TransitionCanvas");
        DontDestroyOnLoad(canvasObject);
    }

    /// <summary>
    /// 控制loading2的显示隐藏
    /// </summary>
    /// <param name="state"></param>
    public void ShowLoading2(bool state) {
        loading2.gameObject.SetActive(state);
        if (state) {
            // Alpha is reset because the previous run faded loading2 to zero; loading1 is hidden
            // and the icon cycle starts.
            loading2.GetComponent<CanvasGroup>().alpha = 1f;
            loading1.gameObject.SetActive(false);
            StartCoroutine(ShowLoadingTips());
        }
    }

    public void ShowLoading1(bool state) {
        m_overlay.gameObject.SetActive(state);
        otherObj.gameObject.SetActive(state);
        if (state) {
            loading2.gameObject.SetActive(false);
            loading1.gameObject.SetActive(true);
            loadingProgress.transform.parent.gameObject.SetActive(true);
            // This path sets progress once, fills the bar to 1 at the next end of frame and marks
            // loading done.
            StartCoroutine(ShowLoadingProgress());
        }
    }

    IEnumerator ShowLoadingTips() {
        // While activation is held, all icons go off and then turn on one at a time every 0.3 s,
        // so three icons take 0.9 s per round; the condition is checked only between rounds.
        while (!_scene.allowSceneActivation) {
            for (var i = 0; i < changeIconList.Length; i++) {
                changeIconList[i].SetActive(false);
            }
            
            for (var i = 0; i < changeIconList.Length; i++) {
                changeIconList[i].SetActive(true);
                yield return new WaitForSeconds(tipsInterval);
            }
        }
        // A 0.2 s fade to zero sets isSuccessLoading when it finishes, which releases WaitLoad.
        loading2.GetComponent<CanvasGroup>().DOFade(0f, 0.2f).OnComplete(() => {
            isSuccessLoading = true;
                
        });
    }

    IEnumerator ShowLoadingProgress() {
        loadingProgress.fillAmount = _scene.progress;

        yield return new WaitForEndOfFrame();
        loadingProgress.fillAmount = 1;

        isSuccessLoading = true;
    }

    public static void OpenScene(string level, float duration, Color fadeColor,Action callBack=null)
    {
        Instance.StartFade(level,duration,fadeColor, callBack);
    }

    private void StartFade(string sceneName, float duration, Color fadeColor,Action callBack=null)
    {
        // A call made while a load is running is ignored.
        if (_loading)
        {
            return;
        }
        _loading = true;
        // Both flags are cleared, so WaitLoad waits for this run's animation and not a previous
        // one.
        isSuccessShow = false;
        isSuccessLoading = false;
        try
        {
            TopOnNativePlugin.GetInstance().HideNative();
            _scene = SceneManager.LoadSceneAsync(sceneName);
            // Activation is held back so the loading screen plays until WaitLoad releases it.
            _scene.allowSceneActivation = false;
            ShowLoading2(true);
            // The caller's callback runs right after the load starts, not when it finishes.
            callBack?.Invoke();
            StartCoroutine(WaitLoad(duration, sceneName, () => {
                ShowLoading2(false);
                _loading = false;
            }));
            _prepareSceneName = sceneName;
        }
        catch (Exception e)
        {
            // After an exception the guard is released, so a later call can try again.
            _loading = false;
            Debug.LogException(e);
        }
    }

    

    IEnumerator WaitLoad(float duration,string sceneName,Action callback=null)
    {
        // With activation held, Unity stops load progress at 0.9, so reaching 0.9 means the scene
        // is loaded.
        while (!_scene.isDone && _scene.progress < 0.9f) {
            yield return new WaitForEndOfFrame();
        }

        _scene.allowSceneActivation = true;
        // A realtime wait, so Time.timeScale does not stretch it.
        yield return new WaitForSecondsRealtime(duration);
        yield return new WaitUntil(GetSuccess);
        if (null != callback) {
            callback();
        }
    }

    bool GetSuccess() {
        return isSuccessLoading;
    }

    /// <summary>
    /// ------------第一个场景的处理
    /// </summary>
    public void StartGame() {
        // Loading starts only if the privacy toggle is on; otherwise a tip is shown and the start
        // button stays visible.
        if (confirmPoricy.isOn) {
            startGame.gameObject.SetActive(false);
            OpenScene("LevelScene", 0, Color.blue);
        } else {
            TipsManager.Instance.ShowTips("请先同意隐私政策");
        }
    }

    public void OpenPolicyUrl() {
        Application.OpenURL("http://www.studio.example/privacy/paopao.html");
    }

    private string _prepareSceneName = "";

}
