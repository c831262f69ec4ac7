/*
 * Runs the player in a side-scrolling runner. Awake sets the minimum, starting and maximum speed
 * from the current level number. Start sets up audio, the UI buttons, turbo sprites, the character
 * and vehicle skins, and cached components. Update speeds the player up, handles the shot cooldown
 * and reads the turbo key. FixedUpdate moves the player right, pushes it up while input is held
 * and keeps it between limitBottomY and limitTopY. Coins picked up in OnTriggerEnter2D fill a
 * turbo counter; MovePlayer marks turbo ready, ActivateTurbo starts the timer, and MovePlayer
 * counts it down and turns turbo off.
 */
using UnityEngine;
using Spine.Unity;
using TPManagedDLL;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Found by tag in Start and used by every per-frame method, so Start must run before Update,
	/// FixedUpdate or any trigger callback.
	/// </summary>
	private GameController gameController;

	/// <summary>
	/// Current forward speed in units per second. Update keeps it between m_fPlayerMinSpeed and
	/// m_fPlayerMaxSpeed, crashes scale it down and ActivateTurbo scales it up.
	/// </summary>
	private float fPlayerSpeed;

	private float m_fPlayerMinSpeed;
	private float m_fPlayerInitialSpeed;
	private float m_fPlayerMaxSpeed;

	/// <summary>
	/// UpPlayer overwrites this on every push, so the Inspector value is only a starting value.
	/// </summary>
	public float power;
	public float limitTopY;
	public float limitBottomY;
	/// <summary>
	/// UpPlayer ramps the upward force from initialPower to finalPower over the first second the
	/// climb input is held.
	/// </summary>
	public float initialPower;
	public float finalPower;

	/// <summary>
	/// Seconds the climb input has been held, capped at 1 by UpPlayer and reset to 0 by FixedUpdate
	/// when the input is released.
	/// </summary>
	private float accelerationTime;

	private Button ShootButton;
	public Transform ShootPosition;
	public GameObject BulletPrefab;
	public GameObject MissilePrefab;
	public GameObject LaserPrefab;
	public float fireRate;
	/// <summary>
	/// Time.time of the last shot. A value of 0 means no shot yet and lets the first shot skip the
	/// cooldown.
	/// </summary>
	private float shootingTime;

	/// <summary>
	/// Edge detector: holding fire gives one shot, and this is cleared only when every fire input
	/// is released.
	/// </summary>
	private bool bFireWasPressedLastFrame = false;

	private InterfaceController interfaceController;

	private AudioSource oAudioSourceMoto;
	private AudioSource oAudioSourcePlayerSFX;

	[Header ("Turbo Settings")]
	public float turboFactor;
	public float turboDuration;
	public int kNCoinsToEnableTurbo = 50;
	/// <summary>
	/// Seconds of turbo left. A value above 0 means turbo is running; Start sets it to -1 and a
	/// crash sets it to 0.
	/// </summary>
	private float turboTimer;

	private Button TurboButton;
	private UnityEngine.UI.Image oTurboButtonImage;
	private UnityEngine.UI.Image oTurboButtonImageMask;

	private TrailRenderer m_oTrailRendererTurbo = null;

	/// <summary>
	/// Each Coin adds 1 and each CoinPunk adds 5. MovePlayer resets it to 0 when turbo ends, so
	/// coins taken during turbo don't count towards the next one.
	/// </summary>
	private int iNCoinsGotToEnableTurbo = 0;

	private bool bTurboIsOn = false;
	private bool bTurboIsReady = false;

	private Sprite oSpriteTurboOn;
	private Sprite oSpriteTurboOff;
	private Sprite oSpriteTurboReady;

	public float fOutlineFXMaxSize = 15.0f;
	public float fOutlineFXSpeed = 50.0f;
	/// <summary>
	/// Pulse phase of the turbo button outline. It grows over time and wraps to 0 in MovePlayer.
	/// </summary>
	private float fOutlineCurrentSize = 0.0f;

	[HideInInspector] public bool gameOverOn;

	private int iCurrentRyana;
	private int iCurrentMoto;

	private Object oBrilloCogeCoinPunk;
	private Object oBrilloCogeCoin;

	private Object oExplo0Anim;

	const string m_sXTPrefix = "PlayerController";

	/// <summary>
	/// Hash of the full state path. Update compares it with the animator's current state to detect
	/// that the death animation has started.
	/// </summary>
	private static int gameoverState = Animator.StringToHash("Base Layer.GameOver");

	private Rigidbody2D m_oRigidBody2D;

	private Animator m_oAnimator;

	private Transform m_oTransform;

	private void Awake () {
		XTrace4.XTRACEX ("Game", m_sXTPrefix, ":- PlayerController::Awake()");

		// Scrolling
		((CameraController)Camera.main.GetComponent (typeof(CameraController))).enabled = true;

		// Velocidades
		float fLevelAdvance = Mathf.Min (5.0f, Mathf.Max (0.0f, TPGameManager.GetCurrentLevelNumber ()));
		// Example: level 2 gives min 4, initial 6, max 4+5+4=13. Levels above 5 are treated as 5
		// (min 5.5, initial 7.5, max 20.5), and negative levels as 0 (min 3, initial 5, max 8).
		float fMinSpeed = 3.0f + fLevelAdvance * 0.5f;
		m_fPlayerMinSpeed = fMinSpeed;
		m_fPlayerInitialSpeed = fMinSpeed + 2.0f;
		m_fPlayerMaxSpeed = fMinSpeed + 5.0f + fLevelAdvance * 2.0f;;

		XTrace4.XTRACEX ("Game", m_sXTPrefix, "#< PlayerController::Awake()");
	}

	private void Start () {
		XTrace4.XTRACEX ("Game", m_sXTPrefix, "=> PlayerController::Start()");
		
		oAudioSourceMoto =  GetComponent<AudioSource>();

		// A second source, added at runtime, carries the turbo and damage clips so they don't
		// replace the looping motor clip on oAudioSourceMoto.
		oAudioSourcePlayerSFX = gameObject.AddComponent<AudioSource>();

		// PlayerPrefs.GetInt returns 0 when the key is missing, so both sources stay muted unless
		// "Sound" was saved as exactly 1.
		if (PlayerPrefs.GetInt ("Sound") != 1) {
			oAudioSourceMoto.mute = true;
			oAudioSourcePlayerSFX.mute = true;
		}

		shootingTime = 0.0f;
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		if (gameController == null) {
			XTrace4.XTRACEX(XTrace4.EVerbosity.Fatal, "Game", m_sXTPrefix, "#!No encuentro el objeto con el tag 'GameController'");
		}

		// SetMotoRyanaSkin reads gameController's atlas arrays, so it must run after
		// gameController is assigned above.
		int iNRyana=TPGameManager.GetPlayerModelSelected();
		int iNMoto = TPGameManager.GetPlayerVehicleSelected();
		SetMotoRyanaSkin(iNRyana, iNMoto);

		// Kept kinematic, so gravity doesn't act, until FixedUpdate switches the body to dynamic
		// once the game has started.
		GetComponent<Rigidbody2D> ().isKinematic = true;

		interfaceController = GameObject.FindGameObjectWithTag("GameController").GetComponent<InterfaceController>();

		XTrace4.XTRACEX ("Game", m_sXTPrefix, "interfaceController " + interfaceController.ToString ());

		fPlayerSpeed = m_fPlayerInitialSpeed;

		ShootButton = GameObject.Find("Button Shoot").GetComponent<Button>();

		TurboButton = GameObject.Find ("Button Turbo").GetComponent<Button> ();
		// Picked by position in GetComponentsInChildren, which also counts an Image on the button
		// itself. Reordering the button's children changes which image is the icon (index 2) and
		// which is the pulsing mask (index 1).
		oTurboButtonImage = TurboButton.GetComponentsInChildren<UnityEngine.UI.Image> () [2];
		oTurboButtonImageMask = TurboButton.GetComponentsInChildren<UnityEngine.UI.Image> () [1];

		oSpriteTurboOn = Resources.Load<Sprite> ("TurboTextures/turboOn");
		oSpriteTurboOff = Resources.Load<Sprite> ("TurboTextures/turboOff");
		oSpriteTurboReady = Resources.Load<Sprite> ("TurboTextures/turboReady");
		bTurboIsOn = false;
		bTurboIsReady= false;
		iNCoinsGotToEnableTurbo = 0;
		// A negative timer keeps MovePlayer out of the turbo-running branch, so the button starts
		// in the dim charging state.
		turboTimer = -1.0f;
		oTurboButtonImage.sprite = oSpriteTurboOff;
		oTurboButtonImage.color = new Color (1.0f, 1.0f, 1.0f, 0.2f);

		fOutlineCurrentSize = 0.0f;
		oTurboButtonImageMask.transform.localScale = Vector3.one;
		oTurboButtonImageMask.color = new Color (1.0f, 1.0f, 0.4f, 0.1f);

		oBrilloCogeCoinPunk = Resources.Load ("UI/brilloCogeMonedaPunk", typeof(GameObject));
		oBrilloCogeCoin = Resources.Load ("UI/brilloCogeMoneda", typeof(GameObject));
		oExplo0Anim = Resources.Load ("Explosions/explosion0", typeof(GameObject));

		// Turbo trail
		m_oTrailRendererTurbo = GetComponent<TrailRenderer> ();
		if (m_oTrailRendererTurbo) {
			m_oTrailRendererTurbo.enabled = false;
			m_oTrailRendererTurbo.Clear ();
		}

		m_oTransform = GetComponent<Transform> ();
		m_oRigidBody2D = GetComponent<Rigidbody2D> ();
		m_oAnimator = GetComponentInChildren<Animator>();

		XTrace4.XTRACEX ("Game", m_sXTPrefix, "#><<<<<<<<< PlayerController::Start()");
	}

	/// <summary>
	/// Puts the chosen vehicle atlas in slot 1 and the character atlas in slot 2 of the Spine
	/// skeleton data. Indices past the end of an array, or null entries, fall back to index 0 with
	/// a logged error. The change is written into the SkeletonDataAsset itself, so anything else
	/// using that asset sees the same atlases.
	/// </summary>
	private void SetMotoRyanaSkin (int iNRyana, int iNMoto) {
		if (iNRyana >= gameController.atlasAssetsRyana.Length) {
			XTrace4.XTRACEX (XTrace4.EVerbosity.Error, "Game", m_sXTPrefix, "#!ERROR: NSkinRyana: " + iNRyana.ToString () + "TotalSkins: " + gameController.atlasAssetsRyana.Length.ToString ());
			iNRyana = 0;
		}
		if (iNMoto >= gameController.atlasAssetsMotos.Length) {
			XTrace4.XTRACEX (XTrace4.EVerbosity.Error, "Game", m_sXTPrefix, "#!ERROR: NSkinMoto: " + iNMoto.ToString () + "TotalSkins: " + gameController.atlasAssetsMotos.Length.ToString ());
			iNMoto = 0;
		}
		XTrace4.XTRACEX ("Game", m_sXTPrefix, "==Seleccionando Atlas de Ryana: " + iNRyana.ToString () + " y de Moto: " + iNMoto.ToString ());

		SkeletonAnimator oSkeletonAnimator;
		oSkeletonAnimator = GetComponentInChildren<SkeletonAnimator> ();

		SkeletonDataAsset oSkeletonDataAsset = oSkeletonAnimator.skeletonDataAsset;

		oSkeletonDataAsset.atlasAssets [1] = gameController.atlasAssetsMotos[iNMoto];
		oSkeletonDataAsset.atlasAssets [2] = gameController.atlasAssetsRyana [iNRyana];
		
		if (oSkeletonDataAsset.atlasAssets [1] == null) {
			XTrace4.XTRACEF ("Game", m_sXTPrefix, "#? El atlas de la moto {0} no existe", iNMoto.ToString ());
			oSkeletonDataAsset.atlasAssets [1] = gameController.atlasAssetsMotos [0];
		}

		if (oSkeletonDataAsset.atlasAssets [2] == null) {
			XTrace4.XTRACEF ("Game", m_sXTPrefix, "#? El atlas de Ryana {0} no existe", iNRyana.ToString ());
			oSkeletonDataAsset.atlasAssets [2] = gameController.atlasAssetsRyana [0];
		}
		
		// The cached skeleton data is cleared and then rebuilt so the new atlases take effect. The
		// animator is re-initialized afterwards so it uses the rebuilt data.
		oSkeletonDataAsset.Clear ();
		oSkeletonDataAsset.GetSkeletonData (true);
		
		oSkeletonAnimator.Initialize (true);
	}

	public float GetSpeed () {
		return fPlayerSpeed;
	}

	public float GetMinSpeed () {
		return m_fPlayerMinSpeed;
	}

	public float GetInitialSpeed () {
		return m_fPlayerInitialSpeed;
	}

	public bool IsTurboReady () {
		return bTurboIsReady;
	}

	void Update () {
		// Do nothing if the Game hasn't started yet or if game is paused
		if (!gameController.IsGameStarted() || interfaceController.IsGamePaused())
			return;

		// Notificar al sistema de GameOver
		if (m_oAnimator.GetCurrentAnimatorStateInfo (0).fullPathHash == gameoverState && !gameOverOn) {
			
			// gameOverOn makes this block run once. Later frames return at the check below.
			gameController.GameOver (true);

			gameOverOn = true;

			oAudioSourceMoto.Stop();
			oAudioSourcePlayerSFX.Stop();
		}

		// Do nothing if game over is on
		if (gameOverOn)
			return;

		//
		// Movements
		//
		float fTime = Time.time;

		float fAcceleration = 0.05f;
		// Acceleration is higher near the minimum speed: Lerp(0.05, 0.15, closeness). At min 3,
		// speed 3 gives 0.15 per second, speed 4.5 gives 0.10, and speed 6 or more gives 0.05.
		// This clamp to the maximum also pulls back the extra speed ActivateTurbo adds.
		float fCloseness = 1.0f - Mathf.Min (1.0f, ((fPlayerSpeed - m_fPlayerMinSpeed) / 3.0f));
		fAcceleration = Mathf.Lerp (fAcceleration, fAcceleration * 3.0f, fCloseness);
		fPlayerSpeed += fAcceleration * Time.deltaTime;
		fPlayerSpeed = Mathf.Min (fPlayerSpeed, m_fPlayerMaxSpeed);
		fPlayerSpeed = Mathf.Max (fPlayerSpeed, m_fPlayerMinSpeed);

		// Shoot
		if (!Input.GetButton("Fire") && !Input.GetKey("space") && !Input.GetButton("x360 Button B")) {
			bFireWasPressedLastFrame = false;
		}

		// Turbo ON: no shooting allowed!
		if (turboTimer <= 0.0f) {

			// The cooldown has passed when fireRate seconds have gone by since shootingTime, or no
			// shot has been fired yet. The Shoot button is enabled or disabled to match.
			if ((fTime - shootingTime > fireRate) || (shootingTime == 0.0f)) {
				
				// Enable Shoot button
				if (!ShootButton.interactable) {
					ShootButton.interactable = true;
				}
				
				if (!bFireWasPressedLastFrame) {
					if (Input.GetButton("Fire") || Input.GetKey ("space") || Input.GetButton ("x360 Button B")) {
						bFireWasPressedLastFrame = true;
						// Shoot checks the turbo and cooldown conditions again before it spawns
						// anything.
						Shoot (true);
					}
				}
				
			} else if (ShootButton.interactable) {
				// Disable Shoot button
				ShootButton.interactable = false;
			}
		}

		// Activación del turbo
		if (bTurboIsReady) {
			if (Input.GetKey (KeyCode.V) || Input.GetButton ("x360 Button X")) {
				// ActivateTurbo clears bTurboIsReady, so holding V or X triggers it only once.
				ActivateTurbo ();
			}
		}
	}

	private void FixedUpdate() {
		// Do nothing if the Game is paused or game over is on
		if (!gameController.IsGameStarted() || interfaceController.IsGamePaused() || gameOverOn) {
			ClampPlayerPosition ();
			return;
		}

		if (!gameController.IsGameStarted()) {
			if (!m_oRigidBody2D.isKinematic) {
				// Make sure the body is not affected by force of gravity
				m_oRigidBody2D.isKinematic = true;
			}
			return;
		} else {
			// Makes the body dynamic again so gravity and UpPlayer's force affect it while the
			// game runs.
			if (m_oRigidBody2D.isKinematic) {
				// Make sure the body is affected by force of gravity
				m_oRigidBody2D.isKinematic = false;
			}
		}

		// Horizontal movement and the turbo state machine run before the vertical input is
		// handled.
		MovePlayer();

		// Evitar movimientos de subidas en la fase de intro
		if (gameController.IsGameStarted()) {
			// Climb input is a touch on the left two thirds of the screen, W, Up arrow or pad
			// button A.
			if (IsThereATouch() == 1 || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || Input.GetButton("x360 Button A") == true) {
				if (GameSounds.Instance.soundPlayerUp != null) {
					// The climb sound plays only when "Up" was false, meaning on the first physics
					// step of a press.
					if (!m_oAnimator.GetBool ("Up")) {
						SoundSourceManager.Instance.PlayOneShoot (GameSounds.Instance.soundPlayerUp, GameSounds.Instance.volSoundPlayerUp);
					}
				}
				UpPlayer ();

				m_oAnimator.SetBool ("Up", true);
				// Clears any pending Fall trigger so it can't fire after the climb has started.
				m_oAnimator.ResetTrigger ("Fall");
			} else {
				// Starts the looping idle motor clip only outside turbo, when nothing is playing
				// and the idle clip isn't already loaded.
				if (turboTimer <= 0.0f && !oAudioSourceMoto.isPlaying && oAudioSourceMoto.clip != GameSounds.Instance.soundPlayerIdle) {
					oAudioSourceMoto.clip = GameSounds.Instance.soundPlayerIdle;
					oAudioSourceMoto.volume = GameSounds.Instance.volSoundPlayerIdle;
					oAudioSourceMoto.loop = true;
					oAudioSourceMoto.Play ();
				}
				m_oAnimator.SetBool ("Up", false);
				m_oAnimator.SetTrigger ("Fall");

				if (m_oRigidBody2D.velocity.y > 0) {
					// Takes 0.5 off upward velocity each physics step after the input is released,
					// so the player stops rising sooner than with gravity alone.
					m_oRigidBody2D.velocity = new Vector2 (m_oRigidBody2D.velocity.x, m_oRigidBody2D.velocity.y - 0.5f);
				}
				accelerationTime = 0.0f;
			}
		}
		ClampPlayerPosition ();
	}

	private int IsThereATouch() {
		
		// IsThereATouch()
		if (Input.touchCount > 0) {
			// Only the first touch counts. On a 1920-pixel-wide screen, x below 1280 returns 1.
			if ((Screen.width / 1.5) > Input.touches [0].position.x) {
				return 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Turbo state machine with four branches: running (count down, pulse at half size), just ended
	/// (reset visuals and coin count), charging (fade in with coins), and ready (full-size pulse).
	/// After the branches it moves the transform right.
	/// </summary>
	private void MovePlayer () {
		float fLocalTurboFactor = 1.0f;
		if (turboTimer > 0.0f) {
			fLocalTurboFactor = turboFactor;

			turboTimer -= Time.deltaTime;

			// Brings the visuals in line if the timer is positive but the on flag is not set.
			if (!bTurboIsOn) {
				GetComponentInChildren<Animator> ().SetBool ("Turbo", true);

				XTrace4.XTRACEX ("Game", m_sXTPrefix, "#? Turbo timer>0 sin turbo a on? ESTO NO DEBERIA PASAR (Checkear)");

				bTurboIsOn = true;
				bTurboIsReady = false;
				oTurboButtonImage.sprite = oSpriteTurboOn;
				fOutlineCurrentSize = 0.0f;
				SetTurboImageOutlineFX (fOutlineFXMaxSize);

				if (m_oTrailRendererTurbo) {
					m_oTrailRendererTurbo.Clear ();
					m_oTrailRendererTurbo.enabled = true;
				}
			}

			// The pulse grows by fOutlineFXSpeed*10 per second and wraps to 0 once it passes half
			// the maximum size.
			fOutlineCurrentSize += Time.deltaTime * fOutlineFXSpeed * 10.0f;
			if (fOutlineCurrentSize > fOutlineFXMaxSize * 0.5f) {
				fOutlineCurrentSize = 0.0f;
			}

			SetTurboImageOutlineFX (fOutlineFXMaxSize * 0.5f);
		} else if (bTurboIsOn) {
			GetComponentInChildren<Animator> ().SetBool ("Turbo", false);

			oTurboButtonImage.sprite = oSpriteTurboOff;
			fOutlineCurrentSize = 0.0f;
			SetTurboImageOutlineFX (fOutlineFXMaxSize);

			if (m_oTrailRendererTurbo) {
				m_oTrailRendererTurbo.enabled = false;
				m_oTrailRendererTurbo.Clear ();
			}

			bTurboIsOn = false;
			bTurboIsReady = false;
			// The counter is emptied, so turbo has to be refilled from zero.
			iNCoinsGotToEnableTurbo = 0;
			XTrace4.XTRACEX ("Game", m_sXTPrefix, "=-TURBO: Set turbo to OFF");
		} else if (!bTurboIsReady) {
			if (iNCoinsGotToEnableTurbo >= kNCoinsToEnableTurbo) {
				bTurboIsReady = true;
				oTurboButtonImage.sprite = oSpriteTurboReady;
				oTurboButtonImage.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				XTrace4.XTRACEX ("Game", m_sXTPrefix, "=-TURBO: Set turbo to READY");
			} else {
				// Menos brillo proporcional a las monedas que vas cogiendo
				float fAlpha = Mathf.Max (0.2f, (float)iNCoinsGotToEnableTurbo / kNCoinsToEnableTurbo);
				oTurboButtonImage.color = new Color (1.0f, 1.0f, 1.0f, fAlpha);
			}
		} else {
			fOutlineCurrentSize += Time.deltaTime * fOutlineFXSpeed * 10.0f;
			if (fOutlineCurrentSize > fOutlineFXMaxSize) {
				fOutlineCurrentSize = 0.0f;
			}

			SetTurboImageOutlineFX (fOutlineFXMaxSize);
		}

		// Move character
		transform.Translate (Vector2.right * fPlayerSpeed * Time.deltaTime * fLocalTurboFactor);
	}

	private void SetTurboImageOutlineFX (float fFXMaxSize) {
		// Scale grows with the capped phase. Example: phase 10 with maximum 15 gives scale 1 +
		// 10/50 = 1.2.
		float fScale = 1.0f + Mathf.Min (fOutlineCurrentSize, fFXMaxSize) / 50.0f;
		oTurboButtonImageMask.transform.localScale = new Vector3 (fScale, fScale);

		// Mask color
		float fMaskAlpha = Mathf.Min (1.0f, (fOutlineCurrentSize * 4.0f) / fFXMaxSize);

		if ((fOutlineCurrentSize / fFXMaxSize) > 0.75f) {
			fMaskAlpha = 1.0f - (((fOutlineCurrentSize / fFXMaxSize) - 0.75f) / 0.25f);
		}

		// Green equals alpha, so the mask shades from red towards yellow as it grows brighter.
		oTurboButtonImageMask.color = new Color (1.0f, fMaskAlpha, 0.0f, fMaskAlpha);
	}

	private void UpPlayer () {
		// power is computed before accelerationTime grows, so the first step of a press pushes
		// with initialPower. The force is added on each physics step the input is held.
		power = Mathf.Lerp (initialPower, finalPower, accelerationTime);
		accelerationTime += Time.deltaTime;
		if (accelerationTime > 1.0f) {
			accelerationTime = 1.0f;
		}
		m_oRigidBody2D.AddForce(Vector2.up * power);
	}

	/// <summary>
	/// Passes button=true so the shot goes through the same turbo and cooldown checks as keyboard
	/// input.
	/// </summary>
	public void ShootByButton() {
		Shoot(true);
	}

	public void Shoot(bool button = false, bool combo = false) {
		// Do nothing if the Game hasn't started yet
		if (!gameController.IsGameStarted())
			return;

		if (button) {
			// While the missile power-up is active, MissilePrefab replaces BulletPrefab.
			bool bMissile = GameController.powerUpsManager.IsMissilePowerUpActive();
			GameObject oShotPrefab = bMissile ? MissilePrefab : BulletPrefab;

			float fTime = Time.time;
			if ((turboTimer <= 0.0f) && ((fTime - shootingTime > fireRate) || (shootingTime == 0.0f))) {
				GetComponentInChildren<Animator> ().SetTrigger ("Attack");

				SoundSourceManager.Instance.PlayOneShoot (GameSounds.Instance.soundPlayerShoot, GameSounds.Instance.volSoundPlayerShoot);
				shootingTime = fTime;

				GameObject Shoot = Instantiate(oShotPrefab, ShootPosition.position, Quaternion.identity);

				// Impulso en X (cubrir el lag de los proyectiles)
				float fShootForceX = 150.0f;
				// The shot is pushed to the right as soon as it spawns, so it keeps ahead of the
				// moving player.
				Shoot.GetComponent<Rigidbody2D>().AddForce(Vector2.right * fShootForceX);
			}
		}
	}
	
	/// <summary>
	/// Does not check bTurboIsReady itself; Update calls it only when turbo is ready.
	/// </summary>
	public void ActivateTurbo () {
		XTrace4.XTRACEX ("Game", m_sXTPrefix, "==ActivateTurbo");

		// Start animation
		GetComponentInChildren<Animator>().SetBool ("Turbo", true);
		
		// Turbo Settings
		turboTimer = turboDuration;
		
		oTurboButtonImage.sprite = oSpriteTurboOn;
		oTurboButtonImage.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		fOutlineCurrentSize = 0.0f;
		SetTurboImageOutlineFX (fOutlineFXMaxSize);

		if (m_oTrailRendererTurbo) {
			// The trail is cleared before it is enabled so it doesn't draw a streak from old
			// positions.
			m_oTrailRendererTurbo.Clear ();
			m_oTrailRendererTurbo.enabled = true;
		}

		// Sonido
		if (GameSounds.Instance.soundPlayerTurbo != null) {
			oAudioSourcePlayerSFX.clip = GameSounds.Instance.soundPlayerTurbo;
			oAudioSourcePlayerSFX.volume = GameSounds.Instance.volSoundPlayerTurbo;
			oAudioSourcePlayerSFX.Play();
		}
		bTurboIsOn = true;
		bTurboIsReady = false;

		// Example: speed 6 with initial 5 becomes max(9, 7.5) = 9. If that exceeds
		// m_fPlayerMaxSpeed, the next Update clamps it (to 8 at level 0).
		fPlayerSpeed = Mathf.Max (fPlayerSpeed * 1.5f, m_fPlayerInitialSpeed * 1.5f);
	}

	private void ClampPlayerPosition () {
		// The bottom check uses <= and the top check uses >. Touching a limit puts Y back on it,
		// stops vertical motion and spin, and sets the animator flag for that edge.
		if (m_oTransform.position.y <= limitBottomY) {
			m_oTransform.position = new Vector3(m_oTransform.position.x, limitBottomY, m_oTransform.position.z);
			m_oRigidBody2D.velocity = new Vector2(m_oRigidBody2D.velocity.x, 0);

			m_oRigidBody2D.angularVelocity = 0.0f;

			m_oAnimator.SetBool("BottomY", true);
			m_oAnimator.SetBool("TopY", false);

		} else if (m_oTransform.position.y > limitTopY) {
			m_oTransform.position = new Vector3(m_oTransform.position.x, limitTopY, m_oTransform.position.z);
			m_oRigidBody2D.velocity = new Vector2(m_oRigidBody2D.velocity.x, 0);

			m_oRigidBody2D.angularVelocity = 0.0f;

			m_oAnimator.SetBool("BottomY", false);
			m_oAnimator.SetBool("TopY", true);
		} else {
			
			m_oAnimator.SetBool("BottomY", false);
			m_oAnimator.SetBool("TopY", false);
		}

		// No movements on X ever
		Vector2 velocity = m_oRigidBody2D.velocity;
		velocity.x=0.0f;
		m_oRigidBody2D.velocity = velocity;

		// The body sleeps while paused and is woken again on the first call after the game
		// resumes.
		if (interfaceController.IsGamePaused()) {
			m_oRigidBody2D.Sleep ();
		} else {
			m_oRigidBody2D.WakeUp ();
		}
	}

	// Trigger Coger monedas en RunLevel1
	private void OnTriggerEnter2D(Collider2D other) {
		// Expects every trigger to have a BoxCollider2D; the corner points are used only for the
		// debug outline drawn for Message objects.
		Vector3 center = other.GetComponent<BoxCollider2D>().bounds.center;
		Vector3 extents = other.GetComponent<BoxCollider2D>().bounds.size * 0.5f;
		Vector3 center_point_UP_LEFT = center + new Vector3(-extents.x, extents.y);
		Vector3 center_point_UP_RIGHT = center + new Vector3(extents.x, extents.y);
		Vector3 center_point_DOWN_RIGHT = center + new Vector3(extents.x, -extents.y);
		Vector3 center_point_DOWN_LEFT = center + new Vector3(-extents.x, -extents.y);
		Vector3 scale = new Vector3 (1.0f, 1.0f);

		if (other.gameObject.tag == "Coin") {
			gameController.TakeCoin (false, other.gameObject);

			// Crear la moneda con brillo amarillo (a la manera pool
			GameObject g = Instantiate (oBrilloCogeCoin, other.transform.position + (scale * 0.5f), Quaternion.identity, other.transform.parent) as GameObject;
			Destroy (g, 0.5f);
			
			// Destroy the object after the player takes it
			Destroy (other.gameObject);

			// Increase the number of coins
			iNCoinsGotToEnableTurbo++;
		} else if (other.gameObject.tag == "CoinPunk") {
			gameController.TakeCoin (true, other.gameObject);

			// Crear la moneda con brillo amarillo (a la manera pool
			GameObject g = Instantiate (oBrilloCogeCoinPunk, other.transform.position + Vector3.up * 0.5f, Quaternion.identity) as GameObject;
			Destroy (g, 0.5f);
			
			// Destroy the object after the player takes it
			Destroy (other.gameObject);

			// Increase the number of coins
			iNCoinsGotToEnableTurbo += 5;
		} else if (other.gameObject.tag == "PowerUp") {
			
			XTrace4.XTRACEF ("Game", m_sXTPrefix, "##Got Powerup {0}", other.gameObject.name);
			GameController.powerUpsManager.ActivatePowerUp (gameController, other.gameObject);

			// Destroy the object after the player takes it
			Destroy (other.gameObject);
		} else if (other.gameObject.tag == "SteamPunkItem") {

			gameController.OnGetSteamPunkItemFromScene ();

			// Destroy the object after the player takes it
			Destroy (other.gameObject);
		} else if (other.gameObject.tag == "Respawn") {
			// Checkpoint
		} else if (other.gameObject.tag == "Message") {
			Debug.DrawLine(center_point_UP_LEFT, center_point_UP_RIGHT, Color.green, 0.5f, false);
			Debug.DrawLine(center_point_UP_RIGHT, center_point_DOWN_RIGHT, Color.green, 0.5f, false);
			Debug.DrawLine(center_point_DOWN_RIGHT, center_point_DOWN_LEFT, Color.green, 0.5f, false);
			Debug.DrawLine(center_point_DOWN_LEFT, center_point_UP_LEFT, Color.green, 0.5f, false);
			
			gameController.OnGetMessageFromScene (other.gameObject);
			
			// Destroy the object after the player takes it
			Destroy (other.gameObject);
		} else if (other.gameObject.tag == "Delivery") {
			
			// Delivers only when the player carries at least one message. The object is destroyed
			// 5 s later in either case, which leaves time for the Delivered animation.
			if (gameController.GetNumberOfMessagesPlayerIsCarrying() > 0) {
				gameController.DeliverMessage ();

				// Animación de puerta / flechita de entrada
				other.gameObject.GetComponentInChildren<Animator>().SetTrigger("Delivered");
			}

			Destroy (other.gameObject, 5.0f);
		}
	}

	private void OnCollisionEnter2D(Collision2D other) {

		Vector3 center = other.collider.bounds.center;
		Vector3 extents = other.collider.bounds.size * 0.5f;
		Vector3 center_point_UP_LEFT = center + new Vector3(-extents.x, extents.y);
		Vector3 center_point_UP_RIGHT = center + new Vector3(extents.x, extents.y);
		Vector3 center_point_DOWN_RIGHT = center + new Vector3(extents.x, -extents.y);
		Vector3 center_point_DOWN_LEFT = center + new Vector3(-extents.x, -extents.y);

		// bTurboIsOn, not turboTimer, decides here. After a crash sets the timer to 0, the flag
		// stays true until the next MovePlayer.
		if (bTurboIsOn) {
			GameObject g = Instantiate (oExplo0Anim, other.transform.position, Quaternion.identity, other.transform.parent) as GameObject;
			Destroy (g, 1.0f);

			Destroy(other.gameObject);

			return;
		}

		// Layer "MissileCollider" NO detecta colisiones con Player (se colarían objetos en la trayectoria)

		// Detectar colisiones de las balas en la lucha contra el final boss --> Daño en el player
		if (other.gameObject.tag.Contains ("Bullet")) {
			
			// Destroy bullet and reduce Player's Hitpoints and play animation
			Debug.DrawLine(center_point_UP_LEFT, center_point_UP_RIGHT, Color.red, 0.5f, false);
			Debug.DrawLine(center_point_UP_RIGHT, center_point_DOWN_RIGHT, Color.red, 0.5f, false);
			Debug.DrawLine(center_point_DOWN_RIGHT, center_point_DOWN_LEFT, Color.red, 0.5f, false);
			Debug.DrawLine(center_point_DOWN_LEFT, center_point_UP_LEFT, Color.red, 0.5f, false);
			
			gameController.TakeDamage ((int)other.gameObject.GetComponent<HazardController>().GetDamage());

			Destroy (other.gameObject);

			GetComponentInChildren<Animator>().SetTrigger("Damaged");

			// Reducción de velocidad
			fPlayerSpeed = fPlayerSpeed * GameConfig.gameConfig.speedReductionWhenCrash;
			fPlayerSpeed = Mathf.Max (fPlayerSpeed, m_fPlayerMinSpeed);

			// The int overload of Random.Range excludes 2, so the two damage clips are picked with
			// equal odds.
			int iRandom = Mathf.RoundToInt(UnityEngine.Random.Range(0, 2));
			oAudioSourcePlayerSFX.clip = (iRandom == 0) ? GameSounds.Instance.soundPlayerDamaged1 : GameSounds.Instance.soundPlayerDamaged2;
			oAudioSourcePlayerSFX.volume = (iRandom == 0) ? GameSounds.Instance.volSoundPlayerDamaged1 : GameSounds.Instance.volSoundPlayerDamaged2;
			oAudioSourcePlayerSFX.loop = false;
			oAudioSourcePlayerSFX.Play();
			// Reduce ánimo
			GetComponentInChildren<Animator> ().SetBool ("Turbo", false);
			// Setting the timer to 0 ends turbo; the next MovePlayer takes the just-ended branch,
			// which resets the visuals and the coin count.
			turboTimer = 0.0f;

		} else { 
			// Enemigos y demás cosas con las que te puedes chocar matan al player
			Debug.DrawLine(center_point_UP_LEFT, center_point_UP_RIGHT, Color.yellow, 1.0f, false);
			Debug.DrawLine(center_point_UP_RIGHT, center_point_DOWN_RIGHT, Color.yellow, 1.0f, false);
			Debug.DrawLine(center_point_DOWN_RIGHT, center_point_DOWN_LEFT, Color.yellow, 1.0f, false);
			Debug.DrawLine(center_point_DOWN_LEFT, center_point_UP_LEFT, Color.yellow, 1.0f, false);

			// Colliders without a HazardController only log a fatal trace: no damage, no slowdown
			// and no turbo change.
			if (other.gameObject != null && other.gameObject.GetComponent<HazardController> () != null) {
				gameController.TakeDamage ((int)other.gameObject.GetComponent<HazardController>().GetDamage());

				// Transition Death
				other.gameObject.GetComponent<HazardController> ().Death (1.0f, false);

				GetComponentInChildren<Animator>().SetTrigger("Damaged");
				
				// Reducción de velocidad
				fPlayerSpeed = fPlayerSpeed * GameConfig.gameConfig.speedReductionWhenCrash;
				fPlayerSpeed = Mathf.Max (fPlayerSpeed, m_fPlayerMinSpeed);
				
				int iRandom = Mathf.RoundToInt(UnityEngine.Random.Range(0, 2));
				oAudioSourcePlayerSFX.clip = (iRandom == 0) ? GameSounds.Instance.soundPlayerDamaged1 : GameSounds.Instance.soundPlayerDamaged2;
				oAudioSourcePlayerSFX.volume = (iRandom == 0) ? GameSounds.Instance.volSoundPlayerDamaged1 : GameSounds.Instance.volSoundPlayerDamaged2;
				oAudioSourcePlayerSFX.loop = false;
				oAudioSourcePlayerSFX.Play();

				// Reduce ánimo
				GetComponentInChildren<Animator> ().SetBool ("Turbo", false);
				turboTimer = 0.0f;
				
			} else {
				XTrace4.XTRACEX(XTrace4.EVerbosity.Fatal, "Game", m_sXTPrefix, "#!Physics Object that is not hazard? " + other.gameObject.name);
			}

		}
	}
}
