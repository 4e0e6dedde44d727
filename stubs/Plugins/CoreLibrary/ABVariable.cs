// Stand-in for the maker's shared library: ABVariable and its typed kinds, one remotely tunable
// setting each. The value is the default given in ABVariables unless the settings file read by
// ABVariableFileOverrides names the variable.
using System;
using System.Collections.Generic;
using System.Globalization;

public abstract class ABVariable
{
	#region Fields
	private static readonly List<ABVariable> s_all = new List<ABVariable>();
	#endregion

	#region Properties
	public string Name { get; private set; }
	public static IEnumerable<ABVariable> All { get { return s_all; } }
	public abstract object BoxedValue { get; }
	#endregion

	protected ABVariable(string name)
	{
		Name = name;
		s_all.Add(this);
	}
}

public class ABVariable<T> : ABVariable
{
	#region Fields
	private readonly T m_default;
	#endregion

	#region Properties
	public T Value { get { T value; return Singleton<ABVariableFileOverrides>.Instance.try_get(Name, out value) ? value : m_default; } }
	public override object BoxedValue { get { return Value; } }
	#endregion

	public ABVariable(string name, T default_value) : base(name)
	{
		m_default = default_value;
	}

	public static implicit operator T(ABVariable<T> variable) { return variable.Value; }
	public override string ToString() { return Convert.ToString(Value, CultureInfo.InvariantCulture); }

	// Per-element variables of a list, named NAME[0], NAME[1], ...
	protected static TVariable[] make_list<TVariable>(string name, Func<string, T, TVariable> make, params T[] defaults)
	{
		TVariable[] variables = new TVariable[defaults.Length];
		for (int i = 0; i < defaults.Length; i++)
			variables[i] = make(name + "[" + i + "]", defaults[i]);
		return variables;
	}
}

public class ABVariableInt : ABVariable<int>
{
	public ABVariableInt(string name, int default_value) : base(name, default_value) { }
	public static ABVariableInt[] list(string name, params int[] defaults) { return make_list(name, (n, v) => new ABVariableInt(n, v), defaults); }
}

public class ABVariableFloat : ABVariable<float>
{
	public ABVariableFloat(string name, float default_value) : base(name, default_value) { }
	public static ABVariableFloat[] list(string name, params float[] defaults) { return make_list(name, (n, v) => new ABVariableFloat(n, v), defaults); }
}

public class ABVariableDouble : ABVariable<double>
{
	public ABVariableDouble(string name, double default_value) : base(name, default_value) { }
	public static ABVariableDouble[] list(string name, params double[] defaults) { return make_list(name, (n, v) => new ABVariableDouble(n, v), defaults); }
}

public class ABVariableBool : ABVariable<bool>
{
	public ABVariableBool(string name, bool default_value) : base(name, default_value) { }
}

public class ABVariableString : ABVariable<string>
{
	public ABVariableString(string name, string default_value) : base(name, default_value) { }
	public static ABVariableString[] list(string name, params string[] defaults) { return make_list(name, (n, v) => new ABVariableString(n, v), defaults); }
}
