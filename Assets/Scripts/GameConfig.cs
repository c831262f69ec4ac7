/*
 * Holds tunable gameplay values for the player, power-ups, damage, enemy health and music,
 * editable as public fields and reached from other scripts through the static gameConfig property.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour {

    [Header("PlayerSettings")]
    [Tooltip("Factor de aceleración de la moto en el tiempo")]
    public float playerSpeedFactor = 0.5f;
    [Tooltip("Multiplicador de la velocidad cuando choca")]
    public float speedReductionWhenCrash = 0.9f;
    public int XPDecreasingRate;

    /// <summary>
    /// Being a const, it belongs to the type and is read as GameConfig.m_iPlayerStartHealth rather
    /// than through an instance.
    /// </summary>
    [HideInInspector]
    public const int m_iPlayerStartHealth = 100;

    [Header("Power up variables")]
    public float lesserHealing = 20.0f;
    public float greaterHealing = 35.0f;
    public float fDurationMissilePowerUp = 10.0f;
    public float fDurationCoinMagnetPowerUp = 10.0f;
    public float fDurationMessageMagnetPowerUp = 10.0f;
    public float fDurationPowerUpBouncing = 1.5f;

    //Damage settings
    public float eyeSmallCollisionDamage;
    public float eyeBigCollisionDamage;
    public float electricLightCollisionDamage;
    public float balloonCollisionDamage;
    public float eyeShootingDamage;
    public float balloonShootingDamage;
    public float gearSmallCollisionDamage;
    public float gearMediumCollisionDamage;
    public float gearBigCollisionDamage;
    public float standardWallCollisionDamage;
    public float electricWallCollisionDamage;
    public float bulletLifetime;
    public float playerShootingDamageMultiplier;

    public float eyeSmallHealth;
    public float eyeBigHealth;
    public float electricLightHealth;
    public float balloonHealth;
    public float gearSmallHealth;
    public float gearMediumHealth;
    public float gearBigHealth;
    public float standardWallHealth;
    public float electricWallHealth;

    [Header("Música del juego")]
    public float musicChangeAtMeters;
    public float distanceToDestroyOnContinue;

    /// <summary>
    /// Written in Awake, so it is null until a GameConfig has awakened, and if a scene has several,
    /// the last one to awake wins.
    /// </summary>
    private static GameConfig instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Read-only access to that instance; callers that run before Awake get null.
    /// </summary>
    public static GameConfig gameConfig
    {
        get { return instance; }
    }

}
