/*
 * AttributeColumnNum records which column of a table row fills a field. TemplateObject is the base
 * row: id always comes from column 0, and PatchUp is a hook the parser calls after every field is
 * set.
 */
using System;
using UnityEngine;

namespace Template.TemplateData
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AttributeColumnNum: Attribute
    {
        private int _col;
        public int col
        {
            get { return _col; }
        }
        public AttributeColumnNum(int col)
        {
            _col = col;
        }
    }
    
    public class TemplateObject
    {
        [AttributeColumnNum(0)]
        public int id;
        public virtual void PatchUp()
        {
            
        }
    }
}
