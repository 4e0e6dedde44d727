using UnityEngine;

/// <summary>
/// Loads and plays a sound from the resources.
/// </summary>
public class SoundItemResource : SoundItemBase
{
  #region Serialized by Unity

  [SerializeField]
  protected ResourceID m_resource_id;

  #endregion

  /// <summary>
  /// This is the actual audio clip that is refrenced by all sound
  /// items of the same ResourceID. This avoids the time intensive load 
  /// preformed by ResourceManager.load . (FSA-3996)
  /// To avoid re-initializing the m_audio_clip at edit time m_resource_id
  /// is serialized. If this is not done, when a scene is loaded from a
  /// bundle, the clip is already set and you will play a different clip
  /// than what was set in the editor.
  /// </summary>
  protected AudioClip m_audio_clip;
  
  /// <summary>
  /// Gets the sound file (audio clip) associated with the current <see cref="SoundItemResource"/> instance.
  /// </summary>
  public override AudioClip AudioClip
  {
    get
    {
      // Loaded on first access and cached. Later reads skip ResourceManager.load until the clip
      // reads as null again.
      if (m_audio_clip == null)
        m_audio_clip = ResourceManager.load<AudioClip>(m_resource_id);
      return m_audio_clip;
    }
  }

  /// <summary>
  /// Do not Load the Audio Clip on Awake. ResourceManager.load is expensive
  /// when the audio is a DLC package. We should avoid this uneeded load
  /// when switching between Challenges within the dungeon. (FSA-3996)
  /// </summary>
  protected override void Awake()
  {
    // Nothing is loaded here, so Awake stays cheap. The clip loads when AudioClip is first read.
    base.Awake();
  }
}
