// Stand-in for Easy Save 2's ES2Writer: values are written one after another in the order the game
// writes them (ES2Reader reads them back in the same order); Save puts the file on disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ES2Writer : IDisposable
{
    public BinaryWriter writer;
    private readonly MemoryStream stream = new MemoryStream();
    private readonly string path;

    private ES2Writer(string path)
    {
        this.path = path;
        writer = new BinaryWriter(stream);
    }

    public static ES2Writer Create(string path) { return new ES2Writer(path); }

    public void Write<T>(T data) { ES2Codec.Write(this, typeof(T) == typeof(object) && data != null ? data.GetType() : typeof(T), data); }
    public void Write<T>(T[] data) { ES2Codec.Write(this, typeof(T[]), data); }
    public void Write<T>(List<T> data) { ES2Codec.Write(this, typeof(List<T>), data); }
    public void Write<TKey, TValue>(Dictionary<TKey, TValue> data) { ES2Codec.Write(this, typeof(Dictionary<TKey, TValue>), data); }

    /// <summary>
    /// The checkForOverwrite argument is ignored, and the file is replaced by exactly the bytes
    /// this writer holds. Easy Save 2 instead keeps tagged data already in the file that this save
    /// does not overwrite.
    /// </summary>
    public void Save(bool checkForOverwrite = true)
    {
        writer.Flush();
        string full = ES2.FullPath(path);
        string dir = Path.GetDirectoryName(full);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllBytes(full, stream.ToArray());
    }

    public void Dispose() { writer.Dispose(); }
}

public class ES2Reader : IDisposable
{
    public BinaryReader reader;

    private ES2Reader(string path)
    {
        reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(ES2.FullPath(path))));
    }

    public static ES2Reader Create(string path) { return new ES2Reader(path); }

    public T Read<T>() { return (T)ES2Codec.Read(this, typeof(T)); }
    public List<T> ReadList<T>() { return (List<T>)ES2Codec.Read(this, typeof(List<T>)); }

    public T[] ReadArray<T>(ES2Type type)
    {
        int n = ES2Codec.ReadCount(this);
        if (n < 0) return null;
        var result = new T[n];
        for (int i = 0; i < n; i++) result[i] = (T)type.Read(this);
        return result;
    }

    public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>() { return (Dictionary<TKey, TValue>)ES2Codec.Read(this, typeof(Dictionary<TKey, TValue>)); }

    public void Dispose() { reader.Dispose(); }
}
