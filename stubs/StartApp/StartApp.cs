// Stand-in for the StartApp ad SDK (an ad service): a shown interstitial prints what it is.
using System;

public class StartApp
{
	public static StartApp instance { get; } = new StartApp();

	public void ShowInterstitial()
	{
		Console.WriteLine("[ad] StartApp interstitial");
	}
}
