using DalnoRa.Core;
using DalnoRa.Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace DalnoRa.Game.Popups
{
    /// <summary>
    /// 加载场景的弹出框
    /// </summary>
    public class LoadingPopup : Popup
    {
    }
}
