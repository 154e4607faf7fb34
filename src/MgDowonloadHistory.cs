using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniJSON;
#if UNITY_EDITOR && UNITY_ANDROID
using UnityEditor;
#endif

public class MgDowonloadHistory 
{
	private const string HISTORY_FILE_NAME = "History.json";

	private App m_kApp;

	private MgDirectory m_kDirectory;

	private Dictionary<string, MgHistoryData> m_dicDownloadHistory = new Dictionary<string, MgHistoryData>();

	public MgDowonloadHistory(MgDirectory kMgDirectory)
	{
		m_kDirectory = kMgDirectory;
	}

	public MgHistoryData this[string strKey]
	{
		get
		{
			MgHistoryData kResult = null;
			bool bExistKey = m_dicDownloadHistory.ContainsKey(strKey);
			if (bExistKey)
			{
				kResult = m_dicDownloadHistory[strKey];
			}

			return kResult;
		}
	}

	public void Initialize()
	{
		m_kApp = App.Instance;
	}

	public IEnumerator LoadHistroy()
	{
		bool bExistFile = m_kDirectory.ExistFile(HISTORY_FILE_NAME);

		// 파일이 없는경우 기록된 정보가 없기때문에 처리할 필요 없음
		if (!bExistFile)
		{
			yield break;
		}

		yield return LoadFile();
	}

	private IEnumerator LoadFile()
	{
		// 정보가 있는경우는 읽어서 Data를 등록
		string strDataPath = m_kDirectory.CombinePath(HISTORY_FILE_NAME);
		using (StreamReader kStreamReader = new StreamReader(strDataPath))
		{
			string strReadTotalData = kStreamReader.ReadToEnd();
			Dictionary<string, object> dicReadData = (Dictionary<string, object>)Json.Deserialize(strReadTotalData);
			string strKey = string.Empty;
			string strValue = string.Empty;
			bool bExistKey = false;
			MgHistoryData kHistoryData = null;

			foreach (KeyValuePair<string, object> item in dicReadData)
			{
				strKey = item.Key;
				
				strValue = (string)item.Value;
				
				kHistoryData = new MgHistoryData(strKey, strValue);

				bExistKey = m_dicDownloadHistory.ContainsKey(strKey);
				if (!bExistKey)
				{
					m_dicDownloadHistory.Add(strKey, kHistoryData);
				}
			}
		}

		RemoveInvalidDirectory();
		ValidCachedHistory();
		yield return new WaitForSeconds(0.1f);
	}

	private void RemoveInvalidDirectory()
	{
		// 유효하지 않은 데이터면 다 지워버림
		List<DirectoryInfo> kDirecotryInfos = m_kDirectory.GetImageCacheDirectorieInfos();
		int nDirCount = kDirecotryInfos.Count;
		DirectoryInfo kCurrentDirInfo = null;
		bool bExistKey = false;

		for (int i = 0; i < nDirCount; i++)
		{
			kCurrentDirInfo = kDirecotryInfos[i];
			bExistKey = m_dicDownloadHistory.ContainsKey(kCurrentDirInfo.Name);

			if (!bExistKey)
			{
				kCurrentDirInfo.Delete(true);
			}
		}
	}

	private void ValidCachedHistory()
	{
		List<string> listReservedRemoveData = FindReservedRemoveData();
		int nReservedRemoveCount = listReservedRemoveData.Count;
		string strCurrentKey = string.Empty;
		DirectoryInfo kCurrentDirInfo = null;

		for (int i = 0; i < nReservedRemoveCount; ++i)
		{
			strCurrentKey = listReservedRemoveData[i];
			kCurrentDirInfo = m_kDirectory.GetDirectoryInfo(strCurrentKey);

			// 사전에서 제거 이후 폴더 삭제
			m_dicDownloadHistory.Remove(strCurrentKey);

			// 폴더를 찾았다면
			if (kCurrentDirInfo != null)
			{
				kCurrentDirInfo.Delete(true);
			}
		}

		// 필요한 데이터 지운 이후 업데이트
		m_kApp.StartCoroutine(UpdateHistory());
	}

	// @brief : 삭제해줘야하는 히스토리 데이터 리턴
	private List<string> FindReservedRemoveData()
	{
		List<string> listReleasedHistoryKeys = new List<string>();
		
		string strCurrentKey = string.Empty;
		string strCurrentValue = string.Empty;
		bool bExistCurrentDir = false;
		bool bExistCurrentKey = false;

		foreach (KeyValuePair<string, MgHistoryData> keyValue in m_dicDownloadHistory)
		{
			strCurrentKey = keyValue.Key;
			strCurrentValue = keyValue.Value.CachedFileName;
			bExistCurrentDir = m_kDirectory.ExistFolder(strCurrentKey);
			bExistCurrentKey = m_kDirectory.ExistFileInDirectory(strCurrentKey, strCurrentValue);

			if (!bExistCurrentDir || !bExistCurrentKey)
			{
				listReleasedHistoryKeys.Add(keyValue.Key);
			}
		}

		return listReleasedHistoryKeys;
	}

	public IEnumerator UpdateHistory()
	{
		// 저장된 폴더 정보를 가져와서 HistoryData를 업데이트
		string[] arrDirectroies = m_kDirectory.GetImageCacheDirectories();
		int nDirectoryCount = arrDirectroies.Length;

		MgHistoryData kHistoryData = null;
		string strCurrentKey = string.Empty;
		bool bExistKey = false;
		for (int i = 0; i < nDirectoryCount; ++i)
		{
			kHistoryData = m_kDirectory.GetHistoryData(arrDirectroies[i]);

			strCurrentKey = kHistoryData.CachedDirectoryName;
			bExistKey = m_dicDownloadHistory.ContainsKey(strCurrentKey);

			// 이미 키가 있다면 갱신, 없다면 추가
			if (bExistKey)
			{
				m_dicDownloadHistory[strCurrentKey] = kHistoryData;
				continue;
			}

			m_dicDownloadHistory.Add(strCurrentKey, kHistoryData);
		}

		// 현재 저장 데이터를 파일에 쓰기
		yield return SaveFile();
	}

	private IEnumerator SaveFile()
	{
		Dictionary<string, object> dicSaveData = new Dictionary<string, object>();

		string strKey = string.Empty;
		string strValue = string.Empty;
		foreach (KeyValuePair<string, MgHistoryData> keyValue in m_dicDownloadHistory)
		{
			strKey = keyValue.Key;
			strValue = keyValue.Value.CachedFileName;
			dicSaveData.Add(strKey, strValue);
		}

		string strSerializedData = Json.Serialize(dicSaveData);
		
		string strFilePath = m_kDirectory.CombinePath(HISTORY_FILE_NAME);
		using (StreamWriter kStreamWriter = new StreamWriter(strFilePath))
		{
			kStreamWriter.WriteLine(strSerializedData);
		}
		
		yield return new WaitForSeconds(0.1f);
	}
}
