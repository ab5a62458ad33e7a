/*
 * Fills a message entry's three serialized Text fields with the title, body and time strings given
 * to RefreshInfo, replacing them on every call.
 */
using DG.Tweening;
using DalnoRa.Core;
using RenteNor.Config;
using RenteNor.Core;
using RenteNor.Core.Tools;
using RenteNor.Data;
using RenteNor.Ind;
using RenteNor.Singleton;
using RenteNor.Tools;
using UnityEngine;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    [SerializeField]
    private Text TitleText;
    [SerializeField]
    private Text ContentText;
    [SerializeField]
    private Text TimeText;

    public void RefreshInfo(string title,string content,string time)
    {
        TitleText.text = title;
        ContentText.text = content;
        TimeText.text = time;
    }
}
