/*
 * Starts the game by running a FormGame window on the message loop until it closes.
 */
using System;
using System.Windows.Forms;

namespace MobileGame
{
    static class Program
    {
        /// <summary>
        /// The game's start.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new FormGame());
        }
    }
}
