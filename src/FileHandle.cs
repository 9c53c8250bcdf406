using System.IO;
using System.Text;

/// <summary>
/// Small file helpers (ConfigData reads Config.txt through them).
/// </summary>
public class FileHandle
{
    static FileHandle fileHandle;

    public static FileHandle instance
    {
        get
        {
            if (fileHandle == null)
            {
                fileHandle = new FileHandle();
            }
            return fileHandle;
        }
    }

    public bool isExistFile(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// The whole file as text, or an empty string when it does not exist.
    /// </summary>
    public string FileToString(string path, Encoding encoding)
    {
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        return File.ReadAllText(path, encoding);
    }
}
