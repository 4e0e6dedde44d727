using UnityEngine;

/// <summary>
/// Base class to play a sound.
/// </summary>
public abstract class SoundItemBase : MonoBehaviour, ISortable
{
  #region Serialized by Unity

  [SerializeField]
  private SoundType m_sound = SoundType.Invalid;

  /// <summary>
  /// 1 plays the clip at full volume.
  /// </summary>
  [SerializeField]
  private float m_volume = 1.0f;

  /// <summary>
  /// The default of 0 lets the sound replay with no wait.
  /// </summary>
  [SerializeField]
  private float m_delay_between_plays;

  [SerializeField]
  private bool m_pause_with_world;

  #endregion

  /// <summary>
  /// Gets or sets the time the clip was last played.
  /// </summary>
  public float LastPlayTime { get; set; }

  /// <summary>
  /// Gets the <see cref="SoundType"/> to be played.
  /// </summary>
  public SoundType SoundType
  {
    get { return this.m_sound; }
  }

  /// <summary>
  /// Gets or sets the volume at which the sound clip is to be played.
  /// </summary>
  public float Volume
  {
    get { return this.m_volume; }
    set { this.m_volume = value; }
  }

  /// <summary>
  /// Gets a time delay that must pass before subsequent calls to play the sound are enabled.
  /// </summary>
  public float DelayBetweenPlays
  {
    get { return this.m_delay_between_plays; }
  }

  /// <summary>
  /// Gets a value indicating whether the sound should be paused when the world is paused (during an encounter).
  /// </summary>
  public bool PauseWithWorld
  {
    get { return this.m_pause_with_world; }
  }

  /// <summary>
  /// Gets the name used for widget selection.
  /// </summary>
  public string DisplayName
  {
    get { return this.m_sound.ToString(); }
  }

  /// <summary>
  /// Used to sort the sound items displayed in the selection panel.
  /// </summary>
  /// <returns>The sort weight.</returns>
  public int SortWeight
  {
    // Sorting follows the declaration order of SoundType values.
    get { return (int)this.m_sound; }
  }

  /// <summary>
  /// The string name used to find this control in the OptionsTest.
  /// </summary>
  public string UniqueID
  {
    // This matches DisplayName, so two items with the same SoundType share one ID.
    get { return this.m_sound.ToString(); }
  }

  /// <summary>
  /// Gets the sound file (audio clip) associated with the current <see cref="SoundItemBase"/> instance.
  /// </summary>
  public abstract AudioClip AudioClip { get; }

  /// <summary>
  /// Unity-only method used to keep derived class serialized member variables up-to date with changes to inspector variables.
  /// </summary>
  /// <remarks>Derived method first!</remarks>
  [System.Diagnostics.Conditional("UNITY_EDITOR")]
  public virtual void editor_validate()
  {
  }

  /// <summary>
  /// Do the basic setup required for all <see cref="SoundItemBase"/> types.
  /// Sets the last time played to insure that the clip will play the first time it is requested.
  /// </summary>
  protected virtual void Awake()
  {
    // Starting at the negative delay means a full delay has already passed at time 0. With a delay
    // of 0.5, LastPlayTime starts at -0.5.
    this.LastPlayTime = -this.DelayBetweenPlays;
  }
}
