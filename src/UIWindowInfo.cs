using System;

/// <summary>
/// What App.ShowPopupWindow shows: title, text and up to three buttons (L, M, R) with their
/// actions; BackAction runs on the back key.
/// </summary>
public class UIWindowInfo
{
    public string Title;
    public string Content;

    /// <summary>
    /// A gap in the button row, after MarginPos buttons.
    /// </summary>
    public bool UseMargin;
    public int MarginPos;

    public bool LBActive;
    public string LBttnText;
    public Action LBttnAction;

    public bool MBActive;
    public string MBttnText;
    public Action MBttnAction;

    public bool RBActive;
    public string RBttnText;
    public Action RBttnAction;

    public Action BackAction;

    public int WidthSize;
    public int HeightSize;
}
