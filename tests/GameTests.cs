/*
 * Drives the hockey game's window through reflection. The nested Game wrapper shows a FormGame
 * across the whole screen, reads and writes its private fields by name, and calls its protected
 * mouse and click handlers, pumping the message loop after each call so the game's threads can
 * react. Each test either lets the three threads run and waits for a condition with Phone.Pump, or
 * stops them first with Stopped and then calls one private rule directly to check the fields it
 * changes. Disposing a Game ends it with the same double click a player uses and waits for the
 * threads to finish. Pixel checks read the real screen, so the window must be visible.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using MobileGame;
using MultiTouchHockey;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        /// <summary>
        /// The game's window as the program opens it. With no window manager here, the window is
        /// given the whole screen, as maximized. Disposing quits with a double click.
        /// </summary>
        sealed class Game : IDisposable
        {
            public readonly FormGame Form = new FormGame();
            public readonly FormWindowState WindowState;

            public Game()
            {
                // Read before Show and before Bounds is changed, so it records the state FormGame
                // set itself; the first test expects Maximized.
                this.WindowState = this.Form.WindowState;
                this.Form.Show();
                // Set after Show to cover the primary screen, which the tests expect to be 480 by
                // 800; every position they assert is in that frame.
                this.Form.Bounds = Screen.PrimaryScreen.Bounds;
                // 200 ms of pumping lets the first paint happen and the threads start before a
                // test acts.
                Phone.Pump(200);
            }

            /// <summary>
            /// Reads and writes FormGame's fields by name. A misspelt name makes GetField return
            /// null, and the access then throws.
            /// </summary>
            public object this[string strField]
            {
                get { return Phone.Get(this.Form, strField); }
                set { Phone.Set(this.Form, strField, value); }
            }

            public void Mouse(string strOn, int x, int y)
            {
                // Calls the protected handler, such as OnMouseDown, with a left-button event at
                // (x, y), instead of sending a real mouse message.
                Phone.Call(this.Form, strOn, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                // The 40 ms pump after each event gives the game's threads time to act on it
                // before the next event.
                Phone.Pump(40);
            }

            public bool ThreadsAlive
            {
                get
                {
                    // True while any of the three threads is alive. The field names must match
                    // FormGame's spelling exactly as it stands.
                    return ((Thread)this["_threadResfresh"]).IsAlive || ((Thread)this["_threadColision"]).IsAlive
                        || ((Thread)this["_threadPalletSpeed"]).IsAlive;
                }
            }

            public void Dispose()
            {
                // Skipped when a test has already closed the window, as the double-click test
                // does.
                if (!this.Form.IsDisposed)
                    Phone.Call(this.Form, "OnDoubleClick", EventArgs.Empty);
                // Waits up to 3 s for the threads to end. The result is not checked, so a slow
                // stop does not fail a test here.
                Phone.Pump(() => !this.ThreadsAlive, 3000);
            }
        }

        /// <summary>
        /// The game with its threads ended, to try one of its rules alone.
        /// </summary>
        static Game Stopped()
        {
            Game game = new Game();
            // The tests rely on clearing this flag to end all three threads. Once the threads are
            // gone, nothing changes the fields between a test's own calls.
            game["_bExecuteThread"] = false;
            Phone.Pump(() => !game.ThreadsAlive, 3000);
            return game;
        }

        static Point Middle(Game game, string strName)
        {
            // strName is Joueur1, Joueur2 or Palet.
            return (Point)game["_pointMiddle" + strName];
        }

        [Fact]
        public void StartShowsTheFieldBothPlayersThePuckAndTheScores()
        {
            using (Game game = new Game())
            {
                // The positions below assume a 480 by 800 primary screen; on any other size this
                // assertion fails first.
                Assert.Equal(new Rectangle(0, 0, 480, 800), Screen.PrimaryScreen.Bounds);
                Assert.Equal(FormWindowState.Maximized, game.WindowState);
                Assert.Equal(new Size(480, 800), ((Bitmap)game["_bmpTerrain"]).Size);
                // Player 1 starts 30 pixels above the bottom edge, player 2 starts 30 below the
                // top, and the puck starts at the centre, all on x 240.
                Assert.Equal(new Point(240, 770), Middle(game, "Joueur1"));
                Assert.Equal(new Point(240, 30), Middle(game, "Joueur2"));
                Assert.Equal(new Point(240, 400), Middle(game, "Palet"));
                Assert.Equal(0, game["_iScorePlayer1"]);
                Assert.Equal(0, game["_iScorePlayer2"]);
                // Each pixel is read from the screen with a tolerance of 24 per channel. The last
                // point, (100, 200), lies on the field away from every piece.
                Assert.True(Phone.Near(Color.FromArgb(0xc0, 0x20, 0x20), Phone.ScreenPixel(game.Form, 240, 770), 24));
                Assert.True(Phone.Near(Color.FromArgb(0x20, 0x40, 0xc0), Phone.ScreenPixel(game.Form, 240, 30), 24));
                Assert.True(Phone.Near(Color.FromArgb(0x10, 0x10, 0x10), Phone.ScreenPixel(game.Form, 240, 400), 24));
                Assert.True(Phone.Near(Color.FromArgb(0x1f, 0x6f, 0x3f), Phone.ScreenPixel(game.Form, 100, 200), 24));
            }
        }

        [Fact]
        public void OneFingerMovesTheNearerPlayerInItsHalfAndHitsThePuck()
        {
            using (Game game = new Game())
            {
                // Player 2, dragged down, stays in the top half
                game.Mouse("OnMouseDown", 240, 30);
                // The finger goes right in steps of 20 to x 360, then down to y 450, past the
                // field's middle at 400.
                for (int x = 260; x <= 360; x += 20)
                    game.Mouse("OnMouseMove", x, 30);
                for (int y = 50; y <= 450; y += 20)
                    game.Mouse("OnMouseMove", 360, y);
                // The x field ends 30 below the finger's last x of 360, and the y field stops at
                // 340 although the finger reached 450.
                Assert.Equal(330, game["_iXJoueur2"]);
                Assert.Equal(340, game["_iYJoueur2"]);

                // Player 1 dragged right, then up-left into the puck
                game.Mouse("OnMouseDown", 240, 770);
                // A new press takes player 1 right to x 300. Then 14 steps of (-5, -25) carry the
                // finger from (300, 770) to (230, 420).
                for (int x = 260; x <= 300; x += 20)
                    game.Mouse("OnMouseMove", x, 770);
                for (int i = 1; i <= 14; i++)
                    game.Mouse("OnMouseMove", 300 - 5 * i, 770 - 25 * i);
                game.Mouse("OnMouseUp", 230, 420);

                // Player 1 stays in the bottom half; the puck goes off up-left
                Assert.Equal(400, game["_iYJoueur1"]);
                // Player 1's y field stopped at 400 while the finger went on to 420. Within 2 s
                // the puck's middle must rise above y 300 and then lie left of its starting x of
                // 240, the direction of the last moves.
                Assert.True(Phone.Pump(() => Middle(game, "Palet").Y < 300, 2000));
                Assert.True(Middle(game, "Palet").X < 240);
            }
        }

        [Fact]
        public void TwoFingersMoveBothPlayers()
        {
            using (Game game = new Game())
            {
                // Touch adds the form's position, so these points are form-relative. One finger
                // starts near each player.
                Phone.Touch(game.Form, "HTC_Zoom_Begin", new Point(240, 200), new Point(100, 600));
                Phone.Touch(game.Form, "HTC_Zooming", new Point(240, 200), new Point(100, 600));
                // The fingers swap between lParam and wParam here, yet each player follows the
                // finger in its own half: player 1 the lower one at (120, 620), player 2 the upper
                // one at (260, 180).
                Phone.Touch(game.Form, "HTC_Zooming", new Point(120, 620), new Point(260, 180));
                Phone.Touch(game.Form, "HTC_Zoom_End", new Point(120, 620), new Point(260, 180));
                // Lets the threads apply the last move before the positions are read.
                Phone.Pump(100);

                Assert.Equal(new Point(120, 620), Middle(game, "Joueur1"));
                Assert.Equal(new Point(260, 180), Middle(game, "Joueur2"));
            }
        }

        [Fact]
        public void PuckInTheTopMouthCountsForPlayerTwoAndAClickPlaysOn()
        {
            using (Game game = new Game())
            {
                // The puck is placed near the top edge at (160, 60) and moves 20 pixels up per
                // step, so the running threads carry it into the top mouth.
                game["_iXPalet"] = 160;
                game["_iYPalet"] = 60;
                game["_vectorPalet"] = new VecteurDirecteur(0, -20);

                // Waits up to 2 s for the goal flag; the extra 100 ms lets the scores and the
                // repaint follow.
                Assert.True(Phone.Pump(() => (bool)game["_bGoal"], 2000));
                Phone.Pump(100);
                Assert.Equal(1, game["_iScorePlayer2"]);
                Assert.Equal(0, game["_iScorePlayer1"]);
                // While the goal flag is set, the centre of the screen shows the expected colour.
                Assert.True(Phone.Near(Color.FromArgb(0xe0, 0x80, 0x00), Phone.ScreenPixel(game.Form, 240, 400), 24));

                // A click after a goal clears the flag and puts the puck's middle at (240, 240),
                // keeping the score.
                Phone.Call(game.Form, "OnClick", EventArgs.Empty);
                Phone.Pump(100);
                Assert.False((bool)game["_bGoal"]);
                Assert.Equal(new Point(240, 240), Middle(game, "Palet"));
                Assert.Equal(1, game["_iScorePlayer2"]);
            }
        }

        [Fact]
        public void DoubleClickStopsTheThreadsAndClosesTheWindow()
        {
            using (Game game = new Game())
            {
                Phone.Call(game.Form, "OnDoubleClick", EventArgs.Empty);

                // Within 3 s all three threads must end and the window must be disposed.
                Assert.True(Phone.Pump(() => !game.ThreadsAlive, 3000));
                Assert.True(game.Form.IsDisposed);
            }
        }

        /// <summary>
        /// In the first row, player 1 moving (-5, -25) into a still puck gives the puck (-5, -25).
        /// In the last row the sum is (5 - 10, -20 + 30) = (-5, 10), and the expected course is its
        /// reverse, (5, -10).
        /// </summary>
        [Theory]
        [InlineData(1, -5, -25, 0, 0, -5, -25)]   // player 1 sends the puck along its move
        [InlineData(2, 0, 20, 0, 0, 0, 20)]       // player 2, straight down
        [InlineData(1, 5, -20, -10, 30, 5, -10)]  // against the puck's course: the sum, reversed
        public void CollisionGivesThePuckItsNewCourse(int iPlayer, int xPlayer, int yPlayer, int xPalet, int yPalet, int x, int y)
        {
            using (Game game = Stopped())
            {
                game["_vectorPlayer" + iPlayer] = new VecteurDirecteur(xPlayer, yPlayer);
                game["_vectorPalet"] = new VecteurDirecteur(xPalet, yPalet);

                // iPlayer is boxed as an int, so Call picks the one-argument method of that name.
                Phone.Call(game.Form, "CalculateVectorDirectorPalet", iPlayer);

                VecteurDirecteur vector = (VecteurDirecteur)game["_vectorPalet"];
                Assert.Equal(new Point(x, y), new Point(vector.X, vector.Y));
            }
        }

        /// <summary>
        /// Left edge: at x 2, a course of -10 ends at x 0, with the course turned to +10 and halved
        /// to 5. Right edge: 448 + 10 would give 458, but the puck is held at 450 with a course of
        /// -5.
        /// </summary>
        [Theory]
        [InlineData(2, 600, -10, 0, 0, 5)]        // left edge: reversed, and halved as a move is
        [InlineData(448, 600, 10, 0, 450, -5)]    // right edge
        public void PuckBouncesOffTheEdges(int x, int y, int xVector, int yVector, int xAfter, int xVectorAfter)
        {
            using (Game game = Stopped())
            {
                game["_iXPalet"] = x;
                game["_iYPalet"] = y;
                // Speed is fixed at 1.0, the value Palet gives a hit.
                game["_dbPalletSpeed"] = 1.0;
                game["_vectorPalet"] = new VecteurDirecteur(xVector, yVector);

                Phone.Call(game.Form, "SetPaletPosition");

                Assert.Equal(xAfter, game["_iXPalet"]);
                Assert.Equal(xVectorAfter, ((VecteurDirecteur)game["_vectorPalet"]).X);
            }
        }

        [Fact]
        public void PuckSlowsDownAndStops()
        {
            using (Game game = new Game())
            {
                // A course too short to move the puck: only the speed changes it
                game["_vectorPalet"] = new VecteurDirecteur(1, 1);
                // 0.3 is three of Palet's 0.1 slowdowns above zero.
                game["_dbPalletSpeed"] = 0.3;

                // The first slowdown must come within two of Palet's periods, 600 ms, and must not
                // yet zero the course.
                Assert.True(Phone.Pump(() => (double)game["_dbPalletSpeed"] < 0.3, 2 * Palet.GetInstance().Time));
                Assert.NotEqual(0, ((VecteurDirecteur)game["_vectorPalet"]).X);
                // Within five periods, 1500 ms, the course's X must reach 0 and the speed must be
                // at or below 0.
                Assert.True(Phone.Pump(() => ((VecteurDirecteur)game["_vectorPalet"]).X == 0, 5 * Palet.GetInstance().Time));
                Assert.True((double)game["_dbPalletSpeed"] <= 0);
            }
        }

        [Fact]
        public void PlayersSwapWhenPlayerOneIsAbovePlayerTwo()
        {
            using (Game game = Stopped())
            {
                // Player 1, normally at the bottom, is put at y 100, above player 2 at 600.
                game["_iYJoueur1"] = 100;
                game["_iYJoueur2"] = 600;

                // Called directly because the threads are stopped. It swaps the two players' y
                // fields and their middles.
                Phone.Call(game.Form, "CheckHTCSenseCoherence");

                Assert.Equal(600, game["_iYJoueur1"]);
                Assert.Equal(100, game["_iYJoueur2"]);
                Assert.Equal(new Point(240, 30), Middle(game, "Joueur1"));
                Assert.Equal(new Point(240, 770), Middle(game, "Joueur2"));
            }
        }
    }
}
