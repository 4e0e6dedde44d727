/*
 * Plays groups of UI tweens and particles, each after its own delay, every time the object is
 * enabled, and stops their particles when it is disabled. OnDisable notes whether the object was
 * switched off itself rather than through a parent. Groups marked LocalDisabledOnly play only
 * after such a local disable, so they also skip the first enable. Awake hides the particles of
 * groups set to go inactive.
 */
using System;
using UnityEngine;

public class TweenController : MonoBehaviour
{
    [SerializeField] Settings[] m_setttings;

    /// <summary>
    /// Keep a reference to the transform as we need it in OnDisable which will be called when
    /// the parent is deactivated. OnDisable is called only after UnityEngine.Transform.parent 
    /// becomes null.
    /// </summary>
    Transform m_transform;

    /// <summary>
    /// True when the last disable happened with no parent or with the parent still active; false on
    /// first enable.
    /// </summary>
    bool m_locally_disabled;

    /// <!-- Private Methods -->
    void exec(Settings settings)
    {
        if (settings == null)
            return;

        if (settings.LocalDisabledOnly && !m_locally_disabled)
            return;

        if (settings.Delay == 0f)
            settings.play();

        GameHelper.wait_to_call(this, settings.play, settings.Delay);
    }

    #region MonoBehaviour functions
    void OnEnable()
    {
        for (int i = 0; i < m_setttings.Length; ++i)
            exec(m_setttings[i]);

        // Reset after the groups run, so each local disable allows one more play of
        // LocalDisabledOnly groups.
        m_locally_disabled = false;
    }

    void OnDisable()
    {
        // With no cached transform or no parent, the disable counts as local.
        if(m_transform == null || m_transform.parent == null)
            m_locally_disabled = true;
        else
            m_locally_disabled = m_transform.parent.gameObject.activeInHierarchy;

        for (int i = 0; i < m_setttings.Length; ++i)
        {
            if (m_setttings[i] != null)
                m_setttings[i].stop_particles();
        }
    }

    void Awake()
    {
        m_transform = transform;

        for (int i = 0; i < m_setttings.Length; ++i)
        {
            if (m_setttings[i] != null)
                m_setttings[i].init();
        }
    }
    #endregion


    #region Inner Classes and Enums
    [Serializable]
    class Settings
    {
        [SerializeField] ParticleSystem[] m_particles;

        [SerializeField] UITweener[] m_tweens;

        [SerializeField] bool m_forward = true;
        [SerializeField] bool m_reset = true;
        [SerializeField] bool m_particle_clear;
        [SerializeField] bool m_particle_set_inactive = true;
        [SerializeField] bool m_play_once;
        [SerializeField] bool m_local_disabled_only = true;
        [SerializeField] float m_delay;

        /// <summary>
        /// With m_play_once, set after the first play and never reset, it blocks later plays.
        /// </summary>
        bool m_has_played;

        public float Delay
        {
            get { return m_delay; }
        }

        public bool LocalDisabledOnly
        {
            get { return m_local_disabled_only; }
        }

        public bool PlayOnce
        {
            get { return m_play_once; }
        }

        public void init()
        {
            if (m_particle_set_inactive)
                NGUITools.SetActive(m_particles, false);
        }

        public void play()
        {
            if (m_play_once && m_has_played)
                return;

            NGUITools.SetActive(m_particles, true);
            UIHelper.play(m_particles);
            UIHelper.play(m_tweens, m_forward, m_reset);
            m_has_played = true;
        }

        public void stop_particles()
        {
            // Particles are cleared on stop only when m_particle_clear is set.
            UIHelper.stop(m_particles, m_particle_clear);

            if (m_particle_set_inactive)
                NGUITools.SetActive(m_particles, false);
        }
    }
    #endregion
}
