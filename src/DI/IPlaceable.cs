namespace DI
{
	/// <summary>
	/// A place an item can stand on.
	/// </summary>
	public interface IPlaceable
	{
	}
}
