/*
 * A table row with one integer column, level, read from column 1.
 */
using Template.TemplateData;

public class ChargeLevelObject : TemplateObject
{
    [AttributeColumnNum(1)]
    public int level;
}
