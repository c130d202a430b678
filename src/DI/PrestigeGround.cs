namespace DI
{
	/// <summary>
	/// Shown while a dragon is dragged; a dragon dropped nearer than triggerDistance is removed.
	/// </summary>
	public class PrestigeGround : Ground
	{
		public float triggerDistance;
	}
}
