/*
 * Drives one zombie through spawn, death, revival and head tracking. Awake caches the default
 * material, destroys holiday hats that are out of season, builds a look rig under the head,
 * indexes joints by name and puts armored zombies on ARMOR_LAYER. Each Kill variant detaches
 * armor, hands the pose to a pre-made ragdoll, then OnKilled deactivates the zombie and raises
 * onKilled. StartTurn records the layer that Rewind and Revive restore. UpdateBulletPositions and
 * LookDirection aim the head, blending in a rotate animation and feeding each head turn through
 * VectorUtils.MoveTowards with headRotationSpeed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Zombie : MonoBehaviour
{
	public GridPoint point { get; protected set; }

	/// <summary>
	/// Raised by OnKilled with this zombie, the bonus and the bonus position; every shown caller
	/// leaves the bonus at 0.
	/// </summary>
	public Action<Zombie, int, Vector3> onKilled;

	public const int DEFAULT_LAYER = 8;
	/// <summary>
	/// Being on this layer marks a zombie that still wears its armor; Hit drops it to
	/// DEFAULT_LAYER, and DetachArmor only frees pieces while it is set.
	/// </summary>
	public const int ARMOR_LAYER = 22;
	
	public ZombieJoint[] joints;
	public ArmorPiece[] armorPieces;
	public Collider[] colliders;
	public Animation zombieAnimation;
	public ZombieRagdoll ragdollPrefab;
	public ZombieFire fire;
	public SkinnedMeshRenderer meshRenderer;
	public Material highlightMaterial;
	public Vector3 pointsPosition;
	public SoundCollection zombieSounds;
	public Transform head;
	public Vector3 eyeRotationOffset;
	public Vector3 headRotationLimits;
	public Vector3 headRotationSpeed;
	public Color zombieColor;
	public Rigidbody halloweenHat;
	public GameObject christmasHat;
	public GameObject easterHat;
	public Transform jawBone;
	public Vector3 jawBoneHatRotation;

	[HideInInspector]
	public bool targeted;
	[HideInInspector]
	public UIPointDisplay pointDisplay;
	
	public int multiplier
	{
		// Doubles to 2 while LevelManager.rampage is on.
		get { return LevelManager.rampage ? 2 : 1; }
	}
	
	public ZombieRagdoll ragdoll
	{
		get;
		protected set;
	}

	protected Material _defaultMaterial;

	protected bool _dead;
	
	protected Dictionary<string, ZombieJoint> _organizedJoints;
	
	/// <summary>
	/// Layer captured by StartTurn; 0 means no turn has started, and Rewind then does nothing.
	/// </summary>
	protected int _previousTurnLayer;
	
	protected Transform _transform;
	
	protected Vector3 _defaultHeadEulers;
	/// <summary>
	/// Rotation amount follows the bullet's clamped sideways offset at 2 per second, and the weight
	/// ramps between 0 and 1 at 4 per second.
	/// </summary>
	protected float _previousRotationWeight;
	protected float _previousRotationAmount;
	/// <summary>
	/// Smoothed head local angles, kept non-negative after each step.
	/// </summary>
	protected Vector3 _previousHeadEulers;
	protected bool _viewedBullet;

	/// <summary>
	/// The look rig: _lookTransform is turned to face a target, and its child holds the head's
	/// rotation relative to that, so copying the child's rotation onto the head aims it.
	/// </summary>
	protected Transform _lookTransform;
	protected Transform _lookChild;

	private void Awake()
	{
		this._transform = this.transform;

		// Strips "(Clone)" from the instance name.
		this.gameObject.name = this.gameObject.name.Replace("(Clone)", string.Empty);
		this._defaultMaterial = this.meshRenderer.sharedMaterial;
		
		if (this.head != null)
		{
			this._defaultHeadEulers = this.head.localEulerAngles;
		}

		this.fire.Initialize();

		// Out-of-season hats are destroyed and their fields nulled, so later truth checks skip
		// them.
		if (!Holidays.isHalloween && this.halloweenHat)
		{
			Destroy(this.halloweenHat.gameObject);
			this.halloweenHat = null;
		}

		if (!Holidays.isChristmas && this.christmasHat)
		{
			Destroy(this.christmasHat.gameObject);
			this.christmasHat = null;
		}

		if (!Holidays.isEaster && this.easterHat)
		{
			Destroy(this.easterHat.gameObject);
			this.easterHat = null;
		}

		// The Halloween hat rides along kinematic, without collisions, until DetachArmor lets it
		// fall.
		if (this.halloweenHat)
		{
			this.halloweenHat.detectCollisions = false;
			this.halloweenHat.isKinematic = true;
		}

		if (this.head != null)
		{
			// The rig's forward is set to the head's right axis after the eye offset, and the
			// child takes the head's rotation, so that offset is kept in the child's local
			// rotation.
			Quaternion headRotationOffset = Quaternion.Euler(this.eyeRotationOffset);
			Matrix4x4 headMatrix = Matrix4x4.TRS(this.head.position, this.head.rotation * headRotationOffset, Vector3.one);

			this._lookTransform = new GameObject("_lookTransform").transform;
			this._lookChild = new GameObject("_lookChild").transform;
			this._lookChild.parent = this._lookTransform;
			this._lookTransform.parent = this._transform;

			this._lookTransform.position = this.head.position;
			this._lookTransform.forward = headMatrix.MultiplyVector(Vector3.right);

			this._lookChild.rotation = this.head.rotation;
		}
		
		this._organizedJoints = new Dictionary<string, ZombieJoint>(this.joints.Length);
		
		for (int i = 0; i < this.joints.Length; i++)
		{
			// Dictionary.Add throws if two joints share a jointName.
			this._organizedJoints.Add(this.joints[i].jointName, this.joints[i]);
		}

		if (this.armorPieces.Length > 0)
		{
			this.gameObject.layer = ARMOR_LAYER;
		}

		_TEMP_IL2CPPAnimationFix.AddAnimation(this.zombieAnimation);
	}

	/// <summary>
	/// Enables the main collider and makes a fresh, inactive ragdoll for the next death.
	/// </summary>
	public void Spawn(GridPoint p)
	{
		this.point = p;
		
		this.GetComponent<Collider>().enabled = true;

		this.CreateRagdoll();
	}
	
	public void PlayIdle()
	{
		// A random start time keeps idles out of step between zombies.
		this.zombieAnimation["idle_A"].normalizedTime = UnityEngine.Random.Range(0f, 1f);
		this.zombieAnimation.Play("idle_A");
	}
	
	/// <summary>
	/// Colliders stay off and the body holds the first spawn frame until FinalizeSpawn turns them
	/// back on.
	/// </summary>
	public void SetInSpawn()
	{
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}

		this.zombieAnimation.Stop();
		this.zombieAnimation["spawn"].clip.SampleAnimation(this.zombieAnimation.gameObject, 0f);
	}
	
	public void PlaySpawn()
	{
		this.zombieAnimation.Play("spawn");

		this.zombieAnimation["idle_A"].normalizedTime = UnityEngine.Random.Range(0f, 1f);
		this.zombieAnimation.PlayQueued("idle_A");
	}

	/// <summary>
	/// Sets the spawn state to speed -1 and starts it from the end, so it plays backwards.
	/// </summary>
	public void PlayReverseSpawn()
	{
		this.zombieAnimation["spawn"].speed = -1;
		this.zombieAnimation["spawn"].normalizedTime = 1f;
		this.zombieAnimation.Play("spawn");
	}
	
	/// <summary>
	/// DetachArmor runs before the layer change because it only frees armor pieces while the layer
	/// is still ARMOR_LAYER.
	/// </summary>
	public void Hit(BulletHitInfo b)
	{
		this.DetachArmor(b.force);
		this.zombieSounds.PlaySound("zombie_armor");
		this.gameObject.layer = DEFAULT_LAYER;
	}
	
	public void Kill(Vector3 p, Vector3 force)
	{
		// Ignores further kills once dead, until OnRevived clears the flag.
		if (this._dead)
			return;

		this.DetachArmor(force);
		
		this.zombieSounds.PlaySound("zombie_shoot");
		this.ragdoll.Activate(this._organizedJoints, p, force, this.zombieColor);

		this.OnKilled(Vector3.zero);
	}
	
	public void KillExpolosion(Vector3 p, float radius, float force)
	{
		if (this._dead)
			return;

		// Armor is pushed along the direction from the blast point to the zombie, scaled by force.
		this.DetachArmor((this._transform.position - p).normalized * force);
		
		this.zombieSounds.PlaySound("zombie_impact");
		this.ragdoll.Explode(this._organizedJoints, p, radius, force, this.zombieColor);

		SZ3Achievements.ExplodeZombie();

		this.OnKilled(Vector3.zero);
	}
	
	public void KillForce(Vector3 p, Vector3 force)
	{
		if (this._dead)
			return;

		this.DetachArmor(force);
		
		this.zombieSounds.PlaySound("zombie_impact");
		this.ragdoll.Activate(this._organizedJoints, p, force, this.zombieColor);

		SZ3Achievements.SmashZombie();
		// Only this kill passes the hit point as the bonus position; the others pass zero.
		this.OnKilled(p);
	}
	
	public void KillFire()
	{
		if (this._dead)
			return;

		SZ3Achievements.BurnZombie();

		// Armor gets a unit upward impulse, and the ragdoll is activated without force.
		this.DetachArmor(Vector3.up);
		
		this.ragdoll.Activate(this._organizedJoints);

		this.OnKilled(Vector3.zero);
	}

	public void Flame(Vector3 pos)
	{
		if (this._dead)
			return;

		this.fire.LightNearestNode(pos);
	}
	
	public void Recycle()
	{
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Restores the layer recorded by StartTurn, reactivating a hidden zombie into idle; armor is
	/// rewound only if it was on at turn start and is off now.
	/// </summary>
	public void Rewind()
	{
		if (this._previousTurnLayer == 0)
			return;

		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
			this.zombieAnimation.Play("idle_A");
		}

		if (this._previousTurnLayer == ARMOR_LAYER && this.gameObject.layer != ARMOR_LAYER)
		{
			for (int i = 0; i < this.armorPieces.Length; i++)
			{
				this.armorPieces[i].Rewind();
			}
		}
		
		this.gameObject.layer = this._previousTurnLayer;
	}
	
	/// <summary>
	/// Only acts on a dead zombie that has a ragdoll. It restores layer, armor and fire first, then
	/// the ragdoll reassembles and calls OnRevived.
	/// </summary>
	public void Revive()
	{
		if (!this._dead || !this.ragdoll)
			return;

		this.gameObject.layer = this._previousTurnLayer;

		if (this._previousTurnLayer == ARMOR_LAYER)
		{
			for (int i = 0; i < this.armorPieces.Length; i++)
			{
				this.armorPieces[i].Rewind();
			}
		}

		this.fire.OnZombieRevived(this._organizedJoints);

		this.ragdoll.Reassemble(this._organizedJoints, OnRevived);
	}

	public void ReleaseRagdoll()
	{
		if (this.ragdoll == null)
			return;

		this.ragdoll.Release();
	}

	public void UpdateHighlighted()
	{
		// A display left over from an earlier target is hidden once the zombie is no longer
		// targeted.
		if (!this.targeted && this.pointDisplay != null)
		{
			this.HidePointDisplay();
		}

		this.meshRenderer.sharedMaterial = this.targeted ? this.highlightMaterial : this._defaultMaterial;
	}

	public void HighlightMaterial(bool h)
	{
		this.meshRenderer.sharedMaterial = h ? this.highlightMaterial : this._defaultMaterial;
	}
	
	public Vector3 GetPointsPosition()
	{
		return this._transform.TransformPoint(this.pointsPosition);
	}
	
	public Vector3 GetBonusPosition()
	{
		// The bonus sits 2 local units above the points position.
		return this._transform.TransformPoint(this.pointsPosition + new Vector3(0f, 2f, 0f));
	}
	
	public void HidePointDisplay()
	{
		this.pointDisplay.Hide(OnHidePointDisplay);
	}

	public void StartTurn()
	{
		this._previousTurnLayer = this.gameObject.layer;
	}

	public void FinalizeSpawn()
	{
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = true;
		}
	}
	
	/// <summary>
	/// Chooses a blast reaction from the blast point in local x and y. When x dominates, negative x
	/// counts as front and a squared distance over 400 as far; otherwise positive y is top. Local
	/// (-25, 3) has squared distance 634, so it plays bomb_front_far.
	/// </summary>
	public void ExplosionReaction(Vector3 position)
	{
		Vector3 exPos = this._transform.InverseTransformPoint(position);
		exPos.z = 0f;

		string animationName = null;

		if (Mathf.Abs(exPos.x) > Mathf.Abs(exPos.y))
		{
			float sqrMag = Vector3.SqrMagnitude(exPos);

			if (exPos.x < 0f)
			{
				if (sqrMag > (20f * 20f))
				{
					animationName = "bomb_front_far";
				}
				else
				{
					animationName = "bomb_front_close";
				}
			}
			else if (sqrMag > (20f * 20f))
			{
				animationName = "bomb_back_far";
			}
			else
			{
				animationName = "bomb_back_close";
			}

		}
		else if (exPos.y > 0f)
		{
			animationName = "bomb_top";
		}
		else
		{
			animationName = "bomb_bottom";
		}
		
		AnimationState state = this.zombieAnimation[animationName];

		// Returns when this animation component has no state of that name.
		if (String.IsNullOrEmpty(animationName) || state == null)
		{
			return;
		}

		state.normalizedTime = 0f;

		this.zombieAnimation.Play(animationName, PlayMode.StopAll);
		// Idle is queued to resume at a random time after the reaction.
		this.zombieAnimation["idle_A"].normalizedTime = UnityEngine.Random.Range(0f, 1f);
		this.zombieAnimation.PlayQueued("idle_A");
	}

	/// <summary>
	/// Finds the bullet nearest the head by squared distance. With no bullets the distance stays at
	/// MaxValue, so the rotation blend decays and the head is not aimed.
	/// </summary>
	public void UpdateBulletPositions(List<BulletBase> bullets)
	{
		if (this.head == null)
			return;
		
		if (this.halloweenHat && this.jawBone)
		{
			this.jawBone.localEulerAngles = this.jawBoneHatRotation;
		}

		Vector3 bulletPosition = Vector3.zero;
		float bulletDistance = Single.MaxValue;

		for (int i = 0; i < bullets.Count; i++)
		{
			Vector3 checkBulletPosition = bullets[i].position;
			float checkBulletDistance = Vector3.SqrMagnitude(this.head.position - checkBulletPosition);

			if (checkBulletDistance < bulletDistance)
			{
				bulletPosition = checkBulletPosition;
				bulletDistance = checkBulletDistance;
			}
		}
		
		// The bullet is placed 5 units below the zombie's z before its local offset is measured.
		bulletPosition.z = this._transform.position.z - 5f;

		Vector3 bulletTransformPosition = this._transform.InverseTransformPoint(bulletPosition);

		// Reacts only within 20 local units on x and y, and within a squared head distance of 800
		// (about 28.3 units).
		if (Mathf.Abs(bulletTransformPosition.x) < 20f &&
			Mathf.Abs(bulletTransformPosition.y) < 20f &&
			bulletDistance < 800f
		)
		{
			float weight = Mathf.Clamp(bulletTransformPosition.x, -5f, 5f);
			float weightDelta = 2f * Time.deltaTime;

			// Moves the rotation amount toward the clamped offset by at most 2 per second, without
			// overshooting.
			if (weight > this._previousRotationAmount)
			{
				this._previousRotationAmount = Mathf.Min(this._previousRotationAmount + weightDelta, weight);
			}
			else
			{
				this._previousRotationAmount = Mathf.Max(this._previousRotationAmount - weightDelta, weight);
			}

			this._previousRotationWeight = Mathf.Min(this._previousRotationWeight + (4f * Time.deltaTime), 1f);
		}
		else
		{
			this._previousRotationAmount = Mathf.Max(this._previousRotationAmount - (2f * Time.deltaTime), 0f);
			this._previousRotationWeight = Mathf.Max(this._previousRotationWeight - (4f * Time.deltaTime), 0f);
		}

		AnimationState rotateAnimState = this.zombieAnimation["rotate"];

		// Samples rotate blended against idle at reduced weight, then restores both weights and
		// keeps idle playing, so the turn shows only in this sampled pose.
		if (rotateAnimState != null && this.zombieAnimation.IsPlaying("idle_A") && this._previousRotationWeight > 0)
		{
			rotateAnimState.normalizedTime = this._previousRotationAmount;
			rotateAnimState.weight = this._previousRotationWeight;
			rotateAnimState.enabled = true;
			
			this.zombieAnimation["idle_A"].weight = 1f - this._previousRotationWeight;
			this.zombieAnimation.Sample();
			this.zombieAnimation["idle_A"].weight = 1f;

			rotateAnimState.weight = 0f;
			rotateAnimState.enabled = false;
			
			this.zombieAnimation.Play("idle_A");
		}

		Vector3 currentHeadEulers = this.head.localEulerAngles;
		
		// Within 20 units the head aims straight at the bullet. After the first time,
		// _viewedBullet keeps the smoothed angles from resetting to the animated pose.
		if (bulletDistance < 20f * 20f)
		{
			Vector3 direction = (bulletPosition - this.head.position).normalized;
			this._lookTransform.forward = direction;
			this.head.rotation = this._lookChild.rotation;

			currentHeadEulers = this.head.localEulerAngles;
			this._viewedBullet = true;
		}
		else if (!this._viewedBullet)
		{
			this._previousHeadEulers = this.head.localEulerAngles;
		}

		Vector3 headMovement = currentHeadEulers - this._previousHeadEulers;


		// Wraps each difference into -180..180 so the head turns the short way; current 350
		// against previous 10 gives 340, which becomes -20.
		if (headMovement.x > 180f)
			headMovement.x -= 360f;
		if (headMovement.y > 180f)
			headMovement.y -= 360f;
		if (headMovement.z > 180f)
			headMovement.z -= 360f;

		if (headMovement.x < -180f)
			headMovement.x += 360f;
		if (headMovement.y < -180f)
			headMovement.y += 360f;
		if (headMovement.z < -180f)
			headMovement.z += 360f;


		headMovement = VectorUtils.MoveTowards(Vector3.zero, headMovement, this.headRotationSpeed);
		this._previousHeadEulers += headMovement;

		// Negative results are brought back into the 0..360 range.
		if (this._previousHeadEulers.x < 0f)
			this._previousHeadEulers.x += 360f;
		if (this._previousHeadEulers.y < 0f)
			this._previousHeadEulers.y += 360f;
		if (this._previousHeadEulers.z < 0f)
			this._previousHeadEulers.z += 360f;


		this.head.localEulerAngles = this._previousHeadEulers;
	}

	/// <summary>
	/// Same smoothing as UpdateBulletPositions, but it aims along dir unconditionally and with no
	/// range check.
	/// </summary>
	public void LookDirection(Vector3 dir)
	{
		if (this.head == null)
			return;

		Vector3 currentHeadEulers = this.head.localEulerAngles;
		this._lookTransform.forward = dir;
		this.head.rotation = this._lookChild.rotation;

		currentHeadEulers = this.head.localEulerAngles;
		this._viewedBullet = true;


		Vector3 headMovement = currentHeadEulers - this._previousHeadEulers;


		if (headMovement.x > 180f)
			headMovement.x -= 360f;
		if (headMovement.y > 180f)
			headMovement.y -= 360f;
		if (headMovement.z > 180f)
			headMovement.z -= 360f;

		if (headMovement.x < -180f)
			headMovement.x += 360f;
		if (headMovement.y < -180f)
			headMovement.y += 360f;
		if (headMovement.z < -180f)
			headMovement.z += 360f;


		headMovement = VectorUtils.MoveTowards(Vector3.zero, headMovement, this.headRotationSpeed);
		this._previousHeadEulers += headMovement;

		if (this._previousHeadEulers.x < 0f)
			this._previousHeadEulers.x += 360f;
		if (this._previousHeadEulers.y < 0f)
			this._previousHeadEulers.y += 360f;
		if (this._previousHeadEulers.z < 0f)
			this._previousHeadEulers.z += 360f;


		this.head.localEulerAngles = this._previousHeadEulers;
	}

	/// <summary>
	/// The Halloween hat is freed whenever it is present; armor pieces are freed only while the
	/// zombie is on ARMOR_LAYER.
	/// </summary>
	protected void DetachArmor(Vector3 force)
	{
		if (this.halloweenHat)
		{
			this.halloweenHat.detectCollisions = true;
			this.halloweenHat.isKinematic = false;
			this.halloweenHat.transform.parent = null;
			this.halloweenHat.AddForce(force, ForceMode.Impulse);
		}

		if (this.gameObject.layer != ARMOR_LAYER)
			return;

		for (int i = 0; i < this.armorPieces.Length; i++)
		{
			this.armorPieces[i].Detach(force);
		}
	}
	
	protected void OnKilled(Vector3 bonusPosition, int bonus = 0)
	{
		// Fire is handed the ragdoll's joints before the zombie is hidden.
		this.fire.OnZombieKilled(this.ragdoll.joints);

		this._dead = true;
		this.gameObject.SetActive(false);

		SZ3Achievements.KillZombie();

		if (this.onKilled != null)
		{
			this.onKilled(this, bonus, bonusPosition);
		}
	}

	/// <summary>
	/// Clears targeting and the point display, restores the default material, resumes idle, and
	/// makes a new ragdoll for the next death.
	/// </summary>
	protected void OnRevived()
	{
		this._dead = false;
		this.gameObject.SetActive(true);

		this.targeted = false;
		this.pointDisplay = null;

		this.UpdateHighlighted();

		this.zombieAnimation.Play("idle_A");

		this.CreateRagdoll();
	}
	
	protected void CreateRagdoll()
	{
		// The ragdoll is created at the zombie's position but left inactive until a kill activates
		// it.
		this.ragdoll = Instantiate(this.ragdollPrefab);
		this.ragdoll.transform.position = this._transform.position;
		this.ragdoll.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Callback from pointDisplay.Hide; drops the reference once hiding finishes.
	/// </summary>
	protected void OnHidePointDisplay()
	{
		this.pointDisplay = null;
	}
}
