/*
 * Evaluates a boolean condition string against named values by turning it into a DataTable
 * computed-column expression over a single row. Each dictionary entry becomes a typed column
 * holding its value, and a RAND column adds a random number. A final RESULT column computes the
 * expression, and its value is returned.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Data;

using UnityEngine;
using RenteNor.Utils;

namespace NewLogic.eval
{
    public class EvalUtils
    {
        private static Regex rx = new Regex(@"\b(?<word>\w+)\s+(\k<word>)\b",
                         RegexOptions.Compiled | RegexOptions.IgnoreCase);
        public static bool EvalExpression(string expression, Dictionary<String, object> values)
        {
            // C-style operators are rewritten into the DataTable expression keywords And, Or and
            // Not, and != into <>.
            expression = expression.Replace("&&", " And ");
            expression = expression.Replace("||", " Or ");
            expression = expression.Replace("!=", "<>");
            // This must follow the != rewrite; if it ran first, "a != 1" would become "a Not = 1".
            expression = expression.Replace("!", "Not ");
            var st = GameUtils.CurrentTimeMillis();

            DataTable dataTable = new DataTable();
            DataRow newRow = dataTable.NewRow();

            dataTable.Rows.Add(newRow);

            foreach (KeyValuePair<string, object> entry in values)
            {
                var key = entry.Key;
                var value = entry.Value;
                Debug.Log("key=" + key + ", value=" + value);

                // Column types: bool maps to Boolean, long to Int64, and any other type to Int32.
                // Every value must be non-null, since GetType is called on it.
                Type keyType = Type.GetType("System.Int32");
                if (value.GetType() == typeof(bool)) {
                    keyType=Type.GetType("System.Boolean");
                }
                else if (value.GetType() == typeof(long)) {
                    keyType=Type.GetType("System.Int64");
                }
                //添加数量字段
                DataColumn col001 = new DataColumn();
                col001.DataType = keyType;
                col001.ColumnName = key;
                // Each key becomes a column name that the expression can refer to; dictionary keys
                // are unique, so no column is added twice.
                col001.DefaultValue = value;
                dataTable.Columns.Add(col001);
                newRow[key] = value;
            }
            //添加随机数字段
            DataColumn randCol001 = new DataColumn();
            randCol001.DataType = Type.GetType("System.Int32");
            randCol001.ColumnName = "RAND";
            randCol001.DefaultValue = 0;
            dataTable.Columns.Add(randCol001);
            // Random.Range with int bounds excludes the upper bound, so RAND lies in 0..99; a
            // condition such as RAND < 30 holds for 30 of the 100 possible values.
            newRow["RAND"] = UnityEngine.Random.Range(0, 100);

            DataColumn col = new DataColumn();
            //指定数据类型
            col.DataType = Type.GetType("System.Boolean");
            //指定列名
            col.ColumnName = "RESULT";
            col.Expression = expression;
            dataTable.Columns.Add(col);

            // RESULT is the last column. With two values, the key columns are 0 and 1, RAND is 2
            // and RESULT is 3, which is values.Count+1.
            object result = dataTable.Rows[0][values.Count+1];

            var et = GameUtils.CurrentTimeMillis();
            // RESULT is typed Boolean, so the computed cell is unboxed directly to bool.
            return (bool)result;
        }
    }
}
