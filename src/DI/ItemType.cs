namespace DI
{
	public enum ItemType
	{
		Egg,
		Dragon
	}
}
