/*
 * Builds one 480 by 560 window holding a status bar, a titled panel, a text button, a picture
 * button, an image and a fold list with two entries. Before that, it copies the command-line
 * signal, battery and operator values into SystemState so the status bar has something to show.
 * Button clicks are printed to the console. A screen-saver detector runs for the window's
 * lifetime, and a 200 ms timer prints the display's power state whenever it changes, so the
 * switching can be watched. Detection is stopped once Application.Run returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;
using WindowsControl;

namespace WindowsControlExample
{
    /// <summary>
    /// WindowsControl's example: one window holding each control. The command line plays the
    /// phone's radio and battery: signal strength (20, 40, 60, 80 or 100), battery level and
    /// operator name.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Three arguments are required, in this order: signal strength, battery level and
            // operator name. Fewer than three throw before the window opens.
            SystemState.PhoneSignalStrength = int.Parse(args[0]);
            // Enum.Parse takes a BatteryLevel name such as High, or its number.
            SystemState.PowerBatteryStrength = (BatteryLevel)Enum.Parse(typeof(BatteryLevel), args[1]);
            SystemState.PhoneOperatorName = args[2];

            Form form = new Form();
            form.Text = "WindowsControl";
            form.ClientSize = new Size(480, 560);

            // Status bar across the top of the window, 26 pixels high.
            form.Controls.Add(new Control_StatusBar(new Size(480, 26)));

            Control_Panel panel = new Control_Panel(new Size(480, 40), new Point(0, 0), Color.Navy, Color.LightSteelBlue);
            Label title = new Label();
            title.Text = "Control_Panel";
            title.ForeColor = Color.White;
            panel.TitleLabel = title;
            // This Location overrides the constructor's (0, 0) and places the panel just below the
            // 26-pixel status bar.
            panel.Location = new Point(0, 30);
            form.Controls.Add(panel);

            Control_Button textButton = new Control_Button(new Size(200, 40), new Point(10, 120), Color.DarkBlue, Color.LightSteelBlue, "Control_Button");
            textButton.ForeColor = Color.White;
            textButton.Click += delegate { Console.WriteLine("Click: text button"); };
            form.Controls.Add(textButton);

            // The picture button gets a 40 by 40 picture from Picture, drawn in a 60 by 40 button.
            Control_Button pictureButton = new Control_Button(new Size(60, 40), new Point(220, 120), Color.DarkGreen, Color.LightGreen, Picture(Color.Orange));
            pictureButton.Click += delegate { Console.WriteLine("Click: picture button"); };
            form.Controls.Add(pictureButton);

            form.Controls.Add(new Control_Image(new Size(80, 80), new Point(300, 110), Picture(Color.Crimson)));

            // Placed at y 210 and 340 pixels high, the list reaches y 550 of the 560-pixel client
            // area.
            Control_ListViewInfo list = new Control_ListViewInfo(new Size(480, 340), new Point(0, 210));
            foreach (string strName in new string[] { "First", "Second" })
            {
                list.AddInfosPanel(strName);
                Label label = new Label();
                label.Text = strName + " panel's details";
                // The details label goes into the panel just added, which is the last one in
                // ListPanel.
                list.ListPanel[list.ListPanel.Count - 1].AddControlPanelInfos(label);
            }
            form.Controls.Add(list);

            // Prints the display's power state each time the screen saver changes it
            Control_ScreenSaver saver = new Control_ScreenSaver();
            saver.StartDetection();
            // The state is read once before the timer starts, so only later changes are printed.
            VideoPowerState state = Device.VideoPowerState;
            Console.WriteLine("Display: " + state);
            Timer timer = new Timer();
            // Polls every 200 ms on the UI thread, comparing each reading with the last one
            // printed.
            timer.Interval = 200;
            timer.Tick += delegate
            {
                if (Device.VideoPowerState != state)
                {
                    state = Device.VideoPowerState;
                    Console.WriteLine("Display: " + state);
                }
            };
            timer.Start();

            Application.Run(form);
            // Stops detection after the window closes and Application.Run returns.
            saver.StopDetection();
        }

        /// <summary>
        /// A square of one colour on white, which the controls key out.
        /// </summary>
        private static Bitmap Picture(Color color)
        {
            // A 40 by 40 bitmap cleared to white, with a filled circle 32 across set in 4 pixels,
            // which leaves white in every corner.
            Bitmap bmp = new Bitmap(40, 40);
            using (Graphics gr = Graphics.FromImage(bmp))
            {
                gr.Clear(Color.White);
                gr.FillEllipse(new SolidBrush(color), 4, 4, 32, 32);
            }
            return bmp;
        }
    }
}
