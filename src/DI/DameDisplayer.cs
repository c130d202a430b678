using UnityEngine;
using UnityEngine.UI;
using ZALVALIX;

namespace DI
{
	/// <summary>
	/// The damage number of a tap; it goes back to the pool when its move is done.
	/// </summary>
	public class DameDisplayer : MonoBehaviour
	{
		[SerializeField] private Text digits;
		[SerializeField] private GameObject critical;

		public void SetDigits(int value, bool critical)
		{
			digits.text = value.ToString();
			this.critical.SetActive(critical);
			Delegate.Schedule(this, GameConfig.instance.dameDisplayer.moveDuration, () =>
			{
				gameObject.SetActive(false);
			});
		}
	}
}
