/*
 * Runs one level of a side-scrolling run. Awake finds the UI panels, loads effect prefabs and skin
 * atlases, creates the power-up and feedback managers and instantiates the player. Start collects
 * the hazard module templates from the scene, resets the per-level counters and spawns the first
 * module. Each frame, Update routes input to tutorials, dialogs or pause and runs the level-0
 * tutorials; once StartGame has set gameStarted and the game is unpaused, it also tracks distance
 * and objectives, swaps music near the objective distance and spawns modules ahead of the player.
 * EndGame copies the run's results into TPGameManager and PlayerPrefs, and the exit and retry
 * buttons call it before loading a scene asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TPManagedDLL;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    #region Public members

    /// <summary>
    /// Shown at the end of Start and hidden by WaitGoSound one second after StartGame.
    /// </summary>
    [HideInInspector] public GameObject PanelCountdown;
    [HideInInspector] public GameObject PanelGameOver; // to be hidden at the start
    /// <summary>
    /// Static, so every GameController shares it; Awake creates a new manager only while this
    /// reference is null, and LoadNewScene resets it after a scene finishes loading.
    /// </summary>
    [HideInInspector] public static PowerUpsManager powerUpsManager;

    /// <summary>
    /// Set by StartGame and cleared by EndGame and GameOver; while it is false, Update stops before
    /// scoring, music changes and module spawning.
    /// </summary>
    private bool gameStarted;

    [HideInInspector] public GameObject oPlayer;
    [HideInInspector] public GameObject DeathRay;
    /// <summary>
    /// Player x recorded in Start; GetGameTraveledMeters measures distance from here.
    /// </summary>
    private float startX;
    #endregion

    private UnityEngine.Object ooUICoinFX;
    private UnityEngine.Object ooUICoinPunkFX;
    private UnityEngine.Object ooUIMessageFX;
    private InterfaceController InterfaceController;
    
    private GameObject m_oPanelTutorial0;
    private GameObject m_oPanelTutorial1;
    private GameObject m_oTutorial00Head;

    /// <summary>
    /// Persisted under the PlayerPrefs key "TutorialState" and advanced before each tutorial panel
    /// opens, so each tutorial is shown once across sessions.
    /// </summary>
    private int m_iTutorialState; // 0= Ninguno visto 1=Tutorial0 completo 2=Tutorial1 completo
    /// <summary>
    /// Accumulates scaled frame time only outside tutorials; it drives the tutorial delays and the
    /// once-per-second objectives refresh.
    /// </summary>
    private float m_fTimerGame; // Se para en el tutorial
    /// <summary>
    /// Value of m_fTimerGame at the last objectives UI refresh; ManageScoringAndObjectives compares
    /// against it to throttle refreshes.
    /// </summary>
    private float m_fLastUIUpdate;
    /// <summary>
    /// Unscaled seconds since the tutorial panel opened; it gates the continue input and drives the
    /// head scale animation.
    /// </summary>
    private float m_fTimerTutorial;
    private bool m_bInTutorial;

    const string m_sXTPrefix = "GameController";

    /// <summary>
    /// Module templates found under the "Hazard Modules" root; oHazardModulesXMax holds each
    /// template's largest x at the same index.
    /// </summary>
    private List<GameObject> oHazardModules = new List<GameObject>();
    private List<float> oHazardModulesXMax = new List<float>();
    /// <summary>
    /// Subsets of oHazardModules: templates with a descendant whose name contains "Buzon", and
    /// templates with one whose name contains "Mensaje".
    /// </summary>
    private List<GameObject> oHazardModulesBuzon = new List<GameObject>();
    private List<GameObject> oHazardModulesCartas = new List<GameObject>();
    /// <summary>
    /// X position for the next spawned module; starts at 30, and each spawn moves it to that
    /// module's right edge plus 4.
    /// </summary>
    private float fModuleXMasAlta;
    /// <summary>
    /// One-based index of the last spawned template, or -1 before any spawn; normal spawns use it
    /// to avoid repeating the same template twice in a row.
    /// </summary>
    private int moduleActive;
    /// <summary>
    /// Sequential id handed to each spawned module's ModuleDestroyer, starting at 1.
    /// </summary>
    private int id = 1;

    private Sprite m_oSpriteSteamPunkItem;

    private GameObject PanelLoading;
    private GameObject LoadingBar;
    private Button ButtonContinue;
    private UILevelName m_oUILevelName;

    /// <summary>
    /// Capped at 3 by OnGetMessageFromScene; SpawnModule favours templates that contain "Buzon" or
    /// "Mensaje" children when this is 3 or 0.
    /// </summary>
    int m_iNMessagesPlayerIsCarrying; // Mensajes que lleva el jugador actualmente
    int m_iNMessagesDelivered; // Mensajes entregados en el nivel actual
    int m_iNDistanceTraveled; // Distancia recorrida en el nivel actual
    bool m_bWasInSteamPunkMode;
    int m_iNSteamPunkItemsGot; // steampunk items conseguidos
    /// <summary>
    /// Progress toward the next player XP level; when it reaches 100, DeliverMessage levels up and
    /// resets it to 0.
    /// </summary>
    int m_iIntraPlayerLevelXP; // Sólo gana XP por mensaje entregado
    /// <summary>
    /// Floored at 0 by TakeDamage and capped at 100 by HealDamage.
    /// </summary>
    int m_iPlayerHealth;

    [HideInInspector]
    public GameObject oGameCamera; // Referencia a la camara del juego

    /// <summary>
    /// True while the speedy track plays, so Update switches tracks once per threshold crossing
    /// rather than every frame.
    /// </summary>
    bool m_bSpeedy;
    private AudioSource m_audioSourceBackgroundMusic;
    private AudioSource m_audioSourceBackgroundSFX;

    [HideInInspector]
    public Spine.Unity.AtlasAsset[] atlasAssetsRyana;
    [HideInInspector]
    public Spine.Unity.AtlasAsset[] atlasAssetsMotos;
    [HideInInspector]
    public UIFeedBackManager oUIFeedbackManager;
    #region Monobehaviour
    UIDlgCharacter m_oUIDialogCharacterAntagonist;
    UIDlgCharacter m_oUIDialogCharacterProtagonist;
    /// <summary>
    /// Runs before Start and prepares everything Start depends on. Panels are found under "Canvas",
    /// the loading panel under the main camera, and audio sources by object name. The tutorial
    /// panels are looked up only when the canvas has a "PanelTutorialNew0" child; otherwise they
    /// stay null and Update never opens a tutorial.
    /// </summary>
    void Awake() {

        XTrace4.XTRACEX(XTrace4.EVerbosity.Verbose, "Game", m_sXTPrefix, "#>>>>>>>> GameController::Awake()");

        Singleton<TPGameManager>.Instance.Wellcome();

        // Load resources

        ooUICoinFX = Resources.Load("UI/MonedaUIFX", typeof(GameObject));
        ooUICoinPunkFX = Resources.Load("UI/MonedaPunkUIFX", typeof(GameObject));
        ooUIMessageFX = Resources.Load("UI/MessageUIFX", typeof(GameObject));

        oGameCamera = GameObject.FindWithTag("MainCamera");

        // Get prefab reference
        GameObject oGOCanvas = GameObject.Find("Canvas");
        PanelCountdown = PMUtils.FindObjectInChildren(oGOCanvas, "Panel Countdown");
        PanelGameOver = PMUtils.FindObjectInChildren(oGOCanvas, "Panel Game Over");
        PanelLoading = PMUtils.FindObjectInChildren(oGameCamera, "Panel Loading");
        LoadingBar = PMUtils.FindObjectInChildren(PanelLoading, "Loading Bar");
        ButtonContinue = PMUtils.FindObjectInChildren(oGOCanvas, "Panel Game Over/Panel/Button RETRY").GetComponent<Button>();
        m_oUILevelName = PMUtils.FindObjectInChildren(oGOCanvas, "LevelNameRibbon").GetComponent<UILevelName>();

        if (PMUtils.FindObjectInChildren(oGOCanvas, "PanelTutorialNew0", false, false, false)) {
            m_oPanelTutorial0 = PMUtils.FindObjectInChildren(oGOCanvas, "PanelTutorialNew0", false, false, false, true);
            if (m_oPanelTutorial0 != null) {
                m_oTutorial00Head = PMUtils.FindObjectInChildren(m_oPanelTutorial0, "Tutorial00Head");
            }

            m_oPanelTutorial1 = PMUtils.FindObjectInChildren(oGOCanvas, "PanelTutorialNew1", false, false, false, true);
        }

        m_oUIDialogCharacterAntagonist = PMUtils.FindObjectInChildren(oGOCanvas, "UIAntagonistGroup", true).GetComponent<UIDlgCharacter>();
        m_oUIDialogCharacterProtagonist = PMUtils.FindObjectInChildren(oGOCanvas, "UIProtagonistGroup", true).GetComponent<UIDlgCharacter>();

        PMUtils.FindObjectInChildren(oGOCanvas, "ImageButtonShoot", true, false, false, true);
        PMUtils.FindObjectInChildren(oGOCanvas, "ImageButtonUp", true, false, false, true);

        m_audioSourceBackgroundMusic = GameObject.Find("BackgroundMusic").GetComponent<AudioSource>();
        m_audioSourceBackgroundSFX = GameObject.Find("BackgroundSFX").GetComponent<AudioSource>();

        // Forty slots each; StoreAtlas fills them from the two-digit number in each atlas name,
        // minus one.
        atlasAssetsRyana = new Spine.Unity.AtlasAsset[40];
        atlasAssetsMotos = new Spine.Unity.AtlasAsset[40];
        StoreAtlas("Motos");
        StoreAtlas("Ryana");

        // Reused if an earlier instance already created it, because the field is static.
        if (powerUpsManager == null) {
            GameObject oPowerUpManager = new GameObject();
            oPowerUpManager.name = "PowerUpsManager";
            powerUpsManager = oPowerUpManager.AddComponent<PowerUpsManager>();
            powerUpsManager.enabled = true;
        }

        // Get prefab reference
        GameObject oGOUIFeedbackManager = new GameObject();
        oGOUIFeedbackManager.name = "UIFeedbackManager";
        oUIFeedbackManager = oGOUIFeedbackManager.AddComponent<UIFeedBackManager>();
        oUIFeedbackManager.enabled = true;


        XTrace4.XTRACEX(XTrace4.EVerbosity.Verbose, "Game", m_sXTPrefix, "#:LoadPlayer");
        // Get prefab reference
        string sPlayerModelName = "PlayerModels/PlayerSkinGeneric"; // Comprobar en el inspector que sea la wue toca
        // The player exists from Awake on, so Start can read its x into startX.
        oPlayer = Instantiate(Resources.Load(sPlayerModelName, typeof(GameObject))) as GameObject;

        XTrace4.XTRACEX(XTrace4.EVerbosity.Verbose, "Game", m_sXTPrefix, "#><<<<<< GameController::Awake()");
    }

    /// <summary>
    /// Tears down the scene dialog system that Start initialised with the two character groups.
    /// </summary>
    void OnDestroy()
    {
        
        XTrace4.XTRACEX("#>GameController::OnDestroy");
        TPGameManager.FinalizeSceneUIDialogSystem();
    }
    #endregion

    #region Custom methods
    /// <summary>
    /// If TPGameManager.OnSceneLoad returns false, the game is paused and Start returns at once,
    /// leaving the module lists empty, the counters unset and no module spawned.
    /// </summary>
    void Start()
    {
        XTrace4.XTRACEX(XTrace4.EVerbosity.Verbose, "Game", m_sXTPrefix, "=>>>GameController::Start()");

        // Referencias
        this.InterfaceController = this.GetComponent<InterfaceController>();

        if (Singleton<TPGameManager>.Instance.OnSceneLoad() == false)
        {
            InterfaceController.Pause(true);
            return;
        }

        

        // The template lists must be filled here, before SpawnModule at the end of Start indexes
        // into them.
        TPGameManager.InitSceneUIDialogSystem(m_oUIDialogCharacterProtagonist, m_oUIDialogCharacterAntagonist);
        GetHazardModulesFromScene();

        // Initial state
        PanelLoading.SetActive(false);

        // GetInt returns 0 for a missing key, so music stays audible only when "Music" is
        // explicitly 1; the "Sound" check below works the same way for this object's AudioSource.
        if (PlayerPrefs.GetInt("Music") != 1)
        {
            m_audioSourceBackgroundMusic.mute = true;
        }
        if (PlayerPrefs.GetInt("Sound") != 1)
        {
            this.GetComponent<AudioSource>().mute = true;
        }

        // Defaults to 0 on a first run, so the level-0 tutorials start from the beginning.
        m_iTutorialState = PlayerPrefs.GetInt("TutorialState", 0);
        m_fTimerGame = 0f;
        m_fLastUIUpdate = -2;
        m_bInTutorial = false;

        PanelGameOver.SetActive(false);

        // Estan en la camara y los pone en el paisaje
        GetComponent<AudioSource>().priority = 255;

        m_audioSourceBackgroundSFX.priority = 128;


        fModuleXMasAlta = 30;

        // The level number is offset by one to build the sprite path; for example, level 0 loads
        // "SteamPunkItemsTextures/SteamPunkItem01".
        int nCurrentLevel = TPGameManager.GetCurrentLevelNumber() + 1;
        XTrace4.XTRACEF("Game", m_sXTPrefix, "CurrentLevel={0}", nCurrentLevel);
        XTrace4.XTRACEX("Game", m_sXTPrefix, "LoadSprite SteamPunkItemsTextures/SteamPunkItem0" + nCurrentLevel.ToString());
        m_oSpriteSteamPunkItem = Resources.Load<Sprite>("SteamPunkItemsTextures/SteamPunkItem0" + nCurrentLevel.ToString());
        // A missing sprite is only logged; SetScenePowerUpModels then leaves the punk item sprites
        // unchanged.
        if (m_oSpriteSteamPunkItem == null) {
            XTrace4.XTRACEX("Game", m_sXTPrefix, "#!Error loading steampunkitem sprite");
        }

        // Remembers the mode at start so Update can detect the switch into steampunk items mode
        // and start its dialog once.
        m_bWasInSteamPunkMode = TPGameManager.IsInSteampunkItemsMode();

        startX = oPlayer.transform.position.x;

        m_iIntraPlayerLevelXP = 0;
        m_iNDistanceTraveled = 0;
        m_iNMessagesPlayerIsCarrying = 0;
        // Delivered messages and items resume from the values stored in TPGameManager, while
        // carried messages, distance and intra-level XP restart at zero.
        m_iNMessagesDelivered = TPGameManager.GetLevelMessagesDelivered();
        m_iNSteamPunkItemsGot = TPGameManager.GetLevelPunkItemsGot();
        m_iPlayerHealth = GameConfig.m_iPlayerStartHealth;
        SetUIElementInitialValues();

        // StartGame hides this again through WaitGoSound.
        PanelCountdown.SetActive(true);

        // With -1, the first normal spawn can pick any template, because moduleActive is compared
        // against one-based indices.
        moduleActive = -1;
        SpawnModule();
        XTrace4.XTRACEX(XTrace4.EVerbosity.Verbose, "Game", m_sXTPrefix, "#<<<GameController::Start()");
    }

    /// <summary>
    /// Input and tutorial handling run even while paused or before the run starts; only the part
    /// after the gameStarted check is skipped.
    /// </summary>
    void Update()
    {
        bool bPressedEscape = Input.GetKeyDown(KeyCode.Escape);
        bool bPressedButtonA = Input.GetButtonDown("x360 Button A");
        bool bPressedSpace = Input.GetKeyDown(KeyCode.Space);

        // While a tutorial or dialog is open, Escape, pad A and Space all mean continue, so Escape
        // does not toggle pause there; outside them, Escape toggles pause.
        if ( m_bInTutorial || TPGameManager.IsInDialog()) {
            if (bPressedEscape || bPressedButtonA || bPressedSpace) {
                if (m_bInTutorial) {

                    if (m_fTimerTutorial > 0.5f) // Para que no le den por error
                    {
                        OnPressedTutorialContinue();
                    }
                } else {
                    Singleton<TPGameManager>.Instance.OnPressedDlgContinue();
                }
            }
        } else {

            if (bPressedEscape) {
                InterfaceController.PauseByButton(!InterfaceController.IsGamePaused());
            }
        }


        // H and the pad Start button toggle pause in every state, including during tutorials and
        // dialogs.
        if (Input.GetKeyDown(KeyCode.H) || Input.GetButtonDown("x360 Button Start")) {
            InterfaceController.PauseByButton(!InterfaceController.IsGamePaused());
        }

        int nCurrentLevel = TPGameManager.GetCurrentLevelNumber();

        // Pasar a escenas en tutorial
        if (m_bInTutorial) {
            // Unscaled time keeps advancing even when the time scale is zero.
            m_fTimerTutorial += Time.unscaledDeltaTime;

            float scaleX = 1;

            // animacion scale
            if (m_fTimerTutorial <= 0.25f) {
                // The head grows as the square of min(1, 4t + 0.2): 0.04 at t = 0, 0.36 at t = 0.1
                // and 1 from t = 0.2 on, after which scaleX stays at 1.
                scaleX = Mathf.Min(1, 4 * m_fTimerTutorial + 0.2f);
                scaleX *= scaleX;
            }

            if (m_oTutorial00Head != null) {
                m_oTutorial00Head.transform.localScale = new Vector3(scaleX, scaleX);
            }
        } else {
            // Game time stops during tutorials, so the tutorial delays below count only gameplay
            // time.
            m_fTimerGame += Time.deltaTime;
        }

        // Tutorial scene
        if (nCurrentLevel == 0) {
            // El tutorial de la primera escena
            if (m_fTimerGame > 5 && m_iTutorialState == 0) {
                // On level 0, the first tutorial opens after more than 5 s of game time when the
                // state is 0, and the second after more than 7 s when the state is 1. Each one
                // bumps and saves the state before it opens; if its panel is missing, the state
                // stays unchanged.
                if (m_oPanelTutorial0 != null) {
                    m_iTutorialState++;
                    PlayerPrefs.SetInt("TutorialState", m_iTutorialState);
                    m_oPanelTutorial0.SetActive(true);

                    if (m_oTutorial00Head != null) {
                        m_oTutorial00Head.transform.localScale = new Vector3(0.2f, 0.2f);
                    }

                    InterfaceController.Pause(true);
                    m_bInTutorial = true;
                }
            } else if (m_fTimerGame > 7 && m_iTutorialState == 1) {
                // El tutorial del dialogo
                if (m_oPanelTutorial1 != null) {
                    // Unlike the first tutorial, this one also restarts m_fTimerTutorial, which
                    // gates the continue input.
                    m_iTutorialState++;
                    PlayerPrefs.SetInt("TutorialState", m_iTutorialState);

                    m_oPanelTutorial1.SetActive(true);
                    InterfaceController.Pause(true);
                    m_bInTutorial = true;
                    m_fTimerTutorial = 0f;
                }
            }

            // Fires only on the first frame in which steampunk items mode turns on, and only on
            // level 0, since it sits inside that block.
            if (!m_bWasInSteamPunkMode && TPGameManager.IsInSteampunkItemsMode()) {
                m_bWasInSteamPunkMode = true; // Para que no se repita más;
                TPGameManager.StartOfPunkItemsObjectiveDialog();
            }
        }

        // Everything below is gameplay that runs only during an active, unpaused run.
        if (!gameStarted || InterfaceController.IsGamePaused()) {
            return;
        }

        // Scoring and objectives once per second
        ManageScoringAndObjectives();

        // Both values are in whole units of x travelled from startX.
        int meters = GetGameTraveledMeters();
        int nLevelObjectiveDistance = TPGameManager.GetLevelObjectiveDistance();

        // Music rhythm

        if (!m_bSpeedy) {

            // The window excludes both ends: with an objective of 1000, the speedy track starts at
            // any distance from 851 to 999.
            if (meters > nLevelObjectiveDistance - 150 && meters < nLevelObjectiveDistance) {
                Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundTensionChangeSignal, Singleton<GameSounds>.Instance.volSoundTensionChangeSignal);

                m_audioSourceBackgroundMusic.Stop();
                m_audioSourceBackgroundMusic.clip = Singleton<GameSounds>.Instance.musicSpeedy;
                m_audioSourceBackgroundMusic.volume = Singleton<GameSounds>.Instance.volMusicSpeedy;
                m_bSpeedy = true;

                m_audioSourceBackgroundMusic.Play();
            }
        } else {
            // Normal music returns only after the objective is passed, at 1001 or more for an
            // objective of 1000; short of that, the speedy track keeps playing.
            if (meters > nLevelObjectiveDistance) {
                // normal music
                m_audioSourceBackgroundMusic.Stop();
                m_audioSourceBackgroundMusic.clip = Singleton<GameSounds>.Instance.musicGamePlay;
                m_audioSourceBackgroundMusic.volume = Singleton<GameSounds>.Instance.volMusicGamePlay;
                m_bSpeedy = false;
                m_audioSourceBackgroundMusic.Play();
            }
        }

        // Keeps modules spawning ahead of the player: a new one is placed once the player is
        // within 40 units of the next spawn x, at most one per frame.
        if (oPlayer.transform.position.x + 40 > fModuleXMasAlta) {
            SpawnModule();
        }


        
    }
    
    /// <summary>
    /// Ignored while a run is already in progress; after GameOver or EndGame clears gameStarted, a
    /// new call resets the counters exactly as Start does, reloading delivered messages and items
    /// from TPGameManager and also resetting power-up timers.
    /// </summary>
    public void StartGame()
    {
        XTrace4.XTRACEX("Game", m_sXTPrefix, ":<GameController::StartGame");
        if (!this.gameStarted)
        {
            this.gameStarted = true;
            StartCoroutine (WaitGoSound (1));
            m_audioSourceBackgroundMusic.Stop ();
            m_audioSourceBackgroundMusic.priority = 255;
            m_audioSourceBackgroundSFX.priority = 128;
            m_bSpeedy = false;
            m_audioSourceBackgroundMusic.clip = Singleton<GameSounds>.Instance.musicGamePlay;
            m_audioSourceBackgroundMusic.volume = Singleton<GameSounds>.Instance.volMusicGamePlay;
            m_audioSourceBackgroundMusic.Play();

            oPlayer.GetComponent<BoxCollider2D>().enabled = true;
            oPlayer.GetComponentInChildren<Animator>().SetTrigger("Fall");

            // Init
            m_iIntraPlayerLevelXP = 0;
            m_iNDistanceTraveled = 0;
            m_iNMessagesPlayerIsCarrying = 0;
            m_iNMessagesDelivered = TPGameManager.GetLevelMessagesDelivered();
            m_iNSteamPunkItemsGot = TPGameManager.GetLevelPunkItemsGot();
            m_iPlayerHealth = GameConfig.m_iPlayerStartHealth;
            powerUpsManager.ResetPowerUpTimers();
            m_oUILevelName.ShowLevelNameText();
            SetUIElementInitialValues();
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the countdown panel stays up for as long as the time
    /// scale is zero.
    /// </summary>
    IEnumerator WaitGoSound( float t )
    {
        yield return new WaitForSeconds( t );

        PanelCountdown.SetActive( false );
    }

    /// <summary>
    /// Stops the run and persists its results in a fixed order: leaderboard distance, TPGameManager
    /// XP and coin updates, best distance, games-played count and per-level results, then
    /// TPGameManager.EndGame with the requested next panel.
    /// </summary>
    public void EndGame(TPGameManager.TPSceneDesiredPanel eDesiredNextPanel)
    {
        this.gameStarted = false;
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#$GameController::EndGame (DesiredNextPanel={0}", eDesiredNextPanel.ToString());

        LeaderboardsController leaderboardController = this.GetComponent<LeaderboardsController>();
        if (leaderboardController != null) {
            leaderboardController.SetRunDistance(m_iNDistanceTraveled);
        }

        TPGameManager.UpdatePlayerXPLevel();
        TPGameManager.UpdatePlayerCoins();
        TPGameManager.UpdatePlayerCoinsPunk();

        // Guardar si es mejor score
        if (m_iNDistanceTraveled > PlayerPrefs.GetInt("bestDistance", 0)) {
            PlayerPrefs.SetInt("bestDistance", m_iNDistanceTraveled);
        }

        //checking total game played 
        int totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed", 0);
        // Counts every EndGame call, whether the run ended by retry, exit or shop.
        totalGamesPlayed += 1;

        //saving total game played 
        PlayerPrefs.SetInt("totalGamesPlayed", totalGamesPlayed);
        // TPGameManager receives the same distance figure that was compared against
        // "bestDistance".
        TPGameManager.SetCurrentLevelDistanceTraveled(m_iNDistanceTraveled);

        TPGameManager.SetCurrentLevelMessagesDelivered(m_iNMessagesDelivered);
        TPGameManager.SetCurrentLevelPunkItemsGot(m_iNSteamPunkItemsGot);
        TPGameManager.EndGame(eDesiredNextPanel);
    }

    public bool IsGameStarted()
    {
        return this.gameStarted;
    }

    /// <summary>
    /// Subtracts directly with no lower clamp before the check; for example, 30 health minus 50
    /// gives -20, which is set to 0 and plays the death sequence.
    /// </summary>
    public void TakeDamage(int dmgPercentage)
    {
        this.m_iPlayerHealth -= dmgPercentage;
        // Health is already 0 after death, so any later hit repeats the death sound and animation
        // triggers.
        if (this.m_iPlayerHealth <= 0) {
            this.m_iPlayerHealth = 0;

            Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundPlayerDeath, Singleton<GameSounds>.Instance.volSoundPlayerDeath);
            Animator animator = this.oPlayer.GetComponentInChildren<Animator>();
            animator.SetBool("Up", false);
            animator.SetTrigger("Death");
            // Borramos el fall para cuando reaparezca el player no salga del trigger para el anim
            animator.ResetTrigger("Fall");
        }
        // The UI receives the value after clamping.
        this.InterfaceController.SetUIPlayerHealth(this.m_iPlayerHealth);
    }

    public void HealDamage(int dmgPercentage)
    {
        // For example, 90 plus 25 gives 100, not 115.
        this.m_iPlayerHealth = Mathf.Min(this.m_iPlayerHealth + dmgPercentage, 100);
        this.InterfaceController.SetUIPlayerHealth(this.m_iPlayerHealth);
    }

    /// <summary>
    /// Destroys Enemy, Gear and Wall hazards inside a box around the player, within spawned modules
    /// only. The box runs from x - 4 to x + distanceToDestroyOnContinue and from y - 4 to y + 4,
    /// with every bound excluded; for example, a player at x 100 with a distance of 20 clears
    /// hazards with x between 96 and 120.
    /// </summary>
    private void DestroyElementsAtDistance() {
        float nX = oPlayer.GetComponent<Transform>().position.x;
        float nY = oPlayer.GetComponent<Transform>().position.y;
        float nD = GameConfig.gameConfig.distanceToDestroyOnContinue;

        XTrace4.XTRACEX("Game", m_sXTPrefix, "DestroyElementsAtDistance PlayerX,Y=" + nX.ToString() + " " + nY.ToString());

        GameObject[] oModules = GameObject.FindGameObjectsWithTag("HazardModule");

        foreach (GameObject oModule in oModules) {
            ModuleDestroyer oModuleDestroyer = oModule.GetComponent<ModuleDestroyer>();
            // SpawnModule sets bIsInstance on every clone, so modules without that flag, such as
            // the scene templates, are left alone.
            if (oModuleDestroyer == null || !oModuleDestroyer.bIsInstance) {
                continue;
            }

            HazardController[] oHazardControllers = oModule.GetComponentsInChildren<HazardController>();

            foreach (HazardController oHazardController in oHazardControllers) {
                if (oHazardController.gameObject.tag == "Enemy" || oHazardController.gameObject.tag == "Gear" || oHazardController.gameObject.tag == "Wall") {
                    XTrace4.XTRACEX("Game", m_sXTPrefix, "Xpos of  " + oHazardController.gameObject.name + " => " + oHazardController.GetComponent<Transform>().position.x + "(localX=" + oHazardController.GetComponent<Transform>().localPosition.x + ")");
                    if (oHazardController.GetComponent<Transform>().position.x > nX - 4) { //if it is not in screen we delete it
                        if (oHazardController.GetComponent<Transform>().position.x < nX + nD) { //to delete only enemies close to regenerate player
                            XTrace4.XTRACEX("Game", m_sXTPrefix, "Ypos of  " + oHazardController.gameObject.name + " => " + oHazardController.GetComponent<Transform>().position.y + "(localY=" + oHazardController.GetComponent<Transform>().localPosition.y + ")");
                            if (oHazardController.GetComponent<Transform>().position.y > nY - 4) { //if it is not in screen we delete it
                                if (oHazardController.GetComponent<Transform>().position.y < nY + 4) { //to delete only enemies close to regenerate player
                                    XTrace4.XTRACEX("Game", m_sXTPrefix, "Destroying " + oHazardController.gameObject.name);
                                    Destroy(oHazardController.gameObject);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// With on = false, only the panel is hidden. With on = true, the run also stops and the
    /// collider is disabled, but results are not persisted; EndGame does that.
    /// </summary>
    public void GameOver(bool on = true)
    {
        XTrace4.XTRACEX("Game", m_sXTPrefix, "#>GameOver()");

        PanelGameOver.SetActive(on);
        if (on) {
            oPlayer.GetComponent<BoxCollider2D>().enabled = false;
            this.gameStarted = false;

            m_audioSourceBackgroundMusic.Stop();
            m_audioSourceBackgroundMusic.clip = Singleton<GameSounds>.Instance.musicGameOver;
            m_audioSourceBackgroundMusic.volume = Singleton<GameSounds>.Instance.volMusicGameOver;
            m_audioSourceBackgroundMusic.Play();

            InterfaceController.SetCoinsTextGameOver(TPGameManager.GetPlayerCurrentCoins());
            InterfaceController.SetPunkCoinsTextGameOver(TPGameManager.GetPlayerCurrentCoinsPunk());
            InterfaceController.SetDeliveredMessagesGameOver(m_iNMessagesDelivered);
            InterfaceController.SetDistanceGameOver(m_iNDistanceTraveled);

        }
    }

    /// <summary>
    /// Normal coins reuse this object's AudioSource, so a quick second pickup restarts the sound;
    /// punk coins use a separate one-shot, so their sounds can overlap.
    /// </summary>
    public void TakeCoin(bool punk, GameObject oCoin) {

        if (!punk) {
            int nPlayerCoins = TPGameManager.GainPlayerCurrentCoins();
            InterfaceController.SetCoinsText(nPlayerCoins);
            AudioSource audioSource = this.GetComponent<AudioSource>();
            // The clip is reassigned only when it differs, so repeated pickups keep the same clip
            // on the AudioSource.
            if (audioSource.clip != Singleton<GameSounds>.Instance.soundTakeCoin) {
                audioSource.clip = Singleton<GameSounds>.Instance.soundTakeCoin;
            }
            audioSource.volume = Singleton<GameSounds>.Instance.volSoundTakeCoin;
            audioSource.loop = false;
            audioSource.Play();
            Instantiate(ooUICoinFX, oCoin.transform.position, Quaternion.identity);
        } else {
            int nPlayerCoinsPunk = TPGameManager.GainPlayerCurrentCoinsPunk();
            InterfaceController.SetPunkCoinsText(nPlayerCoinsPunk);

            Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundTakeCoinPunk, Singleton<GameSounds>.Instance.volSoundTakeCoinPunk);
            Instantiate(ooUICoinPunkFX, oCoin.transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Closes both tutorial panels whichever one is open, clears the tutorial flag so game time
    /// resumes, and unpauses.
    /// </summary>
    public void OnPressedTutorialContinue() {
        // CONTINUE LEVEL
        m_bInTutorial = false;
        if (m_oPanelTutorial0 != null) {
            m_oPanelTutorial0.SetActive(false);
        }
        if (m_oPanelTutorial1 != null) {
            m_oPanelTutorial1.SetActive(false);
        }
        InterfaceController.Pause(false);
    }

    /// <summary>
    /// Refreshes the objectives at once and stamps the refresh time, so the periodic refresh in
    /// ManageScoringAndObjectives waits another second.
    /// </summary>
    public void OnGetSteamPunkItemFromScene() {
        Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundTakeSteampunkItem, Singleton<GameSounds>.Instance.volSoundTakeSteampunkItem);
        m_iNSteamPunkItemsGot++;
        InterfaceController.SetUIObjectives(m_iNMessagesDelivered, m_iNSteamPunkItemsGot);
        m_fLastUIUpdate = m_fTimerGame;
    }

    public void OnGetMessageFromScene(GameObject oMessage) {
        Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundTakeMessage, Singleton<GameSounds>.Instance.volSoundTakeMessage);
        m_iNMessagesPlayerIsCarrying++;
        // At the cap, the pickup sound and effect still play, but the count stays at 3.
        if (m_iNMessagesPlayerIsCarrying > 3) {
            m_iNMessagesPlayerIsCarrying = 3;
        }
        InterfaceController.SetUIMessages(m_iNMessagesPlayerIsCarrying);

        Instantiate(ooUIMessageFX, oMessage.transform.position, Quaternion.identity);
    }

    public int GetNumberOfMessagesPlayerIsCarrying() {
        return m_iNMessagesPlayerIsCarrying;
    }

    /// <summary>
    /// Does nothing unless a message is being carried. Otherwise it moves one message from carried
    /// to delivered, refreshes the UI and adds intra-level XP scaled by the player's XP level.
    /// </summary>
    public void DeliverMessage() {
        // Gameplay
        if (m_iNMessagesPlayerIsCarrying <= 0) {
            XTrace4.XTRACEX("Game", m_sXTPrefix, "#!deliverMessage with m_iNMessagesPlayerIsCarrying=" + m_iNMessagesPlayerIsCarrying.ToString());
            return;
        }

        Singleton<SoundSourceManager>.Instance.PlayOneShoot(Singleton<GameSounds>.Instance.soundDeliverMessage, Singleton<GameSounds>.Instance.volSoundDeliverMessage);

        m_iNMessagesPlayerIsCarrying--;
        m_iNMessagesDelivered++;
        XTrace4.XTRACEX("Game", m_sXTPrefix, "#:deliverMessage m_iNMessagesDelivered=" + m_iNMessagesDelivered.ToString());
        InterfaceController.SetUIMessages(m_iNMessagesPlayerIsCarrying);
        InterfaceController.SetUIObjectives(m_iNMessagesDelivered, m_iNSteamPunkItemsGot);
        m_fLastUIUpdate = m_fTimerGame;

        int curr_level = TPGameManager.GetPlayerXPLevel();
        // The gain is 100 / (level / 4 + 1) in integer division, clamped to 15..25: 25 up to level
        // 15, 20 at level 16, 16 at level 20 and 15 from level 24 on. Above level 50 it is halved
        // with a floor of 5, which gives 7.
        int increase = Mathf.Max(15, Mathf.Min(25, 100 / (curr_level / 4 + 1)));
        if (curr_level > 50) {
            increase = Mathf.Max(5, increase / 2);
        }
        XTrace4.XTRACEF("Game", m_sXTPrefix, "IntraPlayerLevelXP={0} IncreIntraXP={1}", m_iIntraPlayerLevelXP, increase);
        m_iIntraPlayerLevelXP += increase;

        bool bLevelUp = false;

        // The counter is reset rather than reduced; for example, 90 plus 15 levels up and leaves
        // 0, not 5.
        if (m_iIntraPlayerLevelXP >= 100) {
            curr_level = TPGameManager.IncrementPlayerXPLevel();
            bLevelUp = true;
            m_iIntraPlayerLevelXP = 0;

            InterfaceController.BounceUIPlayerXPLevel();
        }

        InterfaceController.SetUIPlayerXPLevel(curr_level, m_iIntraPlayerLevelXP, bLevelUp);

        // Cerrar objetivos si no se han cerrado ya
        TPGameManager.CheckIfMessagesObjectiveIsAchieved(-1, true);
    }

    /// <summary>
    /// Runs every frame of an active, unpaused run; only the objectives panel refresh is throttled.
    /// </summary>
    void ManageScoringAndObjectives() {
        m_iNDistanceTraveled = GetGameTraveledMeters();
        InterfaceController.SetUIRunDistance(m_iNDistanceTraveled);
        // The UI has already been given the raw value; only the stored distance used for
        // objectives and EndGame is floored at 0.
        if (m_iNDistanceTraveled < 0) {
            m_iNDistanceTraveled = 0;
        }

        // For example, with the last refresh at 3.2 s, the next one happens on the first frame
        // after 4.2 s of game time.
        if (m_fTimerGame - m_fLastUIUpdate > 1.0f) {
            InterfaceController.SetUIObjectives(m_iNMessagesDelivered, m_iNSteamPunkItemsGot);
            m_fLastUIUpdate = m_fTimerGame;
        }

        // Check objectives
        bool bLevelObjectivesAchieved = TPGameManager.ManageObjectives(m_iNDistanceTraveled, m_iNMessagesDelivered, m_iNSteamPunkItemsGot);

        // When TPGameManager reports the level objectives as achieved, only the background music
        // is stopped here.
        if (bLevelObjectivesAchieved) {
            m_audioSourceBackgroundMusic.Stop();
            
        }
    }

    // Asigna al menos una vez los dineros y demás
    void SetUIElementInitialValues() {
        // Pushes every HUD value once from the current counters; the carried-messages display is
        // always set to 0 and the refresh time is stamped.
        XTrace4.XTRACEX("Game", m_sXTPrefix, "#:GameController::SetUIElementInitialValues");
        int nLevel = TPGameManager.GetPlayerXPLevel();
        InterfaceController.SetUIPlayerXPLevel(nLevel, m_iIntraPlayerLevelXP, true);
        InterfaceController.SetUIPlayerHealth(m_iPlayerHealth);
        InterfaceController.SetUIRunDistance(m_iNDistanceTraveled);
        int nPlayerCurrentCoins = TPGameManager.GetPlayerCurrentCoins();
        InterfaceController.SetCoinsText(nPlayerCurrentCoins);
        int nPlayerCurrentCoinsPunk = TPGameManager.GetPlayerCurrentCoinsPunk();
        InterfaceController.SetPunkCoinsText(nPlayerCurrentCoinsPunk);
        InterfaceController.SetUIMessages(0);
        InterfaceController.SetUIObjectives(m_iNMessagesDelivered, m_iNSteamPunkItemsGot);
        m_fLastUIUpdate = m_fTimerGame;
    }

    /// <summary>
    /// The cast truncates toward zero: 12.9 units becomes 12, and -0.5 becomes 0.
    /// </summary>
    int GetGameTraveledMeters()
    {
        return (int)(oPlayer.transform.position.x - startX);
    }

    /// <summary>
    /// A constant 1, whatever the player state.
    /// </summary>
    public float GetPlayerShootingDamage()
    {
        return 1;
    }
    /// <summary>
    /// Picks a template, clones it at fModuleXMasAlta and advances fModuleXMasAlta past the clone's
    /// right edge. It then reapplies power-up models and coin scale to the whole scene.
    /// </summary>
    void SpawnModule() {
        GameObject oModuleToSpawn;

        // 0 = Normal, 1 = Has buzon with message, 2 = Has a message
        int nTypeOfModule = 0;
        int nModuleToInstantiate = 0;
        // Special selection happens only at the two ends of the carry range: carrying 3 favours
        // "Buzon" templates and carrying 0 favours "Mensaje" templates.
        if (m_iNMessagesPlayerIsCarrying == 3 || m_iNMessagesPlayerIsCarrying == 0) {
            // Random.Range with ints excludes the upper bound, so values 1 and 2 out of 0..2 take
            // this path: two chances in three.
            if (UnityEngine.Random.Range(0, 3) > 0) {
                if (m_iNMessagesPlayerIsCarrying == 3) {
                    int nModuleType = UnityEngine.Random.Range(0, oHazardModulesBuzon.Count);
                    oModuleToSpawn = oHazardModulesBuzon[nModuleType];
                    nTypeOfModule = 1;
                } else {
                    int nModuleType = UnityEngine.Random.Range(0, oHazardModulesCartas.Count);
                    oModuleToSpawn = oHazardModulesCartas[nModuleType];
                    nTypeOfModule = 2;
                }

                // The subset lists hold the same objects as oHazardModules, so this finds the
                // template's index for the XMax lookup and moduleActive.
                for (int n = 0, nc = oHazardModules.Count; n < nc; n++) {
                    if (oModuleToSpawn == oHazardModules[n]) {
                        nModuleToInstantiate = n;
                        break;
                    }
                }
            } else {
                // Normal spawn
                int nNModule = UnityEngine.Random.Range(0, oHazardModules.Count);
                // Avoids an immediate repeat: with 5 templates and the last spawn at index 2
                // (moduleActive 3), a roll of 2 becomes 3, and a roll of 4 after index 4 wraps to
                // 0.
                if (nNModule + 1 == moduleActive)
                {
                    nNModule = (nNModule + 1) % oHazardModules.Count;
                }
                oModuleToSpawn = oHazardModules[nNModule];
                nModuleToInstantiate = nNModule;
            }
        } else {
            // Normal spawn
            int nNModule = UnityEngine.Random.Range(0, oHazardModules.Count);
            if (nNModule + 1 == moduleActive)
            {
                nNModule = (nNModule + 1) % oHazardModules.Count;
            }
            oModuleToSpawn = oHazardModules[nNModule];
            nModuleToInstantiate = nNModule;
        }

        XTrace4.XTRACEF("Game", m_sXTPrefix, "##Instantiated module {0} NModule={1} Module.Name=[{2}], XMax={3}", nTypeOfModule, nModuleToInstantiate, oModuleToSpawn.name, oHazardModulesXMax[nModuleToInstantiate]);

        // Stored one-based so that the initial -1 never matches any roll.
        moduleActive = nModuleToInstantiate + 1;
        // The templates sit near the origin, so adding fModuleXMasAlta to a template's XMax gives
        // the clone's right edge.
        GameObject oModuleObject = Instantiate(oHazardModules[nModuleToInstantiate], new Vector3(fModuleXMasAlta, 0, 0), Quaternion.identity);
        ModuleDestroyer oModuleDestroyer = oModuleObject.GetComponent<ModuleDestroyer>();

        oModuleDestroyer.id = this.id;
        oModuleDestroyer.bIsInstance = true;
        this.id++;

        oModuleObject.SetActive(true);
        // For example, spawning at 30 a template with an XMax of 25 gives a right edge of 55, and
        // the next module starts at 59.
        float nXMax = oHazardModulesXMax[nModuleToInstantiate] + fModuleXMasAlta;
        fModuleXMasAlta = nXMax + 4;
        // Le ponemos la x maxima del modulo a mismo tiempo que lo instanciamos para un correcto funcionamiento
        oModuleDestroyer.SetLastElementX( nXMax );
        XTrace4.XTRACEX("Game", m_sXTPrefix, "=:xMasAlta=" + nXMax.ToString());

        // Cambiar obstaculos si toca
        SetScenePowerUpModels();

        // Like the power-up update above, this rescans the whole scene on each spawn, not just the
        // new module.
        ResizeCoins();
    }

    #region UI callbacks
    public void OnContinueButton() {
        // CONTINUE LEVEL
        InterfaceController.PauseByButton(false);
    }

    public void OnPauseButton() {
        // GAME PAUSE
        InterfaceController.PauseByButton(!InterfaceController.IsGamePaused());
    }

    /// <summary>
    /// The time scale must be 1 before loading, because LoadNewScene waits with scaled
    /// WaitForSeconds, which would never finish at a time scale of zero.
    /// </summary>
    public void OnRetryButton () {
        // kown bug, timer is paused
        Time.timeScale = 1;
        // Results are persisted before the current scene is reloaded by name.
        EndGame(TPGameManager.TPSceneDesiredPanel.eDefault);
        PanelLoading.SetActive (true);
        StartCoroutine (LoadNewScene (Application.loadedLevelName));
    }

   

    public void OnExitButton()
    {
        ExitCurrentLevel(TPGameManager.TPSceneDesiredPanel.eDefault);
    }

    public void OnShopButton()
    {
        ExitCurrentLevel(TPGameManager.TPSceneDesiredPanel.eShop);
    }

    /// <summary>
    /// Same sequence as retry, but loads the "menu" scene and passes the requested panel to
    /// TPGameManager through EndGame.
    /// </summary>
    public void ExitCurrentLevel(TPGameManager.TPSceneDesiredPanel eDesiredNextPanel)
    {
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#>GameController::ExitCurrentLevel {0}", eDesiredNextPanel.ToString());
        // kown bug, timer is paused
        Time.timeScale = 1;
        EndGame(eDesiredNextPanel);

        PanelLoading.SetActive(true);
        StartCoroutine(LoadNewScene("menu"));
    }
    /// <summary>
    /// Waits one scaled second, then drives the loading bar's x scale from the async progress each
    /// frame until loading is done, and finally resets power-ups and notifies TPGameManager.
    /// </summary>
    IEnumerator LoadNewScene (string scene)
    {
        XTrace4.XTRACEF("Game", m_sXTPrefix, "#>GameController::LoadNewScene {0}", scene);
        yield return new WaitForSeconds(1f);

        PanelLoading.SetActive (true);

        AsyncOperation async = SceneManager.LoadSceneAsync(scene);

        // The bar reflects only async.progress, which LoadSceneAsync reports in the 0 to 1 range.
        while (!async.isDone) {
            Vector3 auxScale = LoadingBar.GetComponent<Transform> ().localScale;
            auxScale.x = async.progress;
            LoadingBar.GetComponent<Transform> ().localScale = auxScale;
            yield return null;
        }
        powerUpsManager.ResetOnSceneLoad();
        Singleton<TPGameManager>.Instance.OnSceneLoad();
    }

    public void Shoot()
    {
        this.oPlayer.GetComponent<PlayerController>().Shoot(true, false);
    }

    /// <summary>
    /// Turbo activates only when the player controller reports it ready; otherwise the call does
    /// nothing.
    /// </summary>
    public void Turbo()
    {
        if (this.oPlayer.GetComponent<PlayerController>().IsTurboReady())
        {
            this.oPlayer.GetComponent<PlayerController>().ActivateTurbo();
        }
    }
    #endregion

    #region SceneMods

    /// <summary>
    /// Scans the whole scene each time: power-ups are handed to the manager with the current
    /// health, and punk items are shown or hidden to match steampunk items mode.
    /// </summary>
    void SetScenePowerUpModels() {
        GameObject[] oScenePowerUps = GameObject.FindGameObjectsWithTag("PowerUp");

        if (oScenePowerUps.Length > 0) {
            powerUpsManager.ChangePowerUpGameObjects(oScenePowerUps, m_iPlayerHealth);
        }

        bool bInSteamPunkMode = TPGameManager.IsInSteampunkItemsMode();

        GameObject[] oScenePunkItems = GameObject.FindGameObjectsWithTag("SteamPunkItem");

        if (oScenePunkItems.Length > 0) {
            foreach (GameObject oPunkItem in oScenePunkItems) {
                // Punk items are deactivated whenever the mode is off; the sprite swap happens
                // only when the mode is on and the level sprite loaded.
                oPunkItem.gameObject.SetActive(bInSteamPunkMode);

                if (bInSteamPunkMode && m_oSpriteSteamPunkItem != null) {
                    SpriteRenderer oSpriteRenderer = oPunkItem.GetComponent<SpriteRenderer>();
                    if (oSpriteRenderer != null) {
                        oSpriteRenderer.sprite = m_oSpriteSteamPunkItem;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forces every active "CoinPunk" object to a uniform 0.15 scale, overriding any prefab scale.
    /// </summary>
    void ResizeCoins() {
        // resize score
        GameObject[] oPunkcoins = GameObject.FindGameObjectsWithTag("CoinPunk");
        foreach (GameObject oPunkCoin in oPunkcoins) {
            oPunkCoin.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
        }
    }
    #endregion

    /// <summary>
    /// Loads every asset in the folder for the given type and keeps those whose name contains
    /// "Atlas". Each kept asset goes into a slot taken from characters 1 and 2 of its name.
    /// </summary>
    private void StoreAtlas(string type)
    {
        int numberCharacterChar = 1;

        if (type == "Motos")
        {
            UnityEngine.Object[] m_atlasMotos = Resources.LoadAll("MotoRyanaAtlas/MotoSkins");
            //First we store all atlas of motorbikes
            foreach (UnityEngine.Object atlasElem in m_atlasMotos)
            {
                if (atlasElem.name.Contains("Atlas"))
                {
                    // For example, a name whose second and third characters are "07" parses to 7
                    // and lands in slot 6.
                    string code = atlasElem.name.Substring(1, 2);
                    int.TryParse(code, out numberCharacterChar);

                    atlasAssetsMotos[(numberCharacterChar - 1)] = (Spine.Unity.AtlasAsset)atlasElem;
                }
            }
        }

        if (type == "Ryana")
        {
            UnityEngine.Object[] m_atlasRyana = Resources.LoadAll("MotoRyanaAtlas/RyanaSkins");

            //Same for ryana
            foreach (UnityEngine.Object atlasElem in m_atlasRyana)
            {
                if (atlasElem.name.Contains("Atlas"))
                {
                    string code = atlasElem.name.Substring(1, 2);
                    int.TryParse(code, out numberCharacterChar);

                    atlasAssetsRyana[(numberCharacterChar - 1)] = (Spine.Unity.AtlasAsset)atlasElem;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Recursively finds the largest world x among an object and all its descendants, counting
    /// descendants whose names contain "Mensaje" or, failing that, "Buzon". Because nMax starts at
    /// 0, the result is never below 0.
    /// </summary>
    private float GetXMasAlta(GameObject goChild, ref int iHasCarta, ref int iHasBuzon) {
        float nMax = 0;
        foreach (Transform t in goChild.transform) {
            // A name containing both words counts only as "Mensaje".
            if (t.name.Contains("Mensaje")) {
                iHasCarta = iHasCarta + 1;
            } else if (t.name.Contains("Buzon")) {
                iHasBuzon = iHasBuzon + 1;
            }
            nMax = Mathf.Max( nMax, GetXMasAlta(t.gameObject, ref iHasCarta, ref iHasBuzon ));
        }
        // For example, a root at 0 with children at 10 and 24.5, and a grandchild at 31, returns
        // 31.
        return Mathf.Max(nMax, goChild.transform.position.x);
    }

    /// <summary>
    /// Fills the template lists from the first scene root whose name contains "Hazard Modules".
    /// Direct children whose names contain "Module" or "module" become templates; other children
    /// are only logged.
    /// </summary>
    private void GetHazardModulesFromScene() {
        XTrace4.XTRACEX("Game", m_sXTPrefix, "=>GetHazardModulesFromScene()");
        // Only root objects are searched, so a "Hazard Modules" object nested under another object
        // is not found.
        GameObject[] aoRootGameObject = SceneManager.GetActiveScene().GetRootGameObjects();
        bool bFoundIt = false;
        foreach (GameObject oGameObject in aoRootGameObject) {
            // Buscamos el parent módulos
            XTrace4.XTRACEX("Game", m_sXTPrefix, oGameObject.name);
            if ( oGameObject.name.Contains("Hazard Modules") ) {
                bFoundIt = true;
                XTrace4.XTRACEX("Game", m_sXTPrefix, "#:Encontrado Harzard Modules: " + oGameObject.name);
                // The scale and position checks only log, because XMax is measured in world space
                // and a moved or scaled parent would shift every template's XMax.
                if ( oGameObject.transform.localScale != Vector3.one ) {
                    XTrace4.XTRACEX(XTrace4.EVerbosity.Log, "Game", m_sXTPrefix, "#!Error:(GetHazardModulesFromScene) La escala debería ser 1,1,1 " + oGameObject.transform.localScale.ToString() );
                }
                Vector3 vcParentPos = oGameObject.transform.position;
                if ( Vector3.Distance( vcParentPos, Vector3.zero ) > 5.0f ) {
                    XTrace4.XTRACEX(XTrace4.EVerbosity.Log, "Game", m_sXTPrefix, "#!Error:(GetHazardModulesFromScene) La posición debería ser 0,0,0(vcParentPos) " + vcParentPos.ToString());
                }

                foreach ( Transform t in oGameObject.transform ) {
                    GameObject moduleGameObject = t.gameObject;
                    XTrace4.XTRACEF("Game", m_sXTPrefix, "moduleGameObject={0}", moduleGameObject.name);
                    if ( (moduleGameObject.name.Contains("Module") || moduleGameObject.name.Contains("module"))) {
                        XTrace4.XTRACEX("Game", m_sXTPrefix, "#=**** Es un nodo de módulo: " + moduleGameObject.name );
                        // La XMax de los modulos se calcula basandose en su posicion local
                        if (Vector3.Distance( (moduleGameObject.transform.localPosition - Vector3.zero), Vector3.zero) > 5.0f ) {
                            XTrace4.XTRACEX(XTrace4.EVerbosity.Log, "Game", m_sXTPrefix, "#!Error:(GetHazardModulesFromScene) La posición debería ser 0,0,0 " + moduleGameObject.transform.localPosition );
                        }
                        // Added together with its XMax so that both lists keep the same index for
                        // each template.
                        oHazardModules.Add(moduleGameObject);
                        int iHasCarta = 0;
                        int iHasBuzon = 0;
                        float nXMax = GetXMasAlta(moduleGameObject, ref iHasCarta, ref iHasBuzon );
                        oHazardModulesXMax.Add(nXMax);

                        if (iHasCarta > 0) {
                            oHazardModulesCartas.Add(moduleGameObject);
                        }
                        if (iHasBuzon > 0) {
                            oHazardModulesBuzon.Add(moduleGameObject);
                        }
                        XTrace4.XTRACEF("Game", m_sXTPrefix, "#-   XMasAlta={0} Cartas={1} Buzones={2}", nXMax, iHasCarta, iHasBuzon);

                    }
                    else {
                        XTrace4.XTRACEX(XTrace4.EVerbosity.Log, "Game", m_sXTPrefix, "#!Error: Un hijo que no es Module?????(GetHazardModulesFromScene)" );
                    }
                }

                // Only the first matching root is used, even if several roots match.
                break;
            }
        }
        // With no root found, the lists stay empty and only this error is logged.
        if (!bFoundIt) {
            XTrace4.XTRACEX(XTrace4.EVerbosity.Log, "Game", m_sXTPrefix, "#!Error no se han encontrado los 'Hazard Modules'(GetHazardModulesFromScene)");
        }
    }
}
