/*
 * Flag enum naming when a save happens: on quit or on pause.
 */
using UnityEngine;

namespace ZALVALIX
{
    #region enum

    [System.Flags]
    public enum SaveEvent
    {
        OnQuit = 0,
        OnPause = 1
    }
    #endregion
}
