//****************************************************************************
/// <summary>
/// Interface for an object that can be pooled
/// </summary>
public interface IPoolResource {
	/// <summary>
	/// Gets or sets the pool resource int value.
	/// </summary>
	int PoolResourceInt {get; set;}

	/// <summary>
	/// Used to return the instance to the pool
	/// </summary>
	void return_to_pool();
}
