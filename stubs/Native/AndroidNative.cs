// Stand-in for the phone's share sheet and vibrator (a device): prints what it would share.
using System;

namespace ZALVALIX
{
	public class AndroidNative : INative
	{
		public void Share(string shareText, string shareSubject = "")
		{
			Console.WriteLine("[share] " + shareText + (shareSubject == "" ? "" : " (" + shareSubject + ")"));
		}

		public void Vibrate(long duration)
		{
			Console.WriteLine("[vibrate] " + duration + " ms");
		}
	}
}
