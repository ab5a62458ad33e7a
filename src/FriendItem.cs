/*
 * Shows one friend row with avatar, nickname and join time, and opens a friend-info popup for that
 * friend when the row's button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Popups;
using DalnoRa.Game.Scenes;
using RenteNor.Tracking;
using RenteNor.Singleton;

public class FriendItem : MonoBehaviour
{
    [SerializeField] private HeadIconItem headIconItem;
    [SerializeField] private Text name;
    [SerializeField] private Text time;
    [SerializeField] private Text level;
    [SerializeField] private Button onPressBtn;

    private FriendEntity _friendEntity;

    public void RefreshInfo(FriendEntity friendEntity)
    {
        headIconItem.SetUrl(friendEntity.icon);
        _friendEntity = friendEntity;
        name.text = friendEntity.nickname;
        time.text = CashRecordItem.ConvertTimeMillis(friendEntity.createTime).ToString("yyyy-MM-dd HH:mm:ss");
        level.text = friendEntity.level.ToString();
        level.enabled = false;

        // Clearing listeners first lets RefreshInfo run again on the same row without stacking
        // handlers; the lambda reads _friendEntity at click time, so it uses the entity from the
        // latest call.
        onPressBtn.onClick.RemoveAllListeners();
        onPressBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayButtonSound();
            LevelScene.Instance.OpenPopup<FriendInfoPopUp>("Popups/FriendInfoPopUp", (FriendInfoPopUp window) =>
            {
                window.Show(_friendEntity);
            });
        });
    }

}
