// Stand-in for the WeChat SDK's WeChatComponent (sign-in and share service); WeChat is taken as installed unless a test says not.
using System;
using UnityEngine;

public class WeChatComponent
{
    public static readonly WeChatComponent Instance = new WeChatComponent();

    // Set by tests: the next logon is refused by the user.
    public bool refuseNext;

    public int shareCount;
    public int lastShareScene = -1;
    // Set by tests: false answers as a device without WeChat.
    public bool installed = true;

    public bool IsWechatInstalled()
    {
        return installed;
    }

    // Answers with a fresh auth code, or the refusal text when refuseNext is set.
    public void WeChatLogon(string state, Action<string> onResult)
    {
        string result = refuseNext ? "用户拒绝授权" : "wxcode_" + Guid.NewGuid().ToString("N");
        refuseNext = false;
        onResult?.Invoke(result);
    }

    // scene 0 = a friend, 1 = the timeline.
    public void WeChatShare_Image(int scene, byte[] image, byte[] thumb)
    {
        shareCount++;
        lastShareScene = scene;
        Debug.Log("WeChat share sent: scene " + scene + ", image " + (image == null ? 0 : image.Length) + " bytes");
    }
}
