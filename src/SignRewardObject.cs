/*
 * Defines a sign-in reward row, a day plus a reward list stored as JSON text, and SignRewardData,
 * the item type that both this row and OnlineRewardObject parse their lists into.
 */
using LitJson;
using System.Collections.Generic;
using Template.TemplateData;
using UnityEngine;
using UnityEngine.Serialization;

public class SignRewardObject : TemplateObject
{
    [AttributeColumnNum(1)]
    public int day;
    [AttributeColumnNum(2)] 
    public string rewardList;

    public List<SignRewardData> GetRewardData()
    {
        return JsonMapper.ToObject<List<SignRewardData>>(rewardList);
    }
}

[System.Serializable]
public class SignRewardData
{
    public int kind;
    public int arg;
    public double num;

    /// <summary>
    /// The empty constructor lets the JSON mapper create items before filling their fields.
    /// </summary>
    public SignRewardData()
    {
    }
    
    public SignRewardData(int _kind, int _arg, int _num)
    {
        kind = _kind;
        arg = _arg;
        // The integer amount is stored in the double field num.
        num = _num;
    }

}
