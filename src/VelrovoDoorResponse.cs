/*
 * Posts this device's id to a reward server once at start and reports the parsed answer through
 * one of three callbacks. It then hides the app's blocker and destroys its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VelrovoDoorResponse : MonoBehaviour
{
	private App App;
	const int velrovoGameID = 1279;
	public System.Action OnResponseNotYet = delegate { };
	public System.Action<int> OnResponseReward = delegate (int rewardNum) { };
	public System.Action OnReponseError = delegate { };

	void Awake()
	{
		App = App.Instance;
	}

	void Start()
	{
		string uid = PhoneInfo.UID;

		// Only the last 12 characters are sent, uppercased; a UID shorter than 12 characters makes
		// Substring throw.
		string setUID = uid.Substring(uid.Length - 12, 12);
		setUID = setUID.ToUpper();

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("idx", setUID);
		wwwForm.AddField("gameid", velrovoGameID);

		WWW w = new WWW("http://rewards.example:33364/GameData/GameReward.aspx", wwwForm);
		StartCoroutine(WaitForRequest(w));
	}

	IEnumerator WaitForRequest(WWW www)
	{
		yield return www;

		if (www.error == null)
		{
			int money;

			// A non-numeric body counts as an error, and a value of zero or less as no reward yet.
			if (!int.TryParse(www.text, out money))
			{
				OnReponseError();
			}
			else if (money <= 0)
			{
				OnResponseNotYet();
			}
			else
			{
				OnResponseReward(money);
			}
		}
		else
		{
			OnReponseError();
		}

		www.Dispose();

		App.Blocker.SetActive(false);

		Destroy(gameObject);
	}
}
