using UnityEngine;

/// <summary>
/// Plays a random sound from an array of clips.
/// </summary>
public class SoundItemRandom : SoundItemBase
{
  #region Serialized by Unity

  [SerializeField]
  private AudioClip[] m_audio_clips;

  #endregion

  /// <summary>
  /// Gets the sound file (audio clip) associated with the current <see cref="SoundItemRandom"/> instance.
  /// </summary>
  public override AudioClip AudioClip
  {
    // Picks again on every access, so two reads may return different clips.
    get { return this.m_audio_clips.get_random_entry(); }
  }
}
