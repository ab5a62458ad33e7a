/*
 * A table row with a level, a min value and a reward list stored as JSON text.
 */
using LitJson;
using System.Collections.Generic;
using Template.TemplateData;

public class OnlineRewardObject : TemplateObject
{
    [AttributeColumnNum(1)]
    public int level;
    [AttributeColumnNum(2)]
    public int min;
    [AttributeColumnNum(3)]
    public string rewardList;

    public List<SignRewardData> GetRewardData()
    {
        // The text is parsed again on every call, so each caller gets a new list of
        // SignRewardData.
        return JsonMapper.ToObject<List<SignRewardData>>(rewardList);
    }
}
