using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class MgDownloader
{
	// ImageCache
	private MgImageCache m_kImageCache;
	
	// 텍스처를 스프라이트 형태로 만드는 클래스
	private MgSpriteMaker m_kSpriteMaker;

	private App m_kApp;

	private MgDirectory m_kDirectory;

	private MgDowonloadHistory m_kHistroy;

	private Queue<MgPatchData> m_queuePatchData;

	private IMgPatchListner m_iPatchListner;

	private EMgDownloadResultState m_eDownloadResultState;

	public MgDownloader(MgDirectory kMgDirectory, MgDowonloadHistory kMgHistory)
	{
		m_kDirectory = kMgDirectory;
		m_kHistroy = kMgHistory;
	}
	
	public void Initialize(IMgPatchListner iPatchListner)
	{
		m_kSpriteMaker = new MgSpriteMaker();
		m_kSpriteMaker.Initialize();
		
		m_kImageCache = new MgImageCache(m_kDirectory);
		m_kImageCache.Initialize();
		
		m_kApp = App.Instance;

		m_iPatchListner = iPatchListner;
	}
	
	public IEnumerator CreateMoreGameImages(EMgPatcherResult eResult, Dictionary<string, MgPatchData> dicPatch)
	{
		string strCurrentAppName = string.Empty;
		MgPatchData kCurrentPatchData = null;
		MgHistoryData kCurrentHistoryData = null;
		ETryImageDownloadState eCachedState = ETryImageDownloadState.NONE;

		m_eDownloadResultState = EMgDownloadResultState.SUCCESS;

		m_queuePatchData = new Queue<MgPatchData>(dicPatch.Values);
		while (m_queuePatchData.Count > 0)
		{
			kCurrentPatchData = m_queuePatchData.Dequeue();
			
			strCurrentAppName = kCurrentPatchData.AppName;
			
			kCurrentHistoryData = m_kHistroy[strCurrentAppName];
			eCachedState = CheckImageCachedState(kCurrentHistoryData, kCurrentPatchData, strCurrentAppName);
			
			yield return CreateImage(eCachedState, strCurrentAppName, kCurrentPatchData);
		}

		m_queuePatchData = null;

		yield return m_kHistroy.UpdateHistory();
		m_iPatchListner.OnPatchCompleted((EMgPatcherResult)m_eDownloadResultState);
	}
	
	// @brief : 앱정보가 있는지 체크
	private ETryImageDownloadState CheckImageCachedState(MgHistoryData kHistoryData,
		MgPatchData kPatchInfo, string strDataFolderName)
	{
		// Cache된 이미지 파일이 존재하는지 체크, 없다면 새로 다운로드
		if (kHistoryData == null)
		{
			return ETryImageDownloadState.CREATE;
		}
		
		bool bExistAppData = m_kDirectory.ExistFolder(strDataFolderName);
		if (!bExistAppData)
		{
			return ETryImageDownloadState.NONE;
		}
		
		// 파일이름이 다르다면 새로 캐싱해야한다, 즉, 파일이름이 다르다면 서버에 변경이 일어난 것이라 판단함
		string strImageFileName = kPatchInfo.GetFileName() + ".bytes";
		bool bExist = kHistoryData.CachedFileName.Equals(strImageFileName);
		
		// Cached된 이미지의 파일이름과 서버에 등록된 파일이름이 동일하지 않다면 업데이트
		if (!bExist)
		{
			return ETryImageDownloadState.UPDATE;
		}
		
		// 동일하다면 아무것도 안함
		return ETryImageDownloadState.EXIST;
	}
	
	private IEnumerator CreateImage(ETryImageDownloadState eTryDownloadState, string strAppName, MgPatchData kPatchData)
	{
		switch (eTryDownloadState)
		{
			case ETryImageDownloadState.CREATE:
			case ETryImageDownloadState.UPDATE:
				yield return RequestDownloadImageFile(kPatchData, strAppName);
				break;

			case ETryImageDownloadState.EXIST:
				yield return CreateSpriteByCachedData(kPatchData, strAppName);
				break;
		}
	}
	
	private IEnumerator RequestDownloadImageFile(MgPatchData kPatchData, string strAppName)
	{
		UnityWebRequest kRequest = UnityWebRequest.GetTexture(kPatchData.IconDownloadUrl);
		yield return kRequest.Send();

		if (kRequest.isError)
		{
			string strFoundDataFullName = FindPastCachedData(kPatchData, strAppName);
			bool bIsEmptyDirectory = string.IsNullOrEmpty(strFoundDataFullName);
			if (!bIsEmptyDirectory)
			{
				kRequest.Dispose();
				// @brief : 이전에 저장된 데이터를 Sprite로 만들고 MorePatchData에 넣어줌
				yield return CreateSpriteByPastCachedData(kPatchData, strFoundDataFullName);
				yield break;
			}
			m_queuePatchData.Clear();
			m_eDownloadResultState = EMgDownloadResultState.FAIL;
			#if UNITY_EDITOR || DEVELOPMENT_BUILD
			Debug.LogWarning("MoreGame : " + kRequest.error);
			#endif
			kRequest.Dispose();
			
			// 비정상적인 패치라면 리턴리턴리턴
			yield break;
		}
		
		#if UNITY_EDITOR
		Debug.Log("MoreGame : Texture Download ~ Success");
		#endif

		DownloadHandlerTexture kDownloadHandlerTexture = (DownloadHandlerTexture)kRequest.downloadHandler;
		Sprite kCreateSprite = m_kSpriteMaker.CreateSpriteByDownloadHandler(kDownloadHandlerTexture);
		kPatchData.SetSprite(kCreateSprite);

		yield return m_kImageCache.CacheTexture(kDownloadHandlerTexture.data, strAppName, kPatchData.GetFileName());
		kRequest.Dispose();
	}

	private IEnumerator CreateSpriteByCachedData(MgPatchData kPatchData, string strAppName)
	{
		string strTargetPath = m_kDirectory.CombinePath(strAppName);
		DirectoryInfo kDirInfo = new DirectoryInfo(strTargetPath);
		FileInfo[] arrFileInfo = kDirInfo.GetFiles();
		
		int nFileInfoCount = arrFileInfo.Length;
		string strPath = string.Empty;
		for (int i = 0; i < nFileInfoCount; ++i)
		{
			if (i == 0)
			{
				strPath = arrFileInfo[i].FullName;
				break;
			}
		}

		// Texture2D 읽고 메모리에 Sprite로 만들기
		yield return CreateAndSetSprite(kPatchData, strPath);
	}
	
	private IEnumerator CreateSpriteByPastCachedData(MgPatchData kPatchData, string strCachedFileFullName)
	{
		yield return CreateAndSetSprite(kPatchData, strCachedFileFullName);
	}

	private IEnumerator CreateAndSetSprite(MgPatchData kPatchData, string strFilePath)
	{
		byte[] arrReadByte = File.ReadAllBytes(strFilePath);
		Sprite kCreatedSprite = m_kSpriteMaker.CreateSpriteByByte(arrReadByte);
		kPatchData.SetSprite(kCreatedSprite);
		yield return new WaitForSeconds(0.1f);
	}

	private string FindPastCachedData(MgPatchData kPatchData, string strAppName)
	{
		string strFileFullName = string.Empty;
		// 다운로드에 실패, 파일이 이미 캐싱되어있다면 그 파일의 풀경로를 넣어준다
		bool bExistDir = m_kDirectory.ExistFolder(strAppName);
		if (bExistDir)
		{
			DirectoryInfo kDirInfo = m_kDirectory.GetDirectoryInfo(strAppName);
			FileInfo[] arrFileInfo = kDirInfo.GetFiles();
			int nFileInfoCount = arrFileInfo.Length;
			strFileFullName = (nFileInfoCount > 0) ? arrFileInfo[0].FullName : string.Empty;
		}
		return strFileFullName;
	}
}
