/*
 * Moves the death ray along x behind the player and ends the run when it catches up. Start caches
 * GameController and InterfaceController from the object tagged GameController. While the game is
 * started, not paused and not over, FixedUpdate finds the player by tag, then either jumps the ray
 * forward or advances it at a fixed speed, and finally checks for the catch.
 */
using UnityEngine;
using TPManagedDLL;

public class DeathRayController : MonoBehaviour
{
    private GameController gameController;
    private InterfaceController interfaceController;
    private const string m_sXTPrefix = "DeathRay";

    private PlayerController oPlayer;

    /// <summary>
    /// Set once the player is caught and never cleared here, so every later physics step returns
    /// early and the damage is dealt only once.
    /// </summary>
    private bool gameOverOn;

    void Start()
    {
        XTrace4.XTRACEX("Game", m_sXTPrefix, "=>DeathRayController::Start()");
        GameObject controller = GameObject.FindGameObjectWithTag("GameController");
        gameController = controller.GetComponent<GameController>();
        interfaceController = controller.GetComponent<InterfaceController>();
        if (gameController == null)
        {
            XTrace4.XTRACEX(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "#?Not found gameobject with the tag 'GameController'");
        }

        oPlayer = null;
    }

    void Update()
    {        
        if (!gameController.IsGameStarted() || interfaceController.IsGamePaused() || gameOverOn)
        {
            return;
        }
    }

    void FixedUpdate()
    {
        if (!gameController.IsGameStarted() || interfaceController.IsGamePaused() || gameOverOn)
        {
            return;
        }

        if (oPlayer == null)
        {
            GameObject goPlayer = GameObject.FindWithTag("Player");
            if (goPlayer != null)
            {
                oPlayer = goPlayer.GetComponent<PlayerController>();
            }

            if (oPlayer == null)
            {
                XTrace4.XTRACEX(XTrace4.EVerbosity.Warning, "Game", m_sXTPrefix, "#?DeathRayController: No existe player en la escena");
                return;
            }

        }

        //Si está demasiado atrás el Death ray
        if (transform.position.x < oPlayer.transform.position.x - 15f)
        {
            //Adelantamos el death ray si el player va más lento de lo normal
            if (oPlayer.GetSpeed() < oPlayer.GetInitialSpeed())
            {
                // Only a slow player pulls the ray up: with the player at x 100 and the ray at 80
                // (below 85), the ray jumps to 94, and y and z are reset to 0.
                transform.position = new Vector3(oPlayer.transform.position.x - 6, 0);
            }
        }
        else
        {
            // Within 15 units the ray moves at 90% of the player's initial speed; Time.deltaTime
            // read inside FixedUpdate gives the fixed step.
            float finalSpeed = oPlayer.GetInitialSpeed()*0.9f;

            float fStep = finalSpeed * Time.deltaTime;
            transform.position = new Vector3(transform.position.x + fStep, 0);
        }

        KillPlayer();
        
    }

    public float GetDeathRayX()
    {
        return transform.position.x;
    }

    private void MoveDeathRay()
    {
    }

    private void KillPlayer()
    {
        // The catch happens once the ray is within 1 unit behind the player, and 9999 damage goes
        // through GameController.
        if(transform.position.x >= oPlayer.transform.position.x - 1)
        {
            gameOverOn = true;
            gameController.TakeDamage(9999);
        }
    }
}
