// Stands in for Easy Save 2's ES2Writer: collects tagged values and writes them into the file on Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class ES2Writer : IDisposable
{
    private readonly string file;
    private readonly ES2Settings settings;
    private readonly Dictionary<string, byte[]> written = new Dictionary<string, byte[]>();

    /// <summary>The stream of the value being written; untagged writes go into it.</summary>
    internal BinaryWriter Current;
    internal readonly string PathTag;

    private ES2Writer(string path, ES2Settings settings)
    {
        ES2File.Split(path, out file, out PathTag);
        this.settings = settings;
    }

    public static ES2Writer Create(string path, ES2Settings settings) { return new ES2Writer(path, settings); }

    public void Write<T>(T value, string tag) { Tagged(tag, () => Write(value)); }

    public void Write<T>(List<T> value, string tag) { Tagged(tag, () => Write(value)); }

    public void Write<T>(T value)
    {
        ES2Type es2Type = ES2TypeManager.Get(typeof(T));
        Stream().Write(es2Type.hash);
        es2Type.Write(value, this);
    }

    /// <summary>A list is marked by the complement of its element type's hash, then its count (-1 for null).</summary>
    public void Write<T>(List<T> value)
    {
        ES2Type es2Type = ES2TypeManager.Get(typeof(T));
        Stream().Write(~es2Type.hash);
        Current.Write(value == null ? -1 : value.Count);
        if (value == null) return;
        foreach (T item in value) es2Type.Write(item, this);
    }

    /// <summary>Tags written here replace the same tags in the file; the file's other tags stay. A file that can't be read
    /// (damaged, or encrypted with another password) is written afresh.</summary>
    public void Save()
    {
        Dictionary<string, byte[]> entries;
        try { entries = ES2File.ReadEntries(file, settings); }
        catch (Exception) { entries = new Dictionary<string, byte[]>(); }
        foreach (var entry in written) entries[entry.Key] = entry.Value;
        ES2File.WriteEntries(file, settings, entries);
    }

    public void Dispose() { }

    private BinaryWriter Stream()
    {
        if (Current == null) throw new InvalidOperationException("ES2Writer: an untagged value needs a tagged value being written");
        return Current;
    }

    private void Tagged(string tag, Action write)
    {
        BinaryWriter outer = Current;
        var stream = new MemoryStream();
        Current = new BinaryWriter(stream, Encoding.UTF8);
        try
        {
            write();
            Current.Flush();
            written[tag ?? string.Empty] = stream.ToArray();
        }
        finally
        {
            Current = outer;
        }
    }
}
