// Stand-in for Unity's UnityEngine.JsonUtility (no engine here): the serialized fields of [Serializable] types,
// nested objects (never null, as Unity's serializer has no null for them), arrays and List<T>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonElement Empty = JsonDocument.Parse("{}").RootElement;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                WriteObject(w, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            using (var doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                return ReadValue(doc.RootElement, type, null);
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType));
        }

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            // Arrays or lists of arrays or lists pass this check, unlike Unity, which does not
            // serialize nested collections.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Supported(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Supported(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null; }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.FieldType, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, Type type, object value)
        {
            if (type == typeof(string))
                w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool))
                w.WriteBooleanValue((bool)value);
            else if (type.IsEnum)
                w.WriteNumberValue(Convert.ToInt64(value));
            else if (type == typeof(float))
                w.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double))
                w.WriteRawValue(((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(char))
                w.WriteNumberValue((char)value);
            else if (type.IsPrimitive)
                w.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (ElementType(type) is Type element)
            {
                w.WriteStartArray();
                if (value != null)
                    foreach (var item in (IEnumerable)value)
                        WriteValue(w, element, item);
                w.WriteEndArray();
            }
            else
                WriteObject(w, value ?? Activator.CreateInstance(type, true));
        }

        static void ReadObject(JsonElement json, object obj)
        {
            var fields = Fields(obj.GetType()).ToList();
            foreach (var prop in json.EnumerateObject())
            {
                var f = fields.FirstOrDefault(x => x.Name == prop.Name);
                if (f != null)
                    f.SetValue(obj, ReadValue(prop.Value, f.FieldType, f.GetValue(obj)));
            }
            foreach (var f in fields)
                if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && ElementType(f.FieldType) == null && f.GetValue(obj) == null)
                    f.SetValue(obj, ReadValue(Empty, f.FieldType, null));
        }

        static object ReadValue(JsonElement json, Type type, object current)
        {
            if (type == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.ValueKind == JsonValueKind.Null ? null : json.GetRawText();
            if (type == typeof(bool))
                return json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0;
            if (type.IsPrimitive || type.IsEnum)
            {
                if (json.ValueKind != JsonValueKind.Number)
                    return current ?? Activator.CreateInstance(type);
                var target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                var number = target == typeof(float) || target == typeof(double) ? (object)json.GetDouble() : (object)(long)json.GetDouble();
                var converted = Convert.ChangeType(number, target, CultureInfo.InvariantCulture);
                return type.IsEnum ? Enum.ToObject(type, converted) : converted;
            }
            if (ElementType(type) is Type element)
            {
                if (json.ValueKind != JsonValueKind.Array)
                    return current;
                var items = json.EnumerateArray().Select(e => ReadValue(e, element, null)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items)
                    list.Add(item);
                return list;
            }
            var obj = current ?? Activator.CreateInstance(type, true);
            if (json.ValueKind == JsonValueKind.Object)
                ReadObject(json, obj);
            return obj;
        }
    }
}
