/*
 * Simple popup whose ShowTips writes a given title and message into its two text fields.
 */
using DalnoRa.Core;
using UnityEngine;
using UnityEngine.UI;

public class TipsPopUp : DalnoRa.Core.Popup
{
    [SerializeField]
    Text title;
    [SerializeField]
    Text desc;

    /// <summary>
    /// 显示标题和内容
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_content"></param>
    public void ShowTips(string _title,string _content)
    {
        title.text = _title;
        desc.text = _content;
    }

}
