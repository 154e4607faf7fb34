/*
 * Writes downloaded image bytes into the app's cache folder and replaces whatever was there, so
 * each folder holds at most one file. Readers take that file as the folder's first file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class MgImageCache
{
	// @brief : Directory Helper 소유
	private MgDirectory m_kDirectory;
	
	// @brief : 캐쉬된 텍스처에서 스프라이트로 만들어서 해당 패치 클래스에 넣어줌
	public MgImageCache(MgDirectory kDirectory)
	{
		m_kDirectory = kDirectory;
	}
	
	public void Initialize()
	{
	}

	// @brief : 텍스처를 캐싱
	public IEnumerator CacheTexture(byte[] kTargetData, string strAppName, string strFileName)
	{
		string strDataPath = m_kDirectory.CombinePath(strAppName);
		// A patch file name "icon" is stored as "icon.bytes", the same name the downloader
		// compares against the history.
		string strFileNameWithExtension = strFileName + ".bytes";
		string strDataFullPath = Path.Combine(strDataPath, strFileNameWithExtension);

		// strDataPath is already a full path, and ExistFolder still works because combining the
		// root with a rooted path returns that path.
		bool bExistFolder = m_kDirectory.ExistFolder(strDataPath);
		if (bExistFolder)
		{
			// 폴더의 경로에 있는 파일들을 지우는 메소드
			yield return RemoveFileInDirectory(strDataPath);
		}
		else
		{
			m_kDirectory.CreateDirectory(strDataPath);
		}

		File.WriteAllBytes(strDataFullPath, kTargetData);

		// 빠른 동기화때문에 0.1초 딜레이
		yield return new WaitForSeconds(0.1f);
	}

	private IEnumerator RemoveFileInDirectory(string strDataPath)
	{
		DirectoryInfo kDirectoryInfo = new DirectoryInfo(strDataPath);
		FileInfo[] arrFileInfo = kDirectoryInfo.GetFiles();
		int nFileInfoCount = arrFileInfo.Length;
		FileInfo kCurrentFileInfo = null;
				
		for (int i = 0; i < nFileInfoCount; ++i)
		{
			kCurrentFileInfo = arrFileInfo[i];
			kCurrentFileInfo.Delete();
			kCurrentFileInfo = null;
		}

		// 빠른 동기화때문에 0.1초 딜레이
		yield return new WaitForSeconds(0.1f);
	}
}
