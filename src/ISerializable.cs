/*
 * Turns objects into JSON text and back by reflection, using SimpleJSON. Serialize writes each
 * property named in SerializableAttributes through ObjectToJSONNode, plus an ObjectType entry
 * holding the runtime type name. Deserialize reads that entry to create the object with its
 * parameterless constructor, then sets each remaining key as a property through NodeToObject.
 * Nested ISerializable values are stored as their own JSON text and go back through Deserialize,
 * so the two converters mirror each other type by type.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;

public interface ISerializable
{
    List<string> SerializableAttributes { get; }
    string Serialize()
    {
        JSONObject jsonObject = new();
        Type type = GetType();
        foreach (string key in SerializableAttributes)
        {
            // GetProperty(string) looks only at public properties, so a name that is private or
            // absent throws.
            System.Reflection.PropertyInfo propertyInfo = type.GetProperty(key)
                ?? throw new FieldAccessException("Attribute " + key + " not found in class " + type);
            jsonObject.Add(key, ObjectToJSONNode(propertyInfo.GetValue(this)));
        }
        // Deserialize removes this entry first and passes its text to Type.GetType, so the type
        // must be resolvable from that name.
        jsonObject.Add("ObjectType", type.ToString());
        return jsonObject.ToString();
    }

    private static JSONNode ObjectToJSONNode(object o)
    {
        if (o == null) return null;
        // Enums are written by name, which Deserialize reads back with Enum.Parse.
        if (o is Enum)
        {
            return o.ToString();
        }
        if (o is JSONNode node)
        {
            return node;
        }
        if (o is int i)
        {
            return i;
        }
        if (o is float f)
        {
            return f;
        }
        if (o is string s)
        {
            return s;
        }
        if (o is bool b)
        {
            return b;
        }
        if (o is ISerializable serializable)
        {
            // The nested object is stored as a JSON string holding its serialized text, not as a
            // nested JSON object.
            return serializable.Serialize();
        }
        if (o is IEnumerable<object> enumrable)
        {
            JSONArray jsonArray = new();
            foreach (object item in enumrable)
            {
                jsonArray.Add(ObjectToJSONNode(item));
            }
            return jsonArray;
        }
        if (o is System.Collections.IDictionary dictionary)
        {
            JSONObject jsonObject = new();
            foreach (object key in dictionary.Keys)
            {
                // Each key is converted and then cast to string, so keys must become nodes that
                // read as strings, such as strings, numbers or enum names.
                jsonObject.Add((string)ObjectToJSONNode(key), ObjectToJSONNode(dictionary[key]));
            }
            return jsonObject;
        }
        // The value is logged before the exception so that it shows in the console.
        UnityEngine.Debug.Log(o);
        throw new Exception("Impossible to serialize object of class " + o.GetType());
    }

    public static ISerializable Deserialize(string serializedJson)
    {
        // Remove returns the ObjectType node and takes it out of json, so the loop below sees only
        // property keys.
        JSONObject json = JSONNode.Parse(serializedJson).AsObject;
        Type type = Type.GetType(json.Remove("ObjectType"));
        ISerializable createdObject = (ISerializable)Activator.CreateInstance(type);
        foreach (var pair in json)
        {
            // Every key must name a public property of the type. Enum properties are parsed from
            // the name Serialize wrote.
            System.Reflection.PropertyInfo propertyInfo = type.GetProperty(pair.Key);
            if (propertyInfo.PropertyType.IsEnum)
            {
                propertyInfo.SetValue(createdObject, Enum.Parse(propertyInfo.PropertyType, pair.Value));
            }
            else
            {
                propertyInfo.SetValue(createdObject, NodeToObject(pair.Value, propertyInfo.PropertyType));
            }
        }
        return createdObject;
    }

    private static object NodeToObject(JSONNode node, Type type)
    {
        if (type == null) return null;
        if (type == typeof(int))
        {
            return node.AsInt;
        }
        if (type == typeof(float))
        {
            return node.AsFloat;
        }
        if (type == typeof(string))
        {
            return (string)node;
        }
        if (type == typeof(bool))
        {
            return node.AsBool;
        }
        if (typeof(JSONObject).IsAssignableFrom(type))
        {
            return node.AsObject;
        }
        if (typeof(JSONArray).IsAssignableFrom(type))
        {
            return node.AsArray;
        }
        if (typeof(ISerializable).IsAssignableFrom(type))
        {
            // The node holds the nested object's JSON text (see ObjectToJSONNode) and is passed to
            // Deserialize as that string.
            return ISerializable.Deserialize(node);
        }
        if (typeof(System.Collections.IList).IsAssignableFrom(type))
        {
            // Single needs exactly one generic argument, as in List<T>, and each array element is
            // converted to that type.
            Type subType = type.GetGenericArguments().Single();
            var result = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (JSONNode child in node.AsArray)
            {
                result.Add(NodeToObject(child, subType));
            }
            return result;
        }
        if (typeof(System.Collections.IDictionary).IsAssignableFrom(type))
        {
            // keyType holds the second generic argument, the value type, which converts each
            // value. Keys are added as the JSON key strings, so the dictionary needs string keys.
            Type keyType = type.GetGenericArguments()[1];
            var result = (System.Collections.IDictionary)Activator.CreateInstance(type);
            foreach (var child in node.AsObject)
            {
                result.Add(child.Key, NodeToObject(child.Value, keyType));
            }
            return result;
        }
        throw new Exception("Impossible to deserialize object of class " + type);
    }
}
