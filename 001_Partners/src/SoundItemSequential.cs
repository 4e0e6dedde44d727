using UnityEngine;

/// <summary>
/// Plays a sequential sound from an array of clips.
/// </summary>
public class SoundItemSequential : SoundItemBase
{
  #region Serialized by Unity

  [SerializeField]
  private AudioClip[] m_audio_clips;

  #endregion

  private AudioClip m_current_sound;
  private int m_index;

  /// <summary>
  /// Gets the sound file (audio clip) associated with the current <see cref="SoundItemSequential"/> instance.
  /// <para>Each call returns the sound clips in order: 1,2,3,1,2,3 etc.</para>
  /// </summary>
  public override AudioClip AudioClip
  {
    get
    {
      // An empty array yields null rather than a clip.
      if (this.m_audio_clips.Length <= 0)
      {
        return null;
      }

      // Resets the index if the array has shrunk since the last read.
      if (this.m_index >= this.m_audio_clips.Length)
      {
        this.m_index = 0;
      }

      this.m_current_sound = this.m_audio_clips[this.m_index];
      // Advances after reading and wraps, so three clips give indices 0, 1, 2, 0.
      this.m_index = this.m_index + 1 >= this.m_audio_clips.Length ? 0 : this.m_index + 1;
      return this.m_current_sound;
    }
  }
}
