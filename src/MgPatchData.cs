/*
 * Holds one listed app: its name, store link, icon URL, loaded sprite and installed flag. After
 * construction only the sprite and the flag change, apart from Clear.
 */
using UnityEngine;

public class MgPatchData
{
	private Sprite m_kIconSprite;

	public MgPatchData(string strAppName, string strStoreUrl, string strIconDownloadUrl)
	{
		AppName = strAppName;
		StoreUrl = strStoreUrl;
		IconDownloadUrl = strIconDownloadUrl;
	}
	
	public Sprite Icon
	{
		get { return m_kIconSprite; }
	}

	public string AppName
	{
		get;
		private set;
	}

	public string StoreUrl
	{
		get;
		private set;
	}

	public string IconDownloadUrl
	{
		get;
		private set;
	}

	public bool IsInstalled
	{
		get;
		private set;
	}

	public void SetSprite(Sprite kSprite)
	{
		m_kIconSprite = kSprite;
	}

	public void SetInstalled(bool bInstalled)
	{
		IsInstalled = bInstalled;
	}

	public string GetFileName()
	{
		// An icon URL ending in "/icon.png" gives "icon", to which the cache appends ".bytes".
		return System.IO.Path.GetFileNameWithoutExtension(IconDownloadUrl);
	}

	public void Clear()
	{
		m_kIconSprite = null;
		StoreUrl = string.Empty;
		IconDownloadUrl = string.Empty;
		IsInstalled = false;
	}
}
