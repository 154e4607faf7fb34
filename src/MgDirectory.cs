/*
 * Resolves and queries paths under one cache root inside Unity's persistent data folder. Each
 * app's icon is kept in a subfolder named after the app, and the history file sits beside those
 * subfolders. Most helpers take a name relative to the root. CreateDirectory and GetHistoryData
 * take full paths instead. Initialize must run before anything is written, because it creates the
 * root.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MgDirectory 
{
	// More Game Path 지정 새로 지정해서 쓰여질 모든 파일들은 여기에 집중시킨다.
	private const string MORE_GAME_DIRECTORY_NAME = "MoreGame";
	
	// More Game Path
	private readonly string DATA_ROOT_PATH;
	
	public MgDirectory()
	{
		// The root is fixed at construction, so every instance resolves to the same folder.
		DATA_ROOT_PATH = Path.Combine(Application.persistentDataPath, MORE_GAME_DIRECTORY_NAME);
	}

	public void Initialize()
	{
		// Creating an existing directory does not fail, so this can run on every start.
		Directory.CreateDirectory(DATA_ROOT_PATH);
	}

	// 경로 조합함수
	public string CombinePath(string strTargetName)
	{
		// Path.Combine returns the second argument unchanged when it is already rooted, so a full
		// path passed here comes back as that same path.
		string strResult = Path.Combine(DATA_ROOT_PATH, strTargetName);
		return strResult;
	}

	public bool ExistFolder(string strFolderName)
	{
		string strTargetPath = CombinePath(strFolderName);
		bool bIsExist = Directory.Exists(strTargetPath);
		return bIsExist;
	}

	public bool ExistFile(string strFileName)
	{
		string strTargetPath = CombinePath(strFileName);
		bool bIsExist = File.Exists(strTargetPath);
		return bIsExist;
	}

	public bool ExistFileInDirectory(string strDirectory, string strFileName)
	{
		string strTargetPath = CombinePath(strDirectory);
		string strTargetFullPath = Path.Combine(strTargetPath, strFileName);
		bool bIsExist = File.Exists(strTargetFullPath);
		return bIsExist;
	}

	public DirectoryInfo CreateDirectory(string strTargetPath)
	{
		DirectoryInfo kResult = Directory.CreateDirectory(strTargetPath);
		return kResult;
	}

	public DirectoryInfo GetDirectoryInfo(string strAppName)
	{
		string strTargetPath = CombinePath(strAppName);
		bool bIsExist = Directory.Exists(strTargetPath);
		DirectoryInfo kResult = null;
		if (bIsExist)
		{
			kResult = new DirectoryInfo(strTargetPath);
		}
		
		return kResult;
	}

	public string[] GetImageCacheDirectories()
	{
		// Returns only subfolders as full paths, so the history file at the root is never among
		// them.
		string[] strResult = Directory.GetDirectories(DATA_ROOT_PATH);
		return strResult;
	}
	
	public List<DirectoryInfo> GetImageCacheDirectorieInfos()
	{
		string[] strCacheDirectories = GetImageCacheDirectories();
		int nCacheDirCount = strCacheDirectories.Length;
		string strCurrentDirPath = string.Empty;
		DirectoryInfo kCurrentDirInfo = null;
		List<DirectoryInfo> listDirInfo = new List<DirectoryInfo>(nCacheDirCount);
		for (int i = 0; i < nCacheDirCount; i++)
		{
			strCurrentDirPath = strCacheDirectories[i];

			// Create DirectoryInfo
			kCurrentDirInfo = new DirectoryInfo(strCurrentDirPath);
			listDirInfo.Add(kCurrentDirInfo);
		}

		return listDirInfo;
	}
	
	// @brief : History 정보를 얻어옴
	public MgHistoryData GetHistoryData(string strDirectoryPath)
	{
		DirectoryInfo kCurrentDirInfo = new DirectoryInfo(strDirectoryPath);
		FileInfo[] infos = kCurrentDirInfo.GetFiles();
		string strDirectoryName = kCurrentDirInfo.Name;
		string strImageFileName = string.Empty;
		// An empty folder gives an empty cached file name rather than an exception.
		if (infos.Length != 0)
		{
			strImageFileName = infos[0].Name;
		}

		MgHistoryData kHistoryData = new MgHistoryData(strDirectoryName, strImageFileName);
		return kHistoryData;
	}
}
