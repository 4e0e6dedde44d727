/*
 * Abstract ad-limiter contract: set up from a parameter dictionary, asked whether an ad should
 * show, and told when one has shown.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class AdLimiter
{
	public abstract void parse_parameters (Dictionary<string, object> param_in);
	public abstract bool should_show ();
	public abstract bool should_ignore_global ();
	public abstract void shown ();
}
