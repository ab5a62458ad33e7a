/*
 * A table row with four integer columns, read from columns 1 to 4.
 */
using LitJson;
using Template.TemplateData;

public class BoxRewardObject : TemplateObject
{
    [AttributeColumnNum(1)]
    public int kind;
    [AttributeColumnNum(2)]
    public int arg;
    [AttributeColumnNum(3)]
    public int min;
    [AttributeColumnNum(4)]
    public int max;
}
