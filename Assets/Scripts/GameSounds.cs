/*
 * Holds the game's audio settings as data assigned in the Inspector. Each AudioClip field sits on
 * one line with its own volume float, and Header labels group them into player, death, impact,
 * effect, UI and music sounds. Nothing plays here: the class derives from
 * TPManagedDLL.Singleton<GameSounds>, and its Start and Update bodies are empty, so no method in
 * it reads a clip or a volume.
 */
using UnityEngine;
using TPManagedDLL;

public class GameSounds : TPManagedDLL.Singleton<GameSounds>
{

	/// <summary>
	/// Header and Space only lay out the Inspector and change nothing at runtime. Each vol field
	/// carries Range(0, 1), which limits the Inspector slider but not values assigned from code.
	/// Each defaults to 1, the clip's full level.
	/// </summary>
	[Header("Sonidos para Ryana")]
	public AudioClip soundPlayerDeath;			[Range(0, 1)] public float volSoundPlayerDeath = 1f;
	[Space(4)]
	public AudioClip soundPlayerIdle;			[Range(0, 1)] public float volSoundPlayerIdle = 1f;
	[Space(4)]
	public AudioClip soundPlayerUp;				[Range(0, 1)] public float volSoundPlayerUp = 1f;
	[Space(4)]
	public AudioClip soundPlayerDamaged1;		[Range(0, 1)] public float volSoundPlayerDamaged1 = 1f;
	[Space(4)]
	public AudioClip soundPlayerDamaged2;		[Range(0, 1)] public float volSoundPlayerDamaged2 = 1f;
	[Space(4)]
	public AudioClip soundPlayerShoot;			[Range(0, 1)] public float volSoundPlayerShoot = 1f;
	/// <summary>
	/// The Tooltip attaches to the next field, so hovering soundPlayerTurbo in the Inspector shows
	/// this text.
	/// </summary>
	[Space(4)][Tooltip("Sonido de la moto en modo turbo")]
	public AudioClip soundPlayerTurbo;			[Range(0, 1)] public float volSoundPlayerTurbo = 1f;

	[Space(4)][Header("Sonidos de Muerte")]
	public AudioClip soundGearDeath;			[Range(0, 1)] public float volSoundGearDeath = 1f;
	[Space(4)]
	public AudioClip soundBalloonDeath;			[Range(0, 1)] public float volSoundBalloonDeath = 1f;
	[Space(4)]
	public AudioClip soundEyeDeath;				[Range(0, 1)] public float volSoundEyeDeath = 1f;
	[Space(4)]
	public AudioClip soundWallDeath;			[Range(0, 1)] public float volSoundWallDeath = 1f;
	[Space(4)]
	public AudioClip soundElectricLightDeath;	[Range(0, 1)] public float volSoundElectricLightDeath = 1f;
	
	/// <summary>
	/// The impact clips match the death clips one to one for gear, balloon, eye, wall and electric
	/// light, plus an electric-arc clip that has no death counterpart.
	/// </summary>
	[Space(4)][Header("Sonidos de impacto")]
	public AudioClip soundGearDamaged;			[Range(0, 1)] public float volSoundGearDamaged = 1f;
	[Space(4)]
	public AudioClip soundBalloonDamaged;		[Range(0, 1)] public float volSoundBalloonDamaged = 1f;
	[Space(4)]
	public AudioClip soundEyeDamaged;			[Range(0, 1)] public float volSoundEyeDamaged = 1f;
	[Space(4)]
	public AudioClip soundWallDamaged;			[Range(0, 1)] public float volSoundWallDamaged = 1f;
	[Space(4)]
	public AudioClip soundElectricLightDamaged;	[Range(0, 1)] public float volSoundElectricLightDamaged = 1f;
	[Space(4)]
	public AudioClip soundElectricArcLoop;		[Range(0, 1)] public float volSoundElectricArcLoop = 1f;

	[Space(4)][Header("Efectos")]
	public AudioClip soundTensionChangeSignal;	[Range(0, 1)] public float volSoundTensionChangeSignal = 1f;
	[Space(4)]
	public AudioClip soundTakeMessage;			[Range(0, 1)] public float volSoundTakeMessage = 1f;
	[Space(4)]
	public AudioClip soundDeliverMessage;		[Range(0, 1)] public float volSoundDeliverMessage = 1f;
	[Space(4)]
	public AudioClip soundTakeCoin;				[Range(0, 1)] public float volSoundTakeCoin = 1f;
	[Space(4)]
	public AudioClip soundTakeCoinPunk;			[Range(0, 1)] public float volSoundTakeCoinPunk = 1f;
	[Space(4)]
	public AudioClip soundTakePowerUp;			[Range(0, 1)] public float volSoundTakePowerUp = 1f;
	[Space(4)]
	public AudioClip soundTakeSteampunkItem;	[Range(0, 1)] public float volSoundTakeSteampunkItem = 1f;
	
	[Space(4)]
	public AudioClip soundPause;				[Range(0, 1)] public float volSoundPause = 1f;
	
	[Space(4)]
	public AudioClip soundBalloonShot;			[Range(0, 1)] public float volSoundBalloonShot = 1f;

	[Space(4)][Header("UI Sounds")]
	public AudioClip soundWorldUnlocked;		[Range(0, 1)] public float volSoundWorldUnlocked = 1f;



	/// <summary>
	/// Music clips use the same clip-plus-volume pairing as the sound effects; only the Header
	/// label sets them apart.
	/// </summary>
	[Space(4)][Header("Música del juego")]
	public AudioClip musicGamePlay;				[Range(0, 1)] public float volMusicGamePlay = 1f;
	[Space(4)]
	public AudioClip musicSpeedy;				[Range(0, 1)] public float volMusicSpeedy = 1f;
	[Space(4)]
	public AudioClip musicGameOver;				[Range(0, 1)] public float volMusicGameOver = 1f;

	//-----------------------------------------------------------------------------
	#region Events

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	#endregion
}
