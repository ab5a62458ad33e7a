/*
 * Fills a friend's info popup with level, nickname, avatar and any QQ or WeChat contact. It also
 * shows a button that opens the player's own social-info popup while the player lacks either
 * contact.
 */
using DalnoRa.Core;
using DalnoRa.Game.Scenes;
using UnityEngine;
using UnityEngine.UI;

public class FriendInfoPopUp : Popup
{
    
    [SerializeField] private GameObject qqInfo;
    [SerializeField] private GameObject wechatInfo;
    [SerializeField] private Text qqInfoText;
    [SerializeField] private Text wechatInfoText;
    [SerializeField] private Text name;
    [SerializeField] private HeadIconItem headIconItem;
    [SerializeField] private Button setInfoButton;
    

    void Start() {
        setInfoButton.onClick.AddListener(delegate() {
            // The popup is loaded by resource path, and Show is called on it once it has opened.
            LevelScene.Instance.OpenPopup<SocialInfoPopUp>("Popups/NewSocialInfoPopUp", window => {
                window.Show();
            });
        });
    }

    public void Show(FriendEntity friendEntity) {
        // Level 12 and nickname Bob give "Lv.12  Bob", with two spaces.
        name.text = "Lv." + friendEntity.level + "  " + friendEntity.nickname;
        
        // Each contact row is hidden when its value is null or empty; otherwise it is filled and
        // shown.
        if (string.IsNullOrEmpty(friendEntity.qq)) {
            qqInfo.SetActive(false);
        }
        else {
          
            qqInfoText.text =friendEntity.qq;
            qqInfo.SetActive(true);
        }

        if (string.IsNullOrEmpty(friendEntity.weChat)) {
            wechatInfo.SetActive(false);
        } else {
            wechatInfoText.text = friendEntity.weChat;
            wechatInfo.SetActive(true);
        }
        
        headIconItem.SetUrl(friendEntity.icon);

        // The button stays visible until the player's own QQ and WeChat are both set.
        if (string.IsNullOrEmpty(SceneDataManager.Instance.loginData.user.qq) || string.IsNullOrEmpty(SceneDataManager.Instance.loginData.user.weChat)) {
            setInfoButton.gameObject.SetActive(true);
        } else {
            setInfoButton.gameObject.SetActive(false);
        }
        
    }
    
    
}
