/*
 * Runs a one-time tutorial for the creator switch. ShowTutorial hides everything if the tutorial
 * is already completed or the upgrade is still locked; otherwise it shows the window and places
 * the arrow at the guide. It then listens to the selector's OnChanged. Switching the upgrade on
 * completes the tutorial, and switching it off only hides the window.
 */
using System;
using UnityEngine;

public class UIZombieSelectorTutorial : MonoBehaviour
{
    //------------- Inspector Section ------------//
    public GameObject TutorialParent = null;
    public GameObject Window = null;
    public GameObject Arrow = null;
    public Transform ArrowGuide = null;
    public UIZombieSelector Selector = null;

    //------------- Field Section ------------// 
    private Action canceler = null;
    private UserProperty UserProperty
    {
        get { return App.Instance.UserProperty; }
    }
    public void ShowTutorial()
    {
        bool isCompeleted = this.UserProperty.TutorialCreatorUpgrade;
        if (isCompeleted)
        {
            this.TutorialParent.SetActive(false);
            return;
        }

        bool isUnlocked = this.UserProperty.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade] > 0;
        if (!isUnlocked)
        {
            this.TutorialParent.SetActive(false);
            return;
        }

        TutorialParent.SetActive(true);
        this.Window.SetActive(true);
        this.Arrow.transform.position = this.ArrowGuide.position;
        this.Arrow.SetActive(true);
        // The returned canceler is kept so the handler can unsubscribe itself once the tutorial is
        // done.
        canceler = this.Selector.OnChanged.Subscribe(setStateBySelector);
    }


    private void setStateBySelector()
    {
        bool isActiveUpgrade = this.UserProperty.ActiveCreatorUpgrade;
        if (isActiveUpgrade)
        {
            this.TutorialParent.SetActive(false);
            // The handler unsubscribes before the completion flag is stored, so later switches no
            // longer reach it.
            this.canceler();
            this.UserProperty.TutorialCreatorUpgrade = true;
        }
        else
        {
            // Switching back to the default zombie hides the explanation window but leaves the
            // arrow and the subscription in place.
            this.Window.SetActive(false);
        }
    }
}
