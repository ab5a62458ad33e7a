/*
 * Fills one row of a cash record list from a RecordEntity: the creation time, a title picked by
 * record type, and the amount. Type 7 is shown in black with a minus sign; every other type is
 * shown in red with a plus sign.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CashRecordItem : MonoBehaviour
{
    /// <summary>
    /// Codes compared against RecordEntity.recordType in Init and GetTitleByType; a code matching
    /// none of them gets an empty title and the red plus style.
    /// </summary>
    private int TYPE_RED    = 1;//红包
    private int TYPE_FRIEND_RED = 2;//好友红包
    private int TYPE_BOX_CASH       = 3;//宝箱
    private int TYPE_TURNTABLE      = 4;//转盘
    private int TYPE_SIGN_IN        = 5;//签到
    private int TYPE_ONLINE         = 6;//在线礼包
    private int TYPE_CASH_SUCCESS = 7;

    [SerializeField] private Text title;
    [SerializeField] private Text time;
    [SerializeField] private Text moneyNum;

    public void Init(RecordEntity recordEntity)
    {
        time.text = ConvertTimeMillis(recordEntity.createTime).ToString("yyyy-MM-dd HH:mm:ss");
        title.text = GetTitleByType(recordEntity.recordType);
        if (recordEntity.recordType == TYPE_CASH_SUCCESS)
        {
            moneyNum.text = "<color=#000000>-" + GetFormatNum(recordEntity.param) + "</color>";
        }
        else
        {
            moneyNum.text = "<color=#FF0000>+" + GetFormatNum(recordEntity.param) + "</color>";
        }
    }

    /// <summary>
    /// Rounds to two decimals through a string and parses back, so the shown text drops trailing
    /// zeros: 2.5 becomes "2.50", then 2.5f, and Init shows "+2.5".
    /// </summary>
    public float GetFormatNum(double num)
    {
        return float.Parse(num.ToString("F2"));
    }

    private string GetTitleByType(int type)
    {
        string desc = "";
        if (type == TYPE_RED)
        {
            desc = "红包收益";
        }
        else if(type == TYPE_FRIEND_RED)
        {
            desc = "好友收益";
        }
        else if (type == TYPE_BOX_CASH)
        {
            desc = "宝箱收益";
        }
        else if (type == TYPE_TURNTABLE)
        {
            desc = "转盘收益";
        }
        else if (type == TYPE_SIGN_IN)
        {
            desc = "签到收益";
        }
        else if (type == TYPE_ONLINE)
        {
            desc = "在线礼包收益";
        }
        else if (type == TYPE_CASH_SUCCESS)
        {
            desc = "提现";
        }
        return desc;
    }

    /// <summary>
    /// 将Unix时间戳转换为DateTime类型时间
    /// </summary>
    /// <param name="timeInMillis">Unix时间戳，单位为毫秒</param>
    public static DateTime ConvertTimeMillis(long timeInMillis)
    {
        // The epoch is set at 08:00 rather than midnight, so the result reads as clock time eight
        // hours ahead of UTC whatever the device's zone.
        DateTime epoch = new DateTime(1970, 1, 1, 8, 0, 0);
        return epoch.AddMilliseconds(timeInMillis);
    }
}
