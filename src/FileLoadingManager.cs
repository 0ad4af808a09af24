using System.IO;

public class FileLoadingManager
{
    private static FileLoadingManager _instance;

    public static FileLoadingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FileLoadingManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// This searches a folder for all files that match a certain name.
    /// For example: folderToSearch = 'city' ||  fileName = 'MainHall.cs'
    ///What this function will iterate over is
    /// 40k_TIO_Data/city/*/MainHall.cs
    /// </summary>
    /// <returns>The all files with name.</returns>
    /// <param name="folderToSearch">Folder to search.</param>
    /// <param name="fileName">File name.</param>
    public string[] GetAllFilesWithName(string folderToSearch, string fileName, SearchOption searchOptions = SearchOption.AllDirectories)
    {
        // BASE_FOLDER and folderToSearch are joined without a separator, so one of them must
        // supply it. The pattern matches any name ending in fileName, such as "OldMainHall.cs" for
        // "MainHall.cs".
        return Directory.GetFiles(GlobalPrefabs.Instance.BASE_FOLDER + folderToSearch, "*" + fileName, searchOptions);
    }
}
