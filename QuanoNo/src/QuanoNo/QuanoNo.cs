using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace QuanoNo
{
    public partial class QuanoNo
    {
        //Win API imports
        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int RegisterWindowMessage(string lpString);
        //This delegate is the WndProc that is used for subclassing
        private delegate System.IntPtr WndProcDelegate(System.IntPtr hWnd, int msg,
            System.IntPtr wParam, System.IntPtr lParam);
        [DllImport("coredll.dll")]
        private static extern System.IntPtr GetWindowLong(System.IntPtr hWnd, int nIndex);
        [DllImport("coredll.dll")]
        private static extern int SetWindowLong(System.IntPtr hWnd, int nIndex,
                                System.IntPtr newWndProc);

        [DllImport("coredll.dll")]
        private static extern System.IntPtr CallWindowProc
        (System.IntPtr lpPrevWndFunc, System.IntPtr hWnd,
        uint Msg, System.IntPtr wParam, System.IntPtr lParam);
        //Using GWL_WNDPROC to get/set the window procedure
        private const int GWL_WNDPROC = -4;

        //Saves the original WndProc of Formc
        private System.IntPtr oldWndProc = System.IntPtr.Zero;

        /// <summary>
        /// A delegate handed to SetWindowLong must stay referenced here while it is installed, or
        /// the garbage collector may free it while native code still calls it.
        /// </summary>
        private WndProcDelegate newWndProc;

        //Saves the form for position, size...
        private Form frmMulti;

        //For the finger separation
        private int ZoomBegin;
        private int ZoomEnd;
        private int Zooming;

        //Saves the fake positions for multitouch
        private Point PositionFix;

        /// <summary>
        /// Array creation zeroes each entry, so both fingers start at (0,0) and not down.
        /// </summary>
        public struct MouseState
        {
            public Point Position;
            public bool MouseDown;
        }

        //Saves two mousestates for two fingers
        private MouseState[] Fingers;

        //For switching the fingers
        private byte[] FingerFixID;

        //The Events
        private MouseDownEventHandler MouseDownEvent;
        public event MouseDownEventHandler MouseDown
        {
            // Synchronized locks on this instance, so adding and removing handlers from different
            // threads happens one at a time.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { MouseDownEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { MouseDownEvent -= value; }
        }
        private MouseMoveEventHandler MouseMoveEvent;
        public event MouseMoveEventHandler MouseMove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { MouseMoveEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { MouseMoveEvent -= value; }
        }
        private MouseUpEventHandler MouseUpEvent;
        public event MouseUpEventHandler MouseUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { MouseUpEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { MouseUpEvent -= value; }
        }
        public delegate void MouseDownEventHandler(object sender, MouseEventArgs e);
        public delegate void MouseMoveEventHandler(object sender, MouseEventArgs e);
        public delegate void MouseUpEventHandler(object sender, MouseEventArgs e);


        //DLL Assembly Name:
        private string AssemblyName;
        //DLL Version:
        private string Version;

        //===============================================================================
        //===P==R==I==V==A==T==E======F==U==N==C==T==I==O==N==S==========================
        //===============================================================================

        /// <summary>
        /// Extracts the high word of the data input
        /// </summary>
        /// <param name="l">The long from which the high word is to be retrieved</param> 
        private int HiWord(long l)
        {
            // Shifts the upper 16 bits down, so 13107300 (200*65536+100) gives 200 whatever the
            // lower half holds. The mask keeps the value between 0 and 65535.
            return (int)((l >> 16) & 0xFFFF);
        }

        /// <summary>
        /// Extracts the low word of the data input
        /// </summary>
        /// <param name="l">The long from which the low word is to be retrieved</param> 
        private int LoWord(long l)
        {
            // Keeps the lower 16 bits with no sign extension, so 13107300 gives 100. A negative
            // coordinate comes back as a value just below 65536.
            return (int)l & 0xFFFF;
        }

        /// <summary>
        /// Custom WndProc, this is our new function that processes the window messages
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <param name="msg">The message itself</param>
        /// <param name="wParam">wParam</param>
        /// <param name="lParam">lParam</param>
        private System.IntPtr WndProc(System.IntPtr hWnd, int msg, System.IntPtr wParam, System.IntPtr lParam)
        {
            // X comes from the lower word of lParam and Y from the upper word. Subtracting the
            // form's Left/Top and PositionFix makes both relative to the form.
            if (msg == Zooming)
            {
                FingerFix(LoWord((long)lParam) - frmMulti.Left - PositionFix.X, HiWord((long)lParam) - frmMulti.Top - PositionFix.Y);
                // FingerFixID has already been refreshed for this message by the time this runs.
                SetFingers(lParam, wParam);
                // Finger 0 is always reported as Middle and finger 1 as Right. The sender is a new
                // object each time, so handlers cannot tell instances apart by it.
                if (MouseMoveEvent != null) { MouseMoveEvent(new object(), new MouseEventArgs(System.Windows.Forms.MouseButtons.Middle, 1, Fingers[0].Position.X, Fingers[0].Position.Y, 0)); }
                if (MouseMoveEvent != null) { MouseMoveEvent(new object(), new MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, Fingers[1].Position.X, Fingers[1].Position.Y, 0)); }
            }
            else if (msg == ZoomBegin)
            {
                FingerFix(LoWord((long)lParam) - frmMulti.Left - PositionFix.X, HiWord((long)lParam) - frmMulti.Top - PositionFix.Y);
                // Begin carries both fingers, so it reports where they touch now. End reports the
                // positions the last zooming message stored.
                SetFingers(lParam, wParam);
                if (MouseDownEvent != null) { MouseDownEvent(new object(), new MouseEventArgs(System.Windows.Forms.MouseButtons.Middle, 1, Fingers[0].Position.X, Fingers[0].Position.Y, 0)); }
                if (MouseDownEvent != null) { MouseDownEvent(new object(), new MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, Fingers[1].Position.X, Fingers[1].Position.Y, 0)); }
            }
            else if (msg == ZoomEnd)
            {
                FingerFix(LoWord((long)lParam) - frmMulti.Left - PositionFix.X, HiWord((long)lParam) - frmMulti.Top - PositionFix.Y);
                if (MouseUpEvent != null) { MouseUpEvent(new object(), new MouseEventArgs(System.Windows.Forms.MouseButtons.Middle, 1, Fingers[0].Position.X, Fingers[0].Position.Y, 0)); }
                if (MouseUpEvent != null) { MouseUpEvent(new object(), new MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, Fingers[1].Position.X, Fingers[1].Position.Y, 0)); }
            }
            //Call the original WNDProc of the form to insure that it behaves correctly with all other messages
            return CallWindowProc(oldWndProc, frmMulti.Handle, checked((uint)msg), wParam, lParam);
        }

        /// <summary>
        /// This function is used to switch the fingers (because they are only saved in a system-specified order)
        /// </summary>
        /// <param name="myX">Calculated X coordinate</param>
        /// <param name="myY">Calculated Y coordinate</param>
        private void FingerFix(int myX, int myY)
        {
            //Fixing the fingers
            Point NewFinger = new Point(myX, myY);
            // The order is kept only when the new point is strictly closer to finger 0. A tie
            // takes the swap branch, as when both fingers still sit at their zeroed (0,0) start.
            if (GetDistanceSquared(Fingers[0].Position, NewFinger) < GetDistanceSquared(Fingers[1].Position, NewFinger))
            {
                //Switch is not needed
                FingerFixID[0] = 0;
                FingerFixID[1] = 1;
            }
            else
            {
                //Switch is needed
                FingerFixID[0] = 1;
                FingerFixID[1] = 0;
            }
        }

        /// <summary>
        /// This is a helper function to calculate the squared distance of the two points.
        /// </summary>
        /// <param name="pOld">The first point.</param>
        /// <param name="pNew">The second point.</param>
        private long GetDistanceSquared(Point pOld, Point pNew)
        {
            // Offsets of 3 and 4 give 25. A long holds the sum of any two squared int offsets of
            // unpacked words, such as an X difference of 65535 for a negative X.
            return checked((long)Math.Round((Math.Pow(pOld.X - pNew.X, 2) + Math.Pow(pOld.Y - pNew.Y, 2))));
        }

        /// <summary>
        /// Saves both fingers of a zooming message in the order found by FingerFix
        /// </summary>
        /// <param name="lParam">Packed point of one finger</param>
        /// <param name="wParam">Packed point of the other finger</param>
        private void SetFingers(System.IntPtr lParam, System.IntPtr wParam)
        {
            Fingers[FingerFixID[0]].Position = new Point(LoWord((long)lParam) - frmMulti.Left - PositionFix.X, HiWord((long)lParam) - frmMulti.Top - PositionFix.Y);
            Fingers[FingerFixID[1]].Position = new Point(LoWord((long)wParam) - frmMulti.Left - PositionFix.X, HiWord((long)wParam) - frmMulti.Top - PositionFix.Y);
        }

        /// <summary>
        /// Returns the File Version of this DLL
        /// </summary>
        private string GetVersion()
        {
            return Version;
        }

        /// <summary>
        /// Returns the Informations of this DLL
        /// </summary>
        public string GetInformation()
        {
            return "BelbeNo's .NET CF MultiTouch DLL " + Version + "\r\n\r\nAssembly Name: \r\n" + AssemblyName + "\r\n------\r\nCreated by BelbeNo\r\n\r\nWeb:\r\nhttp://author-site.example/\r\n\r\nIf you like this little peace of software, consider to donate:\r\nhttp://author-site.example/donate.html";
        }


        //===============================================================================
        //===P==U==B==L==I==C======F==U==N==C==T==I==O==N==S==============================
        //===============================================================================

        /// <summary>
        /// This is the constructor.
        /// </summary>
        public QuanoNo()
        {
            //Zero the WndProc
            oldWndProc = System.IntPtr.Zero;

            //Initiating the fingers
            Fingers = new MouseState[2];

            //Initiating the fingers to save the proper finger order for calculation purpose
            FingerFixID = new byte[] { 0, 1 };

            //Getting the assembly name and version
            AssemblyName = "AlneVo-MultiTouch.dll";
            // This text, not the assembly version attribute, is what GetVersion and GetInformation
            // report.
            Version = "v0.1";

            //Registering the three window messages
            ZoomBegin = RegisterWindowMessage("HTC_Zoom_Begin");
            // The same string gives the same ID in every process, so these match the IDs of the
            // messages that arrive. A failed registration returns 0.
            ZoomEnd = RegisterWindowMessage("HTC_Zoom_End");
            Zooming = RegisterWindowMessage("HTC_Zooming");
        }

        /// <summary>
        /// Puts our WndProc in front of the form's own, so the zoom messages become mouse events.
        /// </summary>
        /// <param name="form">The form that receives the messages</param>
        /// <param name="x">X taken off every finger position</param>
        /// <param name="y">Y taken off every finger position</param>
        public void CatchWndProc(Form form, int x, int y)
        {
            frmMulti = form;
            PositionFix = new Point(x, y);
            newWndProc = new WndProcDelegate(WndProc);
            oldWndProc = GetWindowLong(form.Handle, GWL_WNDPROC);
            SetWindowLong(form.Handle, GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(newWndProc));
        }

    }
}
