/*
 * The lobby wandering state. It alternates between an idle pattern, which waits a random time and
 * then finishes with a 50% chance each frame, and a move pattern, which eases toward aroundPos.
 * Each time a pattern finishes, Doing chooses the next one: inside the fence there is a 30% chance
 * to move, otherwise the zombie idles for a longer wait. Outside the fence it moves toward
 * LobbyCenter in steps, re-basing spawnedPos each time until it is back inside.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ZombieStateLobby_Stroll : FSMState {
	// ------------------------------------------------------------------
	private Vector2 aroundPos;
	private Vector3 spawnedPos;
	private float elapedTime;
	private Func<bool> strollPattern;
	private Func<bool> strollPattern_Move;
	private Func<bool> strollPattern_Idle;
	/// <summary>
	/// This value persists between Enter calls on the same object. It decides whether Enter starts
	/// with a move or an idle.
	/// </summary>
	private bool outOfFence = false; // 울타리 벗어난 좀비 플래그
	private float idiotTime = 3f;

	private const float aroundRange = 0.33f;
	// ------------------------------------------------------------------
	public ZombieStateLobby_Stroll(Zombie _owner){
		owner = _owner;
	}
	// ------------------------------------------------------------------
	public override void Enter(){
		elapedTime = 0;
		spawnedPos = owner.transform.position;
		owner.transform.rotation = Quaternion.Euler(UnityEngine.Vector3.zero);
		owner.SetFaceDir(new Vector3(UnityEngine.Random.value-0.5f, -1f, 0).normalized);
		// The first idle wait falls between 0 and 3 seconds.
		idiotTime = UnityEngine.Random.value * 3f;

		strollPattern_Move = delegate {
			// Moves ease at rate 1.2 per second outside the fence and 0.33 per second inside it,
			// so strays return faster.
			float lerpTime = outOfFence ? Time.deltaTime * 1.2f : Time.deltaTime * ZombieStateLobby_Stroll.aroundRange;
			owner.transform.position = UnityEngine.Vector3.Lerp(owner.transform.position, aroundPos, lerpTime);
			Vector2 currentPos = owner.transform.position;
			// Arrival counts within 0.1 units.
			if((aroundPos - currentPos).magnitude < 0.1f){
				owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
				return true;
			}

			return false;
		};

		strollPattern_Idle = delegate {
			elapedTime += Time.deltaTime;
			// After idiotTime has elapsed, each frame has a 50% chance to end the idle.
			if(elapedTime > idiotTime && UnityEngine.Random.value > 0.5f){
				elapedTime = 0;
				owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
				return true;
			}
			return false;
		};

		owner.Animator.Play("Idle");
		owner.Animator.speed = 0.75f * CommonResources.GetTotalSpeedBuff();
		this.calcNewAroundPos(); 
		strollPattern = (outOfFence) ? strollPattern_Move : strollPattern_Idle;
		if(outOfFence) {
			owner.Animator.Play("Move");
		}
	}
	// ------------------------------------------------------------------
	public override void Doing(){
		if(strollPattern()){
			owner.Animator.speed = 0.75f * CommonResources.GetTotalSpeedBuff();
			// A threshold of 0.7 gives a 30% chance to move. A threshold of 0 makes out-of-fence
			// zombies keep moving.
			float trigger = outOfFence ? 0f : 0.7f;
			if(UnityEngine.Random.value > trigger){
				owner.Animator.Play("Move");
				this.calcNewAroundPos();
				strollPattern = strollPattern_Move;
			}
			else{
				owner.SetFaceDir(new Vector3(UnityEngine.Random.value-0.5f, -1f, 0).normalized);
				owner.Animator.Play("Idle");
				// Each new idle stretches the wait by 0 to 100%; for example, 2 becomes a value
				// between 2 and 4. The growth compounds until Enter resets it.
				idiotTime = idiotTime + UnityEngine.Random.value * idiotTime;
				strollPattern = strollPattern_Idle;
			}
		}
	}
	// ------------------------------------------------------------------
	public override void Exit(){
		owner.Animator.speed = CommonResources.GetTotalSpeedBuff();
	}
	// ------------------------------------------------------------------
	// Util
	// ------------------------------------------------------------------
	private void calcNewAroundPos(){
		Vector2 currPos = owner.transform.position;
		// LobbyFence packs x minimum, x maximum, y minimum and y maximum into one Vector4.
		if(spawnedPos.x < CommonResources.LobbyFence.x || 
			spawnedPos.x > CommonResources.LobbyFence.y ||
			spawnedPos.y < CommonResources.LobbyFence.z ||
			spawnedPos.y > CommonResources.LobbyFence.w ){
			// Outside the fence, the next point is 0.495 units (0.33 × 1.5) toward LobbyCenter.
			aroundPos = currPos + (((Vector2)CommonResources.LobbyCenter)-currPos).normalized * ZombieStateLobby_Stroll.aroundRange * 1.5f;
            // Moving spawnedPos means the next fence check uses the new point, so the zombie steps
            // inward until it wanders around a point inside.
            spawnedPos = aroundPos;
			outOfFence = true;
		}
		else{
			outOfFence = false;
			float diffX = (UnityEngine.Random.value-0.5f)*2;
			float diffY = (UnityEngine.Random.value-0.5f)*2;
			Vector3 around = new Vector3(diffX, diffY, 0) * ZombieStateLobby_Stroll.aroundRange;
			 // Inside the fence, the target lies within ±0.33 on each axis of spawnedPos, so the
			 // zombie stays near its anchor.
			 aroundPos = spawnedPos + around;
		}

		Vector2 pos = aroundPos - currPos;
		// The zombie faces the direction of its new target.
		owner.SetFaceDir(pos);
	}
	// ------------------------------------------------------------------
}
