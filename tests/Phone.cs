using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Plays the phone around the code under test: the touch driver through coredll's SendMessage,
    /// the message loop, the screen, and the toolkit's own calls to a control's protected members.
    /// </summary>
    static class Phone
    {
        public const int GWL_WNDPROC = -4;

        public delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern int RegisterWindowMessage(string lpString);

        [DllImport("coredll.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("coredll.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, IntPtr newWndProc);

        /// <summary>
        /// A screen point as the touch driver packs it: X in the low word, Y in the high word.
        /// </summary>
        public static IntPtr Pack(int x, int y)
        {
            return new IntPtr((y << 16) | x);
        }

        public static void Touch(Form form, string message, Point lPoint, Point wPoint)
        {
            SendMessage(form.Handle, RegisterWindowMessage(message),
                Pack(wPoint.X + form.Left, wPoint.Y + form.Top), Pack(lPoint.X + form.Left, lPoint.Y + form.Top));
        }

        /// <summary>
        /// Runs the message loop until the condition holds or the time is out.
        /// </summary>
        public static bool Pump(Func<bool> condition, int iMilliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > iMilliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        public static void Pump(int iMilliseconds)
        {
            Pump(() => false, iMilliseconds);
        }

        public static Color ScreenPixel(Control control, int x, int y)
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics gr = Graphics.FromImage(bmp))
            {
                gr.CopyFromScreen(control.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
                return bmp.GetPixel(0, 0);
            }
        }

        public static bool Near(Color expected, Color actual, int iTolerance)
        {
            return Math.Abs(expected.R - actual.R) <= iTolerance && Math.Abs(expected.G - actual.G) <= iTolerance
                && Math.Abs(expected.B - actual.B) <= iTolerance;
        }

        public static object Get(object target, string strField)
        {
            return target.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Set(object target, string strField, object value)
        {
            target.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>
        /// Calls a non-public method the toolkit or the class itself calls, such as OnMouseDown.
        /// </summary>
        public static object Call(object target, string strMethod, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == strMethod && method.GetParameters().Length == args.Length)
                        return method.Invoke(target, args);
                }
            }
            throw new MissingMethodException(strMethod);
        }

        /// <summary>
        /// Gives a control a window message, as the toolkit does for a mouse button at (x, y).
        /// </summary>
        public static void Message(Control control, int msg, int x, int y)
        {
            Message m = System.Windows.Forms.Message.Create(control.Handle, msg, new IntPtr(1), Pack(x, y));
            Call(control, "WndProc", m);
        }
    }
}
