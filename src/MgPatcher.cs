/*
 * Fetches the remote app list, turns it into the patch list, and reports each stage to OnResult
 * subscribers and to the patch listener. Initialize subscribes the download controller to
 * OnResult. A SUCCESS result with the list therefore starts the icon downloads, while other
 * results are ignored there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using MiniJSON;

public class MgPatcher 
{
	private App m_kApp;

	private IMgPatchListner m_iPatchListner;

	private MgDownloadController m_kDownloadController;

	private MgPatch m_kPatch;

	public MgPatcher()
	{
		m_kPatch = new MgPatch();
		m_kDownloadController = new MgDownloadController();
	}

	public delegate void delegateResult(EMgPatcherResult eResult, Dictionary<string, MgPatchData> dicPatchList);
	public event delegateResult OnResult;
	
	public Dictionary<string, MgPatchData> PatchList
	{
		// Returns the patch object itself, which holds only the apps picked by ListPulling.
		get { return m_kPatch; }
	}

	public void Initialize(IMgPatchListner iPatchListner)
	{
		m_kApp = App.Instance;
		m_iPatchListner = iPatchListner;
		OnResult += m_kDownloadController.UpdateMoreGameImages;

		m_kPatch.Initialize();
		m_kDownloadController.Initialize(iPatchListner);
	}

	public EMgPatcherResult RequestMoreGame()
	{
		// 검증체크
		bool bCanRequest = IsEnable();
		if (!bCanRequest)
		{
			// 검증 안된 상태라면 결과전송
			return SendResult(EMgPatcherResult.DISABLE);
		}
		
		m_kApp.StartCoroutine(Request());
		// Subscribers also receive this immediate REQUEST result; the final result follows when
		// the coroutine finishes.
		return SendResult(EMgPatcherResult.REQUEST);
	}

	private IEnumerator Request()
	{
		UnityWebRequest a_kRequest = UnityWebRequest.Get("https://cdn.example/new_morelist/hard/morelist.json");
		yield return a_kRequest.Send();

		EMgPatcherResult a_eResult = Receive(a_kRequest);
		a_kRequest.Dispose();
		SendResult(a_eResult, m_kPatch);
		// 실패(목록 없음 포함)도 리스너에게 알려 타이틀이 계속 진행되게 함
		if (a_eResult != EMgPatcherResult.SUCCESS)
		{
			// On SUCCESS the downloader notifies the listener instead, after all icons are
			// handled.
			m_iPatchListner.OnPatchCompleted(a_eResult);
		}
	}

	private EMgPatcherResult Receive(UnityWebRequest kRequest)
	{
		// bool형태를 enum형태로 캐스팅해서 사용
		EMgPatcherResult eResult = !kRequest.isError ? EMgPatcherResult.SUCCESS : EMgPatcherResult.ERROR;
		if (eResult == EMgPatcherResult.SUCCESS)
		{
			Dictionary<string, object> kPatchDatas = (Dictionary<string, object>)Json.Deserialize(kRequest.downloadHandler.text);
			eResult = MakePatchList(kPatchDatas);
		}

		return eResult;
	}

	private EMgPatcherResult MakePatchList(Dictionary<string, object> dicList)
	{
		// Clearing first drops the previous run's full and picked lists.
		m_kPatch.AllDelete();

		// The response must be an object with a "PACKAGE" array of item objects; any other shape
		// fails the casts.
		IList<object> listPatch = (IList<object>)dicList["PACKAGE"];
		int itemsCount = listPatch.Count;

		Dictionary<string, object> dicItem = null;
		for (int i = 0; i < itemsCount; i++)
		{
			dicItem = (Dictionary<string, object>)listPatch[i];
			m_kPatch.Add(dicItem);
		}
		
		return m_kPatch.ListPulling();
	}

	private bool IsEnable()
	{
		return PhoneInfo.IsEnableNetwork;
	}

	private EMgPatcherResult SendResult(EMgPatcherResult eResult, Dictionary<string, MgPatchData> dicPatchList = null)
	{
		// 필요한 객체한테 Result전송
		if (OnResult != null)
		{
			OnResult(eResult, dicPatchList);
		}

		return eResult;
	}
}
