/*
 * Replays a two-finger touch on a plain window so the QuanoNo library can be watched at work. The
 * library is hooked into the form's window procedure, and each mouse event it raises is printed to
 * the console. Then the zoom begin message is sent, one zooming message for each group of four
 * command-line numbers, and the zoom end message, each carrying two packed screen points.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuanoNoExample
{
    /// <summary>
    /// QuanoNo's example: the host's part, and the phone's touch driver played through coredll's
    /// SendMessage with the screen points given on the command line (x1 y1 x2 y2 ...).
    /// </summary>
    static class Program
    {
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern int RegisterWindowMessage(string lpString);

        [DllImport("coredll.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [STAThread]
        static void Main(string[] args)
        {
            Form form = new Form();
            form.Text = "QuanoNo";
            form.Show();

            QuanoNo.QuanoNo multiTouch = new QuanoNo.QuanoNo();
            // Hooks the library into the form's window procedure. The two numbers are offsets,
            // which the tests see taken off every reported point.
            multiTouch.CatchWndProc(form, 0, 0);
            multiTouch.MouseDown += delegate(object sender, MouseEventArgs e) { Print("MouseDown", e); };
            multiTouch.MouseMove += delegate(object sender, MouseEventArgs e) { Print("MouseMove", e); };
            multiTouch.MouseUp += delegate(object sender, MouseEventArgs e) { Print("MouseUp", e); };
            Console.WriteLine(multiTouch.GetInformation());
            Console.WriteLine("Form at " + form.Left + "," + form.Top);

            // One finger's point in lParam and the other's in wParam, X in the low word
            IntPtr lParam = args.Length > 3 ? Pack(args[0], args[1]) : IntPtr.Zero;
            // With fewer than four arguments both points are zero, and the loop below sends
            // nothing.
            IntPtr wParam = args.Length > 3 ? Pack(args[2], args[3]) : IntPtr.Zero;
            SendMessage(form.Handle, RegisterWindowMessage("HTC_Zoom_Begin"), wParam, lParam);
            int iZooming = RegisterWindowMessage("HTC_Zooming");
            // Steps four numbers at a time. The test i + 3 < args.Length drops a trailing group of
            // fewer than four, so 6 numbers send one zooming message.
            for (int i = 0; i + 3 < args.Length; i += 4)
            {
                lParam = Pack(args[i], args[i + 1]);
                wParam = Pack(args[i + 2], args[i + 3]);
                SendMessage(form.Handle, iZooming, wParam, lParam);
            }
            // The end message carries the last points sent, so the up events land where the last
            // moves did.
            SendMessage(form.Handle, RegisterWindowMessage("HTC_Zoom_End"), wParam, lParam);
            form.Close();
        }

        private static IntPtr Pack(string x, string y)
        {
            // Y goes into the high word and X into the low one, so (479, 799) packs to 799 × 65536
            // + 479 = 52363743. int.Parse throws on a non-number, and X must lie in 0 to 65535 to
            // stay out of the high word.
            return new IntPtr((int.Parse(y) << 16) | int.Parse(x));
        }

        private static void Print(string name, MouseEventArgs e)
        {
            Console.WriteLine(name + " " + e.Button + " " + e.X + " " + e.Y);
        }
    }
}
