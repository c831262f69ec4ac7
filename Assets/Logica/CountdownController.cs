/*
 * Plays the pre-race countdown audio: enabling it stops the AudioSource on the object named
 * BackgroundMusic, PlayCount and Go swap this object's clip and play it, and StartGame forwards to
 * GameController.
 */
using UnityEngine;

public class CountdownController : MonoBehaviour
{
    public AudioClip countdown_clip;
    public AudioClip go_clip;

    void OnEnable()
    {
        GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Stop();
    }

    public void StartGame()
    {
        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().StartGame();
    }

    public void PlayCount()
    {
        GetComponent<AudioSource>().clip = countdown_clip;
        GetComponent<AudioSource>().Play();
    }

    public void Go()
    {
        GetComponent<AudioSource>().clip = go_clip;
        GetComponent<AudioSource>().Play();
    }
}
