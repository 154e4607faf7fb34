/*
 * A finite-state state that animates a freshly created lobby zombie. Enter spawns it at
 * NewbieStartTransform and aims it at a random point within 2 units of (0, 6). It sets a
 * randomized launch force and starts the Roll animation with the collider off. In the Roll phase,
 * Doing decays the force, moves and spins the zombie, and enables picking once the zombie rises
 * above NewbieBlockTransform. The Wakeup phase plays WakeUp once and subscribes to the animation
 * finish, which switches the owner to Lobby_Stroll. WaitForWake does nothing each frame.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ZombieStateLobby_Create : FSMState {
	// ------------------------------------------------------------------
	private enum Phase {
		Roll,
		Wakeup,
		WaitForWake
	}
	// ------------------------------------------------------------------
	private Vector3 targetPos = new Vector3(0,6,0);
	private const float targetRange = 2f;
	private const float launchForce = 7f;
	private const float breakForce = 2f;
	private const float wakeupSpeed = 0.1f;
	private const float recoverRotSpeed = 0.5f;
	// ------------------------------------------------------------------
	private Zombie zom;
	private Vector3 moveDir;
	private float allowPickHeight;
	private float moveForce;
	private Phase phase;
	// ------------------------------------------------------------------
	public ZombieStateLobby_Create(Zombie _owner) {
		this.owner = _owner;
		zom = _owner;
	}
	// ------------------------------------------------------------------
	public override void Enter() {
		// The zombie renders two orders higher while rolling. That boost is removed when it first
		// rises above the pick height.
		zom.GetComponent<SortingGroup>().sortingOrder += 2;
        
		targetPos.x += (Random.value-0.5f) * 2f * targetRange;
		targetPos.y += (Random.value-0.5f) * 2f * targetRange;

		Vector3 spawnPos = App.Instance.NewbieStartTransform.position;
		spawnPos.z = 0;
		this.allowPickHeight = App.Instance.NewbieBlockTransform.position.y;
		zom.transform.position = spawnPos;
		this.moveDir = (this.targetPos - spawnPos).normalized;
		zom.SetFaceDir(new Vector3((Random.value-0.5f)*0.7f, -1f, 0).normalized);
		// The launch force falls between 7 and 10.5.
		this.moveForce = (1 + Random.value * 0.5f) * launchForce;
        if (CommonResources.IsInOverloadProcess)
        {
            // The overload mode doubles the force and narrows the horizontal component; the
            // direction is not renormalized afterwards.
            this.moveForce *= 2;
            this.moveDir.x *= 0.66f;
        }
		owner.Animator.Play("Roll");
		zom.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		App.Instance.Sound.Fx.Play(eSFXType.UI,"UI_ZombieCreated" + Random.Range(0,3));
		zom.ZomCollider.enabled = false;

		this.phase = Phase.Roll;
	}
	// ------------------------------------------------------------------
	public override void Doing() {
		if(this.phase == Phase.Roll) {
			// The force decays exponentially at about e^(-2t). A force of 7 reaches 0.1 in about
			// 2.1 seconds, and 10.5 does so in about 2.3 seconds.
			this.moveForce -= Time.deltaTime * breakForce * moveForce;
			zom.transform.position += this.moveDir * moveForce * Time.deltaTime;
			float rotSpeed = 400f;
			// Above 0.5 the zombie spins at force × 400 degrees per second. Below that it slerps
			// back upright, and the slerp factor grows as the force approaches zero.
			if(this.moveForce > 0.5f) {
				float rot = this.moveForce * rotSpeed;
				rot *= Time.deltaTime;
				zom.transform.Rotate(Vector3.forward, rot);
			}

			else {
				float rot = (0.5f - this.moveForce) * rotSpeed * 0.25f;
				rot *= Time.deltaTime;
				zom.transform.rotation = Quaternion.Slerp(zom.transform.rotation, Quaternion.Euler(0f, 0f, 0f), rot);
			}

			if(this.moveForce <= wakeupSpeed) {
				this.moveForce = 0f;
				this.phase = Phase.Wakeup;
			}

			if(!zom.ZomCollider.enabled) {
				// The collider stays off until the zombie clears the block height, so it cannot be
				// picked mid-launch.
				if(zom.transform.position.y > this.allowPickHeight) {
					zom.ZomCollider.enabled = true;
					zom.GetComponent<SortingGroup>().sortingOrder -= 2;
				}
			}
		}
		else if(this.phase == Phase.Wakeup) {
			this.moveForce = 0f;
			zom.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			owner.Animator.Play("WakeUp");
			zom.ZomCollider.enabled = true;

			System.Action canceler = null;
			// The closure reads canceler, which is assigned before any callback can fire. The
			// handler ignores other finish events and unsubscribes itself after the Wakeup one.
			canceler = owner.OnFinishAnimeState.Subscribe(delegate(ePawnState state) {
				if(state != ePawnState.Wakeup) {
					return;
				}

				owner.SetCurrentState(ePawnState.Lobby_Stroll);
				canceler();
			});
			// Moving to WaitForWake keeps the WakeUp animation and the subscription from repeating
			// on later frames.
			this.phase = Phase.WaitForWake;
		}
	}
	// ------------------------------------------------------------------
	public override void Exit() {
	}
	// ------------------------------------------------------------------
}
