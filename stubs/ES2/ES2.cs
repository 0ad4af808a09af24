// Stand-in for Easy Save 2 (ES2, ES2Settings): save files on disk. A relative path is taken under
// Application.persistentDataPath; a path ending in "/" names a folder. Written from the game's callers.
using System.IO;
using System.Linq;
using UnityEngine;

public class ES2
{
    public static string FullPath(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
    }

    private static bool IsFolder(string path)
    {
        return path.EndsWith("/") || path.EndsWith("\\");
    }

    public static bool Exists(string path)
    {
        string full = FullPath(path);
        return IsFolder(path) ? Directory.Exists(full) : File.Exists(full);
    }

    public static void Delete(string path)
    {
        string full = FullPath(path);
        if (IsFolder(path))
        {
            if (Directory.Exists(full)) Directory.Delete(full, true);
        }
        else if (File.Exists(full))
        {
            File.Delete(full);
        }
    }

    public static string[] GetFiles(string path)
    {
        string full = FullPath(path);
        if (!Directory.Exists(full)) return new string[0];
        return Directory.GetFiles(full).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal).ToArray();
    }

    public static byte[] LoadRaw(string path, ES2Settings settings)
    {
        return File.ReadAllBytes(FullPath(path));
    }

    public static void SaveRaw(byte[] bytes, string path, ES2Settings settings)
    {
        string full = FullPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, bytes);
    }
}

public class ES2Settings
{
    public enum SaveLocation { File }

    /// <summary>
    /// The location is not kept in this stub, and every call here reads or writes plain files; Easy
    /// Save 2's settings carry the chosen location into its save calls.
    /// </summary>
    public ES2Settings(SaveLocation location) { }
}

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property | System.AttributeTargets.Class)]
public class ES2NonSerializableAttribute : System.Attribute { }
