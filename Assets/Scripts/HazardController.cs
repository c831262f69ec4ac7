/*
 * Gives each hazard its damage, health and sounds, chosen in Start from hazardType and GameConfig,
 * then plays them out as the game runs. Bullet collisions lower health and trigger damage
 * animations and sounds until Death runs. Death disables the colliders and plays a dying sound,
 * then either destroys the object after a delay or fires a death animation. Update watches that
 * animation for its final state and then destroys the object. LateUpdate moves the hazard and
 * fades an audio source that ElectricArcOn borrows from the shared sound manager, and both Update
 * and LateUpdate do nothing while the InterfaceController reports a pause.
 */
using UnityEngine;

public class HazardController : MonoBehaviour {

	/// <summary>
	/// Damage handed out by GetDamage; Update forces it to zero once a non-bullet hazard has been
	/// destroyed.
	/// </summary>
	protected float collisionOutputDamage;
	protected GameObject Player;
	protected GameController gameController;
	protected InterfaceController interfaceController;
	/// <summary>
	/// Set when health runs out from a bullet hit or when the death animation reaches its last
	/// state; it keeps Death from being triggered twice by collisions.
	/// </summary>
	protected bool destroyed = false;
	public HazardType hazardType;
	public float speed = 0.0f;
	public bool hasDeathAnimation;
	public bool hasDamageAnimation;
	public bool hasDamage2Animation;
	public Animator AnimatorChild;
	/// <summary>
	/// Damage sound and its volume, picked in Start by hazardType; the clip stays null for
	/// ElectricWall and for both bullet types.
	/// </summary>
	private AudioClip sndDamaged = null;
	private float volSndDamaged = 1.0f;
	/// <summary>
	/// Audio source borrowed from the SoundSourceManager by ElectricArcOn; it must be handed back
	/// with ReleaseSource, which LateUpdate does when the player is 25 units or more away and
	/// OnDestroy does otherwise.
	/// </summary>
	private AudioSource m_oCapturedSource = null;
	/// <summary>
	/// Time of the last arc sound; starting at -20 lets the first ElectricArcOn play at once for
	/// clips up to 20 seconds long.
	/// </summary>
	private float fLastPlayAudio = -20.0f;
	private const string m_sXTPrefix = "HazardCtr";
	/// <summary>
	/// Health right after Start, used as the 100% mark for the damage-animation threshold in
	/// OnCollisionEnter2D.
	/// </summary>
	public float startHealth;
	public float health;

	void OnDestroy()
	{
		// Returns the borrowed source so the manager can hand it out again.
		if (m_oCapturedSource)
		{
			TPManagedDLL.Singleton<TPManagedDLL.SoundSourceManager>.Instance.ReleaseSource (m_oCapturedSource, true);
			m_oCapturedSource = null;
		}
	}

	protected void Start()
	{
		// These tag lookups run only once; Player's position and interfaceController are used
		// every frame afterwards, so objects tagged "Player" and "GameController" must exist when
		// the hazard starts.
		Player = GameObject.FindGameObjectWithTag("Player");
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		interfaceController = GameObject.FindGameObjectWithTag("GameController").GetComponent<InterfaceController>();

		// ElectricLight takes the animator from its first child directly; other types take the
		// first Animator on themselves or any child, and keep the Inspector value when none
		// exists.
		if (hazardType == HazardType.ElectricLight)
		{
			AnimatorChild = transform.GetChild(0).GetComponent<Animator>();
		}
		else if (GetComponentInChildren<Animator>() != null)
		{
			AnimatorChild = GetComponentInChildren<Animator>();
		}

		switch (hazardType)
		{
		case HazardType.GearSmall:
		case HazardType.GearMedium:
		case HazardType.GearBig:
			sndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.soundGearDamaged;
			volSndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundGearDamaged;
			break;

		case HazardType.EyeSmall:
		case HazardType.EyeBig:
			sndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.soundEyeDamaged;
			volSndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundEyeDamaged;
			break;

		case HazardType.Balloon:
			sndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.soundBalloonDamaged;
			volSndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundBalloonDamaged;
			break;

		case HazardType.ElectricLight:
			sndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.soundElectricLightDamaged;
			volSndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundElectricLightDamaged;
			break;

		case HazardType.ElectricWall:
			break;

		case HazardType.Wall:
			sndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.soundWallDamaged;
			volSndDamaged = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundWallDamaged;
			break;

		}
			
		// Each type reads its collision damage and health from GameConfig; the two bullet types
		// read only damage and keep health as set in the Inspector, and a type with no branch
		// keeps both values unchanged.
		if (hazardType == HazardType.Wall)
		{
			collisionOutputDamage = GameConfig.gameConfig.standardWallCollisionDamage;
			health = GameConfig.gameConfig.standardWallHealth;
		}
		else if (hazardType == HazardType.ElectricWall) {
			collisionOutputDamage = GameConfig.gameConfig.electricWallCollisionDamage;
			health = GameConfig.gameConfig.electricWallHealth;
		} else if (hazardType == HazardType.GearSmall) {
			collisionOutputDamage = GameConfig.gameConfig.gearSmallCollisionDamage;
			health = GameConfig.gameConfig.gearSmallHealth;
		} else if (hazardType == HazardType.GearMedium) {
			collisionOutputDamage = GameConfig.gameConfig.gearMediumCollisionDamage;
			health = GameConfig.gameConfig.gearMediumHealth;
		} else if (hazardType == HazardType.GearBig) {
			collisionOutputDamage = GameConfig.gameConfig.gearBigCollisionDamage;
			health = GameConfig.gameConfig.gearBigHealth;
		} else if (hazardType == HazardType.ElectricLight) {
			collisionOutputDamage = GameConfig.gameConfig.electricLightCollisionDamage;
			health = GameConfig.gameConfig.electricLightHealth;
		} else if (hazardType == HazardType.EyeSmall) {
			collisionOutputDamage = GameConfig.gameConfig.eyeSmallCollisionDamage;
			health = GameConfig.gameConfig.eyeSmallHealth;
		} else if (hazardType == HazardType.EyeBig) {
			collisionOutputDamage = GameConfig.gameConfig.eyeBigCollisionDamage;
			health = GameConfig.gameConfig.eyeBigHealth;
		} else if (hazardType == HazardType.Balloon) {
			collisionOutputDamage = GameConfig.gameConfig.balloonCollisionDamage;
			health = GameConfig.gameConfig.balloonHealth;
		} else if (hazardType == HazardType.EyeBullet) {
			collisionOutputDamage = GameConfig.gameConfig.eyeShootingDamage;
		}else if (hazardType == HazardType.BalloonBullet) {
			collisionOutputDamage = GameConfig.gameConfig.balloonShootingDamage;
		}

		// Taken after the type-specific health is set, so the percentage test in
		// OnCollisionEnter2D measures against the configured value.
		startHealth = health;
	}


	protected void Update ()
	{
		// While paused, neither the damage reset nor the death-animation check runs.
		if (interfaceController.IsGamePaused()) {
			return;
		}

		// Bullets keep their damage after being destroyed; any other hazard that has died stops
		// dealing damage from the next frame.
		if (hazardType != HazardType.EyeBullet && hazardType != HazardType.BalloonBullet && destroyed == true) {
			collisionOutputDamage = 0.0f;
		}

		if (hasDeathAnimation == true)
		{
			if (AnimatorChild != null)
			{
				// When layer 0 reaches the Destroy state, which the Death trigger leads to, the
				// object is removed; Death fires that trigger instead of destroying directly
				// whenever hasDeathAnimation is set.
				if (AnimatorChild.GetCurrentAnimatorStateInfo (0).fullPathHash == destroyedState) {
					destroyed = true;
					Destroy (this.gameObject);
				}
			}
			else if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash == destroyedState)
			{
				destroyed = true;
				Destroy(this.gameObject);
			}
		}
	}

	void LateUpdate()
	{
		// The Translate below moves a fixed amount per frame, not scaled by Time.deltaTime, so
		// Time.timeScale being zero would not stop it; this early return does.
		if (interfaceController.IsGamePaused()) {
			return;
		}

		//Translate in the direction specified on objects start rotation
		if ((speed > 0.0f) && (gameController.IsGameStarted()))
			transform.Translate (Vector3.left * speed);

		// Keeps the arc sound's volume tracking the player's distance: within 10 units it is 1,
		// and e.g. at 17.5 units (17.5 - 10) / 15 = 0.5 gives volume 0.5.
		if (m_oCapturedSource != null)
		{
			float distance = Vector3.Distance(Player.transform.position, this.gameObject.transform.position);
			if (distance < 25.0f)
			{
				distance -= 10.0f;
				float fVolumeNorm = 1.0f - Mathf.Max(0.0f, (distance / 15.0f));

				m_oCapturedSource.volume = fVolumeNorm;

			}
			else
			{
				// At 25 units or more the source goes back to the manager; the next ElectricArcOn
				// captures one again.
				TPManagedDLL.Singleton<TPManagedDLL.SoundSourceManager>.Instance.ReleaseSource(m_oCapturedSource, true);
				m_oCapturedSource = null;
			}
		}
	}

	#region ElectricArc
	/// <summary>
	/// Can be called repeatedly: it captures a source if none is held and replays the loop clip
	/// only once the last play's clip length has elapsed, so calls don't stack copies. Volume is
	/// the configured arc volume times the distance falloff LateUpdate uses, e.g. 0.8 × 0.5 = 0.4
	/// at 17.5 units; at 25 units or more nothing plays.
	/// </summary>
	public void ElectricArcOn()
	{
		TPManagedDLL.XTrace4.XTRACEF("Game", m_sXTPrefix, "ElectricArcOn LastPlayAudio={0} Time={1} Length={2}", fLastPlayAudio, Time.time,
			TPManagedDLL.Singleton<GameSounds>.Instance.soundElectricArcLoop.length);

		if (m_oCapturedSource == null)
			m_oCapturedSource = TPManagedDLL.Singleton<TPManagedDLL.SoundSourceManager>.Instance.CaptureSource();

		float distance = Vector3.Distance(Player.transform.position, this.gameObject.transform.position);

		TPManagedDLL.XTrace4.XTRACEF("Game", m_sXTPrefix, " Distance={0}", distance);

		if (distance < 25.0f)
		{
			distance -= 10.0f;
			float fVolumeNorm = 1.0f - Mathf.Max(0.0f, (distance / 15.0f));

			float fVolumeFinal = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundElectricArcLoop * fVolumeNorm;

			if ((m_oCapturedSource != null) &&
				(fLastPlayAudio + TPManagedDLL.Singleton<GameSounds>.Instance.soundElectricArcLoop.length <= Time.time))
			{
				fLastPlayAudio = Time.time;
				TPManagedDLL.XTrace4.XTRACEF("Game", m_sXTPrefix,
					":-ElectricArcOn PlayAudio Volumen={0} DistNorm={1}", fVolumeFinal, fVolumeNorm);
				m_oCapturedSource.PlayOneShot(TPManagedDLL.Singleton<GameSounds>.Instance.soundElectricArcLoop, fVolumeFinal);
			}
		}		
    }
    
    /// <summary>
    /// Plays through the manager's own one-shot, not the captured source, and leaves that source
    /// held.
    /// </summary>
    public void ElectricArcOff()
	{
		// Sonido de apagado
		TPManagedDLL.XTrace4.XTRACEX("Game", m_sXTPrefix, "ElectricArcOff");
		TPManagedDLL.Singleton<TPManagedDLL.SoundSourceManager>.Instance.PlayOneShoot(TPManagedDLL.Singleton<GameSounds>.Instance.soundElectricLightDamaged, TPManagedDLL.Singleton<GameSounds>.Instance.volSoundElectricLightDamaged);
	}
	#endregion

	/// <summary>
	/// While layer 0 is in the IDLE state the damage is 1.6 times the base, so 10 becomes 16; in
	/// any other state it is the base value.
	/// </summary>
	public float GetDamage()
	{
		if (AnimatorChild.GetCurrentAnimatorStateInfo (0).fullPathHash == lightonState) {
			return collisionOutputDamage * 1.6f;
		} else {
			return collisionOutputDamage;
		}
	}


	#region DEBUG
	void OnCollisionEnter2D(Collision2D other) {


		// Draws the other collider's world bounds as a red rectangle for half a second in the
		// Scene view; this has no effect on gameplay.
		Vector3 center = other.collider.bounds.center;
		Vector3 extents = other.collider.bounds.size*0.5f;

		// Calculate the required points
		Vector3 topLeft = center + new Vector3( -extents.x, extents.y);
		Vector3 topRight = center + new Vector3( extents.x, extents.y);
		Vector3 bottomRight = center + new Vector3( extents.x, -extents.y);
		Vector3 bottomLeft = center + new Vector3( -extents.x, -extents.y);


		// Draw the bounds of the colliding object
		Debug.DrawLine(topLeft, topRight, Color.red, 0.5f);
		Debug.DrawLine(topRight, bottomRight, Color.red, 0.5f);
		Debug.DrawLine(bottomRight, bottomLeft, Color.red, 0.5f);
		Debug.DrawLine(bottomLeft, topLeft, Color.red, 0.5f);

		// Bullets damage the hazard and kill it when its health runs out

		if (other.gameObject.tag == "Bullet") {

			// A missile hit zeroes health, so it kills in one hit regardless of remaining health.
			if (other.gameObject.GetComponent<MisilBehaviourScript> () != null) {
				health = 0.0f;
			}
		
			// A normal bullet takes the player's shooting damage times the config multiplier, e.g.
			// 5 × 2 = 10 off 30 health leaves 20.
			if (health > 0) {
				health = health - (gameController.GetPlayerShootingDamage () * GameConfig.gameConfig.playerShootingDamageMultiplier);
			}

			// The destroyed check keeps Death and its sound from running again when more bullets
			// land before the object is gone.
			if (health <= 0 && destroyed == false) {

				Death (0.0f, true);
				destroyed = true;
	
			} else {
				if (hasDamage2Animation) {
					// Below 34% of startHealth the second damage animation plays: with startHealth
					// 30, health 10 gives 33.3 and plays Damaged_2, while health 20 gives 66.7 and
					// plays Damaged.
					if ((health * 100) / startHealth < 34) {
						// ElectricLight uses AnimatorChild from its first child; other types fetch
						// the first Animator in their children again.
						if (hazardType == HazardType.ElectricLight) {
							AnimatorChild.SetTrigger ("Damaged_2");
						} else {
							GetComponentInChildren<Animator> ().SetTrigger ("Damaged_2");
						}
					} else {
					
						if (hazardType == HazardType.ElectricLight) {
							AnimatorChild.SetTrigger ("Damaged");
						} else {
							GetComponentInChildren<Animator> ().SetTrigger ("Damaged");
						}
					}
					TPManagedDLL.Singleton<TPManagedDLL.SoundSourceManager>.Instance.PlayOneShoot(sndDamaged, volSndDamaged);
					
				} else if (hasDamageAnimation) {
					if (hazardType == HazardType.ElectricLight) {
						AnimatorChild.SetTrigger ("Damaged");
					} else {
						GetComponentInChildren<Animator> ().SetTrigger ("Damaged");
					}
					TPManagedDLL.Singleton<TPManagedDLL.SoundSourceManager>.Instance.PlayOneShoot(sndDamaged, volSndDamaged);
				}
			}


		}
	}
	#endregion

	/// <summary>
	/// t is the delay before Destroy when there is no death animation; byabullet is not read here.
	/// Disabling the colliders first stops further collision callbacks from them.
	/// </summary>
	public void Death(float t, bool byabullet = false)
	{
		if (GetComponent<CircleCollider2D> () != null) {
			GetComponent<CircleCollider2D> ().enabled = false;		
		}

		if (GetComponent<BoxCollider2D> ()) {
			GetComponent<BoxCollider2D> ().enabled = false;
		}

		// ElectricWall and the bullet types have no case, so they pass a null clip at volume 0.
		AudioClip sndDying = null;
		float volSndDying = 0.0f;

		switch (hazardType)
		{
		case HazardType.GearSmall:
		case HazardType.GearMedium:
		case HazardType.GearBig:
			{
				sndDying = TPManagedDLL.Singleton<GameSounds>.Instance.soundGearDeath;
				volSndDying = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundGearDeath;
				break;
			}
		case HazardType.EyeSmall:
		case HazardType.EyeBig:
			{
				sndDying = TPManagedDLL.Singleton<GameSounds>.Instance.soundEyeDeath;
				volSndDying = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundEyeDeath;
				break;
			}
		case HazardType.Balloon:
			{
				sndDying = TPManagedDLL.Singleton<GameSounds>.Instance.soundBalloonDeath;
				volSndDying = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundBalloonDeath;
				break;
			}
		case HazardType.ElectricLight:
			{
				sndDying = TPManagedDLL.Singleton<GameSounds>.Instance.soundElectricLightDeath;
				volSndDying = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundElectricLightDeath;
				break;
			}
		case HazardType.ElectricWall:
			break;
		case HazardType.Wall:
			{
				sndDying = TPManagedDLL.Singleton<GameSounds>.Instance.soundWallDeath;
				volSndDying = TPManagedDLL.Singleton<GameSounds>.Instance.volSoundWallDeath;
				break;
			}
		}

		TPManagedDLL.Singleton<TPManagedDLL.SoundSourceManager>.Instance.PlayOneShoot(sndDying, volSndDying);

		// With a death animation, Update destroys the object once the Destroy state is reached, so
		// t is unused on that path.
		if (hasDeathAnimation == true)
		{
			if (hazardType == HazardType.ElectricLight) {
				AnimatorChild.SetTrigger ("Death");
			} else {
				GetComponentInChildren<Animator> ().SetTrigger ("Death");
			}
		}
		else
		{
			Destroy(this.gameObject,t);
		}		
	}

	/// <summary>
	/// Hashes of full state paths on the base layer, compared with fullPathHash of layer 0.
	/// </summary>
	static int destroyedState = Animator.StringToHash("Base Layer.Destroy");
	static int lightonState = Animator.StringToHash("Base Layer.IDLE");
}
