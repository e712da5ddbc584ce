// Stand-in for the Easy Save 3 add-on (ES3): keyed values in a readable JSON file "SaveFile.es3" in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

/// <summary>
/// Save / Load by key. The file is one indented JSON object, one property per key, kept in memory and
/// written through on each change; DropCache makes the next access read it again (from the current folder).
/// </summary>
public static class ES3
{
    public const string FileName = "SaveFile.es3";

    static readonly object Gate = new object();
    static JsonObject _cache;
    static string _cachePath;

    static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        IncludeFields = true,
        WriteIndented = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, // keeps "+02:00" and non-ASCII text readable
        Converters = { new LocalDateTimeConverter() },
        // As in Unity's serializer, a class without a parameterless constructor is made uninitialised
        // and its fields are then filled in.
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AllowUninitialized } },
    };

    static void AllowUninitialized(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object || info.CreateObject != null || info.Type.IsAbstract) return;
        if (info.Type.IsValueType || info.Type.GetConstructor(Type.EmptyTypes) != null) return;
        var type = info.Type;
        info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
    }

    /// <summary>The save file's full path.</summary>
    public static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, FileName);

    public static void Save<T>(string key, T value)
    {
        lock (Gate)
        {
            var data = Data();
            data[key] = JsonSerializer.SerializeToNode(value, value == null ? typeof(T) : value.GetType(), Options);
            Write(data);
        }
    }

    /// <summary>The value saved under <paramref name="key"/>, or <paramref name="defaultValue"/> if there is
    /// none or it cannot be read as a T.</summary>
    public static T Load<T>(string key, T defaultValue)
    {
        lock (Gate)
        {
            if (!Data().TryGetPropertyValue(key, out var node)) return defaultValue;
            try { return JsonSerializer.Deserialize<T>(node, Options); }
            catch (Exception) { return defaultValue; }
        }
    }

    /// <summary>The value saved under <paramref name="key"/>; throws KeyNotFoundException if there is none.</summary>
    public static T Load<T>(string key)
    {
        lock (Gate)
        {
            if (!Data().TryGetPropertyValue(key, out var node))
                throw new KeyNotFoundException("Key \"" + key + "\" was not found in " + FileName);
            return JsonSerializer.Deserialize<T>(node, Options);
        }
    }

    public static bool KeyExists(string key)
    {
        lock (Gate) return Data().ContainsKey(key);
    }

    public static void DeleteKey(string key)
    {
        lock (Gate)
        {
            var data = Data();
            if (data.Remove(key)) Write(data);
        }
    }

    /// <summary>Forgets what is in memory: the next access reads the file again, from the current folder.</summary>
    public static void DropCache()
    {
        lock (Gate) { _cache = null; _cachePath = null; }
    }

    static JsonObject Data()
    {
        string path = FilePath;
        if (_cache != null && _cachePath == path) return _cache;
        _cachePath = path;
        _cache = null;
        try
        {
            if (File.Exists(path)) _cache = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
        }
        catch (Exception) { } // an unreadable file reads as empty
        return _cache ??= new JsonObject();
    }

    static void Write(JsonObject data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_cachePath));
        string tmp = _cachePath + ".tmp";
        File.WriteAllText(tmp, data.ToJsonString(Options));
        File.Move(tmp, _cachePath, true);
    }

    /// <summary>DateTime as ISO 8601 local time text ("o" format, with the offset), read back as local time.</summary>
    sealed class LocalDateTimeConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var t = DateTime.Parse(reader.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (t.Kind == DateTimeKind.Utc) return t.ToLocalTime();
            return t.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(t, DateTimeKind.Local) : t;
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            if (value.Kind == DateTimeKind.Utc) value = value.ToLocalTime();
            else if (value.Kind == DateTimeKind.Unspecified) value = DateTime.SpecifyKind(value, DateTimeKind.Local);
            writer.WriteStringValue(value.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
