/*
 * Writes objects to JSON files and reads them back with System.Text.Json, placed under
 * Application.persistentDataPath. The shared options include fields, and FieldsOnly removes every
 * member that is not a field, so only public fields are stored. Classes with no parameterless
 * constructor are created uninitialized.
 */
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

/// <summary>
/// Json存取 (同JsonUtility: 只存公有字段)
/// </summary>
public static class JsonManager
{
    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
    };

    // 去掉属性 (如Vector3.normalized), 没有无参构造的类不调构造
    private static void FieldsOnly(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object) return;
        // Walking backwards keeps the remaining indices valid while items are removed.
        for (int i = info.Properties.Count - 1; i >= 0; i--)
        {
            if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
        }
        if (info.CreateObject == null && !info.Type.IsValueType)
        {
            System.Type type = info.Type;
            info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    //相对路径存在persistentDataPath下
    private static string FullPath(string path) => Path.Combine(Application.persistentDataPath, path);

    public static void SaveToJson(object obj, string path)
    {
        string fullPath = FullPath(path);
        string dir = Path.GetDirectoryName(fullPath);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        // Serializing by obj.GetType() writes the fields of the runtime type, not only those of
        // the declared type.
        File.WriteAllText(fullPath, JsonSerializer.Serialize(obj, obj.GetType(), _options));
    }

    public static T ReadFromJosn<T>(string path)
    {
        return JsonSerializer.Deserialize<T>(File.ReadAllText(FullPath(path)), _options);
    }
}
