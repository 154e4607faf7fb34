using UnityEngine;

/// <summary>
/// A monster on the field; ID is its type (key of GameData.MonsterDic).
/// </summary>
public class Monster : MonoBehaviour {
	public int ID;
}
