/*
 * Named constants for ad sizes and placements, audio clips and categories, and pooled object
 * kinds.
 */
using UnityEngine;

namespace ZALVALIX
{
	public enum AdSize{
		BANNER,
		SMART_BANNER,
		IAB_BANNER,
		LEADERBOARD,
		MEDIUM_RECTANGLE
	}

	/// <summary>
	/// Two banner placements plus an interstitial, valued 0 to 2 by default.
	/// </summary>
	public enum AdType{
		BANNER_TOP,
		BANNER_BOTTOM,
		INTERSTITIAL
	}



	public enum AudioList{
		EggCrack,
		Success,
		Btn,
		Money
	}

	public enum AudioCategory{
		SoundEffect,
		BackgroundMusic
	}

    public enum PoolList
    {
        FloatingEgg,
        DragonBullet,
        DragonImpact,
        DameDisplayer,
        DameNumber
    }
}
