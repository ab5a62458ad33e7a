/*
 * Serializable field containers for a token response (access and refresh token, expiry, openid,
 * scope) and a user profile. The field names must match the JSON keys for those keys to be filled.
 */
using System;

[Serializable]
public class WeChatData
{
    public string access_token;
    public string expires_in;
    public string refresh_token;
    public string openid;
    public string scope;
}

[Serializable]
public class WeChatUserData
{
    public string openid;
    public string nickname;
    public int sex;
    public string province;
    public string city;
    public string country;
    public string headimgurl;
    public string[] privilege;
    public string unionid;
}
