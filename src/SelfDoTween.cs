/*
 * Starts a looping idle animation chosen in the inspector when the object starts. The Huxi type
 * pulses the scale and swings the rotation, and None leaves the object still.
 */
using DG.Tweening;
using UnityEngine;

public class SelfDoTween : MonoBehaviour
{
    //动画类型
    public TweenType tweenType;

    void Start()
    {
        SetTweenByType();
    }

    public void SetTweenByType()
    {
        switch (tweenType)
        {
            case TweenType.None:
                break;
            case TweenType.Huxi:
                // Scale goes from the scale at Start to 1.2 times it and back, 1 s each way,
                // forever. Rotation is snapped to +20 degrees, then swings to -20 and back on the
                // same 1 s loop.
                transform.DOScale(transform.localScale * 1.2f, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 20));
                transform.DOLocalRotate(new Vector3(0, 0, -20), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                break;
            default:
                break;
        }
    }
}
