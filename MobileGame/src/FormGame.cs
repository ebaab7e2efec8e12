/*
 * Runs a two-paddle hockey game on a single form. Touch and mouse input move the paddles, three
 * background loops drive the puck, and each paint draws the field into a bitmap before copying it
 * to the screen. One loop invokes RefreshForm on the UI thread; that moves the puck with
 * SetPaletPosition and repaints, and OnPaint derives each paddle's motion from where its centre
 * was at the previous paint. A second loop tests whether the nearer paddle touches the puck and,
 * on a hit, turns the puck with CalculateVectorDirectorPalet, while a third lowers the speed
 * multiplier until the puck stops. Each piece keeps both a top-left drawing corner and a centre
 * point, and code that moves one has to move the other.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using QuanoNo;
using MultiTouchHockey;
using System.Threading;
namespace MobileGame
{
	/// <summary>
	/// Summary description for FormGame.
	/// </summary>
	public partial class FormGame : Form
	{
        /// <summary>
        /// QuanoNo input object; FormGame_Load hooks its down, move and up events to the per-touch
        /// handlers further down.
        /// </summary>
        private QuanoNo.QuanoNo _myMultiTouch;
        private string _strPathDirectory;

        #region Player's & Pallet's variables

        /// <summary>
        /// Centres as of the previous paint. OnPaint compares them with the current centres to
        /// rebuild the paddle vectors, and a paddle that a far-off touch tries to move is sent back
        /// to its old centre.
        /// </summary>
        Point _pointOldPlayer1 = new Point();
        Point _pointOldPlayer2 = new Point();
        Point _pointOldPalet = new Point();

        Assembly _asm = Assembly.GetExecutingAssembly();
        /// <summary>
        /// Top-left drawing corner of paddle 1; its centre, used for every distance, is kept in
        /// _pointMiddleJoueur1 at half a bitmap from this corner.
        /// </summary>
        int _iXJoueur1;
        int _iYJoueur1;
        Point _pointMiddleJoueur1;

        int _iXJoueur2;
        int _iYJoueur2;
        Point _pointMiddleJoueur2;

        /// <summary>
        /// A touch or mouse point not yet given to a paddle. A centre of (-1, -1) means there is
        /// none; otherwise OnPaint hands it to the nearer paddle.
        /// </summary>
        int _iXJoueurInconnu;
        int _iYJoueurInconnu;
        Point _pointMiddleJoueurInconnu;

        /// <summary>
        /// Top-left of the puck bitmap, moved on each refresh; DetectColisionPlayer re-derives the
        /// puck centre from it.
        /// </summary>
        int _iXPalet;
        int _iYPalet;
        Point _pointMiddlePalet;

        /// <summary>
        /// The paddle vectors are rebuilt in OnPaint from old and new centres and zeroed by
        /// DefaultPosition. The puck vector is its course, changed by hits, walls and the slowdown
        /// loop.
        /// </summary>
        VecteurDirecteur _vectorPlayer1;
        VecteurDirecteur _vectorPlayer2;
        VecteurDirecteur _vectorPalet;

        /// <summary>
        /// Multiplier applied to each puck step. It starts at Palet's full speed, is set back to it
        /// on every hit, and ThreadPalletSpeed lowers it between hits.
        /// </summary>
        double _dbPalletSpeed = Palet.GetInstance().PaletSpeed;
        #endregion

        #region Thread's variables

        Thread _threadResfresh;
        Thread _threadColision;
        Thread _threadPalletSpeed;
        /// <summary>
        /// Cleared only by a double click; all three loops test it before each turn.
        /// </summary>
        bool _bExecuteThread = true;
        // A hit and the slowdown both set the puck's speed and course, each on its own thread
        readonly object _objLockPalet = new object();

        #endregion

        #region Event's variables

        public delegate void Event();
        /// <summary>
        /// Raised from the collision thread; its handler latches the hit and restores full speed
        /// before the new course is set.
        /// </summary>
        public event Event ColisionDetetected;

        private delegate void RefreshFormDelegate();
        /// <summary>
        /// Bound to RefreshForm in the constructor so the refresh thread can pass it to Invoke.
        /// </summary>
        RefreshFormDelegate _upForm;

        #endregion
        #region Image Variables

        private Bitmap _bmpPlayer1;
        private Bitmap _bmpPlayer2;
        private Bitmap _bmpPalet;
        private Bitmap _bmpTerrain;
        private Bitmap _bmpGoal;

        #endregion

        #region Variables

        /// <summary>
        /// Integer halves of paddle 1's bitmap, also used for paddle 2's corner in the touch
        /// handlers. A 41-pixel width gives 20, so a centre sits one pixel left of the true middle.
        /// </summary>
        private int _iDemiWidthPlayer;
        private int _iDemiHeightPlayer;

        private int _iDemiWidthPalet;
        private int _iDemiHeightPalet;

        private int _iScorePlayer1;
        private int _iScorePlayer2;

        /// <summary>
        /// Who scored last: 0 until the first goal, then 1 or 2; FormGame_Click uses it to choose
        /// where the puck restarts.
        /// </summary>
        private byte _byteButeur;
        
        /// <summary>
        /// _bGoal shows the goal image and blocks mouse input until a click. _bColised stays true
        /// from a hit until the puck leaves the nearer paddle, so one contact gives one bounce.
        /// </summary>
        bool _bGoal;
        bool _bColised;

        #endregion

        #region Structure
        /// <summary>
        /// Where DefaultPosition puts the puck: the centre, or the half of the player who just
        /// scored.
        /// </summary>
        private enum PalletPosition
        {
            Start = 0,
            Joueur1 = 1,
            Joueur2 = 2
        }
        public struct MouseState
        {
            public Point Position;
            public bool MouseDown;
        }

        #endregion

        /// <summary>
        /// The steps depend on order: the bitmaps load before their half sizes are taken, and the
        /// half sizes exist before DefaultPosition, which places every piece with them. The loops
        /// start last, once the fields they read are set.
        /// </summary>
        public FormGame()
		{
            _strPathDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Subscribed here so a hit found by DetectColisionPlayer runs
            // FormGame_ColisionDetetected.
            ColisionDetetected += new Event(FormGame_ColisionDetetected);

            // The sprites are embedded resources read by manifest name; every size and placement
            // below depends on these loads.
            _bmpTerrain = new Bitmap(_asm.GetManifestResourceStream("MultiTouchHockey.Terrain.jpg"));
            _bmpPlayer1 = new Bitmap(_asm.GetManifestResourceStream("MultiTouchHockey.Player1.jpg"));
            _bmpPlayer2 = new Bitmap(_asm.GetManifestResourceStream("MultiTouchHockey.Player2.jpg"));
            _bmpPalet = new Bitmap(_asm.GetManifestResourceStream("MultiTouchHockey.Palet.jpg"));
            _bmpGoal = new Bitmap(_asm.GetManifestResourceStream("MultiTouchHockey.Goal.bmp"));

            _iDemiWidthPlayer = _bmpPlayer1.Width / 2;
            _iDemiHeightPlayer = _bmpPlayer1.Height / 2;

            _iDemiWidthPalet = _bmpPalet.Width / 2;
            _iDemiHeightPalet = _bmpPalet.Height / 2;

            DefaultPosition(PalletPosition.Start);

            _myMultiTouch = new QuanoNo.QuanoNo();
            _upForm = new RefreshFormDelegate(RefreshForm);

            // Invoke needs the window's handle: create it now, as the phone does, not on the first show
            CreateHandle();

            _threadResfresh = new Thread(new ThreadStart(ThreadRefresh));
            _threadResfresh.Start();

            _threadColision = new Thread(new ThreadStart(ThreadColision));
            _threadColision.Start();

            _threadPalletSpeed = new Thread(new ThreadStart(ThreadPalletSpeed));
            _threadPalletSpeed.Start();
        }

        /// <summary>
        /// Places the puck for the given start with no motion, zeroes all three vectors and clears
        /// the hit latch. It puts paddle 1 at bottom centre and paddle 2 at top centre with no
        /// pending touch. Sizes come from Screen.PrimaryScreen.Bounds, not from the form's client
        /// area.
        /// </summary>
        private void DefaultPosition(PalletPosition position)
        {
            switch (position)
            {
                // Start centres the puck: on a 240 × 320 screen with a 20-pixel puck its corner
                // goes to (110, 150) and its centre to (120, 160).
                case PalletPosition.Start:
                    // Position : Palet
                    _iXPalet = Screen.PrimaryScreen.Bounds.Width / 2 - _iDemiWidthPalet;
                    _iYPalet = Screen.PrimaryScreen.Bounds.Height / 2 - _iDemiHeightPalet;
                    _pointMiddlePalet.X = _iXPalet + _iDemiWidthPalet;
                    _pointMiddlePalet.Y = _iYPalet + _iDemiHeightPalet;
                    // Setting the old point to the new one keeps OnPaint from reading this jump as
                    // movement.
                    _pointOldPalet = _pointMiddlePalet;
                    _vectorPalet = new VecteurDirecteur(0, 0);

                    _vectorPlayer1 = new VecteurDirecteur(0, 0);
                    _vectorPlayer2 = new VecteurDirecteur(0, 0);
                    break;
                // After player 1's goal the puck goes to 70% of the height, in paddle 1's lower
                // half: on a 320-pixel screen its centre Y is 224.
                case PalletPosition.Joueur1:
                    // Position : Palet
                    _iXPalet = Screen.PrimaryScreen.Bounds.Width / 2 - _iDemiWidthPalet;
                    _iYPalet = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Height * 0.70) - _iDemiHeightPalet;
                    _pointMiddlePalet.X = _iXPalet + _iDemiWidthPalet;
                    _pointMiddlePalet.Y = _iYPalet + _iDemiHeightPalet;
                    _pointOldPalet = _pointMiddlePalet;
                    _vectorPalet = new VecteurDirecteur(0, 0);

                    _vectorPlayer1 = new VecteurDirecteur(0, 0);
                    _vectorPlayer2 = new VecteurDirecteur(0, 0);

                    break;
                // After player 2's goal it goes to 30% of the height, in paddle 2's upper half:
                // centre Y 96 on a 320-pixel screen.
                case PalletPosition.Joueur2:
                    // Position : Palet
                    _iXPalet = Screen.PrimaryScreen.Bounds.Width / 2 - _iDemiWidthPalet;
                    _iYPalet = Convert.ToInt32(Screen.PrimaryScreen.Bounds.Height * 0.30) - _iDemiHeightPalet;
                    _pointMiddlePalet.X = _iXPalet + _iDemiWidthPalet;
                    _pointMiddlePalet.Y = _iYPalet + _iDemiHeightPalet;
                    _pointOldPalet = _pointMiddlePalet;
                    _vectorPalet = new VecteurDirecteur(0, 0);

                    _vectorPlayer1 = new VecteurDirecteur(0, 0);
                    _vectorPlayer2 = new VecteurDirecteur(0, 0);
                    break;
            }
            // Cleared so the first contact after a reset counts as a hit.
            _bColised = false;

            // Player 1
            _iXJoueur1 = Screen.PrimaryScreen.Bounds.Width / 2 - _iDemiWidthPlayer;
            // Paddle 1 sits flush with the bottom edge.
            _iYJoueur1 = Screen.PrimaryScreen.Bounds.Height - _bmpPlayer1.Height;
            _pointMiddleJoueur1.X = _iXJoueur1 + _iDemiWidthPlayer;
            _pointMiddleJoueur1.Y = _iYJoueur1 + _iDemiHeightPlayer;
            _pointOldPlayer1 = _pointMiddleJoueur1;

            // Player 2
            _iXJoueur2 = Screen.PrimaryScreen.Bounds.Width / 2 - _iDemiWidthPlayer;
            // Paddle 2 sits flush with the top edge.
            _iYJoueur2 = 0;
            _pointMiddleJoueur2.X = _iXJoueur2 + _bmpPlayer2.Width / 2;
            _pointMiddleJoueur2.Y = _iYJoueur2 + _bmpPlayer2.Height / 2;
            _pointOldPlayer2 = _pointMiddleJoueur2;

            // Unknown
            _pointMiddleJoueurInconnu.X = -1;
            _pointMiddleJoueurInconnu.Y = -1;

        }

        #region Thread Action
        /// <summary>
        /// Game clock: each turn hands RefreshForm to the UI thread through Invoke, which waits for
        /// it to return, then sleeps 10 ms. Puck steps therefore happen at most about 100 times a
        /// second.
        /// </summary>
        private void ThreadRefresh()
        {
            try
            {
                while (_bExecuteThread)
                {
                    Invoke(_upForm);
                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Runs DetectColisionPlayer every 5 ms, twice as often as the refresh loop, holding the
        /// puck lock for the whole test and any new course.
        /// </summary>
        private void ThreadColision()
        {
            try
            {
                while (_bExecuteThread)
                {
                    lock (_objLockPalet) { DetectColisionPlayer(); }
                    Thread.Sleep(5);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Lowers the speed multiplier by 0.1 per turn, and once it reaches zero also zeroes the
        /// puck vector. The puck then stays still until a hit restores speed; from 1.0, about ten
        /// turns stop it.
        /// </summary>
        private void ThreadPalletSpeed()
        {
            try
            {
                while (_bExecuteThread)
                {
                    lock (_objLockPalet)
                    {
                        if (_dbPalletSpeed > 0)
                        { _dbPalletSpeed -= 0.1; }

                        // Repeated 0.1 steps are not exact in floating point. The value can stop
                        // just above zero and take one more turn, or land below it, and the <= 0
                        // test catches either.
                        if (_dbPalletSpeed <= 0)
                        {
                            _vectorPalet = new VecteurDirecteur(0, 0);
                        }
                    }

                    // The pause between decrements comes from Palet, so that value sets how long a
                    // struck puck keeps moving.
                    Thread.Sleep(Palet.GetInstance().Time);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        #endregion

        #region Colision Detection

         
        /// <summary>
        /// Runs synchronously on the collision thread, which already holds the puck lock, just
        /// before CalculateVectorDirectorPalet.
        /// </summary>
        private void FormGame_ColisionDetetected()
        {
            _bColised = true;
            _dbPalletSpeed = Palet.GetInstance().PaletSpeed;
        }
        /// <summary>
        /// Finds the nearer paddle by centre distance. With no hit latched, an overlap raises the
        /// hit and turns the puck; with one latched, it only clears the latch once that paddle is
        /// at least the contact distance away. Example: half widths 20 and 10 give 30, a centre
        /// distance of 25 is a hit, and the latch holds until the distance reaches 30.
        /// </summary>
        private void DetectColisionPlayer()
        { 
            // The half sizes kept at start: the paint draws the bitmaps meanwhile, on its own thread
            int iDistanceMinimal = _iDemiWidthPlayer + _iDemiWidthPalet;
            double dbDistanceJoueur1;
            double dbDistanceJoueur2;

            // The stored puck centre can lag its corner after a reset or a wall clamp. Recomputing
            // it here ties the distances to where the puck is drawn.
            if (_iXPalet + _iDemiWidthPalet != _pointMiddlePalet.X)
            { _pointMiddlePalet.X = _iXPalet + _iDemiWidthPalet; }
            if (_iYPalet + _iDemiHeightPalet != _pointMiddlePalet.Y)
            { _pointMiddlePalet.Y = _iYPalet + _iDemiHeightPalet; }

            dbDistanceJoueur1 = DistanceBetweenToPoint(_pointMiddleJoueur1, _pointMiddlePalet);
            dbDistanceJoueur2 = DistanceBetweenToPoint(_pointMiddleJoueur2, _pointMiddlePalet);

            // Only the nearer paddle is tested; at equal distances paddle 2 is the one checked.
            if (dbDistanceJoueur1 < dbDistanceJoueur2)
            {
                // At exactly the contact distance the hit test wins over the release test, because
                // it comes first.
                if (_bColised == false && iDistanceMinimal >= dbDistanceJoueur1)
                {
                    ColisionDetetected();
                    CalculateVectorDirectorPalet(1);
                }
                else if (_bColised == true && iDistanceMinimal <= dbDistanceJoueur1)
                {
                    _bColised = false;
                }
            }
            else
            {
                if (_bColised == false && iDistanceMinimal >= dbDistanceJoueur2)
                {
                    ColisionDetetected();
                    CalculateVectorDirectorPalet(2);
                }
                else if (_bColised == true && iDistanceMinimal <= dbDistanceJoueur2)
                {

                    _bColised = false;
                }
            }
        }
        /// <summary>
        /// Sets the puck's course after a hit by paddle 1, or by paddle 2 for any other value. A
        /// still paddle reflects the puck by flipping one component. A moving one blends its own
        /// vector with vectPalet2, built from both vectors, choosing components by whether their
        /// signs agree.
        /// </summary>
        private void CalculateVectorDirectorPalet(int iPlayer)
        {
            VecteurDirecteur vectPalet2;
            if (iPlayer == 1)
            {
                // Paddle 1 standing still: the tests compare top-left corners. Only a puck right
                // of the paddle's corner and not below it has Y flipped; every other case flips X.
                // Example: course (4, -6) with the puck's corner left of the paddle's gives (-4,
                // -6).
                if (_vectorPlayer1.X == 0 && _vectorPlayer1.Y == 0)
                {
                    if (_iXPalet <= _iXJoueur1)
                    {
                        if (_iYPalet <= _iYJoueur1)
                        {
                            _vectorPalet.X = _vectorPalet.X * -1;
                            _vectorPalet.Y = _vectorPalet.Y;
                        }
                        else
                        {
                            _vectorPalet.X = _vectorPalet.X * -1;
                            _vectorPalet.Y = _vectorPalet.Y;
                        }
                    }
                    else
                    {
                        if (_iYPalet <= _iYJoueur1)
                        {
                            _vectorPalet.X = _vectorPalet.X;
                            _vectorPalet.Y = _vectorPalet.Y * -1;
                        }
                        else
                        {
                            _vectorPalet.X = _vectorPalet.X * -1;
                            _vectorPalet.Y = _vectorPalet.Y;
                        }
                    }
                }
                else
                {
                    vectPalet2 = new VecteurDirecteur(_vectorPlayer1, _vectorPalet);
                    // Both signs agree. Either arm ends with X from vectPalet2, and Y from
                    // whichever of the paddle's Y and vectPalet2's Y has the larger magnitude,
                    // ties going to vectPalet2.
                    if (CheckSameSign(vectPalet2.X, _vectorPlayer1.X) && CheckSameSign(vectPalet2.Y, _vectorPlayer1.Y))
                    {
                        if (_pointMiddleJoueur1.Y >= _pointMiddlePalet.Y)
                        {
                            if (Math.Abs(_vectorPlayer1.Y) > Math.Abs(vectPalet2.Y))
                            {
                                _vectorPalet.Y = _vectorPlayer1.Y;
                                _vectorPalet.X = vectPalet2.X;
                            }
                            else
                            {
                                _vectorPalet = vectPalet2;
                            }

                        }
                        else
                        {
                            if (Math.Abs(_vectorPlayer1.Y) > Math.Abs(vectPalet2.Y))
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = _vectorPlayer1.Y;
                            }
                            else
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = vectPalet2.Y;
                            }

                        }

                    }
                    else if (CheckSameSign(vectPalet2.X, _vectorPlayer1.X) && CheckSameSign(vectPalet2.Y, _vectorPlayer1.Y) == false)
                    {
                        // Only the X signs agree: Y comes from vectPalet2 and X from whichever X
                        // has the larger magnitude. The side the puck lies on does not change the
                        // outcome.
                        if (_pointMiddleJoueur1.X <= _pointMiddlePalet.X)
                        {
                            if (Math.Abs(_vectorPlayer1.X) > Math.Abs(vectPalet2.X))
                            {
                                _vectorPalet.Y = vectPalet2.Y;
                                _vectorPalet.X = _vectorPlayer1.X;
                            }
                            else
                            {
                                _vectorPalet = vectPalet2;
                            }
                        }
                        else
                        {
                            if (Math.Abs(_vectorPlayer1.X) > Math.Abs(vectPalet2.X))
                            {
                                _vectorPalet.Y = vectPalet2.Y;
                                _vectorPalet.X = _vectorPlayer1.X;
                            }
                            else
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = vectPalet2.Y;
                            }
                        }
                    }
                    else if (CheckSameSign(vectPalet2.Y, _vectorPlayer1.Y) && CheckSameSign(vectPalet2.X, _vectorPlayer1.X) == false)
                    {
                        // Only the Y signs agree, and here the comparison is signed, not by
                        // magnitude. Example: paddle (0, -5) and vectPalet2 (3, -8) give -5 > -8,
                        // so the puck gets (3, -5).
                        if (_pointMiddleJoueur1.Y >= _pointMiddlePalet.Y)
                        {
                            if (_vectorPlayer1.Y > vectPalet2.Y)
                            {
                                _vectorPalet.Y = _vectorPlayer1.Y;
                                _vectorPalet.X = vectPalet2.X;
                            }
                            else
                            {
                                _vectorPalet = vectPalet2;
                            }

                        }
                        else
                        {
                            if (_vectorPlayer1.Y > vectPalet2.Y)
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = _vectorPlayer1.Y;
                            }
                            else
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = vectPalet2.Y;
                            }

                        }
                    }
                    else
                    {
                        // Neither sign agrees, where a zero component never counts as agreeing:
                        // the puck takes vectPalet2 reversed.
                        _vectorPalet.X = vectPalet2.X * -1;
                        _vectorPalet.Y = vectPalet2.Y * -1;
                    }
                }
            }
            else
            {
                // Player 2
                if (_vectorPlayer2.X == 0 && _vectorPlayer2.Y == 0)
                {

                    // Paddle 2 standing still mirrors paddle 1: Y flips only for a puck right of
                    // and below the paddle's corner, and X flips otherwise.
                    if (_iXPalet <= _iXJoueur2)
                    {
                        if (_iYPalet <= _iYJoueur2)
                        {
                            _vectorPalet.X = _vectorPalet.X * -1;
                            _vectorPalet.Y = _vectorPalet.Y;
                        }
                        else
                        {
                            _vectorPalet.X = _vectorPalet.X * -1;
                            _vectorPalet.Y = _vectorPalet.Y;
                        }
                    }
                    else
                    {
                        if (_iYPalet <= _iYJoueur2)
                        {
                            _vectorPalet.X = _vectorPalet.X * -1;
                            _vectorPalet.Y = _vectorPalet.Y;
                        }
                        else
                        {
                            _vectorPalet.X = _vectorPalet.X;
                            _vectorPalet.Y = _vectorPalet.Y * -1;
                        }
                    }
                }
                else
                {
                    // A moving paddle 2 uses the same sign-based blend as paddle 1, with its own
                    // vector.
                    vectPalet2 = new VecteurDirecteur(_vectorPlayer2, _vectorPalet);
                    if (CheckSameSign(vectPalet2.X, _vectorPlayer2.X) && CheckSameSign(vectPalet2.Y, _vectorPlayer2.Y))
                    {
                        if (_pointMiddleJoueur2.Y >= _pointMiddlePalet.Y)
                        {
                            if (Math.Abs(_vectorPlayer2.Y) > Math.Abs(vectPalet2.Y))
                            {
                                _vectorPalet.Y = _vectorPlayer2.Y;
                                _vectorPalet.X = vectPalet2.X;
                            }
                            else
                            {
                                _vectorPalet = vectPalet2;
                            }

                        }
                        else
                        {
                            if (Math.Abs(_vectorPlayer2.Y) > Math.Abs(vectPalet2.Y))
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = _vectorPlayer2.Y;
                            }
                            else
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = vectPalet2.Y;
                            }

                        }

                    }
                    else if (CheckSameSign(vectPalet2.X, _vectorPlayer2.X) && CheckSameSign(vectPalet2.Y, _vectorPlayer2.Y) == false)
                    {
                        if (_pointMiddleJoueur2.X <= _pointMiddlePalet.X)
                        {
                            if (Math.Abs(_vectorPlayer2.X) > Math.Abs(vectPalet2.X))
                            {
                                _vectorPalet.Y = vectPalet2.Y;
                                _vectorPalet.X = _vectorPlayer2.X;
                            }
                            else
                            {
                                _vectorPalet = vectPalet2;
                            }
                            
                        }
                        else
                        {
                            if (Math.Abs(_vectorPlayer2.X) > Math.Abs(vectPalet2.X))
                            {
                                _vectorPalet.Y = vectPalet2.Y;
                                _vectorPalet.X = _vectorPlayer2.X;
                                
                            }
                            else
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = vectPalet2.Y;
                            }
                            
                        }
                    }
                    else if (CheckSameSign(vectPalet2.Y, _vectorPlayer2.Y) && CheckSameSign(vectPalet2.X, _vectorPlayer2.X) == false)
                    {
                        if (_pointMiddleJoueur2.Y >= _pointMiddlePalet.Y)
                        {
                            if (_vectorPlayer2.Y > vectPalet2.Y)
                            {
                                _vectorPalet.Y = _vectorPlayer2.Y;
                                _vectorPalet.X = vectPalet2.X;
                                
                            }
                            else
                            {
                                _vectorPalet = vectPalet2;
                            }

                        }
                        else
                        {
                            if (_vectorPlayer2.Y > vectPalet2.Y)
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = _vectorPlayer2.Y;
                            }
                            else
                            {
                                _vectorPalet.X = vectPalet2.X;
                                _vectorPalet.Y = vectPalet2.Y;
                            }
                        }
                    }
                    else
                    {
                        _vectorPalet.X = vectPalet2.X * -1;
                        _vectorPalet.Y = vectPalet2.Y * -1;
                    }
                }
            }
        }
        /// <summary>
        /// True only when both values are non-zero with the same sign: (-2, -7) and (3, 1) match,
        /// while (0, 5) and (0, 0) do not.
        /// </summary>
        public bool CheckSameSign(int i1, int i2)
        {
            if (i1 < 0 && i2 < 0)
                return true;
            else if (i1 > 0 && i2 > 0)
                return true;
            else
                return false;

        }
        #endregion

        #region Set Position
        /// <summary>
        /// Moves the puck corner by its vector times the speed multiplier and bounces it off the
        /// screen edges. It scores a goal when the puck reaches the top or bottom edge inside the
        /// goal mouth.
        /// </summary>
        private void SetPaletPosition()
        {
            // A component above 100 moves by an 18th, above 50 by a 12th, otherwise by half. The
            // division is integer, before the multiplier, and Convert.ToInt32 rounds halves to
            // even. At speed 1.5, Y 120 gives 6 × 1.5 = 9, and Y 30 gives 22.5, which becomes 22.
            // A negative component always takes the halving branch, so -120 moves by -60 × speed.
            if(_vectorPalet.Y > 100)
            { _iYPalet += Convert.ToInt32((_vectorPalet.Y / 18) * _dbPalletSpeed); }
            else if(_vectorPalet.Y > 50)
            { _iYPalet += Convert.ToInt32((_vectorPalet.Y / 12) * _dbPalletSpeed); }
            else
            { _iYPalet += Convert.ToInt32((_vectorPalet.Y / 2) * _dbPalletSpeed); }
            

            if(_vectorPalet.X > 100)
            { _iXPalet += Convert.ToInt32((_vectorPalet.X / 18) * _dbPalletSpeed); }
            else if(_vectorPalet.X > 50)
            { _iXPalet += Convert.ToInt32((_vectorPalet.X / 12) * _dbPalletSpeed); }
            else
            { _iXPalet += Convert.ToInt32((_vectorPalet.X / 2) * _dbPalletSpeed); }

            // The centre follows only while the puck moves; a still puck keeps its last centre.
            if(_vectorPalet.X != 0 || _vectorPalet.Y != 0)
            { _pointMiddlePalet = new Point(_iXPalet + _iDemiWidthPalet, _iYPalet + _iDemiHeightPalet); }

            // A wall hit replaces the component with its scaled step, negated, so the puck
            // reverses and slows, and the corner is clamped onto the edge. At speed 1.0 an X of
            // -40 becomes -(-20) = 20.
            if (_iXPalet <= 0)
            {

                if(_vectorPalet.X > 100)
                { _vectorPalet.X = -Convert.ToInt32((_vectorPalet.X / 18) * _dbPalletSpeed); }
                else if(_vectorPalet.X > 50)
                { _vectorPalet.X = -Convert.ToInt32((_vectorPalet.X / 12) * _dbPalletSpeed); }
                else
                { _vectorPalet.X = -Convert.ToInt32((_vectorPalet.X / 2) * _dbPalletSpeed); }

 
                _iXPalet = 0;
            }
            else if (_iXPalet + _bmpPalet.Width > Screen.PrimaryScreen.Bounds.Width)
            {
                if (_vectorPalet.X > 100)
                { _vectorPalet.X = -Convert.ToInt32((_vectorPalet.X / 18) * _dbPalletSpeed); }
                else if (_vectorPalet.X > 50)
                { _vectorPalet.X = -Convert.ToInt32((_vectorPalet.X / 12) * _dbPalletSpeed); }
                else
                { _vectorPalet.X = -Convert.ToInt32((_vectorPalet.X / 2) * _dbPalletSpeed); }
                
                _iXPalet = Screen.PrimaryScreen.Bounds.Width - _bmpPalet.Width;
            }
            // Top and bottom edges bounce the same way, so the goal tests below see the clamped
            // corner.
            if (_iYPalet <= 0)
            {
                if (_vectorPalet.Y > 100)
                { _vectorPalet.Y = -Convert.ToInt32((_vectorPalet.Y / 18) * _dbPalletSpeed); }
                else if(_vectorPalet.Y > 50)
                { _vectorPalet.Y = -Convert.ToInt32((_vectorPalet.Y / 12) * _dbPalletSpeed); }
                else
                { _vectorPalet.Y = -Convert.ToInt32((_vectorPalet.Y / 2) * _dbPalletSpeed); }

                _iYPalet = 0;

            }
            else if (_iYPalet + _bmpPalet.Height > Screen.PrimaryScreen.Bounds.Height)
            {
                if (_vectorPalet.Y > 100)
                { _vectorPalet.Y = -Convert.ToInt32((_vectorPalet.Y / 18) * _dbPalletSpeed); }
                else if (_vectorPalet.Y > 50)
                { _vectorPalet.Y = -Convert.ToInt32((_vectorPalet.Y / 12) * _dbPalletSpeed); }
                else
                { _vectorPalet.Y = -Convert.ToInt32((_vectorPalet.Y / 2) * _dbPalletSpeed); }

                _iYPalet = Screen.PrimaryScreen.Bounds.Height - _bmpPalet.Height;
            }

            // A goal at the top needs the puck's centre strictly between X 150 and 330 and scores
            // for player 2; anywhere else on that edge the puck has only bounced.
            if (_iYPalet <= 0)
            {
                if (_pointMiddlePalet.X > 150 && _pointMiddlePalet.X < 330)
                {

                     _iScorePlayer2++;
                     _bGoal = true;
                     _byteButeur = 2;

                    // Reset, the puck stopped until the click
                    _iXPalet = 0;
                    _iYPalet = 0;
                    _vectorPalet = new VecteurDirecteur(0, 0);
                }
            }
            else if (_iYPalet + _bmpPalet.Height >= 800)
            {
                // The bottom goal line is a fixed 800 pixels and scores for player 1. After the
                // clamp above, the puck's bottom never passes the screen height, so this branch
                // needs a screen at least that tall.
                if (_pointMiddlePalet.X > 150 && _pointMiddlePalet.X < 330)
                {
                    _iScorePlayer1++;
                    _bGoal = true;
                    _byteButeur = 1;

                    // Reset, the puck stopped until the click
                    _iXPalet = 0;
                    _iYPalet = 0;
                    _vectorPalet = new VecteurDirecteur(0, 0);

                }
            }
        }
        #endregion
        /// <summary>
        /// Euclidean distance between the two points; each branch orders the subtractions so both
        /// differences are non-negative. Example: (0, 0) and (3, 4) give 5.
        /// </summary>
        private double DistanceBetweenToPoint(Point point1, Point point2)
        {
            double dbDistance = 0;

            if (point1.X <= point2.X)
            {
                if (point1.Y <= point2.Y)
                {
                    return Math.Sqrt(Math.Pow(point2.X - point1.X, 2) + Math.Pow(point2.Y - point1.Y, 2));

                }
                else
                {
                    return Math.Sqrt(Math.Pow(point2.X - point1.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
                }
            }
            else if (point1.X >= point2.X)
            {
                if (point1.Y <= point2.Y)
                {
                    return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point2.Y - point1.Y, 2));
                }
                else
                {
                    return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
                }

            }
            return dbDistance;

        }

        /// <summary>
        /// Clamps the paddles, not the puck, to the screen, moving centre and corner together.
        /// Paddle 1 is held at its left, right and bottom edges and paddle 2 at its left, top and
        /// right edges. Paddle 1's top and paddle 2's bottom are limited by the half-field checks
        /// in OnPaint.
        /// </summary>
        private void CheckPaletOutOfScreen()
        {
            // Check is Out of Screen : Horizontal
            if (_pointMiddleJoueur1.X < _iDemiWidthPlayer)
            { _pointMiddleJoueur1.X = _iDemiWidthPlayer; _iXJoueur1 = 0; }
            if (_pointMiddleJoueur1.X > Screen.PrimaryScreen.Bounds.Width - _iDemiWidthPlayer)
            { _pointMiddleJoueur1.X = Screen.PrimaryScreen.Bounds.Width - _iDemiWidthPlayer; _iXJoueur1 = Screen.PrimaryScreen.Bounds.Width - _bmpPlayer1.Width; }

            // Check is Out of Screen : Vertical
            if (_pointMiddleJoueur1.Y > Screen.PrimaryScreen.Bounds.Height - _iDemiHeightPlayer)
            { _pointMiddleJoueur1.Y = Screen.PrimaryScreen.Bounds.Height - _iDemiHeightPlayer; _iYJoueur1 = Screen.PrimaryScreen.Bounds.Height - _bmpPlayer1.Height; }


            // Check is Out of Screen : Horizontal
            if (_pointMiddleJoueur2.X < _bmpPlayer2.Width / 2)
            { _pointMiddleJoueur2.X = _bmpPlayer2.Width / 2; _iXJoueur2 = 0; }
            // Check is Out of Screen : Vertical
            if (_pointMiddleJoueur2.Y < _bmpPlayer2.Height / 2)
            { _pointMiddleJoueur2.Y = _bmpPlayer2.Height / 2; _iYJoueur2 = 0; }

            // Check is Out of Screen : Horizontal
            if (_pointMiddleJoueur2.X > Screen.PrimaryScreen.Bounds.Width - _bmpPlayer2.Width / 2)
            { _pointMiddleJoueur2.X = Screen.PrimaryScreen.Bounds.Width - _bmpPlayer2.Width / 2; _iXJoueur2 = Screen.PrimaryScreen.Bounds.Width - _bmpPlayer2.Width; }

        }
        /// <summary>
        /// If paddle 1's corner is above paddle 2's, swaps their centres and corners so paddle 1 is
        /// always the lower one; the vectors and old points stay unswapped.
        /// </summary>
        private void CheckHTCSenseCoherence()
        {
            // Quand vous attrapez le palet avec la main, échelle de l'écran n'est plus la même!
            // Ceci permet de toutjours avoir un joueur unique dans sa moitié de terrain de 2e dimension. (Multitouch End)

            if (_iYJoueur1 < _iYJoueur2)
            {
                Point pointtemp = _pointMiddleJoueur1;
                _pointMiddleJoueur1 = _pointMiddleJoueur2;
                _pointMiddleJoueur2 = pointtemp;

                int X = _iXJoueur1;
                _iXJoueur1 = _iXJoueur2;
                _iXJoueur2 = X;

                int Y = _iYJoueur1;
                _iYJoueur1 = _iYJoueur2;
                _iYJoueur2 = Y;

            }
        }
        #region Form Action

        /// <summary>
        /// Runs on the UI thread through Invoke. It moves the puck first, then Refresh repaints at
        /// once, so each frame shows the position just computed.
        /// </summary>
        private void RefreshForm()
        {
            
            try
            {
                SetPaletPosition();
                Refresh();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Hooks the QuanoNo input to this form and routes its events to the per-touch handlers.
        /// This runs when the form loads, after the constructor has already started the loops.
        /// </summary>
        private void FormGame_Load(object sender, EventArgs e)
        {
            _myMultiTouch.CatchWndProc(this, 0, 0);
            _myMultiTouch.MouseDown += new QuanoNo.QuanoNo.MouseDownEventHandler(MultiTouch_MouseDown);
            _myMultiTouch.MouseMove += new QuanoNo.QuanoNo.MouseMoveEventHandler(MultiTouch_MouseMove);
            _myMultiTouch.MouseUp += new QuanoNo.QuanoNo.MouseUpEventHandler(MultiTouch_MouseUp);
            _myMultiTouch.GetInformation();
        }

        /// <summary>
        /// Acts only on the goal screen: it clears the flag and restarts at the scorer's spot.
        /// _byteButeur keeps its value, so only a new goal changes it.
        /// </summary>
        private void FormGame_Click(object sender, EventArgs e)
        {
            if (_bGoal == true)
            {
                _bGoal = false;
                switch (_byteButeur)
                {
                    case 0:
                        DefaultPosition(PalletPosition.Start);
                        break;
                    case 1:
                        // Goal for joueur1
                        DefaultPosition(PalletPosition.Joueur1);
                        break;
                    case 2:
                        // Goal for joueur2
                        DefaultPosition(PalletPosition.Joueur2);
                        break;
                }
            }
        }
        /// <summary>
        /// Clears the loop flag, then waits half a second so the loops can leave before the window
        /// closes.
        /// </summary>
        private void FormGame_DoubleClick(object sender, EventArgs e)
        {
            _bExecuteThread = false;
            Thread.Sleep(500);
            Close();
        }
        /// <summary>
        /// Each paint turns centre movement into paddle vectors, applies the half-field and screen
        /// limits, and places the paddles. It then draws the terrain, scores and pieces into a
        /// bitmap and copies that to the form.
        /// </summary>
        protected override void OnPaint(PaintEventArgs paintg)
        {

            // When nothing moved since the last paint the paddle vectors keep their values.
            // Otherwise both are rebuilt from old and new centres and all old points advance.
            if (_pointOldPlayer1 != _pointMiddleJoueur1 || _pointOldPlayer2 != _pointMiddleJoueur2 || _pointOldPalet != _pointMiddlePalet)
            {
                _vectorPlayer1 = new VecteurDirecteur(_pointOldPlayer1, _pointMiddleJoueur1);
                _vectorPlayer2 = new VecteurDirecteur(_pointOldPlayer2, _pointMiddleJoueur2);
                _pointOldPlayer1 = _pointMiddleJoueur1;
                _pointOldPlayer2 = _pointMiddleJoueur2;
                _pointOldPalet = _pointMiddlePalet;
            }
            Rectangle rect = ClientRectangle;

            // The whole frame is drawn off-screen first and copied in one step, so partial frames
            // never show.
            Bitmap bmpBack = new Bitmap(rect.Width, ClientRectangle.Height);

            Graphics gra = Graphics.FromImage(bmpBack);

            ImageAttributes imgAtr = new ImageAttributes();
            // Pure white pixels of each sprite are skipped, so the terrain shows through them.
            imgAtr.SetColorKey(Color.White, Color.White);

            gra.DrawImage(_bmpTerrain, 0, 0);

            Font fntScore = new Font("Arial", 10, FontStyle.Bold);
            Brush bScore = new SolidBrush(Color.Yellow);

            // Scores go to fixed pixel positions, player 1 above player 2.
            gra.DrawString(_iScorePlayer1.ToString(), fntScore, bScore, 430, 353);
            gra.DrawString(_iScorePlayer2.ToString(), fntScore, bScore, 430, 415);

            if (_bGoal == false)
            {

                // No pending unassigned touch: the paddles stay where the per-touch handlers put
                // them, held to their halves.
                if (_pointMiddleJoueurInconnu.X == -1 && _pointMiddleJoueurInconnu.Y == -1)
                {
                    CheckHTCSenseCoherence();


                    // Check Player is in game field.
                    if (_iYJoueur1 < Screen.PrimaryScreen.Bounds.Height / 2) { _iYJoueur1 = Screen.PrimaryScreen.Bounds.Height / 2; }
                    // Paddle 1's top stays at or below the midline, and paddle 2's top at least
                    // one paddle height above it. On a 320-pixel screen with 40-pixel paddles
                    // those limits are 160 and 120.
                    if (_iYJoueur2 > Screen.PrimaryScreen.Bounds.Height / 2 - _bmpPlayer1.Height) { _iYJoueur2 = Screen.PrimaryScreen.Bounds.Height / 2 - _bmpPlayer1.Height; }

                    CheckPaletOutOfScreen();

                    double width = _iDemiWidthPlayer + _iDemiWidthPalet;
                    double dbJoueur1 = DistanceBetweenToPoint(_pointMiddleJoueur1, _pointMiddlePalet);
                    double dbJoueur2 = DistanceBetweenToPoint(_pointMiddleJoueur2, _pointMiddlePalet);
                    

                    // Each paddle is drawn at its corner whatever its distance to the puck.
                    if (width < dbJoueur1){gra.DrawImage(_bmpPlayer1, new Rectangle(_iXJoueur1, _iYJoueur1, _bmpPlayer1.Width, _bmpPlayer1.Height), 0, 0, _bmpPlayer1.Width, _bmpPlayer1.Height, GraphicsUnit.Pixel, imgAtr);}
                    else{gra.DrawImage(_bmpPlayer1, new Rectangle(_iXJoueur1, _iYJoueur1, _bmpPlayer1.Width, _bmpPlayer1.Height), 0, 0, _bmpPlayer1.Width, _bmpPlayer1.Height, GraphicsUnit.Pixel, imgAtr);}
                    if (width < dbJoueur2){gra.DrawImage(_bmpPlayer2, new Rectangle(_iXJoueur2, _iYJoueur2, _bmpPlayer2.Width, _bmpPlayer2.Height), 0, 0, _bmpPlayer2.Width, _bmpPlayer2.Height, GraphicsUnit.Pixel, imgAtr);}
                    else{gra.DrawImage(_bmpPlayer2, new Rectangle(_iXJoueur2, _iYJoueur2, _bmpPlayer2.Width, _bmpPlayer2.Height), 0, 0, _bmpPlayer2.Width, _bmpPlayer2.Height, GraphicsUnit.Pixel, imgAtr);}
                }
                else
                {
                    // Use MultiTouch   
                    CheckHTCSenseCoherence();

                    // Verifie la position la plus proche pour utiliser le bon sens!
                    double dbDistanceP1;
                    double dbDistanceP2;

                    // The touch goes to the paddle whose centre is nearer to it; on a tie paddle 2
                    // takes it.
                    dbDistanceP1 = DistanceBetweenToPoint(_pointMiddleJoueur1, _pointMiddleJoueurInconnu);
                    dbDistanceP2 = DistanceBetweenToPoint(_pointMiddleJoueur2, _pointMiddleJoueurInconnu);

                    if (dbDistanceP1 < dbDistanceP2)
                    {
                        // Plus proche du Joueur 1 qui doit jouer
                        _iXJoueur1 = _iXJoueurInconnu;
                        // A touch above the midline is held on it, and the pending point moves
                        // there too, so the next paint starts from the limit.
                        if (_iYJoueurInconnu < Screen.PrimaryScreen.Bounds.Height / 2)
                        {
                            _iYJoueur1 = Screen.PrimaryScreen.Bounds.Height / 2;
                            _pointMiddleJoueurInconnu.Y = _iYJoueur1;
                            _iYJoueurInconnu = _iYJoueur1;
                        }
                        else
                        {
                            _iYJoueur1 = _iYJoueurInconnu;
                        }

                        _pointMiddleJoueur1 = _pointMiddleJoueurInconnu;
                    }
                    else
                    {
                        _iXJoueur2 = _iXJoueurInconnu;
                        // For paddle 2 the limit is one paddle height above the midline, and the
                        // pending point is pulled back to it the same way.
                        if (_iYJoueurInconnu > Screen.PrimaryScreen.Bounds.Height / 2 - _bmpPlayer2.Height)
                        {
                            _iYJoueur2 = Screen.PrimaryScreen.Bounds.Height / 2 - _bmpPlayer1.Height;
                            _pointMiddleJoueurInconnu.Y = _iYJoueur2;
                            _iYJoueurInconnu = _iYJoueur2;
                        }
                        else
                        {
                            _iYJoueur2 = _iYJoueurInconnu;
                        }

                        _pointMiddleJoueur2 = _pointMiddleJoueurInconnu;
                    }

                    CheckPaletOutOfScreen();

                    // Same contact distance as in DetectColisionPlayer; here it limits how far a
                    // paddle may jump to a touch.
                    double width = _iDemiWidthPlayer + _iDemiWidthPalet;
                    // Verifie que joueur sans se blesser peut empêcher le palet d'aller au but.
                    if (width >= dbDistanceP1)
                    {gra.DrawImage(_bmpPlayer1, new Rectangle(_iXJoueur1, _iYJoueur1, _bmpPlayer1.Width, _bmpPlayer1.Height), 0, 0, _bmpPlayer1.Width, _bmpPlayer1.Height, GraphicsUnit.Pixel, imgAtr);}
                    else
                    {
                        // sinage replace sur l'ancienne position et dessine l'image!
                        _pointMiddleJoueur1 = _pointOldPlayer1;
                        // A touch farther than that from the paddle's earlier centre is not
                        // followed: the paddle returns to its centre from the last paint, with its
                        // corner recomputed. With a contact distance of 30, a touch 50 pixels away
                        // leaves the paddle where it was.
                        _iXJoueur1 = _pointMiddleJoueur1.X - _iDemiWidthPlayer;
                        _iYJoueur1 = _pointMiddleJoueur1.Y - _iDemiHeightPlayer;
                        gra.DrawImage(_bmpPlayer1, new Rectangle(_iXJoueur1, _iYJoueur1, _bmpPlayer1.Width, _bmpPlayer1.Height), 0, 0, _bmpPlayer1.Width, _bmpPlayer1.Height, GraphicsUnit.Pixel, imgAtr);

                    }

                    if (width >= dbDistanceP2){gra.DrawImage(_bmpPlayer2, new Rectangle(_iXJoueur2, _iYJoueur2, _bmpPlayer2.Width, _bmpPlayer2.Height), 0, 0, _bmpPlayer2.Width, _bmpPlayer2.Height, GraphicsUnit.Pixel, imgAtr);}
                    else
                    {
                        // sinage replace sur l'ancienne position et dessine l'image!
                        _pointMiddleJoueur2 = _pointOldPlayer2;
                        // Paddle 2 returns the same way, using its own bitmap's halves.
                        _iXJoueur2 = _pointMiddleJoueur2.X - _bmpPlayer2.Width / 2;
                        _iYJoueur2 = _pointMiddleJoueur2.Y - _bmpPlayer2.Height / 2;
                        gra.DrawImage(_bmpPlayer2, new Rectangle(_iXJoueur2, _iYJoueur2, _bmpPlayer2.Width, _bmpPlayer2.Height), 0, 0, _bmpPlayer2.Width, _bmpPlayer2.Height, GraphicsUnit.Pixel, imgAtr);
                    }
                }

                // The puck is drawn last, over both paddles.
                gra.DrawImage(_bmpPalet, new Rectangle(_iXPalet, _iYPalet, _bmpPalet.Width, _bmpPalet.Height), 0, 0, _bmpPalet.Width, _bmpPalet.Height, GraphicsUnit.Pixel, imgAtr);

            }
            else
            {
                // Zone de but
                gra.DrawImage(_bmpGoal, new Rectangle(0, Screen.PrimaryScreen.Bounds.Height / 2 - _bmpGoal.Height / 2, _bmpGoal.Width, _bmpGoal.Height), 0, 0, _bmpGoal.Width, _bmpGoal.Height, GraphicsUnit.Pixel, imgAtr);
            }

            // The finished frame is copied through a new Graphics for the form, not the one in the
            // paint arguments. All drawing objects made for this frame are disposed here.
            Graphics grForm = CreateGraphics();
            grForm.DrawImage(bmpBack, 0, 0, ClientRectangle, GraphicsUnit.Pixel);
            bmpBack.Dispose();
            grForm.Dispose();
            gra.Dispose();
            fntScore.Dispose();
            bScore.Dispose();
            imgAtr.Dispose();
        }
        /// <summary>
        /// Left empty so the background is not cleared before each paint; the copied bitmap covers
        /// the client area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs paintg) { }

        #endregion

        #region MultiTouch Action
        /// <summary>
        /// Connection 0 updates the pending touch. Connections 1 and 2 move their paddle directly
        /// and clear any pending touch, so OnPaint then skips the nearest-paddle step.
        /// </summary>
        public void MultiTouch_MouseDown(object sender, MouseEventArgs e)
        {
            int idConnection = ButtonToID(e.Button);
            switch (idConnection)
            {
                case 0: //Unkinow connection
                    _iXJoueurInconnu = e.X - _iDemiWidthPlayer;
                    _iYJoueurInconnu = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueurInconnu.X = e.X;
                    _pointMiddleJoueurInconnu.Y = e.Y;
                    break;
                case 1: //Connection 1
                    _iXJoueur1 = e.X - _iDemiWidthPlayer;
                    _iYJoueur1 = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueur1.X = e.X;
                    _pointMiddleJoueur1.Y = e.Y;
                    _pointMiddleJoueurInconnu.X = -1;
                    _pointMiddleJoueurInconnu.Y = -1;
                    break;
                case 2: //Connection 2
                    _iXJoueur2 = e.X - _iDemiWidthPlayer;
                    _iYJoueur2 = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueur2.X = e.X;
                    _pointMiddleJoueur2.Y = e.Y;
                    _pointMiddleJoueurInconnu.X = -1;
                    _pointMiddleJoueurInconnu.Y = -1;
                    break;
            }
        }
        /// <summary>
        /// A move updates the same fields by the same mapping as a press.
        /// </summary>
        public void MultiTouch_MouseMove(object sender, MouseEventArgs e)
        {
            int idConnection = ButtonToID(e.Button);
            switch (idConnection)
            {
                case 0: //Unkinow connection
                    _iXJoueurInconnu = e.X - _iDemiWidthPlayer;
                    _iYJoueurInconnu = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueurInconnu.X = e.X;
                    _pointMiddleJoueurInconnu.Y = e.Y;
                    break;
                case 1: //Connection 1
                    _iXJoueur1 = e.X - _iDemiWidthPlayer;
                    _iYJoueur1 = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueur1.X = e.X;
                    _pointMiddleJoueur1.Y = e.Y;
                    _pointMiddleJoueurInconnu.X = -1;
                    _pointMiddleJoueurInconnu.Y = -1;
                    break;
                case 2: //Connection 2
                    _iXJoueur2 = e.X - _iDemiWidthPlayer;
                    _iYJoueur2 = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueur2.X = e.X;
                    _pointMiddleJoueur2.Y = e.Y;
                    _pointMiddleJoueurInconnu.X = -1;
                    _pointMiddleJoueurInconnu.Y = -1;
                    break;
            }
        }

        /// <summary>
        /// A lift stores its last point like a press; nothing here releases or resets the paddle.
        /// </summary>
        public void MultiTouch_MouseUp(object sender, MouseEventArgs e)
        {
            int idConnection = ButtonToID(e.Button);
            switch (idConnection)
            {
                case 0: //Unkinow connection
                    _iXJoueurInconnu = e.X - _iDemiWidthPlayer;
                    _iYJoueurInconnu = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueurInconnu.X = e.X;
                    _pointMiddleJoueurInconnu.Y = e.Y;
                    break;
                case 1: //Connection 1
                    _iXJoueur1 = e.X - _iDemiWidthPlayer;
                    _iYJoueur1 = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueur1.X = e.X;
                    _pointMiddleJoueur1.Y = e.Y;
                    _pointMiddleJoueurInconnu.X = -1;
                    _pointMiddleJoueurInconnu.Y = -1;
                    break;
                case 2: //Connection 2
                    _iXJoueur2 = e.X - _iDemiWidthPlayer;
                    _iYJoueur2 = e.Y - _iDemiHeightPlayer;
                    _pointMiddleJoueur2.X = e.X;
                    _pointMiddleJoueur2.Y = e.Y;
                    _pointMiddleJoueurInconnu.X = -1;
                    _pointMiddleJoueurInconnu.Y = -1;
                    break;
            }
        }

        /// <summary>
        /// None and Left map to 0, Middle to 1, and every other button to 2; the single | evaluates
        /// both comparisons, which gives the same result for these bool tests.
        /// </summary>
        private int ButtonToID(MouseButtons MouseButton)
        {
            if (MouseButton == MouseButtons.None | MouseButton == MouseButtons.Left)
            { return 0; }
            else if (MouseButton == MouseButtons.Middle)
            { return 1; }
            else
            { return 2; }
        }

        /// <summary>
        /// Plain mouse input always goes to the pending touch, which OnPaint gives to the nearer
        /// paddle. During the goal screen it is ignored, so the click that restarts play moves
        /// nothing.
        /// </summary>
        private void FormGame_MouseDown(object sender, MouseEventArgs e)
        {
            if (_bGoal == false)
            {
                _iXJoueurInconnu = e.X - _iDemiWidthPlayer;
                _iYJoueurInconnu = e.Y - _iDemiHeightPlayer;
                _pointMiddleJoueurInconnu.X = e.X;
                _pointMiddleJoueurInconnu.Y = e.Y;
            }
        }
        private void FormGame_MouseMove(object sender, MouseEventArgs e)
        {
            if (_bGoal == false)
            {
                _iXJoueurInconnu = e.X - _iDemiWidthPlayer;
                _iYJoueurInconnu = e.Y - _iDemiHeightPlayer;
                _pointMiddleJoueurInconnu.X = e.X;
                _pointMiddleJoueurInconnu.Y = e.Y;
            }
        }
        private void FormGame_MouseUp(object sender, MouseEventArgs e)
        {
            if (_bGoal == false)
            {
                _iXJoueurInconnu = e.X - _iDemiWidthPlayer;
                _iYJoueurInconnu = e.Y - _iDemiHeightPlayer;
                _pointMiddleJoueurInconnu.X = e.X;
                _pointMiddleJoueurInconnu.Y = e.Y;
            }
        }

        #endregion
    }
}
