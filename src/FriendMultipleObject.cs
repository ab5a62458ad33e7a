/*
 * A table row with integer progress and money columns and three text columns, read from columns 1
 * to 5.
 */
using Template.TemplateData;

public class FriendMultipleObject : TemplateObject
{
    [AttributeColumnNum(1)]
    public int progress;
    [AttributeColumnNum(2)]
    public int money;
    [AttributeColumnNum(3)]
    public string multi;
    [AttributeColumnNum(4)]
    public string showMulti;
    [AttributeColumnNum(5)]
    public string showMoney;
}
