// Stand-in for the JSONObject library (global namespace): a small JSON value written from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

/// <summary>
/// A JSON value: null, string, number, bool, object (ordered fields) or array.
/// new JSONObject() is null and prints "null" until a field is added. Numbers keep the text they
/// were parsed from, so int.Parse(jo["x"].ToString()) works on them; .str is a string's value.
/// </summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    /// <summary>Field values of an object, or elements of an array.</summary>
    public List<JSONObject> list = new List<JSONObject>();
    /// <summary>Field names of an object, in order (parallel to list).</summary>
    public List<string> keys = new List<string>();
    /// <summary>The value of a string; null for other kinds.</summary>
    public string str;
    /// <summary>The value of a bool.</summary>
    public bool b;
    private string numText;

    /// <summary>A null value.</summary>
    public JSONObject() { }

    /// <summary>Parses text; null, empty or non-JSON text gives a null value.</summary>
    public JSONObject(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                CopyFrom(FromElement(doc.RootElement));
            }
        }
        catch (JsonException) { }
        catch (ArgumentException) { }
    }

    private void CopyFrom(JSONObject o)
    {
        type = o.type; list = o.list; keys = o.keys; str = o.str; b = o.b; numText = o.numText;
    }

    private static JSONObject FromElement(JsonElement e)
    {
        JSONObject j = new JSONObject();
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                j.type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    j.keys.Add(p.Name);
                    j.list.Add(FromElement(p.Value));
                }
                break;
            case JsonValueKind.Array:
                j.type = Type.ARRAY;
                foreach (JsonElement x in e.EnumerateArray()) j.list.Add(FromElement(x));
                break;
            case JsonValueKind.String:
                j.type = Type.STRING;
                j.str = e.GetString();
                break;
            case JsonValueKind.Number:
                j.type = Type.NUMBER;
                j.numText = e.GetRawText();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                j.type = Type.BOOL;
                j.b = e.ValueKind == JsonValueKind.True;
                break;
        }
        return j;
    }

    private static JSONObject Number(string text)
    {
        return new JSONObject { type = Type.NUMBER, numText = text };
    }

    /// <summary>A number's value as float (0 for other kinds).</summary>
    public float n
    {
        get
        {
            if (type != Type.NUMBER) return 0f;
            float f;
            return float.TryParse(numText, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
        }
    }

    /// <summary>Number of fields (object) or elements (array); 0 otherwise.</summary>
    public int Count
    {
        get { return (type == Type.OBJECT || type == Type.ARRAY) ? list.Count : 0; }
    }

    /// <summary>The first field with this name, or null when absent or not an object.</summary>
    public JSONObject this[string name]
    {
        get
        {
            if (type != Type.OBJECT) return null;
            int k = keys.IndexOf(name);
            return k < 0 ? null : list[k];
        }
    }

    /// <summary>The element at index (of an array, or an object's field values in order).</summary>
    public JSONObject this[int index]
    {
        get { return list[index]; }
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    /// <summary>Adds a field at the end; a null value (or a null argument) becomes an object first.</summary>
    public void AddField(string name, JSONObject value)
    {
        if (type == Type.NULL)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        if (type != Type.OBJECT) return;
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }

    public void AddField(string name, string value)
    {
        AddField(name, value == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = value });
    }

    public void AddField(string name, int value)
    {
        AddField(name, Number(value.ToString(CultureInfo.InvariantCulture)));
    }

    public void AddField(string name, float value)
    {
        AddField(name, FloatValue(value));
    }

    public void AddField(string name, bool value)
    {
        AddField(name, new JSONObject { type = Type.BOOL, b = value });
    }

    /// <summary>Appends an array element; a null value becomes an array first.</summary>
    public void Add(JSONObject value)
    {
        if (type == Type.NULL)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        if (type != Type.ARRAY) return;
        list.Add(value ?? new JSONObject());
    }

    private static JSONObject FloatValue(float value)
    {
        if (float.IsNaN(value) || float.IsInfinity(value)) return new JSONObject();
        return Number(value.ToString("R", CultureInfo.InvariantCulture));
    }

    /// <summary>Removes all fields or elements (the kind is kept).</summary>
    public void Clear()
    {
        list.Clear();
        keys.Clear();
    }

    /// <summary>Compact JSON text.</summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    private void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.NULL:
                sb.Append("null");
                break;
            case Type.STRING:
                WriteString(sb, str);
                break;
            case Type.NUMBER:
                sb.Append(numText);
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    if (list[k] == null) sb.Append("null"); else list[k].Write(sb);
                }
                sb.Append(']');
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    WriteString(sb, keys[k]);
                    sb.Append(':');
                    if (list[k] == null) sb.Append("null"); else list[k].Write(sb);
                }
                sb.Append('}');
                break;
        }
    }

    private static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
