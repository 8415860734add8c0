// Stands in for Easy Save 2 (ES2, ES2Settings, ES2Type, ES2TypeManager): tagged values and lists kept in files, AES-encrypted with the password when asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class ES2Settings
{
    public bool encrypt;
    public string encryptionPassword;
}

/// <summary>Reads and writes one kind of value; registered by the type it handles in ES2TypeManager.types.</summary>
public abstract class ES2Type
{
    public Type type;
    public int hash;

    protected ES2Type(Type type)
    {
        this.type = type;
        this.hash = GetHash(type);
    }

    /// <summary>Stable across runs (FNV-1a over the type's name).</summary>
    public static int GetHash(Type type)
    {
        unchecked
        {
            int h = (int)2166136261;
            foreach (char c in type.ToString()) h = (h ^ c) * 16777619;
            return h;
        }
    }

    public abstract void Write(object data, ES2Writer writer);
    public abstract object Read(ES2Reader reader);
}

public static class ES2TypeManager
{
    /// <summary>
    /// Only int, bool, float and string are registered, and ES2TypeManager.Get throws
    /// NotSupportedException for any other type; the real Easy Save 2 also ships types for many
    /// Unity types, such as Vector3.
    /// </summary>
    public static Dictionary<Type, ES2Type> types = new Dictionary<Type, ES2Type>
    {
        { typeof(int), new ES2Primitive<int>(w => w.ReadInt32(), (w, v) => w.Write(v)) },
        { typeof(bool), new ES2Primitive<bool>(r => r.ReadBoolean(), (w, v) => w.Write(v)) },
        { typeof(float), new ES2Primitive<float>(r => r.ReadSingle(), (w, v) => w.Write(v)) },
        { typeof(string), new ES2Primitive<string>(r => r.ReadBoolean() ? r.ReadString() : null, (w, v) => { w.Write(v != null); if (v != null) w.Write(v); }) },
    };

    internal static ES2Type Get(Type t)
    {
        ES2Type es2Type;
        if (types != null && types.TryGetValue(t, out es2Type)) return es2Type;
        throw new NotSupportedException("ES2: no ES2Type registered for " + t);
    }
}

internal class ES2Primitive<T> : ES2Type
{
    private readonly Func<BinaryReader, T> read;
    private readonly Action<BinaryWriter, T> write;

    public ES2Primitive(Func<BinaryReader, T> read, Action<BinaryWriter, T> write) : base(typeof(T))
    {
        this.read = read;
        this.write = write;
    }

    public override void Write(object data, ES2Writer writer) { write(writer.Current, (T)data); }
    public override object Read(ES2Reader reader) { return read(reader.Current); }
}

public static class ES2
{
    public static void Save<T>(T value, string path, ES2Settings settings)
    {
        using (var writer = ES2Writer.Create(path, settings)) { writer.Write(value, writer.PathTag); writer.Save(); }
    }

    public static void Save<T>(List<T> value, string path, ES2Settings settings)
    {
        using (var writer = ES2Writer.Create(path, settings)) { writer.Write(value, writer.PathTag); writer.Save(); }
    }

    public static T Load<T>(string path, ES2Settings settings)
    {
        using (var reader = ES2Reader.Create(path, settings)) return reader.Read<T>(reader.PathTag);
    }

    public static List<T> LoadList<T>(string path, ES2Settings settings)
    {
        using (var reader = ES2Reader.Create(path, settings)) return reader.ReadList<T>(reader.PathTag);
    }

    /// <summary>"file" asks for the file, "file?tag=x" for one tag in it.</summary>
    public static bool Exists(string path, ES2Settings settings)
    {
        string file, tag;
        ES2File.Split(path, out file, out tag);
        if (!File.Exists(file)) return false;
        return tag == null || ES2File.ReadEntries(file, settings).ContainsKey(tag);
    }

    public static void Delete(string path, ES2Settings settings)
    {
        string file, tag;
        ES2File.Split(path, out file, out tag);
        if (tag == null)
        {
            File.Delete(file);
            return;
        }
        var entries = ES2File.ReadEntries(file, settings);
        if (entries.Remove(tag)) ES2File.WriteEntries(file, settings, entries);
    }
}

/// <summary>The file format: a count, then each tag with its bytes; encrypted, it is salt, IV and the AES-CBC cipher text of that.</summary>
internal static class ES2File
{
    private const int Iterations = 10000;

    /// <summary>Paths are relative to Application.persistentDataPath unless absolute.</summary>
    internal static void Split(string path, out string file, out string tag)
    {
        int q = path.IndexOf("?tag=", StringComparison.Ordinal);
        tag = q < 0 ? null : path.Substring(q + 5);
        file = Path.Combine(UnityEngine.Application.persistentDataPath, q < 0 ? path : path.Substring(0, q));
    }

    internal static Dictionary<string, byte[]> ReadEntries(string file, ES2Settings settings)
    {
        var entries = new Dictionary<string, byte[]>();
        if (!File.Exists(file)) return entries;
        byte[] data = File.ReadAllBytes(file);
        if (settings != null && settings.encrypt)
        {
            using (var aes = CreateAes(settings, data))
                data = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 32, data.Length - 32), aes.IV);
        }
        using (var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string tag = reader.ReadString();
                entries[tag] = reader.ReadBytes(reader.ReadInt32());
            }
        }
        return entries;
    }

    internal static void WriteEntries(string file, ES2Settings settings, Dictionary<string, byte[]> entries)
    {
        var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
        {
            writer.Write(entries.Count);
            foreach (var entry in entries)
            {
                writer.Write(entry.Key);
                writer.Write(entry.Value.Length);
                writer.Write(entry.Value);
            }
        }
        byte[] data = stream.ToArray();
        if (settings != null && settings.encrypt)
        {
            byte[] header = RandomNumberGenerator.GetBytes(32);
            using (var aes = CreateAes(settings, header))
            {
                byte[] cipher = aes.EncryptCbc(data, aes.IV);
                data = new byte[32 + cipher.Length];
                Buffer.BlockCopy(header, 0, data, 0, 32);
                Buffer.BlockCopy(cipher, 0, data, 32, cipher.Length);
            }
        }
        string folder = Path.GetDirectoryName(file);
        if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
        File.WriteAllBytes(file, data);
    }

    /// <summary>The first 16 bytes of header are the salt, the next 16 the IV.</summary>
    private static Aes CreateAes(ES2Settings settings, byte[] header)
    {
        var aes = Aes.Create();
        byte[] salt = new byte[16];
        Buffer.BlockCopy(header, 0, salt, 0, 16);
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(settings.encryptionPassword ?? string.Empty, salt, Iterations, HashAlgorithmName.SHA256, 32);
        byte[] iv = new byte[16];
        Buffer.BlockCopy(header, 16, iv, 0, 16);
        aes.IV = iv;
        return aes;
    }
}
