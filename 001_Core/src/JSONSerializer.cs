using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// A class which serializes JSON strings to a JSONNode.
/// </summary>
public class JSONSerializer
{
    //Indentification of the types.
    public enum JSONNodeType
    {
        Array,
        Dictionary,
        Float,
        Int,
        String,
        Bool
    }

    //Parsing a JSON string to a JSONNode.
    public static JSONNode ParseJSON(string json)
    {
        // Empty input gives an empty Array node. So does any text starting with neither '[' nor
        // '{', leading whitespace included. Null input throws at json[index].
        JSONNodeType nodeType = JSONNodeType.Array;
        JSONNode result = new JSONNode(JSONNodeType.Array, new JSONNode[0]);
        Dictionary<string, JSONNode> jsonDictionary = new Dictionary<string, JSONNode>();

        //If the string do not contain any content than return an empty JSONNode Array.
        if (json == string.Empty)
            return result;

        //The index position to start parsing the string.
        int index = 0;

        //Check if the string starts with an array character '['.
        if (json[index] == '[')
        {
            result = new JSONNode(JSONNodeType.Array, ParseArray(json, ref index));
        }
        else if (json[index] == '{')
        {
            nodeType = JSONNodeType.Dictionary;
            // Walks the whole string and calls ParseKeyValue from the character before each key
            // quote, because ParseKeyValue skips one character first. A duplicate key makes Add
            // throw ArgumentException.
            for (; index < json.Length; index++)
            {
                if (index + 1 < json.Length && json[index + 1] == '"')
                {
                    var dict = ParseKeyValue(json, ref index);

                    foreach(KeyValuePair<string, JSONNode> keyValue in dict)
                    {
                        jsonDictionary.Add(keyValue.Key, keyValue.Value);
                    }
                }
            }
        }

        if (nodeType == JSONNodeType.Dictionary)
        {
            result = new JSONNode(JSONNodeType.Dictionary, jsonDictionary);
        }

        return result;
    }
   
    //Parsing a JSON array string.
    private static JSONNode[] ParseArray(string json, ref int index)
    {
        // Entered on the opening '['. For a list of primitives it returns with index on the
        // closing ']'.
        List<JSONNode> array = new List<JSONNode>();

        //Go forward to prevent looping in the ParseArray method forever.
        index++;

        //Loop through the JSON array.
        for (;index<json.Length;index++)
        {
            JSONNode value = null;

            //Check of another array.
            if (json[index] == '[')
            {
                value = new JSONNode(JSONNodeType.Array, ParseArray(json,ref index)); 
                // Steps past the nested array's ']', which must not end this array.
                index++;
            }
            //Check of a dictionary.
            else if(json[index] == '{')                        
            {
                value = new JSONNode(JSONNodeType.Dictionary, ParseKeyValue(json, ref index));
            }
            else//It's a value.
            {
                // Steps back one because ParseValueObject advances before reading. Without this
                // the first character of the value would be lost.
                index--;

                value = ParseValueObject(json, ref index);
            }

            // Unrecognised items come back null and are dropped, so [abc,1] yields a single Int
            // element.
            if(value != null)
            {
                array.Add(value);
            }       

            //Check if the array is closed.
            if (json[index] == ']') //closed.
            {
                break;
            }
        }

        return array.ToArray();
    }

    //Parsing a Key/value JSON string to a dictionary.
    private static Dictionary<string, JSONNode> ParseKeyValue(string json, ref int index)
    {
        // Entered one character before the first key. Returns with index on the '}' that ended the
        // last value. A duplicate key throws ArgumentException.
        Dictionary<string, JSONNode> result = new Dictionary<string, JSONNode>();

        //The node key;
        string key = string.Empty;

        //Go forward to prevent looping in the ParseKeyValue method forever.
        index++;

        //Looping through the JSON string.
        while (index < json.Length)
        {
            //Check if it is the key.
            if (json[index] == '"')
            {
                key = ParseKeyString(json, ref index);
            }
            else if (json[index] == ':')
            {
                //Check if it is the value.
                JSONNode value = ParseValueObject(json, ref index);

                //Enter the key/value pair in the dictionary.
                result.Add(key, value);

                //Check if we went backwards in the method.
                if (json[index] == '}')
                {
                    break;
                }
            }

            //Increment the position.
            index++;
        }

        return result;
    }

    //Parsing a JSON key string;
    private static string ParseKeyString(string json, ref int index)
    {
        //Used to build the key string.
        StringBuilder sb = new StringBuilder();

        //Go forward to prevent looping in the ParseKeyString method forever.
        index++;

        //Looping through the JSON string.
        while (index < json.Length)
        {
            //Check if we reached the end of the key string.
            if (json[index] == '"')
                break;

            //Enter the character to the key string builder.
            sb.Append(json[index]);

            //Increment to new position.
            index++;
        }

        // Index is left on the closing quote. Escapes are not interpreted, so a key ends at the
        // first quote after the opening one.
        return sb.ToString();
    }

    //Parsing any JSON value.
    private static JSONNode ParseValueObject(string json, ref int index)
    {
        //The value node.
        JSONNode result = null;
        //Is it a character.
        bool isChar = false;
        //String builder for the value.
        StringBuilder value = new StringBuilder();

        //Go forward to prevent looping in the ParseValueObject method forever.
        index++;

        //Looping through the JSON string.
        while (index < json.Length)
        {
            //Check if it is a character.
            if (json[index] == '"')
            {
                // Flips on every quote, so ',' ']' and '}' inside a string value do not end it.
                // For example "a,b" stays one value.
                isChar = !isChar;
            }
           
            //Is the position at an array. A bracket or brace inside a string value is text.
            if (!isChar && json[index] == '[')
            {
                // Looks past spaces and line breaks, but not tabs, to tell an empty [] from one
                // with items.
                int i = index + 1;

                //Check for any spaces and/or new line characters in the array.
                while (json[i] == ' ' || json[i] == '\r' || json[i] == '\n')
                    i++;

                //If the array is empty than create an empty JSONNode. The loop then steps past its
                //']', as it does past the closer of a nested array.
                if (json[i] == ']')
                {
                    result = new JSONNode(JSONNodeType.Array, new JSONNode[0]);
                    index = i;
                }
                else //Parse the array.
                {
                    // There is no break after a nested value. The loop appends the nested closing
                    // bracket, then stops at the next ',' ']' or '}' outside quotes. That text,
                    // such as "}" or "]", matches no primitive, so result keeps the nested node.
                    result = new JSONNode(JSONNodeType.Array, ParseArray(json, ref index));
                }
            }
            else if (!isChar && json[index] == '{')
            {
                int i = index + 1;

                //Check for any spaces and/or new line characters in the dictionary.
                while (json[i] == ' ' || json[i] == '\r' || json[i] =='\n')
                    i++;

                //If the dictionary is empty than create an emtpy JSONNode, and step past its '}'.
                if(json[i] == '}')
                {
                    result = new JSONNode(JSONNodeType.Dictionary, new Dictionary<string, JSONNode>());
                    index = i;
                }
                else//Parse the dictionary.
                {
                    // As with arrays, the trailing closer text that follows fails every primitive
                    // test and leaves this node in place.
                    result = new JSONNode(JSONNodeType.Dictionary, ParseKeyValue(json, ref index));
                }
            }
            else if(!isChar && (json[index] == ',' || json[index] == ']' || json[index] == '}')) //Primitives. Char, string, float or int.
            {
                //Get the value string.
                string val = value.ToString().Trim();

                //Check if it is a string.
                if (val.StartsWith("\"", StringComparison.OrdinalIgnoreCase) && val.EndsWith("\"", StringComparison.OrdinalIgnoreCase))
                {
                    // Every backslash and quote is stripped rather than unescaped. So the text
                    // "a\"b" becomes ab, and "a\nb" becomes anb.
                    result = new JSONNode(JSONNodeType.String, val.Replace("\\", "").Replace("\"", ""));
                }
                else//It can be an int, float or bool.
                {
                    //Try to parse for integer.
                    int num;
                    float f;
                    bool b;

                    // Order matters: int is tried first. So 5 becomes Int, while 5.0, 1e3 and
                    // integers beyond the int range become Float. Booleans match in any letter
                    // case.
                    if (int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))//Int
                    {
                        result = new JSONNode(JSONNodeType.Int, num);
                    }
                    else if (float.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f))//Float
                    {
                        result = new JSONNode(JSONNodeType.Float, f);
                    }
                    else if (bool.TryParse(val, out b)) //Bool
                    {
                        result = new JSONNode(JSONNodeType.Bool, b);
                    }
                    else if(val == "null")
                    {
                        // A literal null becomes an empty String node, so GetString returns an
                        // empty string and GetInt returns 0.
                        result = new JSONNode(JSONNodeType.String, string.Empty);
                    }
                }

                //The value has ended, so break out of the loop.
                break;
            }

            //Append character to the value.
            value.Append(json[index]);

            //Increment to the new position.
            index++;
        }

        // For a primitive, index is left on the ',' ']' or '}' that ended it, and the caller tests
        // that to detect the end of its container. Null means the text matched no type.
        return result;
    }

    //Convert a List to a JSONNode.
    public static JSONNode ConvertListToJSONNode(List<object> list)
    {
        // The placeholder string is replaced by SetValue before returning. Only an exact
        // List<object> or Dictionary<string, object> recurses. Anything else goes through
        // ConvertValue, and a null result from it is stored as is. A null element throws at
        // GetType.
        JSONNode jsonNode = new JSONNode(JSONNodeType.Array, string.Empty);
        List<JSONNode> array = new List<JSONNode>();
        
        foreach (object obj in list)
        {
            if (obj.GetType() == typeof(Dictionary<string, object>))
            {
                var dict = ConvertDictionaryToJSONNode(obj as Dictionary<string, object>);
                array.Add(dict);
            }
            else if (obj.GetType() == typeof(List<object>))
            {
                var innerArray = ConvertListToJSONNode(obj as List<object>);
                array.Add(innerArray);
            }
            else
            {
                JSONNode value = ConvertValue(obj);
                array.Add(value);
            }
        }

        jsonNode.SetValue(array.ToArray());
        return jsonNode;
    }

    //Convert a Dictionary to a JSONNode.
    public static JSONNode ConvertDictionaryToJSONNode(Dictionary<string, object> dict)
    {
        // Same rules as the list case: recursion only on exact types, and a null value throws at
        // GetType.
        JSONNode jsonNode = new JSONNode(JSONNodeType.Dictionary, string.Empty);
        Dictionary<string, JSONNode> jsonDictionary = new Dictionary<string, JSONNode>();

        foreach(KeyValuePair<string, object> keyPair in dict)
        {
            if (keyPair.Value.GetType() == typeof(Dictionary<string, object>))
            {
                var innerDict = ConvertDictionaryToJSONNode(keyPair.Value as Dictionary<string, object>);
                jsonDictionary.Add(keyPair.Key, innerDict);
            }
            else if (keyPair.Value.GetType() == typeof(List<object>))
            {
                var innerArray = ConvertListToJSONNode(keyPair.Value as List<object>);
                jsonDictionary.Add(keyPair.Key, innerArray);
            }
            else
            {
                JSONNode value = ConvertValue(keyPair.Value);
                jsonDictionary.Add(keyPair.Key, value);
            }
        }

        jsonNode.SetValue(jsonDictionary);
        return jsonNode;
    }

    /// <summary>
    /// A string stays a String node even when it looks numeric, so "5" is not turned into 5. Other
    /// values go by their text, tried as int, then float (in the invariant culture), then bool. A
    /// long 7 gives Int, true gives Bool, and text matching none gives null.
    /// </summary>
    private static JSONNode ConvertValue(object valueObject)
    {
        JSONNode jsonValue = null;
        if (valueObject.GetType() == typeof(string))
        {
            jsonValue = new JSONNode(JSONNodeType.String, valueObject);
        }
        else
        {
            int num;
            float f;
            bool b;

            if (int.TryParse(valueObject.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out num))//Int
            {
                jsonValue = new JSONNode(JSONNodeType.Int, num);
            }
            else if (float.TryParse(Convert.ToString(valueObject, CultureInfo.InvariantCulture), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f))//Float
            {
                jsonValue = new JSONNode(JSONNodeType.Float, f);
            }
            else if (bool.TryParse(valueObject.ToString(), out b)) //Bool
            {
                jsonValue = new JSONNode(JSONNodeType.Bool, b);
            }
        }
        return jsonValue;
    }

    //Convert JSONNode to JSON string.
    public static string JSONNodeToString(JSONNode jsonNode, bool prettyPrint = false)
    {
        // counter puts a comma after every item except the last. Keys are written in quotes,
        // followed by " : ". Quotes and backslashes in a string value are escaped.
        int counter = 0;
        StringBuilder json = new StringBuilder();
        switch (jsonNode.Type)
        {
            case JSONNodeType.String:
                json.Append("\"" + jsonNode.GetString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                json.AppendLine(string.Empty);
                break;
            case JSONNodeType.Int:
                json.Append(jsonNode.GetInt());
                json.AppendLine(string.Empty);
                break;
            case JSONNodeType.Float:
                json.Append(jsonNode.GetFloat().ToString(CultureInfo.InvariantCulture));
                json.AppendLine(string.Empty);
                break;
            case JSONNodeType.Array:
                json.AppendLine("[");
                foreach (JSONNode node in jsonNode.GetArray())
                {
                    json.AppendLine(JSONNodeToString(node, prettyPrint));

                    if (counter < jsonNode.GetArray().Length - 1)
                        json.Append(",");

                    counter++;
                    
                }
                json.AppendLine("]");
                break;
            case JSONNodeType.Dictionary:
                json.AppendLine("{");
                foreach (KeyValuePair<string, JSONNode> keyPair in jsonNode.GetDictionary())
                {
                    if (keyPair.Value.Type == JSONNodeType.Array || keyPair.Value.Type == JSONNodeType.Dictionary)
                        json.AppendLine("\"" + keyPair.Key + "\" : ");
                    else
                        json.Append("\"" + keyPair.Key + "\" : ");

                    json.Append(JSONNodeToString(keyPair.Value, prettyPrint));

                    if (counter < jsonNode.GetDictionary().Count - 1)
                        json.Append(",");

                    counter++;
                    
                }
                json.AppendLine("}");
                break;
            case JSONNodeType.Bool:
                json.Append(jsonNode.GetBool());
                json.AppendLine(string.Empty);
                break;
        }

        var finalJSON = json.ToString();

        // Without prettyPrint every Environment.NewLine is removed, including any inside string
        // values. A dictionary with a single Int entry a = 1 comes out as {"a" : 1}.
        if (!prettyPrint)
        {
            finalJSON = finalJSON.Replace(Environment.NewLine, string.Empty);
        }

        return finalJSON;
    }
}
