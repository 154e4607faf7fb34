using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// App's creature roster: the saved creatures, the ones spawned in the lobby, new creatures,
/// touch and merging.
/// </summary>
public partial class App
{
    public UIPopupMsgElement PopupMsg;

    private List<Zombie> currentZombies = new List<Zombie>();
    private List<Monster> currentMonsters = new List<Monster>();
    private bool isZombieTouchDisabled;
    private Broadcaster<ZombieCompositeInfo>.MIC onZombieComposite = new Broadcaster<ZombieCompositeInfo>.MIC();
    private Broadcaster<int>.MIC onNewZombieArrived = new Broadcaster<int>.MIC();

    public Zombie CurrentPickedZombie { get; set; }
    public Transform NewbieStartTransform { get; set; }
    public Transform NewbieBlockTransform { get; set; }
    public GameObject ZombieParent { get; private set; }
    public bool IsZombieTouchEnabled { get { return !this.isZombieTouchDisabled; } }
    public Broadcaster<ZombieCompositeInfo> OnZombieComposite { get { return this.onZombieComposite.Broadcaster; } }
    /// <summary>
    /// Says the type ID of a creature type made for the first time.
    /// </summary>
    public Broadcaster<int> OnNewZombieArrived { get { return this.onNewZombieArrived.Broadcaster; } }

    public List<ZombieStatus> GetUserZombies()
    {
        List<ZombieStatus> zombies = this.UserProperty.ZombieList;
        for (int i = 0; i < zombies.Count; i++)
            zombies[i].Prefab = this.ZomElements.ZombiePrefab.gameObject;

        return zombies;
    }
    public List<Zombie> GetCurrentZombies()
    {
        return this.currentZombies;
    }
    public void SetCurrentZombies(List<Zombie> zombies)
    {
        this.currentZombies = zombies;
    }
    public void AddUserZombies(Zombie zombie, ZombieStatus status)
    {
        zombie.SetZombieStatus(status, eScene.Lobby);
        this.UserProperty.ZombieList.Add(status);
        this.currentZombies.Add(zombie);
    }
    public void RemoveUserZombies(Zombie zombie)
    {
        this.removeZombie(zombie);
        this.UserProperty.SaveAllData();
    }
    /// <summary>
    /// A new creature of the type the creator makes now: the upgraded type once the creator
    /// upgrade is bought and switched on, else the default type.
    /// </summary>
    public ZombieStatus GetNewbie()
    {
        int zombieID = this.GameData.DefaultZombieID;
        if (this.UserProperty.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade] > 0
            && this.UserProperty.ActiveCreatorUpgrade)
        {
            zombieID = this.GameData.NewbieID;
        }

        return this.newZombieStatus(zombieID);
    }
    public GameObject SetZombieParent(GameObject parent)
    {
        this.ZombieParent = parent;
        return parent;
    }
    public void SetZombieDisableTouch()
    {
        this.isZombieTouchDisabled = true;
    }
    public void SetZombieEnableTouch()
    {
        this.isZombieTouchDisabled = false;
    }
    public List<Monster> GetCurrentMonsters()
    {
        return this.currentMonsters;
    }

    /// <summary>
    /// Merges two creatures of the lowest type that has a pair (neither dispatched, locked nor
    /// carried) into one of the next type. state: 0 merged, 1 no pair to merge, 2 not enough
    /// gold for the merge cost. The cost itself is charged by the OnZombieComposite listener.
    /// </summary>
    public void AutoCompositeZombie(out int state)
    {
        List<int> typeIDs = new List<int>(this.GameData.ZombieDic.Keys);
        typeIDs.Sort();

        Zombie first = null;
        Zombie second = null;
        int nextID = 0;
        // The last type has no next type to merge into.
        for (int i = 0; i < typeIDs.Count - 1 && second == null; i++)
        {
            first = null;
            foreach (Zombie zom in this.currentZombies)
            {
                if (zom.ZombieID != typeIDs[i] || zom.LobbyData.IsDispatched || zom.LobbyData.IsLock
                    || zom == this.CurrentPickedZombie)
                    continue;

                if (first == null)
                {
                    first = zom;
                }
                else
                {
                    second = zom;
                    nextID = typeIDs[i + 1];
                    break;
                }
            }
        }

        if (second == null)
        {
            state = 1;
            return;
        }

        // The same discounted cost the listener charges.
        long cost = this.GameData.ZombieDic[first.ZombieID].CompositeCost;
        cost = (long)(cost * this.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
        if (this.UserProperty.Gold.Value < cost)
        {
            state = 2;
            return;
        }

        Vector3 pos = first.transform.position;
        int mergedID = first.ZombieID;
        this.removeZombie(first);
        this.removeZombie(second);

        ZombieStatus status = this.newZombieStatus(nextID);
        GameObject newZombieObj = Instantiate(status.Prefab);
        newZombieObj.transform.parent = this.ZombieParent.transform;
        Zombie newZombie = newZombieObj.GetComponent<Zombie>();
        this.AddUserZombies(newZombie, status);
        newZombie.transform.position = pos;
        newZombieObj.SetActive(true);
        newZombie.InitializeState(ePawnState.Lobby_Stroll);

        int madeCount;
        this.UserProperty.ZombieMakeCountDic.TryGetValue(nextID, out madeCount);
        this.UserProperty.ZombieMakeCountDic[nextID] = madeCount + 1;

        state = 0;
        this.onZombieComposite.Say(new ZombieCompositeInfo { Pos = pos, ZomID = mergedID });
        if (madeCount == 0)
            this.onNewZombieArrived.Say(nextID);
    }

    /// <summary>
    /// Floating text at a world position. Stop (the only move type) keeps it where it appears.
    /// </summary>
    public void ShowPopMsg(string text, int fontSize, Color color, Vector3 worldPos, UIPopupMsgElement.eMoveType moveType, float delay, float duration)
    {
        this.PopupMsg.Show(text, fontSize, color, worldPos, delay, duration);
    }

    private ZombieStatus newZombieStatus(int zombieID)
    {
        // The new serial is one above the highest in use.
        int id = 0;
        foreach (ZombieStatus status in this.UserProperty.ZombieList)
            id = Mathf.Max(id, status.ID);

        return new ZombieStatus
        {
            ID = id + 1,
            ZombieID = zombieID,
            Prefab = this.ZomElements.ZombiePrefab.gameObject
        };
    }
    private void removeZombie(Zombie zombie)
    {
        this.UserProperty.ZombieList.Remove(zombie.Status);
        this.currentZombies.Remove(zombie);
        // The removed creature is only deactivated (its Sacrif state).
        zombie.SetCurrentState(ePawnState.Lobby_Sacrif);
    }
}
