/*
 * Contract for native text sharing and device vibration.
 */
using UnityEngine;

namespace ZALVALIX
{
	public interface INative {
		void Share (string shareText, string shareSubject = "");
		void Vibrate (long duration);
	}
}
