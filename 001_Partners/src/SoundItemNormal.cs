using UnityEngine;

/// <summary>
/// Plays a sound that is attached to the prefab.
/// </summary>
public class SoundItemNormal : SoundItemBase
{
  #region Serialized by Unity

  [SerializeField]
  private AudioClip m_audio_clip;

  #endregion

  /// <summary>
  /// Gets the sound file (audio clip) associated with the current <see cref="SoundItemNormal"/> instance.
  /// </summary>
  public override AudioClip AudioClip
  {
    // Returned as assigned in the inspector, so it is null if no clip was set.
    get { return this.m_audio_clip; }
  }
}
