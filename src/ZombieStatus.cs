using UnityEngine;

/// <summary>
/// One saved creature: ID is its own serial, ZombieID its type (key of GameData.ZombieDic).
/// </summary>
public class ZombieStatus {
	public int ID;
	public int ZombieID;
	public bool IsLock;
	public bool IsDispatched;
	public GameObject Prefab;
}
