// Stand-in for the Unity engine: JSON writing of serializable objects, compact, with the
// public fields in declaration order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder json = new StringBuilder();
            WriteObject(json, obj, obj.GetType());
            return json.ToString();
        }

        static void WriteObject(StringBuilder json, object obj, Type type)
        {
            if (obj == null)
            {
                obj = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            }
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            json.Append('{');
            bool first = true;
            foreach (Type t in chain)
            {
                // Only public fields are written here; Unity also writes private fields marked
                // SerializeField.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || !Serializable(field.FieldType))
                    {
                        continue;
                    }
                    json.Append(first ? "" : ",");
                    first = false;
                    WriteString(json, field.Name);
                    json.Append(':');
                    WriteValue(json, obj == null ? null : field.GetValue(obj), field.FieldType);
                }
            }
            json.Append('}');
        }

        static void WriteValue(StringBuilder json, object value, Type type)
        {
            if (type == typeof(string))
            {
                WriteString(json, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                json.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                json.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive)
            {
                json.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (ElementType(type) != null)
            {
                json.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    json.Append(first ? "" : ",");
                    first = false;
                    WriteValue(json, item, ElementType(type));
                }
                json.Append(']');
            }
            else
            {
                WriteObject(json, value, type);
            }
        }

        static void WriteString(StringBuilder json, string s)
        {
            json.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': json.Append("\\\""); break;
                    case '\\': json.Append("\\\\"); break;
                    case '\n': json.Append("\\n"); break;
                    case '\r': json.Append("\\r"); break;
                    case '\t': json.Append("\\t"); break;
                    case '\b': json.Append("\\b"); break;
                    case '\f': json.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            json.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            json.Append(c);
                        }
                        break;
                }
            }
            json.Append('"');
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        static bool Serializable(Type type)
        {
            if (type == typeof(string) || type.IsPrimitive || type.IsEnum)
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && Serializable(element);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type);
        }
    }
}
