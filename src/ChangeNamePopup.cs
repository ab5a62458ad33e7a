/*
 * Lets the player rename themselves in a popup. Show fills the field with the current nickname and
 * remembers it, and editing the field toggles the save button. Saving is refused on the client if
 * the user's last change time is under two hours ago or the edited name is blank. Otherwise it
 * sends the space-stripped name to the server, and Handle applies the reply to the login data.
 */
using DalnoRa.Core;
using DalnoRa.Game.Scenes;
using UnityEngine;
using UnityEngine.UI;
using System;


public class ChangeNamePopUp : Popup {
    [SerializeField] private Button saveBtn;
    [SerializeField] private InputField nickNameInputField;
    string tempName;
    string oldName;

    void Start() {
        // tempName is set only when an edit ends, so it stays null until the player finishes one;
        // the blank check below rejects that case.
        nickNameInputField.onEndEdit.AddListener(nn => { tempName = nn; });
        saveBtn.onClick.AddListener(() => {
            //两个小时内只能修改一次
           DateTime changeTime= TimeStampConvert(SceneDataManager.Instance.loginData.user.lastChangeNameTime);
            if ((DateTime.Now - changeTime).TotalHours <2) {
                TipsManager.Instance.ShowTips("两个小时内只能修改一次昵称");
                return;

            }
            if (string.IsNullOrWhiteSpace(tempName)) {
                TipsManager.Instance.ShowTips("请勿输入非法字符");
                return;
            }

            // All spaces are removed before sending, so "a b" goes out as "ab"; the reply is
            // routed to Handle.
            new CGChangeName(tempName.Replace(" ", "")).SendMessage().AddMessageEvent(delegate(GCBase data) {
                Handle(data as GCChangeName);
            });

          
        });
        nickNameInputField.onValueChanged.AddListener(value => { RefreshSaveState(); });
    }

    void RefreshSaveState() {
        // Save is enabled only while the field text differs from the name captured in Show.
        saveBtn.interactable = !string.Equals(oldName, nickNameInputField.text);
    }

    public void Show() {
        nickNameInputField.text = SceneDataManager.Instance.loginData.user.nickname;
        // Captured after the field is filled, so Save starts disabled; the failure branch of
        // Handle restores this value.
        oldName = nickNameInputField.text;
        RefreshSaveState();
    }

    public void Handle(GCChangeName gcChangeName) {
        if (gcChangeName.result) {
            // Spaces are stripped the same way as in the request, so the local name matches what
            // was sent.
            SceneDataManager.Instance.loginData.SetNickName(tempName.Replace(" ", ""));

            // Stores the server's change time, so the next two-hour check counts from this rename.
            SceneDataManager.Instance.loginData.user.lastChangeNameTime = gcChangeName.lastChangeNameTime;
            
            Close();
            TipsManager.Instance.ShowTips("保存成功");
        } else {
            SceneDataManager.Instance.loginData.SetNickName(oldName);

            TipsManager.Instance.ShowTips("请勿输入非法字符");
        }
      
    }
    
    public static DateTime TimeStampConvert(long createTime)
    {
        // The epoch start is converted to local time, so the result is a local DateTime; for
        // example, 3600000 gives one hour after it.
        System.DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return dtStart.AddMilliseconds(createTime);
    }

}
