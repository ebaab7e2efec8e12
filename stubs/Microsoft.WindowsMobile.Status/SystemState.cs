// Stand-in for Microsoft.WindowsMobile.Status, the phone's status API, which can't be had here.
// Only the members the controls use. The radio's and the battery's values are set by whoever
// plays the phone (an example, a test); Time is the machine's clock until it is set, as a phone's
// clock is, and runs on from there.
using System;

namespace Microsoft.WindowsMobile.Status
{
    public enum BatteryLevel
    {
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh
    }

    public static class SystemState
    {
        private static TimeSpan _timeOffset = TimeSpan.Zero;

        public static int PhoneSignalStrength { get; set; }

        public static string PhoneOperatorName { get; set; }

        public static DateTime Time
        {
            get { return DateTime.Now + _timeOffset; }
            set { _timeOffset = value - DateTime.Now; }
        }

        public static BatteryLevel PowerBatteryStrength { get; set; }

        public static bool CellularSystemConnectedEdge { get; set; }

        public static bool CellularSystemConnectedGprs { get; set; }

        public static bool CellularSystemConnectedHsdpa { get; set; }
    }
}
