/*
 * Gives one shared directory helper to the history and the downloader. When a patch list arrives
 * with SUCCESS, it loads the history and then downloads the icons, in that order, on the app's
 * coroutine runner. Initialize must run before UpdateMoreGameImages, because it sets that runner.
 */
using System.Collections;
using System.Collections.Generic;

public class MgDownloadController
{
	private App m_kApp;

	private MgDowonloadHistory m_kImageDownloadHistroy;

	private MgDownloader m_kDownloader;

	private MgDirectory m_kDirectory;
	
	public MgDownloadController()
	{
		m_kDirectory = new MgDirectory();
		m_kImageDownloadHistroy = new MgDowonloadHistory(m_kDirectory);
		m_kDownloader = new MgDownloader(m_kDirectory, m_kImageDownloadHistroy);
	}
	
	public void Initialize(IMgPatchListner iPatchListner)
	{
		m_kApp = App.Instance;

		m_kDirectory.Initialize();
		m_kImageDownloadHistroy.Initialize();
		m_kDownloader.Initialize(iPatchListner);
	}

	public void UpdateMoreGameImages(EMgPatcherResult eResult, Dictionary<string, MgPatchData> dicPatch)
	{
		if (eResult != EMgPatcherResult.SUCCESS)
		{
			return;
		}

		m_kApp.StartCoroutine(AttemptDownload(eResult, dicPatch));
	}

	private IEnumerator AttemptDownload(EMgPatcherResult eResult, Dictionary<string, MgPatchData> dicPatch)
	{
		// The history is loaded first because the downloader looks up each app's cached entry in
		// it.
		yield return m_kImageDownloadHistroy.LoadHistroy();
		yield return m_kDownloader.CreateMoreGameImages(eResult, dicPatch);
	}
}
