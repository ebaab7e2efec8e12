using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;

namespace WindowsControl
{
    /// <summary>
    /// Polls idle time on its own thread. After Veille idle ticks it switches the display off, and
    /// while the display is off it keeps resetting the system idle timer.
    /// </summary>
    public class Control_ScreenSaver // Sur PocketPc le système de drivers refusant de mettre l'appareil en veille lors d'un reset, il a fallu passer par un bidouillage trouvé sur internet
    {

        // Timer de veille
        private bool _bDetection;
        private int _iVeille;

        [DllImport("CoreDll.dll")]
        private extern static void SystemIdleTimerReset();

        [DllImport("CoreDll.dll")]
        static extern int GetTickCount();

        [DllImport("CoreDll.dll")]
        static extern int GetIdleTime();


        // Ctor
        public Control_ScreenSaver()
        {
            try
            {
                string registry = "System\\CurrentControlSet\\Control\\Power\\Timeouts";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(registry);
                // Takes the battery's user idle timeout, by its name, and multiplies its number by
                // 5. If anything fails, the exception is swallowed, _bDetection stays false and
                // _iVeille stays 0.
                _iVeille = Convert.ToInt32(rk.GetValue("BattUserIdle").ToString()) * 5;
                rk.Close();
                _bDetection = true;
            }
            catch { }
        }

        /// <summary>
        /// If the constructor failed, _bDetection is false and the new thread ends at once. Calling
        /// this twice starts a second loop and replaces _ThreadVeille.
        /// </summary>
        public void StartDetection()
        {

            try
            {
                _ThreadVeille = new Thread(new ThreadStart(this.StartThreadDetection));
                _ThreadVeille.Start();
            }
            catch { }
        }
        Thread _ThreadVeille;
        private void StartThreadDetection()
        {
            bool isVeille = false;
            int iTimeOutWake = 0;
            int iTimeOut = 0; // 1 point toutes les 100 ms

            // On part du principe que toutes les 100 ms on enregistre la durée de sollicitation.
            while (_bDetection == true)
            {
                if (isVeille == false)
                {
                    #region Detection d'activation
                    double TickBefore = GetTickCount();
                    double IdleBefore = GetIdleTime();
                    System.Threading.Thread.Sleep(100);
                    double TickAfter = GetTickCount();
                    double IdleAfter = GetIdleTime();
                    // The share of the roughly 100 ms window the system spent idle. If idle time
                    // grew 60 while ticks grew 100, pct is 60. Anything above 10 counts as an idle
                    // tick.
                    double pct = (((IdleAfter - IdleBefore) * 100) / (TickAfter - TickBefore));
                    if (pct > 10)                    // Inactivité supérieure à 10%
                        iTimeOut++;
                    else
                    {
                        iTimeOut = 0;
                        // Activity clears the count and resets the system idle timer, so the
                        // system's own timeout does not fire while the device is in use.
                        SystemIdleTimerReset();
                    }

                    // iTimeOut counts loop passes of roughly 100 ms. With a constructor value of
                    // 300, the screen goes off after about 30 s of idleness.
                    if (iTimeOut >= Veille)
                    {
                        // On éteint l'écran de l'appareil
                        Device.VideoPowerState = VideoPowerState.VideoPowerOff;
                        // Resets the idle timer once the screen is off, so the system's own idle
                        // handling does not take over.
                        SystemIdleTimerReset();
                        isVeille = true;
                        iTimeOutWake = 0;
                    }
                    #endregion
                }
                else
                {
                    #region Detection d'activit detection du reveil
                    // While the screen is off, the loop checks once a second whether it has come
                    // back on, then restarts idle counting.
                    if (Device.VideoPowerState == VideoPowerState.VideoPowerOn)
                    {
                        isVeille = false;
                        iTimeOut = 0;
                    }
                    else
                    {
                        iTimeOutWake++;
                        System.Threading.Thread.Sleep(1000);
                        // While the screen stays off, the idle timer is reset again about every 11
                        // seconds.
                        if (iTimeOutWake > 10)
                        {
                            SystemIdleTimerReset();
                            iTimeOutWake = 0;
                        }
                    }
                    #endregion
                }
                // Yields briefly on every pass, including after the 100 ms measuring sleep.
                System.Threading.Thread.Sleep(1);
            }
        }

        public void StopDetection()
        {
            _bDetection = false;
        }

        public void Dispose()
        {
            StopDetection();
        }

        public int Veille
        {
            get { return _iVeille; }
            // The setter takes seconds and stores ticks of about 100 ms, which the getter returns.
            // Setting 5 reads back as 50, and the loop then waits about 5 s.
            set { _iVeille = value * 10; }
        }
        public Boolean Active
        {
            get { return _bDetection; }
            // Setting false ends the loop like StopDetection. Setting true does not start a new
            // thread.
            set { _bDetection = value; }
        }


    }
}
