using System;

namespace MultiTouchHockey
{
    /// <summary>
    /// The puck's settings, one instance for the game.
    /// </summary>
    public class Palet
    {
        private static Palet _instance;

        private Palet()
        {
        }

        public static Palet GetInstance()
        {
            if (_instance == null)
                _instance = new Palet();
            return _instance;
        }

        /// <summary>
        /// Speed a hit gives the puck. It loses 0.1 every Time ms until it is 0.
        /// </summary>
        public double PaletSpeed
        {
            get { return 1.0; }
        }

        /// <summary>
        /// Milliseconds between two slowdowns of the puck.
        /// </summary>
        public int Time
        {
            get { return 300; }
        }
    }
}
