// Stands in for the Unity engine's JsonUtility: public and [SerializeField] fields to and from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>A new object without calling its constructors; fields missing from the JSON stay null or zero.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            // Nothing rejects UnityEngine.Object types: Unity's FromJson throws for a
            // MonoBehaviour or ScriptableObject, while this stub builds an uninitialized instance.
            // Malformed text makes JsonDocument.Parse throw a JsonException, where Unity throws an
            // ArgumentException.
            object target = typeof(T).IsValueType ? Activator.CreateInstance(typeof(T)) : RuntimeHelpers.GetUninitializedObject(typeof(T));
            using JsonDocument doc = JsonDocument.Parse(json);
            Populate(target, doc.RootElement);
            return (T)target;
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            MemoryStream stream = new MemoryStream();
            // Indented output uses the writer's two-space indent, where Unity indents by four
            // spaces, so pretty-printed text differs in whitespace.
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(w, obj, obj.GetType(), 0);
            }
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void Populate(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo f in Serialization.Fields(target.GetType()))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value) && !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(target, Read(value, f.FieldType));
                }
            }
        }

        private static object Read(JsonElement v, Type t)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (t == typeof(bool))
            {
                return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
            }
            if (t.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            }
            if (t.IsPrimitive)
            {
                double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble();
                return t == typeof(float) || t == typeof(double) ? Convert.ChangeType(d, t) : Convert.ChangeType(Math.Truncate(d), t);
            }
            Type element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (element != null)
            {
                List<object> items = new List<object>();
                if (v.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in v.EnumerateArray())
                    {
                        items.Add(Read(item, element));
                    }
                }
                IList result = t.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    if (t.IsArray)
                    {
                        result[i] = items[i];
                    }
                    else
                    {
                        result.Add(items[i]);
                    }
                }
                return result;
            }
            object instance = Serialization.NewInstance(t);
            Populate(instance, v);
            return instance;
        }

        private static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t == typeof(float))
            {
                w.WriteNumberValue((float)v);
            }
            else if (t == typeof(double))
            {
                w.WriteNumberValue((double)v);
            }
            else if (t.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (v is IList || t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (object item in (IList)v ?? Array.Empty<object>())
                {
                    Write(w, item, element, depth + 1);
                }
                w.WriteEndArray();
            }
            else if (typeof(Object).IsAssignableFrom(t) && depth > 0)
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else
            {
                w.WriteStartObject();
                if (depth <= 10)
                {
                    object value = v ?? Serialization.NewInstance(t);
                    foreach (FieldInfo f in Serialization.Fields(t))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(value), f.FieldType, depth + 1);
                    }
                }
                w.WriteEndObject();
            }
        }
    }
}
