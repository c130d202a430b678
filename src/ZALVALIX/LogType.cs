/*
 * Bit-flag log kinds; Info | Error gives 3, selecting both.
 */
using UnityEngine;
using System;

namespace ZALVALIX
{
	#region enum
	[System.Flags]
	public enum LogType{
		Info = 1,
		Error = 2
	}
	#endregion
}
