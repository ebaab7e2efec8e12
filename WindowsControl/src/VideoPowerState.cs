using System;

namespace WindowsControl
{
    /// <summary>
    /// The display's power states, with Windows CE's values.
    /// </summary>
    public enum VideoPowerState
    {
        VideoPowerOn = 1,
        VideoPowerStandBy,
        VideoPowerSuspend,
        VideoPowerOff
    }
}
