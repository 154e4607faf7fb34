using System;
using UnityEngine;

/// <summary>
/// Global lobby state: the fence the creatures stroll in, the buff flags and the overload flag.
/// </summary>
public static class CommonResources {
	// ------------------------------------------------------------------
	private const float fenceHalfWidth = 2.5f;
	private const float fenceTop = 8.5f;
	private const float fenceBottom = 2f;
	/// <summary>
	/// With lobby scroll the floor reaches this far down.
	/// </summary>
	private const float extendedFenceBottom = -3f;
	private const float speedBuffRate = 0.5f;
	/// <summary>
	/// Overload doubles the speed, as it doubles a new creature's roll.
	/// </summary>
	private const float overloadSpeedRate = 2f;
	// ------------------------------------------------------------------
	public static bool IsInOverloadProcess {
		get { return App.Instance.UserProperty.OverloadRemainTime > TimeSpan.Zero; }
	}
	public static bool IsUnderBuffGold { get; set; }
	public static bool IsUnderBuffAttack { get; set; }
	public static bool IsUnderBuffSpeed { get; set; }
	/// <summary>
	/// (minX, maxX, minY, maxY) of the lobby floor.
	/// </summary>
	public static Vector4 LobbyFence { get; private set; }
	public static Vector3 LobbyCenter { get; private set; }
	// ------------------------------------------------------------------
	public static float GetTotalSpeedBuff() {
		float speed = 1f;
		if(IsUnderBuffSpeed) {
			speed += speedBuffRate;
		}
		if(IsInOverloadProcess) {
			speed *= overloadSpeedRate;
		}
		return speed;
	}
	// ------------------------------------------------------------------
	public static void CalcLobbyFence(bool isAllowLobbyScroll) {
		float bottom = isAllowLobbyScroll ? extendedFenceBottom : fenceBottom;
		LobbyFence = new Vector4(-fenceHalfWidth, fenceHalfWidth, bottom, fenceTop);
		LobbyCenter = new Vector3(0f, (bottom + fenceTop) * 0.5f, 0f);
	}
	// ------------------------------------------------------------------
	/// <summary>
	/// Clears the buff flags; the lobby sets them again from the saved buff times.
	/// </summary>
	public static void Initialize() {
		IsUnderBuffGold = false;
		IsUnderBuffAttack = false;
		IsUnderBuffSpeed = false;
	}
	// ------------------------------------------------------------------
}
