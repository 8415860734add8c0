// Stands in for Easy Save 2's ES2Reader: reads the tagged values of one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class ES2Reader : IDisposable
{
    private readonly Dictionary<string, byte[]> entries;

    /// <summary>The stream of the tag last read; untagged reads continue in it.</summary>
    internal BinaryReader Current;
    internal readonly string PathTag;

    private ES2Reader(string path, ES2Settings settings)
    {
        string file;
        ES2File.Split(path, out file, out PathTag);
        if (!File.Exists(file)) throw new FileNotFoundException("ES2: no file " + file, file);
        entries = ES2File.ReadEntries(file, settings);
    }

    public static ES2Reader Create(string path, ES2Settings settings) { return new ES2Reader(path, settings); }

    public bool TagExists(string tag) { return entries.ContainsKey(tag); }

    public T Read<T>(string tag)
    {
        Select(tag);
        return Read<T>();
    }

    public List<T> ReadList<T>(string tag)
    {
        Select(tag);
        return ReadList<T>();
    }

    public T Read<T>()
    {
        ES2Type es2Type = ES2TypeManager.Get(typeof(T));
        if (Stream().ReadInt32() != es2Type.hash) throw new InvalidCastException("ES2: the value read is not a " + typeof(T));
        return (T)es2Type.Read(this);
    }

    public List<T> ReadList<T>()
    {
        ES2Type es2Type = ES2TypeManager.Get(typeof(T));
        if (Stream().ReadInt32() != ~es2Type.hash) throw new InvalidCastException("ES2: the value read is not a list of " + typeof(T));
        int count = Current.ReadInt32();
        if (count < 0) return null;
        var list = new List<T>(count);
        for (int i = 0; i < count; i++) list.Add((T)es2Type.Read(this));
        return list;
    }

    /// <summary>
    /// Empty here because the constructor has already read the whole file into memory; the real
    /// ES2Reader keeps an open stream that Dispose closes.
    /// </summary>
    public void Dispose() { }

    private BinaryReader Stream()
    {
        if (Current == null) throw new InvalidOperationException("ES2Reader: an untagged value needs a tagged value being read");
        return Current;
    }

    private void Select(string tag)
    {
        byte[] data;
        if (!entries.TryGetValue(tag ?? string.Empty, out data)) throw new KeyNotFoundException("ES2: no tag " + tag);
        Current = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
    }
}
