/*
 * Tests the WindowsControl controls by showing them on a form and reading their pixels, either
 * painted offscreen with DrawToBitmap or copied from the screen. The controls are also fed window
 * messages, key handlers and private calls through Phone. The static constructor gives Mono a
 * private registry copy before any test runs; the screen-saver tests read and change it. Status
 * bar tests set SystemState's static values before building or drawing the bar, and screen-saver
 * tests set the shared Device.VideoPowerState back to on when done. Find is the common measuring
 * tool: it returns the bounding box of the pixels within 8 of a colour.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;
using WindowsControl;
using Xunit;

namespace Tests
{
    public class WindowsControlTests
    {
        /// <summary>
        /// Left-button down and up message numbers, fed to a control's WndProc by Phone.Message.
        /// </summary>
        const int WM_LBUTTONDOWN = 0x0201;
        const int WM_LBUTTONUP = 0x0202;

        /// <summary>
        /// Runs once before any test in the class, so every registry read sees the directory set
        /// below.
        /// </summary>
        static WindowsControlTests()
        {
            // Mono reads the machine's registry from here, and writes into it: a copy of the stand-in
            string strRegistry = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid());
            // The key's path laid out on disk, one directory per key, with the key's values held
            // in values.xml.
            string strKey = "LocalMachine/system/currentcontrolset/control/power/timeouts";
            Directory.CreateDirectory(Path.Combine(strRegistry, strKey));
            // The copy lives in a fresh GUID-named directory, so the values the screen-saver test
            // deletes leave the file under stubs/registry as it is.
            File.Copy(Path.Combine(Root(), "stubs/registry", strKey, "values.xml"), Path.Combine(strRegistry, strKey, "values.xml"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", strRegistry);
        }

        static string Root()
        {
            // Walks up from the test binary's directory until it finds one holding a stubs folder.
            // If none does, GetDirectoryName reaches null at the root and Path.Combine throws.
            string strDirectory = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(strDirectory, "stubs")))
                strDirectory = Path.GetDirectoryName(strDirectory);
            return strDirectory;
        }

        /// <summary>
        /// A shown form holding the control at its top-left corner.
        /// </summary>
        static Form Hold(params Control[] controls)
        {
            // Showing the form and pumping for 50 ms creates the handles and lets the first paint
            // finish before any pixels are read.
            Form form = new Form();
            form.Controls.AddRange(controls);
            form.Show();
            Phone.Pump(50);
            return form;
        }

        static Bitmap Draw(Control control)
        {
            Bitmap bmp = new Bitmap(control.Width, control.Height);
            // Renders the control's own painting offscreen, so these checks do not depend on what
            // covers the screen.
            control.DrawToBitmap(bmp, new Rectangle(Point.Empty, control.Size));
            return bmp;
        }

        static Bitmap Picture(Color color, int iSize)
        {
            Bitmap bmp = new Bitmap(iSize, iSize);
            using (Graphics gr = Graphics.FromImage(bmp))
                gr.Clear(color);
            return bmp;
        }

        /// <summary>
        /// The bounds of the pixels near the colour.
        /// </summary>
        static Rectangle Find(Bitmap bmp, Color color)
        {
            // The bounds start inverted, and each matching pixel pulls them in.
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (Phone.Near(color, bmp.GetPixel(x, y), 8))
                    {
                        left = Math.Min(left, x); top = Math.Min(top, y);
                        right = Math.Max(right, x); bottom = Math.Max(bottom, y);
                    }
            // With no match, right stays at -1 and Rectangle.Empty is returned. Right and bottom
            // are exclusive: red pixels in columns 10 to 29 give Left 10 and Right 30.
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        [Fact]
        public void ButtonClicksFromTheMouseAndTheKeysMovesFocusAndIgnoresTheMouseWhenDisabled()
        {
            // Two black-to-white buttons, the second 30 pixels below the first, so a Down key has
            // somewhere to move focus.
            Control_Button button = new Control_Button(new Size(80, 20), new Point(0, 0), Color.Black, Color.White, "OK");
            Control_Button next = new Control_Button(new Size(80, 20), new Point(0, 30), Color.Black, Color.White, "Next");
            using (Form form = Hold(button, next))
            {
                int iClicks = 0;
                button.Click += delegate { iClicks++; };

                // A left-button down sent through WndProc at (10, 10) captures the mouse and draws
                // the button pressed.
                Phone.Message(button, WM_LBUTTONDOWN, 10, 10);
                Assert.True(button.Capture);
                // Pressed reverses the gradient, so row 2 is near white instead of near black.
                Assert.True(Draw(button).GetPixel(40, 2).R > 200);   // pressed: the gradient reversed
                Phone.Message(button, WM_LBUTTONUP, 10, 10);
                Assert.Equal(1, iClicks);
                Assert.True(Draw(button).GetPixel(40, 2).R < 50);

                // Enter and Space each click once per down-and-up pair, taking the count from 1 to
                // 3.
                Phone.Call(button, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Phone.Call(button, "OnKeyUp", new KeyEventArgs(Keys.Enter));
                Phone.Call(button, "OnKeyDown", new KeyEventArgs(Keys.Space));
                Phone.Call(button, "OnKeyUp", new KeyEventArgs(Keys.Space));
                Assert.Equal(3, iClicks);

                // Down moves focus to the next control in the form.
                Phone.Call(button, "OnKeyDown", new KeyEventArgs(Keys.Down));
                Assert.Same(next, form.ActiveControl);

                Color foreColor = button.ForeColor;
                // Disabling greys the text, and enabling again brings back the earlier colour.
                button.Enabled = false;
                Assert.Equal(Color.DarkGray, button.ForeColor);
                int iMouseUps = 0;
                button.MouseUp += delegate { iMouseUps++; };
                // While the button is disabled, neither mouse messages nor keys click, capture the
                // mouse or raise MouseUp.
                Phone.Message(button, WM_LBUTTONDOWN, 10, 10);
                Phone.Message(button, WM_LBUTTONUP, 10, 10);
                Phone.Call(button, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Phone.Call(button, "OnKeyUp", new KeyEventArgs(Keys.Enter));
                Assert.False(button.Capture);
                Assert.Equal(0, iMouseUps);
                Assert.Equal(3, iClicks);
                button.Enabled = true;
                Assert.Equal(foreColor, button.ForeColor);
                // Once enabled again, a press and release click once more.
                Phone.Message(button, WM_LBUTTONDOWN, 10, 10);
                Phone.Message(button, WM_LBUTTONUP, 10, 10);
                Assert.Equal(4, iClicks);
            }
            // The parameterless constructor gives an 80 by 20 button.
            Assert.Equal(new Size(80, 20), new Control_Button().Size);
        }

        [Fact]
        public void ImageShowsItsPictureWithTheTransparentColourKeyedOut()
        {
            // A white background with a red 20 by 20 square at (10, 10). White is the colour the
            // image keys out.
            Bitmap bmp = Picture(Color.White, 40);
            using (Graphics gr = Graphics.FromImage(bmp))
                gr.FillRectangle(Brushes.Red, 10, 10, 20, 20);
            Control_Image image = new Control_Image(new Size(40, 40), new Point(0, 0), bmp);
            using (Form form = Hold(image))
            {
                // A blue form shows through wherever white was keyed out, so on the screen (5, 5)
                // reads blue and the square's centre reads red.
                form.BackColor = Color.Blue;
                image.Refresh();
                Phone.Pump(50);

                Assert.True(Phone.Near(Color.Red, Phone.ScreenPixel(image, 20, 20), 8));
                Assert.True(Phone.Near(Color.Blue, Phone.ScreenPixel(image, 5, 5), 8));
            }
            // An image with no picture must draw without throwing.
            Draw(new Control_Image());   // no picture yet: nothing to draw
        }

        /// <summary>
        /// ResizePicture returns a 40 by 40 bitmap with the picture scaled to fit, kept in
        /// proportion and anchored top-left. For example, 30 by 15 scales by 4/3 to 40 by 20, and
        /// 80 by 20 scales by one half to 40 by 10.
        /// </summary>
        [Theory]
        [InlineData(20, 20, 40, 40)]   // smaller than the size: scaled up
        [InlineData(80, 80, 40, 40)]   // larger: scaled down
        [InlineData(30, 15, 40, 20)]   // smaller, not square: its proportions kept
        [InlineData(80, 20, 40, 10)]   // larger in one dimension only
        public void ResizePictureScalesIntoTheGivenSize(int iWidth, int iHeight, int iRight, int iBottom)
        {
            Bitmap bmp = new Bitmap(iWidth, iHeight);
            using (Graphics gr = Graphics.FromImage(bmp))
                gr.Clear(Color.Red);
            bmp = (Bitmap)Control_Image.ResizePicture(bmp, new Size(40, 40));

            Assert.Equal(new Size(40, 40), bmp.Size);
            Rectangle red = Find(bmp, Color.Red);   // less the edge that scaling blends
            // One pixel of slack on each side allows for the blended edge.
            Assert.True(red.Left <= 1 && red.Top <= 1 && Math.Abs(red.Right - iRight) <= 1 && Math.Abs(red.Bottom - iBottom) <= 1, red.ToString());
        }

        [Fact]
        public void PanelDrawsItsGradientItsLabelsOrItsTitle()
        {
            // A 200 by 100 panel whose gradient runs from black at the top to white at the bottom.
            Control_Panel panel = new Control_Panel(new Size(200, 100), new Point(0, 0), Color.Black, Color.White);
            Label label = new Label();
            label.Text = "Label";
            label.ForeColor = Color.Red;
            label.Location = new Point(10, 10);
            label.Size = new Size(60, 20);
            // AddLabel keeps the label for the panel to draw itself, at the label's Location and
            // within its Size.
            panel.AddLabel(label);
            using (Form form = Hold(panel))
            {
                Bitmap bmp = Draw(panel);
                Assert.True(bmp.GetPixel(150, 2).R < 30 && bmp.GetPixel(150, 97).R > 225);
                Rectangle text = Find(bmp, Color.Red);
                // The red text must lie inside the label's box, (10, 10) to (70, 30).
                Assert.True(text.Left >= 10 && text.Right <= 70 && text.Top >= 10 && text.Bottom <= 30, text.ToString());

                Label title = new Label();
                title.Text = "Title";
                title.ForeColor = Color.Red;
                // Setting a title changes the panel's height from 100 to 80 and draws only the
                // title.
                panel.TitleLabel = title;
                Assert.Equal(new Rectangle(0, 0, 200, 80), panel.Bounds);
                text = Find(Draw(panel), Color.Red);
                // Left + Right near 200 and Top + Bottom near 80 put the title's centre at (100,
                // 40), the middle of the 200 by 80 panel, within 4 pixels.
                Assert.True(Math.Abs(text.Left + text.Right - 200) <= 4 && Math.Abs(text.Top + text.Bottom - 80) <= 4, text.ToString());

                panel.TitleLabel = null;   // back to the added labels
                text = Find(Draw(panel), Color.Red);
                Assert.True(text.Left >= 10 && text.Right <= 70 && text.Top >= 10 && text.Bottom <= 30, text.ToString());
                panel.Size = new Size(200, 150);   // grown after a paint: the frame at the new bottom
                Assert.True(Draw(panel).GetPixel(100, 149).R < 30);
            }
        }

        /// <summary>
        /// A 240 by 600 list holding the given number of panels, named Panel 0, Panel 1 and so on.
        /// </summary>
        static Control_ListViewInfo List(int iPanels)
        {
            Control_ListViewInfo list = new Control_ListViewInfo(new Size(240, 600), new Point(0, 0));
            for (int i = 0; i < iPanels; i++)
                list.AddInfosPanel("Panel " + i);
            return list;
        }

        /// <summary>
        /// A press and release at (5, 5) on a panel's header, which folds or unfolds its details.
        /// </summary>
        static void ClickHeader(Control_PanelInformationFold panel)
        {
            Phone.Message(panel._panelLite, WM_LBUTTONDOWN, 5, 5);
            Phone.Message(panel._panelLite, WM_LBUTTONUP, 5, 5);
        }

        [Fact]
        public void HeaderClickFoldsAndUnfoldsItsDetailsAndMovesThePanelsBelow()
        {
            Control_ListViewInfo list = List(2);
            using (Form form = Hold(list))
            {
                Control_PanelInformationFold first = list.ListPanel[0], second = list.ListPanel[1];
                // Each header is 40 high and each details area 100 high, so the second header
                // starts at 140.
                Assert.Equal(new Point(0, 140), second._panelLite.Location);
                Assert.True(Draw(first._panelInfos).GetPixel(100, 99).R < 30);   // the frame at the details' bottom
                first.Size = new Size(240, 140);   // the fold control paints both areas, at its own size
                Draw(first);
                Assert.Equal(new Size(240, 140), first.Size);

                // Folding the first panel shrinks its details to nothing and pulls the second
                // panel up: its header to 40 and its details to 80.
                ClickHeader(first);
                Assert.False(first.DeployedInfos);
                Assert.True(first._panelInfos.Height <= 0);
                Assert.Equal(new Point(0, 40), second._panelLite.Location);
                Assert.Equal(new Point(0, 80), second._panelInfos.Location);

                // Unfolding restores the height of 100 and pushes the second header back to 140.
                ClickHeader(first);
                Assert.True(first.DeployedInfos);
                Assert.Equal(100, first._panelInfos.Height);
                Assert.Equal(new Point(0, 140), second._panelLite.Location);
            }

            // Alone, with no maximum set, None folds the height shown in one step
            Control_PanelInformationFold alone = new Control_PanelInformationFold();
            alone.SizePanelInfos = new Size(240, 100);
            alone.FoldEffect = Control_PanelInformationFold.FoldSpeedEffect.None;
            // The click handler runs on a worker thread with no form around it and must finish
            // within 3 s, after which the shown height is 0.
            Assert.True(System.Threading.Tasks.Task.Run(() => alone._panelLite_Click(null, EventArgs.Empty)).Wait(3000));
            Assert.Equal(0, alone.SizePanelInfos.Height);
        }

        /// <summary>
        /// For each effect, one fold raises RefreshEvent with true that many times, and one unfold
        /// raises it as many times with false: Fast 10, Normal 20, Slow 100, None 1.
        /// </summary>
        [Theory]
        [InlineData(Control_PanelInformationFold.FoldSpeedEffect.Fast, 10)]
        [InlineData(Control_PanelInformationFold.FoldSpeedEffect.Normal, 20)]
        [InlineData(Control_PanelInformationFold.FoldSpeedEffect.Slow, 100)]
        [InlineData(Control_PanelInformationFold.FoldSpeedEffect.None, 1)]
        public void FoldEffectSetsTheSteps(Control_PanelInformationFold.FoldSpeedEffect effect, int iSteps)
        {
            Control_ListViewInfo list = List(2);
            using (Form form = Hold(list))
            {
                // Set on the list, the effect reaches its panels.
                list.FoldEffect = effect;
                List<bool> steps = new List<bool>();
                list.ListPanel[0].RefreshEvent += delegate(int iPanelID, bool bFold) { steps.Add(bFold); };

                ClickHeader(list.ListPanel[0]);
                Assert.Equal(iSteps, steps.FindAll(bFold => bFold).Count);
                Assert.Equal(new Point(0, 40), list.ListPanel[1]._panelLite.Location);

                ClickHeader(list.ListPanel[0]);
                Assert.Equal(iSteps, steps.FindAll(bFold => !bFold).Count);
                Assert.Equal(new Point(0, 140), list.ListPanel[1]._panelLite.Location);
            }
        }

        [Fact]
        public void NewPanelGoesBelowAFoldedPanelAndTwoDeployedOnes()
        {
            // Three panels with the first one folded: the new header comes at 40 + 140 + 140 =
            // 320, and its details 40 lower.
            Control_ListViewInfo list = List(3);
            using (Form form = Hold(list))
            {
                ClickHeader(list.ListPanel[0]);
                list.AddInfosPanel("Last");

                Assert.Equal(new Point(0, 40 + 140 + 140), list.ListPanel[3]._panelLite.Location);
                Assert.Equal(new Point(0, 40 + 140 + 140 + 40), list.ListPanel[3]._panelInfos.Location);
            }
        }

        [Theory]
        [InlineData(false, false, 0)]
        [InlineData(true, false, 255)]    // pressed: the colours swap
        [InlineData(false, true, 255)]    // reversed
        [InlineData(true, true, 0)]       // both: back to the start colour on top
        public void ButtonPressedAndReversedColours(bool bPressed, bool bReverse, int iTop)
        {
            // A black-to-white 80 by 40 button with no text; ReverseGradient is set before any
            // painting.
            Control_Button button = new Control_Button(new Size(80, 40), new Point(0, 0), Color.Black, Color.White, "");
            button.ReverseGradient = bReverse;
            Bitmap bmp = new Bitmap(80, 40);
            // DrawButton is called directly on a bitmap's Graphics with the pressed flag, so only
            // that drawing is measured.
            using (Form form = Hold(button))
            using (Graphics gr = Graphics.FromImage(bmp))
                Phone.Call(button, "DrawButton", gr, bPressed);

            // Pressed and reversed each swap the colours, so either one alone puts white on top
            // and both together cancel out. Row 37 must hold the opposite colour.
            Assert.True(Math.Abs(bmp.GetPixel(40, 2).R - iTop) < 30);
            Assert.True(Math.Abs(bmp.GetPixel(40, 37).R - (255 - iTop)) < 30);
        }

        [Theory]
        [InlineData(GradientFill.FillDirection.TopToBottom, 5, 20, 76, 20)]
        [InlineData(GradientFill.FillDirection.LeftToRight, 40, 5, 40, 36)]
        public void ButtonOffsetsDrawSolidBandsAtBothEnds(GradientFill.FillDirection direction, int xStart, int yStart, int xEnd, int yEnd)
        {
            // A red-to-blue button with a 10-pixel solid band at the start and a 5-pixel band at
            // the end.
            Control_Button button = new Control_Button(new Size(80, 40), new Point(0, 0), Color.Red, Color.Blue, "");
            button.FillDirection = direction;
            button.StartOffset = 10;
            button.EndOffset = 5;
            using (Form form = Hold(button))
            {
                Bitmap bmp = Draw(button);

                // With TopToBottom the asserted bands lie across x, at 5 and 76 of 80. With
                // LeftToRight they lie across y, at 5 and 36 of 40.
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(xStart, yStart).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(xEnd, yEnd).ToArgb());
                // The third point is the midpoint plus (10, 5), which is (50, 25) in both rows. It
                // lies inside the gradient and so is not pure red.
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel((xStart + xEnd) / 2 + 10, (yStart + yEnd) / 2 + 5).ToArgb());
            }
        }

        [Fact]
        public void PictureButtonCentresItsPictureAt85PercentOfTheShorterSide()
        {
            // Both colours are black, so only the picture is red. The shorter side, 20, times 0.85
            // is 17; centring 17 in 80 by 20 leaves 31.5 and 1.5, and the test expects (32, 2).
            Control_Button button = new Control_Button(new Size(80, 20), new Point(0, 0), Color.Black, Color.Black, Picture(Color.Red, 40));
            using (Form form = Hold(button))
                Assert.Equal(new Rectangle(32, 2, 17, 17), Find(Draw(button), Color.Red));
        }

        /// <summary>
        /// Sets the phone's status values, with an empty operator name, before the bar is built.
        /// </summary>
        static Control_StatusBar StatusBar(int iSignal, BatteryLevel battery)
        {
            SystemState.PhoneSignalStrength = iSignal;
            SystemState.PowerBatteryStrength = battery;
            SystemState.PhoneOperatorName = "";
            return new Control_StatusBar(new Size(480, 26));
        }

        [Fact]
        public void StatusBarShowsSignalAndBatteryPictures()
        {
            Control_StatusBar bar = StatusBar(60, BatteryLevel.Low);
            using (Form form = Hold(bar))
            {
                // Each picture keeps its proportions at the left of its place, less its blended
                // edges; the battery's place ends 5 pixels from the right edge
                Bitmap bmp = Draw(bar);
                Assert.Equal(new Rectangle(4, 4, 33, 21), Find(bmp, Color.FromArgb(0xc0, 0xa0, 0x20)));   // Reseau.Medium
                Assert.Equal(new Rectangle(332, 5, 25, 16), Find(bmp, Color.FromArgb(0x60, 0x20, 0x90)));  // Batterie.30Pourcent

                // These values change after construction, yet the next draw shows the new
                // pictures, so the bar reads SystemState when it paints.
                SystemState.PhoneSignalStrength = 100;
                SystemState.PowerBatteryStrength = BatteryLevel.VeryHigh;
                bmp = Draw(bar);
                Assert.True(Phone.Near(Color.FromArgb(0x20, 0x90, 0x20), bmp.GetPixel(10, 12), 8));
                Assert.True(Phone.Near(Color.FromArgb(0x20, 0x80, 0xc0), bmp.GetPixel(340, 12), 8));

                SystemState.PhoneSignalStrength = 50;   // rounded up to 60
                Assert.True(Phone.Near(Color.FromArgb(0xc0, 0xa0, 0x20), Draw(bar).GetPixel(10, 12), 8));
            }
        }

        [Fact]
        public void StatusBarClockPadsTheMinutes()
        {
            Control_StatusBar bar = StatusBar(100, BatteryLevel.VeryHigh);
            using (Form form = Hold(bar))
            {
                // The clock is the dark text in the middle of the bar: 9:05 as wide as 9:55
                Rectangle middle = new Rectangle(150, 3, 180, 20);
                // Setting Time stores its offset from the machine's clock, so the next draw shows
                // 9:05.
                SystemState.Time = DateTime.Today.AddHours(9).AddMinutes(5);
                // Only the middle strip, where the clock's text is, is searched for black.
                Rectangle padded = Find(Draw(bar).Clone(middle, PixelFormat.Format32bppArgb), Color.Black);
                SystemState.Time = DateTime.Today.AddHours(9).AddMinutes(55);
                Rectangle full = Find(Draw(bar).Clone(middle, PixelFormat.Format32bppArgb), Color.Black);

                // A positive width shows the clock was found before the two widths are compared.
                Assert.True(padded.Width > 0);
                Assert.Equal(full.Width, padded.Width);
            }
        }

        /// <summary>
        /// Waits up to 20 s for the shared display state to reach the given value.
        /// </summary>
        static bool Pump(VideoPowerState state)
        {
            return Phone.Pump(() => Device.VideoPowerState == state, 20000);
        }

        [Fact]
        public void ScreenSaverSwitchesTheDisplayOffAfterTheIdleTicks()
        {
            // Device's power state is shared by all tests, so each screen-saver test starts with
            // it on and leaves it on.
            Device.VideoPowerState = VideoPowerState.VideoPowerOn;
            // The saver reads its timeout by name, whatever else the key holds
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Power\Timeouts", true))
                foreach (string strName in rk.GetValueNames())
                    if (strName != "BattUserIdle")
                        rk.DeleteValue(strName);
            Control_ScreenSaver saver = new Control_ScreenSaver();
            // The battery's user idle timeout, in seconds, times 5 ticks of 100 ms
            Assert.Equal(30, saver.Veille);
            // Timed from before detection starts: the display going off must take at least 30
            // ticks of 100 ms, which is 3000 ms.
            Stopwatch watch = Stopwatch.StartNew();
            saver.StartDetection();

            Assert.True(Pump(VideoPowerState.VideoPowerOff));
            Assert.True(watch.ElapsedMilliseconds >= 30 * 100);
            // StopDetection must end the saver's thread within 3 s.
            saver.StopDetection();
            Assert.True(Phone.Pump(() => !((Thread)Phone.Get(saver, "_ThreadVeille")).IsAlive, 3000));
            Device.VideoPowerState = VideoPowerState.VideoPowerOn;
        }

        [Fact]
        public void ScreenSaverNoticesTheDisplayBackOnAndStopsWhenInactive()
        {
            Device.VideoPowerState = VideoPowerState.VideoPowerOn;
            Control_ScreenSaver saver = new Control_ScreenSaver();
            // The setter takes seconds and the getter reports ten times as many, so 2 reads back
            // as 20.
            saver.Veille = 2;   // seconds
            Assert.Equal(20, saver.Veille);
            saver.StartDetection();
            Assert.True(Pump(VideoPowerState.VideoPowerOff));

            // Back on, the count starts again: the display goes off once more
            Device.VideoPowerState = VideoPowerState.VideoPowerOn;
            // Once back on, the display is counted idle from the start again and goes off a second
            // time.
            Assert.True(Pump(VideoPowerState.VideoPowerOff));

            // Clearing Active also ends the thread.
            saver.Active = false;
            Assert.True(Phone.Pump(() => !((Thread)Phone.Get(saver, "_ThreadVeille")).IsAlive, 3000));
            Device.VideoPowerState = VideoPowerState.VideoPowerOn;
        }

        [Fact]
        public void DisplayPowerStateIsSetAndRead()
        {
            // StandBy and then On each read back as set.
            Device.VideoPowerState = VideoPowerState.VideoPowerStandBy;
            Assert.Equal(VideoPowerState.VideoPowerStandBy, Device.VideoPowerState);
            Device.VideoPowerState = VideoPowerState.VideoPowerOn;
            Assert.Equal(VideoPowerState.VideoPowerOn, Device.VideoPowerState);
        }
    }
}
