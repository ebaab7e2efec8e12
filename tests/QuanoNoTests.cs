/*
 * Checks the QuanoNo multi-touch hook on a real window. The zoom messages sent through SendMessage
 * must come out as Middle and Right button mouse events with the offsets taken off, while every
 * message still reaches the window procedure that was there before the hook. The other tests call
 * private members by reflection: the nearness rule that keeps each finger on the same button, the
 * split of a packed point into two 16-bit words, and the information string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class QuanoNoTests
    {
        [Fact]
        public void ZoomMessagesBecomeTwoFingerMouseEvents()
        {
            using (Form form = new Form())
            {
                form.Show();
                List<int> formerMessages = new List<int>();
                // Plays the window procedure that precedes the library's hook and records every
                // message it receives.
                Phone.WndProc former = delegate(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
                {
                    formerMessages.Add(msg);
                    return IntPtr.Zero;
                };
                // Installed before CatchWndProc so that the library's hook wraps it. The test
                // expects every message, whether a zoom message or not, to reach it.
                Phone.SetWindowLong(form.Handle, Phone.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(former));

                QuanoNo.QuanoNo multiTouch = new QuanoNo.QuanoNo();
                // Offsets 5 and 6 are taken off each point, so form-relative (105, 206) is
                // reported as (100, 200).
                multiTouch.CatchWndProc(form, 5, 6);
                List<string> events = new List<string>();
                multiTouch.MouseDown += (sender, e) => events.Add("Down " + e.Button + " " + e.X + "," + e.Y);
                multiTouch.MouseMove += (sender, e) => events.Add("Move " + e.Button + " " + e.X + "," + e.Y);
                multiTouch.MouseUp += (sender, e) => events.Add("Up " + e.Button + " " + e.X + "," + e.Y);

                // Points relative to the form; the fingers swap sides of lParam and wParam
                Phone.Touch(form, "HTC_Zoom_Begin", new Point(105, 206), new Point(305, 606));
                Phone.Touch(form, "HTC_Zooming", new Point(105, 206), new Point(305, 606));
                // The fingers swap parameters here, yet the Middle button stays with the finger
                // that began near (300, 600), now reported at (320, 590): fingers are matched by
                // nearness, not by parameter.
                Phone.Touch(form, "HTC_Zooming", new Point(325, 596), new Point(125, 226));
                Phone.Touch(form, "HTC_Zoom_End", new Point(325, 596), new Point(125, 226));
                Phone.SendMessage(form.Handle, Phone.RegisterWindowMessage("Other"), IntPtr.Zero, IntPtr.Zero);

                Assert.Equal(new string[] {
                    "Down Middle 300,600", "Down Right 100,200",
                    "Move Middle 300,600", "Move Right 100,200",
                    "Move Middle 320,590", "Move Right 120,220",
                    "Up Middle 320,590", "Up Right 120,220" }, events);
                Assert.Equal(new int[] { Phone.RegisterWindowMessage("HTC_Zoom_Begin"), Phone.RegisterWindowMessage("HTC_Zooming"),
                    Phone.RegisterWindowMessage("HTC_Zooming"), Phone.RegisterWindowMessage("HTC_Zoom_End"),
                    Phone.RegisterWindowMessage("Other") }, formerMessages);
                // Keeps the delegate from being collected while its native pointer is still the
                // window procedure.
                GC.KeepAlive(former);
            }
        }

        [Fact]
        public void InformationNamesTheLibraryVersionAndAssembly()
        {
            string strInformation = new QuanoNo.QuanoNo().GetInformation();

            // The string must begin with the library's fixed name and version text and name the
            // assembly's file.
            Assert.StartsWith("BelbeNo's .NET CF MultiTouch DLL v0.1", strInformation);
            Assert.Contains(typeof(QuanoNo.QuanoNo).Assembly.GetName().Name + ".dll", strInformation);
        }

        /// <summary>
        /// Finger 0 sits at (0, 0) and finger 1 at (100, 100), so (90, 90) is nearer finger 1 and
        /// the order becomes 1, 0. 65526 is how -10 reads from an unsigned 16-bit word. 65526
        /// squared is about 4.29 billion, past int's range, so the distances must be compared
        /// without overflow for finger 1 to win.
        /// </summary>
        [Theory]
        [InlineData(10, 10, 0)]   // nearer finger 0: kept
        [InlineData(90, 90, 1)]   // nearer finger 1: swapped
        [InlineData(50, 50, 1)]   // a tie swaps
        [InlineData(65526, 200, 1)]   // a negative X, unpacked as 65526: no overflow
        public void FingerFixKeepsTheFingersInOrderByNearness(int x, int y, int iFirst)
        {
            QuanoNo.QuanoNo multiTouch = new QuanoNo.QuanoNo();
            QuanoNo.QuanoNo.MouseState[] fingers = (QuanoNo.QuanoNo.MouseState[])Phone.Get(multiTouch, "Fingers");
            fingers[0].Position = new Point(0, 0);
            fingers[1].Position = new Point(100, 100);

            Phone.Call(multiTouch, "FingerFix", x, y);

            // FingerFixID holds the finger order as bytes.
            Assert.Equal(new byte[] { (byte)iFirst, (byte)(1 - iFirst) }, (byte[])Phone.Get(multiTouch, "FingerFixID"));
        }

        [Fact]
        public void PackedPointUnpacksToXInTheLowWordAndYInTheHighWord()
        {
            QuanoNo.QuanoNo multiTouch = new QuanoNo.QuanoNo();
            // Pack(479, 799) is 799 × 65536 + 479 = 52363743, cast to long as the private helpers
            // take it.
            long lPacked = (long)Phone.Pack(479, 799);

            Assert.Equal(479, Phone.Call(multiTouch, "LoWord", lPacked));
            Assert.Equal(799, Phone.Call(multiTouch, "HiWord", lPacked));
        }
    }
}
