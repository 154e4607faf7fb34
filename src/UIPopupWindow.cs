using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// App's message window: a title, a text and up to three buttons (left, middle, right). A button
/// closes the window and then runs its action; the back key closes it and runs BackAction.
/// </summary>
public class UIPopupWindow : MonoBehaviour
{
    public RectTransform Frame;
    public Text Title;
    public Text Content;
    /// <summary>
    /// Holds the three buttons in order and the margin between them.
    /// </summary>
    public Transform ButtonRow;
    public Button LButton;
    public Text LButtonText;
    public Button MButton;
    public Text MButtonText;
    public Button RButton;
    public Text RButtonText;
    public GameObject Margin;

    UIWindowInfo info;
    Action backKeyAction;

    void Awake()
    {
        LButtonText.transform.SetParent(LButton.transform);
        MButtonText.transform.SetParent(MButton.transform);
        RButtonText.transform.SetParent(RButton.transform);

        LButton.transform.SetParent(ButtonRow);
        MButton.transform.SetParent(ButtonRow);
        RButton.transform.SetParent(ButtonRow);
        Margin.transform.SetParent(ButtonRow);

        LButton.onClick.AddListener(() => onButton(info.LBttnAction));
        MButton.onClick.AddListener(() => onButton(info.MBttnAction));
        RButton.onClick.AddListener(() => onButton(info.RBttnAction));

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Showing while shown replaces the shown content.
    /// </summary>
    public void Show(UIWindowInfo info)
    {
        close();
        this.info = info;

        Title.text = info.Title;
        Content.text = info.Content;
        setButton(LButton, LButtonText, info.LBActive, info.LBttnText);
        setButton(MButton, MButtonText, info.MBActive, info.MBttnText);
        setButton(RButton, RButtonText, info.RBActive, info.RBttnText);

        Margin.SetActive(info.UseMargin);
        Margin.transform.SetSiblingIndex(info.MarginPos);
        Frame.sizeDelta = new Vector2(info.WidthSize, info.HeightSize);

        gameObject.SetActive(true);

        // App pops this entry before running it.
        backKeyAction = () =>
        {
            backKeyAction = null;
            gameObject.SetActive(false);
            if (info.BackAction != null)
                info.BackAction();
        };
        App.Instance.BackKeyExecute.Push(backKeyAction);
    }

    void setButton(Button button, Text label, bool active, string text)
    {
        button.gameObject.SetActive(active);
        label.text = text;
    }

    // Closing comes first, so an action may show this window again.
    void onButton(Action action)
    {
        close();
        if (action != null)
            action();
    }

    void close()
    {
        var backKeys = App.Instance.BackKeyExecute;
        if (backKeyAction != null && backKeys.Count > 0 && backKeys.Peek() == backKeyAction)
            backKeys.Pop();

        backKeyAction = null;
        gameObject.SetActive(false);
    }
}
