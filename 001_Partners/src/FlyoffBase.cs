using System;
using UnityEngine;


/// <summary>
/// A choreography that raises static show and dismiss events and registers its duration with
/// FlyoffManager by concrete type.
/// </summary>
public class FlyoffBase : Choreography
{
  /// <summary>
  /// For these please just filter to the right type when connecting using += 
  /// </summary>
  public static event Action<FlyoffBase> on_show_event;
  /// <summary>
  /// Both events are static, so handlers receive flyoffs of every type and must check the type.
  /// Subscribers stay referenced until they unsubscribe.
  /// </summary>
  public static event Action<FlyoffBase> on_dismiss_event;

  // Serialized to Inspector
  [SerializeField]
  private FlyoffDepth m_depth;
  
  /// <summary>
  /// Gets the depth that is used to distinguish which flyoffs are visible.
  /// </summary>
  public FlyoffDepth Depth
  {
    get { return this.m_depth; }
  }

  /// <summary>
  /// Starts the choreography
  /// </summary>
  /// <param name="options"> Choregraphy options. Can be null. </param>
  public override void play(Options options)
  {
    base.play(options);
  }

  protected override void on_show()
  {
    base.on_show();

    if (on_show_event != null)
    {
      on_show_event(this);
    }
  }

  protected override bool on_finished()
  {
    if (!base.on_finished())
    {
      return false;
    }

    // Runs only once the base reports the finish. The object is already inactive when dismiss
    // handlers run.
    gameObject.SetActive(false);

    if (on_dismiss_event != null)
    {
      on_dismiss_event(this);
    }

    return true;
  }

  /// <summary>
  /// Register this flyoff with the flyoff manager
  /// </summary>
  protected virtual void register()
  {
    var coroutine = this.calculate_duration(null);
    // The duration is computed with null options and is keyed by the concrete type, not by this
    // instance.
    FlyoffManager.register_duration(this.GetType(), coroutine);
  }

  protected override void Awake()
  {
    base.Awake();
    // Registers after the base Awake, once choreography setup has run.
    this.register();
  }
}
