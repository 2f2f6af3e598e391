/*
 * Wraps a Dictionary<object, object> as a nested table: a value may itself be an XTable, and the
 * indexer follows a key path through such tables. Typed getters such as String, Int and Float read
 * a value by path and convert its ToString form. ParseString builds a flat table of string pairs
 * from text like {key:value;key:value}. ToString prints {key=value,...} and recurses into nested
 * tables. ParseObject and ToObject copy values by name between a table and an object's public
 * fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public class XTable
{
    public XTable()
    {
        mNodes = new Dictionary<object, object>();
    }

    public XTable(IDictionary<object, object> nodes)
    {
        // The entries are copied, so later changes to nodes do not affect this table.
        mNodes = new Dictionary<object, object>(nodes);
    }
    /// <summary>
    /// XTable中的结点（节点）个数
    /// </summary>
    public int Count
    {
        get
        {
            return mNodes.Count;
        }
    }

    public ICollection Keys
    {
        get
        {
            return mNodes.Keys;
        }
    }
    public ICollection Values
    {
        get
        {
            return mNodes.Values;
        }
    }

    /// <summary>
    /// This exposes the live dictionary; the setter swaps it wholesale, and setting null makes most
    /// other members throw.
    /// </summary>
    public Dictionary<object, object> Nodes
    {
        get
        {
            return mNodes;
        }
        set
        {
            mNodes = value;
        }
    }

    /// <summary>
    /// Resolves a key path. With no names it looks up name in this table; otherwise it resolves all
    /// but the last of names recursively, expects an XTable there and indexes it with the last one.
    /// Example: t["a","b","c"] reads t["a","b"] as a table and returns its "c".
    /// </summary>
    public object this[object name, params object[] names]
    {
        get
        {
            int length = names.Length;
            if (length < 1)
            {
                // A missing key gives null instead of throwing, but a null name throws from
                // ContainsKey.
                if (!mNodes.ContainsKey(name))
                    return null;
                else
                    return mNodes[name];
            }
            else
            {
                // Copies names without its last element; with one name, rest is empty and the
                // recursion stops at this table.
                object[] rest = new object[length - 1];
                for (int i = 0; i < rest.Length; i++)
                {
                    rest[i] = names[i];
                }
                XTable rt = this[name, rest] as XTable;
                if (rt == null)
                    return null;
                else
                    return rt[names[length - 1]];
            }
        }

        set
        {
            int length = names.Length;
            if (length < 1)
            {
                mNodes[name] = value;
            }
            else
            {
                object[] rest = new object[length - 1];
                for (int i = 0; i < rest.Length; i++)
                {
                    rest[i] = names[i];
                }
                // Writing through a path never creates intermediate tables; if a step is missing
                // or is not an XTable, the write is silently dropped.
                XTable rt = this[name, rest] as XTable;
                if (rt != null)
                    rt[names[length - 1]] = value;
            }
        }
    }

    public object Node(object name, params object[] names)
    {
        return this[name, names];
    }

    public T Node<T>(object name, params object[] names) where T : class
    {
        return this[name, names] as T;
    }

    public string String(object name, params object[] names)
    {
        // A null or missing value gives an empty string; note that the path is resolved twice.
        if (this[name, names] == null)
            return string.Empty;
        else
            return this[name, names].ToString();
    }

    public float Float(object name, params object[] names)
    {
        // Unlike String and Int, this getter and the parsing getters below throw
        // NullReferenceException when the value is missing.
        return XMath.ToFloat(this[name, names].ToString());
    }

    public double Double(object name, params object[] names)
    {
        return double.Parse(this[name, names].ToString());
    }

    public int Int(object name, params object[] names)
    {
        // A missing value gives 0, but text that is not an integer still throws from int.Parse.
        if (this[name, names] == null)
            return 0;
        return int.Parse(this[name, names].ToString());
    }

    public int ULong(object name, params object[] names)
    {
        // Uses int.Parse, so values outside the 32-bit range throw OverflowException.
        return int.Parse(this[name, names].ToString());
    }

    public bool Bool(object name, params object[] names)
    {
        return bool.Parse(this[name, names].ToString());
    }

    public T Enum<T>(object name, params object[] names)
    {
        // Enum.Parse accepts a member name (case-sensitive) or a numeric string, and throws
        // otherwise.
        return (T)System.Enum.Parse(typeof(T), this[name, names].ToString());
    }

    public bool Contains(object name)
    {
        // Checks only this table's own keys, not a path.
        return mNodes.ContainsKey(name);
    }

    public void Clear()
    {
        mNodes.Clear();
    }

    /// <summary>
    /// 通过{参数1：参数值；参数2：值2。。。}形式的字符串 解析该XTable
    /// </summary>
    /// <param name="str">{参数1：参数值；参数2：值2。。。}形式的字符串</param>
    /// <returns>该XTable</returns>
    public static XTable ParseString(string str)
    {
        System.Collections.Generic.Dictionary<object, object> dict = new System.Collections.Generic.Dictionary<object, object>();
        str = str.Trim();

        if (str != string.Empty)
        {
            // The text must be wrapped in braces; an empty or blank string gives an empty table
            // instead.
            if (str.Length >= 2 && str[0] == '{' && str[str.Length - 1] == '}')
            {
                str = str.Substring(1, str.Length - 2).Trim();
                // Empty entries are dropped, so a trailing ';' is allowed.
                string[] nodes = str.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string node in nodes)
                {
                    // Empty parts are dropped as well, so "a:" (one part) and "a:b:c" (three
                    // parts) both fail the two-part check below.
                    string[] kv = node.Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (kv.Length == 2)
                    {
                        string key = kv[0].Trim();
                        string value = kv[1].Trim();
                        // A repeated key throws instead of overwriting the earlier value.
                        if (!dict.ContainsKey(key))
                        {
                            // Keys and values are stored as trimmed strings and stay text until a
                            // typed getter parses them. Example: "{hp: 10; name: x}" gives hp→"10"
                            // and name→"x".
                            dict[key] = value;
                        }
                        else
                        {
                            throw new Exception(string.Format("The key[{0}] has already defined in XTable.", key));
                        }
                    }
                    else
                    {
                        throw new Exception("Error syntax in XTable.");
                    }
                }
            }
            else
            {
                throw new Exception("Error syntax in XTable.");
            }
        }
        return new XTable(dict);
    }

    /// <summary>
    /// 返回表格形式的信息
    /// </summary>
    /// <returns>{键=值,...}形式的字符串</returns>
    public override string ToString()
    {
        System.Text.StringBuilder b = new System.Text.StringBuilder("{");
        bool first = true;
        foreach (object key in this.Keys)
        {
            if (!first)
                b.Append(",");
            first = false;
            string keyString = key.ToString();
            // Null values print as nil, strings get single quotes, nested tables recurse, and
            // other values use ToString. Example: {a=1,b='x',c={d=nil}}. Keys appear in the
            // dictionary's enumeration order.
            string valueString = "nil";
            object rawValue = this[key];
            if (rawValue is XTable)
            {
                XTable subTable = Nodes[key] as XTable;
                valueString = subTable.ToString();
            }
            else if (rawValue is string)
            {
                valueString = rawValue.ToString();
                valueString = "'" + valueString + "'";
            }
            else if (rawValue != null)
            {
                valueString = rawValue.ToString();
            }
            b.Append(keyString + "=" + valueString);
        }
        b.Append("}");
        return b.ToString();
    }

    public static XTable ParseObject(object o)
    {
        Dictionary<object, object> dict = new Dictionary<object, object>();
        // GetFields() with no arguments returns public instance and static fields only; properties
        // are not copied.
        FieldInfo[] fields = o.GetType().GetFields();
        foreach (FieldInfo f in fields)
        {
            dict[f.Name] = f.GetValue(o);
        }
        return new XTable(dict);
    }

    public T ToObject<T>() where T : new()
    {
        T o = new T();
        Type type = o.GetType();
        foreach (KeyValuePair<object, object> kv in mNodes)
        {
            // Every key must name a public field of T; an unknown key leaves fi null, and the next
            // line throws.
            FieldInfo fi = type.GetField(kv.Key.ToString());
            object value = kv.Value;
            if (kv.Value != null && fi.FieldType != kv.Value.GetType())
            {
                // Convert.ChangeType lets a string such as "10" from ParseString fill an int
                // field; null values are assigned unchanged.
                value = Convert.ChangeType(kv.Value, fi.FieldType);
            }
            fi.SetValue(o, value);
        }
        return o;
    }

    private Dictionary<object, object> mNodes = null;
}
