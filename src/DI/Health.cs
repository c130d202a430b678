using System;
using UnityEngine;
using UnityEngine.UI;

namespace DI
{
	/// <summary>
	/// An egg's health bar.
	/// </summary>
	public class Health : MonoBehaviour
	{
		[SerializeField] private Image fill;
		[ZALVALIX.ReadOnly] public int maxHealth;

		private int _health;

		public Action<int> onValueChanged;

		public int health
		{
			get
			{
				return _health;
			}
			set
			{
				_health = value;
				fill.fillAmount = (float)_health / maxHealth;
				if (onValueChanged != null) onValueChanged.Invoke(_health);
			}
		}
	}
}
