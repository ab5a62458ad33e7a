/*
 * Groups static UI helpers: a digit-to-Chinese-numeral conversion, looping DOTween animations for
 * shaking, fading and breathing, and openers for cash and share popups that target whichever scene
 * singleton is present. The shake and fade helpers return their tween so the caller can stop it.
 * The breathing effect keeps itself going through two methods that start each other on completion.
 */
using DG.Tweening;
using DalnoRa.Game.Scenes;
using UnityEngine;
using UnityEngine.UI;

public static class GlobalUtil 
{
    /// <summary>
    /// Only 1 to 10 map to a numeral; any other value, such as 0 or 11, returns an empty string.
    /// </summary>
    public static string GetCNByNum(this int num)
    {
        string cnNums="";
        if (num == 1)
        {
            cnNums = "一";
        }
        else if (num == 2)
        {
            cnNums = "二";
        }
        else if (num == 3)
        {
            cnNums = "三";
        }
        else if (num == 4)
        {
            cnNums = "四";
        }
        else if (num == 5)
        {
            cnNums = "五";
        }
        else if (num == 6)
        {
            cnNums = "六";
        }
        else if (num == 7)
        {
            cnNums = "七";
        }
        else if (num == 8)
        {
            cnNums = "八";
        }
        else if (num == 9)
        {
            cnNums = "九";
        }
        else if (num == 10)
        {
            cnNums = "十";
        }

        return cnNums;
    }

    private static float animEuler = 15;
    private static float animTime = 0.05f;

    /// <summary>
    /// 添加抖动动画
    /// </summary>
    /// <param name="trans"></param>
    public static Sequence AddShakeAnim(Transform trans)
    {
        Sequence seq = DOTween.Sequence();
        // Seven 0.05 s steps swing the z angle to -15 and then +7.5 three times, then back to 0;
        // with the 1 s pause, one loop lasts 1.35 s.
        seq.Append(trans.DORotate(new Vector3(0, 0, -animEuler), animTime));
        seq.Append(trans.DORotate(new Vector3(0, 0, animEuler / 2), animTime));
        seq.Append(trans.DORotate(new Vector3(0, 0, -animEuler), animTime));
        seq.Append(trans.DORotate(new Vector3(0, 0, animEuler / 2), animTime));
        seq.Append(trans.DORotate(new Vector3(0, 0, -animEuler), animTime));
        seq.Append(trans.DORotate(new Vector3(0, 0, animEuler / 2), animTime));
        seq.Append(trans.DORotate(new Vector3(0, 0, 0), animTime));
        seq.AppendInterval(1);
        // A loop count of -1 repeats forever, so the returned sequence runs until the caller kills
        // it.
        seq.SetLoops(-1, LoopType.Restart);
        return seq;
    }

    private static float fadeValue = 0.4f;
    private static float fadeTime = 0.4f;

    /// <summary>
    /// 添加渐隐动画
    /// </summary>
    /// <param name="image"></param>
    public static Tweener AddFadeAnim(this Image image)
    {
        // Restart snaps alpha back to its starting value at the end of each 0.4 s cycle instead of
        // fading back.
        return image.DOFade(fadeValue, fadeTime).SetLoops(-1, LoopType.Restart);
    }
    private static float maxBreath=1.02f;
    private static float minBreath=0.98f;
    private static float speedBreath=0.5f;
    /// <summary>
    /// 添加呼吸效果动画
    /// </summary>
    /// <param name="trans"></param>
    public static void AddBreathAnim(Transform trans)
    {
        // Scale moves to 1.02 and then to 0.98, 0.5 s each, and the chain repeats for as long as
        // its tweens complete; nothing is returned that could stop it.
        ToBig(trans);
    }

    private static void ToBig(Transform trans)
    {
        trans.DOScale(maxBreath, speedBreath).OnComplete(() => {
            ToSmall(trans);
        });
    }

    private static void ToSmall(Transform trans)
    {
        trans.DOScale(minBreath, speedBreath).OnComplete(() => ToBig(trans));
    }
    
    #region 红包
    public static void OpenGetCashRecordPopup()
    {
        
        // GameScene takes precedence; if neither scene singleton exists, the popup is not opened.
        if (GameScene.Instance != null)
        {
            GameScene.Instance.OpenPopup<GetCashRecordPopup>("Popups/GetCashRecordPopup", window =>
            {
                window.Show();
            });
        }
        else if (LevelScene.Instance != null)
        {
            LevelScene.Instance.OpenPopup<GetCashRecordPopup>("Popups/GetCashRecordPopup", window =>
            {
                window.Show();
            });
        }
    }
    public static void OpenNewGetCashPopup()
    {
        if (GameScene.Instance != null)
        {
            GameScene.Instance.OpenPopup<NewGetCashPopup>("Popups/NewGetCashPopup", window =>
            {
                window.Show();
            });
        }
        else if (LevelScene.Instance != null)
        {
            LevelScene.Instance.OpenPopup<NewGetCashPopup>("Popups/NewGetCashPopup", window =>
            {
                window.Show();
            });
        }
    }
    public static void OpenSharePopup()
    {
        // The share popup opens only for a logged-in player.
        if (SceneDataManager.Instance.loginState != LoginState.HaveLogin)
            return;

        if (GameScene.Instance != null)
        {
            GameScene.Instance.OpenPopup<SharePopup>("Popups/SharePopup", (window) =>
            {
                window.Show();
            });
        }
        else if (LevelScene.Instance != null)
        {
            LevelScene.Instance.OpenPopup<SharePopup>("Popups/SharePopup", (window) =>
            {
                window.Show();
            });
        }
    }
    #endregion
}
