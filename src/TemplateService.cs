/*
 * Holds every parsed table in a lazily created singleton, keyed first by row type and then by id.
 * Parse reads the bytes as text lines, skips the first line, splits each later line on '/', and
 * fills each public field by reflection from the column its attribute names. Get and GetAll log an
 * error and return null when the table or id is absent, so callers must handle null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Template.TemplateData;
using UnityEngine;

/// <summary>
/// 加载表格数据
/// </summary>
public class TemplateService
{
    private static TemplateService _instance;
    private TemplateService() { }
    public static TemplateService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TemplateService();
            }
            return _instance;
        }
    }

    private Dictionary<Type, Dictionary<int, TemplateObject>> _tables = new Dictionary<Type, Dictionary<int, TemplateObject>>();
    
    // 获取
    public T Get<T>(int id) where T : TemplateObject
    {
        Dictionary<int, TemplateObject> tb;
        if(_tables.TryGetValue(typeof(T), out tb))
        {
            // A loaded table without this id logs and falls through to return null.
            if(tb.ContainsKey(id))  
                return (T)tb[id];
            else    
                Debug.LogError("No data of this section ==>  " + typeof(T) + "    " + id);
        }
        else
        {
            Debug.LogError("The data is not loaded yet ==>  " + typeof(T));
        }

        return null;
    }

    /// <summary>
    /// 得到某种类型的所有数据
    /// </summary>
    public Dictionary<int, T> GetAll<T>() where T : TemplateObject, new()
    {
        if(_tables.ContainsKey(typeof(T)))
        {
            // The rows are copied into a new typed dictionary, so adding or removing entries in
            // the result does not change the stored table.
            Dictionary<int, T> result = new Dictionary<int, T>();
            foreach(var key in _tables[typeof(T)].Keys)
            {
                result.Add(key, (T)_tables[typeof(T)][key]);
            }
            return result;
        }
        else
        {
            Debug.LogError("The data is not loaded yet ==>  " + typeof(T));
        }
        return null;
    }
    
    /// <summary>
    /// 解析表格数据 
    /// </summary>
    public void Parse<T>(byte[] data) where T : TemplateObject, new()
    {
        // A type that is already loaded is never parsed again, so new bytes for it are ignored.
        if(_tables.ContainsKey(typeof(T))) 
            return;
        Dictionary<int, TemplateObject> tb = new Dictionary<int, TemplateObject>();
        MemoryStream stream = new MemoryStream(data);
        StreamReader reader = new StreamReader(stream);
        string line = reader.ReadLine();    // 第一列不要了
        line = reader.ReadLine();

        // Parsing stops at the first empty line or line of at most one visible character; any rows
        // after it are never read.
        while (!string.IsNullOrEmpty(line) && line.Trim().Length > 1)
        {
            var obj = ParseTableRow<T>(line.Split('/'));
            // A duplicate id makes Add throw, and the exception skips storing the table, so that
            // type stays unloaded.
            tb.Add(obj.id, obj);
            line = reader.ReadLine();
        }

        stream.Close();
        reader.Close();
        // The table is stored only after every row parsed, so a failure partway leaves nothing
        // stored for this type.
        _tables.Add(typeof(T), tb);
    }

    private T ParseTableRow<T>(string[] data) where T : TemplateObject, new()
    {
        T t = new T();
        // 所有变量赋值        
        var fieldInfos = t.GetType().GetFields();
        foreach (var fieldInfo in fieldInfos)
        {
            var attribute = fieldInfo.GetCustomAttribute<AttributeColumnNum>();
            fieldInfo.SetValue(t, GetParsedValue(fieldInfo.FieldType, data[attribute.col]));
        }
         
        t.PatchUp();
        return t;
    }

    // 表格数据基本类型解析
    private object GetParsedValue(Type filedType, string value)
    {
        if (filedType == typeof(int))
        {
            // An empty cell gives -1.
            return string.IsNullOrEmpty(value) ? -1 : int.Parse(value);
        }
        else if(filedType == typeof(float))
        {
            if (string.IsNullOrEmpty(value))
            {
                return -1;
            }

            if (!value.Contains("%"))
            {
                return float.Parse(value);
            }
            
            //百分比处理
            value = value.Replace('%',' ');
            // The percent sign is removed and the value divided by 100. For example, "15%" gives
            // 15 / 100 = 0.15.
            return float.Parse(value.Trim()) / 100;
        }
        else if (filedType == typeof(int[]))
        {
            string[] strArray = value.Split('#');
            int[] intArray = new int[strArray.Length];
            for (int i = 0; i < strArray.Length; i++)
            {
                int v = -1;
                // On a failed parse, TryParse sets v to 0, so "3#x#5" gives [3, 0, 5] and an empty
                // cell gives [0].
                int.TryParse(strArray[i], out v);
                intArray[i] = v;
            }

            return intArray;
        }

        // Any other field type, such as string, gets the raw cell text.
        return value;
    }
}
