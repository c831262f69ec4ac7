/*
 * Hands out AudioSource components from a pool kept on the singleton's own GameObject.
 * GetFreeSource reuses the first source that is neither captured nor playing, and otherwise adds a
 * new component, so the pool only grows. PlayOneShoot plays a clip on such a source, which can be
 * reused as soon as it stops. CaptureSource takes a source out of reuse until ReleaseSource is
 * called with it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TPManagedDLL
{
    /// <summary>
    /// Pool de AudioSources: sonidos sueltos (PlayOneShoot) y fuentes que un objeto se queda para
    /// el solo (CaptureSource / ReleaseSource).
    /// </summary>
    public class SoundSourceManager : Singleton<SoundSourceManager>
    {
        protected SoundSourceManager() {}

        private const string m_sXTPrefix = "SoundSrcMngr";
        private List<AudioSource> m_lSources = new List<AudioSource>();
        private List<AudioSource> m_lCapturedSources = new List<AudioSource>();

        private AudioSource GetFreeSource()
        {
            foreach (AudioSource oSource in m_lSources)
            {
                // A captured source counts as busy even while silent, so it stays with its owner
                // until ReleaseSource.
                if (!m_lCapturedSources.Contains(oSource) && !oSource.isPlaying)
                    return oSource;
            }
            AudioSource oNewSource = gameObject.AddComponent<AudioSource>();
            m_lSources.Add(oNewSource);
            XTrace4.XTRACEF("Sound", m_sXTPrefix, "=-Nueva fuente de sonido, total={0}", m_lSources.Count);
            return oNewSource;
        }

        public void PlayOneShoot(AudioClip oClip, float fVolume)
        {
            if (oClip == null)
                return;
            AudioSource oSource = GetFreeSource();
            oSource.clip = oClip;
            oSource.volume = fVolume;
            oSource.loop = false;
            // Muted unless the "Sound" preference is exactly 1; a missing key reads as 0 and
            // mutes.
            oSource.mute = (PlayerPrefs.GetInt("Sound") != 1);
            oSource.Play();
        }

        public void StopAllSounds()
        {
            foreach (AudioSource oSource in m_lSources)
                oSource.Stop();
        }

        public AudioSource CaptureSource()
        {
            AudioSource oSource = GetFreeSource();
            m_lCapturedSources.Add(oSource);
            oSource.mute = (PlayerPrefs.GetInt("Sound") != 1);
            return oSource;
        }

        public void ReleaseSource(AudioSource oSource, bool bStop)
        {
            if (oSource == null)
                return;
            if (bStop)
                oSource.Stop();
            m_lCapturedSources.Remove(oSource);
        }
    }
}
