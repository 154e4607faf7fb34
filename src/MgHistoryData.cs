/// <summary>
/// Immutable pair of an app's cache folder name and the file name cached in that folder, filled
/// from disk or from the history file.
/// </summary>
public class MgHistoryData
{
	private string m_strImageFileName = string.Empty;

	private string m_strDirecotryName = string.Empty;

	// @param strFileName : 패치 정보의 파일이름(확장자 제외된 파일이름)
	public MgHistoryData(string strDirectoryName, string strFileName)
	{
		m_strDirecotryName = strDirectoryName;
		m_strImageFileName = strFileName;
	}
	
	// @brief : 캐쉬된 파일 이름
	public string CachedFileName
	{
		get { return m_strImageFileName; }
	}
	
	// @brief : 저장된 폴더 이름(AppName)
	public string CachedDirectoryName
	{
		get { return m_strDirecotryName; }
	}
}
