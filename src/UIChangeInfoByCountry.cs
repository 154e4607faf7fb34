/*
 * Fills an info text and its button from the entry whose language matches the device's system
 * language. SetList holds one Korean entry by default. If no entry matches, the texts stay as they
 * are and the button gets no listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIChangeInfoByCountry : MonoBehaviour {

    public Text InfoText;
    public Text InfoBttnText;
    public Button InfoButton;

    public class InfoSet
    {
        public SystemLanguage Lang;
        public string Text;
        public string BttnText;
        public Action BttnAction;
    }

    /// <summary>
    /// Entries are compared in list order, and the first match wins.
    /// </summary>
    public List<InfoSet> SetList = new List<InfoSet>()
    {
        new InfoSet()
        {
            Lang = SystemLanguage.Korean,
            Text = "구매 후 7일이 경과되었거나 우편함에서 상품 수령,\n혹은 사용 시 청약철회가 불가능한 상품입니다.",
            BttnText = "상세정보",
            BttnAction = () => { Application.OpenURL("http://refund.example/refundkr.html"); }
        }
    };

	// Use this for initialization
	void Start () {
        var _curSysLang = Application.systemLanguage;

        for (int i = 0; i < SetList.Count; ++i)
        {
            if(SetList[i].Lang == _curSysLang)
            {
                InfoText.text = SetList[i].Text;
                InfoBttnText.text = SetList[i].BttnText;
                // The break below runs before i is incremented, so the shared loop variable stays
                // at the matched index when the lambda reads it later.
                InfoButton.onClick.AddListener(() =>
                {
                    SetList[i].BttnAction();
                });

                break;
            }
        }
    }
}
