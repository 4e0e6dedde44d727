/// <summary>
/// IWeightedObject holding an integer weight set in the constructor.
/// </summary>
public class WeightedObject : IWeightedObject
{
	public WeightedObject(int weight)
	{
		Weight = weight;
	}
	
	public int Weight { get; set; }
}
