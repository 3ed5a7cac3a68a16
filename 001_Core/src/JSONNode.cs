using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// A class representing a node in a JSON structure.
/// </summary>
public class JSONNode
{
    //The type of the node/value.
    private JSONSerializer.JSONNodeType type;
    //The value of the node.
    private object jsonValue;

    //Sets the type and value of the node.
    public JSONNode(JSONSerializer.JSONNodeType type, object jsonValue)
    {
        // The type is fixed here. SetValue changes only the value, so callers must keep the two
        // consistent.
        this.type = type;
        this.jsonValue = jsonValue;
    }

    //The type of the node.
    public JSONSerializer.JSONNodeType Type
    {
        get
        {
            return type;
        }
    } 

    //Set a value on the node.
    public void SetValue(object value)
    {
        jsonValue = value;
    }

    //Get the node/value as an array. This returns an array of JSONNode.
    public JSONNode[] GetArray()
    {
        // Throws InvalidCastException unless the value is a JSONNode array.
        return (JSONNode[])jsonValue;
    }

    //Get the node/value as a dictionary. This returns a <string, JSONNode> dictionary.
    public Dictionary<string, JSONNode> GetDictionary()
    {
        // Any other value yields a fresh empty dictionary, never null. Adding to it does not
        // change this node.
        if (jsonValue is Dictionary<string, JSONNode>)
        {
            return (Dictionary<string, JSONNode>)jsonValue;
        }
        
        return new Dictionary<string, JSONNode>();
    }

    //Gets/converts the node/value as a float.
    public float GetFloat()
    {
        if (jsonValue is string)
        {
            float result = 0f;
            // Invariant culture with thousands separators allowed, so "1,234.5" gives 1234.5.
            // Unparseable text gives 0.
            float.TryParse(jsonValue.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
            return result;
        }
        else if (jsonValue is float)
        {
            // NaN and infinity read as 0.
            if (float.IsNaN((float)jsonValue) || float.IsInfinity((float)jsonValue))
                return 0f;
        }

        return Convert.ToSingle(jsonValue, CultureInfo.InvariantCulture);
    }

    //Gets/converts the node/value as an integer.
    public int GetInt()
    {
        if (jsonValue is string)
        {
            int result = 0;
            // Unparseable or out-of-range text gives 0.
            int.TryParse(jsonValue.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            return result;
        }

        try
        {
            // Fractions round to even, so 2.5 gives 2 and 3.5 gives 4. A failed conversion is
            // logged and gives 0.
            return Convert.ToInt32(jsonValue, CultureInfo.InvariantCulture);
        }
        catch(Exception e)
        {
            Debug.Log(e.Message);
            return 0;
        }
    }

    //Gets/converts the node/value to a Vector2 value.
    public Vector2 GetVector2()
    {
        Vector2 vector = Vector2.zero;
        var dictionary = GetDictionary();
        if (dictionary != null)
        {
            // A missing X or Y leaves that component at 0, and a non-dictionary node gives (0, 0).
            if (dictionary.ContainsKey("X"))
            {
                vector.x = dictionary["X"].GetFloat();
            }
            if (dictionary.ContainsKey("Y"))
            {
                vector.y = dictionary["Y"].GetFloat();
            }
        }
        return vector;
    }

    //Gets/converts the node/value to a string value.
    public string GetString()
    {
        return jsonValue.ToString();
    }

    //Gets/converts the node/value to byte[].
    public byte[] GetBase64()
    {
        string base64 = jsonValue.ToString();

        // One leading backslash is dropped before decoding. Invalid Base64 logs an error and
        // returns an empty array instead of throwing.
        if (base64.Length > 0 && base64[0].Equals('\\'))
            base64 = base64.Substring(1);

        byte[] bytes;

        try
        {
            bytes = Convert.FromBase64String(base64);
        }
        catch (Exception ex)
        {
            bytes = new byte[0];
            Debug.LogError("Cannot parse: " + base64 + " to base64. Exception message: "+ex.Message);
        }

        return bytes;
    }

    //Gets/converts the node/value to boolean.
    public bool GetBool()
    {
        if (jsonValue is string)
        {
            bool result = false;
            // Only true or false, in any letter case, parses; any other text gives false.
            bool.TryParse(jsonValue.ToString(), out result);
            return result;
        }

        // Numbers convert as nonzero is true.
        return Convert.ToBoolean(jsonValue);
    }

    //Get the value without conversion.
    public object GetObjectValue()
    {
        return jsonValue;
    }

    //Gets the string value of the value and it's type.
    public override string ToString()
    {
        return jsonValue + " [" + Type.ToString() + "]";
    }
}
