/*
 * Builds the list of other apps to show from the parsed server items, filtered by platform keys,
 * the player's country and valid folder names. It then picks 12 of them at random into itself. All
 * filtered apps stay in m_dicAllPatchList, while the inherited dictionary holds only the picks.
 * Initialize must run before Add, because it chooses the platform key table and reads the country
 * code.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class MgPatch : Dictionary<string, MgPatchData>
{
	/// <summary>
	/// For each platform, the JSON key names and the store link template, indexed by EJsonKeyType.
	/// </summary>
	private Dictionary<int, Dictionary<int, string>> m_dicPlatformInfo;

	private Dictionary<string, MgPatchData> m_dicAllPatchList;
	
	private Dictionary<int, string> m_dicPlaformInfoKind;
	private string m_strContryCode;
	private string m_strCurrentAppName;

	public MgPatch()
	{
		m_dicPlatformInfo = new Dictionary<int, Dictionary<int, string>>
		{
			{
				(int)RuntimePlatform.IPhonePlayer,
				new Dictionary<int, string>
				{
					{ (int)EJsonKeyType.ALLOW_COUNTRIES, "IOS_ALLOW_CONTRY_CODE" },
					{ (int)EJsonKeyType.DENY_COUNTRIES, "IOS_DENY_CONTRY_CODE" },
					{ (int)EJsonKeyType.UNIQUE_ID, "iOS_APPID" },
					{ (int)EJsonKeyType.STORE_URL, "http://itunes.apple.com/app/id{0}?mt=8" }
				}
			},
			{
				(int)RuntimePlatform.Android,
				new Dictionary<int, string>
				{
					{ (int)EJsonKeyType.ALLOW_COUNTRIES, "AOS_ALLOW_CONTRY_CODE" },
					{ (int)EJsonKeyType.DENY_COUNTRIES, "AOS_DENY_CONTRY_CODE" },
					{ (int)EJsonKeyType.UNIQUE_ID, "AOS_PACKAGE" },
					{ (int)EJsonKeyType.STORE_URL, "market://details?id={0}" }
				}
			}
		};

		m_strContryCode = string.Empty;
		m_strCurrentAppName = string.Empty;

		m_dicAllPatchList = new Dictionary<string, MgPatchData>();
	}

	public void Initialize()
	{
		// 지정되지 않은 플랫폼인경우 안드로이드로 지정
		RuntimePlatform ePlatform = Application.platform;
		if (Application.platform != RuntimePlatform.IPhonePlayer
			&& Application.platform != RuntimePlatform.Android)
		{
			// Any other platform, including the editor, falls back to the Android keys, so the
			// lookup below always finds an entry.
			ePlatform = RuntimePlatform.Android;
		}

		m_dicPlaformInfoKind = m_dicPlatformInfo[(int)ePlatform];
		
		App a_kApp = App.Instance;
		m_strContryCode = a_kApp.GetNativeInfo.CountryISOCode;
		// Uppercased so it can match the uppercased allow and deny lists in AllowCodeCheck.
		m_strContryCode = m_strContryCode.ToUpper();

		// 자기 자신의 유니크
		m_strCurrentAppName = (ePlatform == RuntimePlatform.IPhonePlayer) ? "YOUR_IOS_APP_ID" : "com.velrovo.zombie";
	}

	public void Add(Dictionary<string, object> dicItem)
	{
		// Key 셋팅
		string strIDKey = m_dicPlaformInfoKind[(int)EJsonKeyType.UNIQUE_ID];
		// The item must contain the platform's id key: a missing key throws, and a non-string
		// value fails the cast.
		string strAppName = (string)dicItem[strIDKey];

		// 자신은 제외
		bool bExistKey = m_strCurrentAppName.Equals(strAppName);
		// The running app is never listed among its own suggestions.
		if (bExistKey)
		{
			return;
		}

		// 캐시 폴더 이름으로 쓸 수 없는 앱 이름은 제외
		if (!IsValidDirectoryName(strAppName))
		{
			return;
		}

		string strAllowCountriesKey = m_dicPlaformInfoKind[(int)EJsonKeyType.ALLOW_COUNTRIES];
		string strAllowCountries = (string)dicItem[strAllowCountriesKey];

		string strDenyCountriesKey = m_dicPlaformInfoKind[(int)EJsonKeyType.DENY_COUNTRIES];
		string strDenyCountries = (string)dicItem[strDenyCountriesKey];

		string strStoreUrlKey = m_dicPlaformInfoKind[(int)EJsonKeyType.STORE_URL];

		bool bAllowCodeResult = AllowCodeCheck(strAllowCountries, strDenyCountries);
		if (!bAllowCodeResult)
		{
			return;
		}

		string strStoreUrl = string.Format(strStoreUrlKey, strAppName);
		// ".png" is appended, so an IMG_URL of "a/icon" becomes "a/icon.png".
		string strDownloadUrl = string.Format("{0}{1}", dicItem["IMG_URL"], ".png");

		// Dictionary.Add throws if the same app name appears twice in one list.
		m_dicAllPatchList.Add(strAppName, new MgPatchData(strAppName, strStoreUrl, strDownloadUrl));
	}

	/// <summary>
	/// Both lists are matched by substring, so a code "KR" passes for a list "US,KR". The rules run
	/// in order. If both lists are empty, the app is shown. If the deny list contains the code, the
	/// app is hidden. If the deny list does not match and the allow list is empty, the app is
	/// shown. Otherwise the allow list must contain the code.
	/// </summary>
	public bool AllowCodeCheck(string strAllowCountries, string strDenyCountries)
	{
		// 디폴트값이 true
		bool bAllow = true;

		// 국가코드가 Null or Empty인지 체크
		bool bCheckAllowCountries = string.IsNullOrEmpty(strAllowCountries);
		bool bCheckDenyCountries = string.IsNullOrEmpty(strDenyCountries);

		// 두 개의 Json Key값에 국가코드가 설정되지 않은경우, 해당 MgPatch를 반드시 플레이어에게 보여줌
		bool bCheckDefault = (bCheckAllowCountries && bCheckDenyCountries == bAllow);
		// == binds before &&, so this is true only when both lists are empty.
		if (bCheckDefault)
		{
			return true;
		}

		// DenyCountries에 국가코드가 설정되어 있는지 체크
		if (!bCheckDenyCountries)
		{
			strDenyCountries = strDenyCountries.ToUpperInvariant();

			// Deny리스트에 국가코드가 있을경우 => 해당 MgPatch를 보여주지 않아도됨
			bool bCompareDenyCode = (strDenyCountries.Contains(m_strContryCode) != bAllow);
			if (!bCompareDenyCode)
			{
				return false;
			}

			// Deny 리스트에 등록되어 있지 않다면, Allow리스트가 비어있는지 체크
			if (bCheckAllowCountries)
			{
				return true;
			}
		}

		// Allow리스트 쿼리 대문자로 셋팅
		strAllowCountries = strAllowCountries.ToUpperInvariant();

		// Allow리스트에 데이터가 있을경우 => 해당 MgPatch를 보여줌
		return strAllowCountries.Contains(m_strContryCode);
	}

	/// <summary>
	/// At least 12 filtered apps are needed. With fewer, everything is cleared and LIST_EMPTY is
	/// returned, so no partial list is kept.
	/// </summary>
	public EMgPatcherResult ListPulling()
	{
		// 12개 미만으로 로딩된경우
		if (m_dicAllPatchList.Count < 12)
		{
			AllDelete();
			return EMgPatcherResult.LIST_EMPTY;
		}

		List<string> keynames = new List<string>(m_dicAllPatchList.Keys);
		int randomNumber = 0;
		string strTargetKey = string.Empty;
		// Each pick removes its key from keynames, so the 12 picks are distinct and the loop ends.
		// With 15 apps, keynames shrinks from 15 to 3.
		while (Count < 12)
		{
			randomNumber = RandomValue(keynames.Count);
			strTargetKey = keynames[randomNumber];
			Add(strTargetKey, m_dicAllPatchList[strTargetKey]);
			keynames.Remove(strTargetKey);
		}

		// 이함수가 기존 MakePatchList에서 하던일, 리턴 이함수로 이전함
		CheckInstalled();

		return EMgPatcherResult.SUCCESS;
	}

	public void AllDelete()
	{
		MgPatchData patchData = null;
		foreach (KeyValuePair<string, MgPatchData> patch in m_dicAllPatchList)
		{
			patchData = patch.Value;
			// Each item is cleared as well, so references already handed out lose their sprite and
			// URLs.
			patchData.Clear();
		}
		m_dicAllPatchList.Clear();

		Clear();
	}

	private void CheckInstalled()
	{
		// 설치 확인은 안드로이드(JNI)에서만 가능
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		// Asks Android's package manager for a launch intent for each picked app name; a non-null
		// intent marks the app as installed.
		AndroidJavaClass player =
			new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity =
			player.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject pm =
			activity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		string strKey = string.Empty;
		MgPatchData patchData = null;

		foreach (KeyValuePair<string, MgPatchData> pair in this)
		{
			strKey = pair.Key;
			patchData = pair.Value;
			launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", strKey);
			patchData.SetInstalled(launchIntent != null);
			if (launchIntent != null)
			{
				launchIntent.Dispose();
			}
		}

		pm.Dispose();
		activity.Dispose();
		player.Dispose();
	}

	private int RandomValue(int nRange)
	{
		return UnityEngine.Random.Range(0, nRange);
	}

	private static bool IsValidDirectoryName(string strName)
	{
		// Rejects names that cannot serve as one folder name, because the name is later combined
		// under the cache root.
		if (string.IsNullOrEmpty(strName) || strName == "." || strName == "..")
		{
			return false;
		}

		return strName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
	}
}
