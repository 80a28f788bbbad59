// Stand-in for the engine's Resources and JsonUtility. Assets are JSON files under Resources/ beside
// the program: "$type" names the class, the other keys its serialized fields, and a reference to
// another asset is that asset's path under Resources without ".json".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return LoadPath(path) as T;
        }

        /// <summary>
        /// Every asset of type T in the folder and its subfolders; "" is all of them.
        /// </summary>
        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string directory = Path.Combine(Root, folder);
            if (!Directory.Exists(directory))
            {
                return new T[0];
            }
            return Directory.GetFiles(directory, "*.json", SearchOption.AllDirectories)
                .Select(file => Path.GetRelativePath(Root, file).Replace('\\', '/'))
                .OrderBy(path => path, StringComparer.Ordinal)
                .Select(path => LoadPath(path.Substring(0, path.Length - ".json".Length)))
                .OfType<T>()
                .ToArray();
        }

        // Each file is read once; the same object is returned after.
        static Object LoadPath(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset))
            {
                return asset;
            }
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file)))
            {
                string typeName = json.RootElement.GetProperty("$type").GetString();
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                loaded[path] = asset;
                Fill(asset, json.RootElement);
            }
            return asset;
        }

        static void Fill(object target, JsonElement json)
        {
            foreach (JsonProperty property in json.EnumerateObject().Where(p => p.Name != "$type"))
            {
                FieldInfo field = SerializedFields(target.GetType()).FirstOrDefault(f => f.Name == property.Name);
                if (field == null)
                {
                    // Unity's serializer drops unknown keys silently, but here each one logs a
                    // warning.
                    Debug.LogWarning(target.GetType().Name + " has no serialized field " + property.Name);
                    continue;
                }
                field.SetValue(target, Read(property.Value, field.FieldType));
            }
            FillDefaults(target);
        }

        static void FillDefaults(object target)
        {
            // As in the engine, a serializable class or list left out is still created, empty.
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) == null && !typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    if (field.FieldType == typeof(string))
                    {
                        field.SetValue(target, string.Empty);
                    }
                    else if (field.FieldType.IsArray)
                    {
                        field.SetValue(target, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                    }
                    else if (field.FieldType.IsClass && (field.FieldType.IsDefined(typeof(SerializableAttribute)) || field.FieldType.IsGenericType))
                    {
                        object value = Activator.CreateInstance(field.FieldType, true);
                        field.SetValue(target, value);
                        FillDefaults(value);
                    }
                }
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                // Unlike Unity, which skips readonly fields, this stub also picks up readonly
                // fields that are public or marked SerializeField.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        yield return f;
                    }
                }
            }
        }

        static object Read(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return LoadPath(json.GetString());
            }
            if (type.IsEnum)
            {
                // Enums are read by their names, whereas Unity's serialized data stores their
                // numbers.
                return Enum.Parse(type, json.GetString());
            }
            if (type == typeof(Color))
            {
                JsonElement a;
                return new Color(json.GetProperty("r").GetSingle(), json.GetProperty("g").GetSingle(), json.GetProperty("b").GetSingle(), json.TryGetProperty("a", out a) ? a.GetSingle() : 1f);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement element in json.EnumerateArray())
                {
                    list.Add(Read(element, item));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (json.ValueKind == JsonValueKind.Object)
            {
                object value = Activator.CreateInstance(type, true);
                Fill(value, json);
                return value;
            }
            return json.Deserialize(type);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            // Unlike Unity's JsonUtility, this also writes public properties and leaves out
            // private fields marked SerializeField.
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            // The same options apply here, so properties are filled and private SerializeField
            // fields stay at their defaults, unlike JsonUtility in Unity.
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
