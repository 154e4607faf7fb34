using System;
using System.Collections.Generic;

/// <summary>
/// Reward checks shared by the rewards group and the libraries. Each reward of a table is taken
/// once; its take date marks it taken.
/// </summary>
public static class UIRewardUnit {

	/// <summary>
	/// True when one of currentIDs has a reward in rewardDic that is not taken yet.
	/// </summary>
	public static bool IsExistReward(Dictionary<int, RewardDB> rewardDic, Dictionary<int, DateTime> takeDateDic, List<int> currentIDs) {
		for (int i = 0; i < currentIDs.Count; i++) {
			if (rewardDic.ContainsKey(currentIDs[i]) && !IsTaken(takeDateDic, currentIDs[i]))
				return true;
		}
		return false;
	}

	/// <summary>
	/// A missing date or DateTime.MinValue means not taken.
	/// </summary>
	public static bool IsTaken(Dictionary<int, DateTime> takeDateDic, int id) {
		DateTime takeDate;
		return takeDateDic.TryGetValue(id, out takeDate) && takeDate != DateTime.MinValue;
	}
}
