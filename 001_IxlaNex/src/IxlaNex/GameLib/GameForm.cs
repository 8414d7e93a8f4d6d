/*
 * Hosts a game built from a stickman document in a fixed-size window. On load it asks the
 * document's game logic for the starting GameState objects and hides the template figures. It then
 * creates the backing bitmaps and camera, and configures a RenderAnimationHelper through its
 * numbered steps. Each 40 ms timer tick first runs UpdateGame, which advances every state, keeps
 * the states they return, and then updates the IGame. It next runs RefreshGraphics, which draws
 * the game's layers and the figures into the bitmap that the picture box paints unscaled. Key
 * events fill two dictionaries that states query through IsKeyDown, IsNotKeyDown and SetKeyFilter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using IxlaNex.GameLib.Games;

namespace IxlaNex.GameLib {
    public class GameForm : Form {

        /// <summary>
        /// Size of the picture box; the backing bitmaps are later sized from the box itself, not
        /// from these constants.
        /// </summary>
        public const int STANDARD_WIDTH = 480;
        public const int STANDARD_HEIGHT = 320;

        #region Fields

        private StickmanDocument m_stickmanDocument;

        private GameLogic m_gameLogic;
        /// <summary>
        /// Active figure states; null until Load, then replaced by a new array on every tick.
        /// </summary>
        private GameState[] m_states;
        private Bitmap m_bmp;
        private Bitmap m_mask;
        /// <summary>
        /// Camera element whose matrix feeds both the helper and CameraTransform, so both use one
        /// camera.
        /// </summary>
        private MatrixElement m_camera;
        private RenderAnimationHelper helper;

        /// <summary>
        /// Bar values drawn by DrawRpg as fractions of their maximums; magic and points start at
        /// zero, so those bars start empty.
        /// </summary>
        int m_hp = 100;
        int m_maxHp = 100;
        int m_magic;
        int m_points;
        int m_maxMagic = 100;
        int m_maxPoints = 100;

        /// <summary>
        /// Physical key state, and keys that are ignored by IsKeyDown until they are released.
        /// </summary>
        Dictionary<Keys, bool> m_isKeyDown = new Dictionary<Keys, bool>();
        Dictionary<Keys, bool> m_keyFilter = new Dictionary<Keys, bool>();

        private bool m_updating = false;

        private IGame m_game = new SimpleGroundGame();

        private System.ComponentModel.IContainer components;
        private Timer timer1;
        public PictureBox box;

        #endregion

        public GameForm() {
            InitializeComponent();
            Icon = AppIcon.StickmanIcon;
        }

        public StickmanDocument StickmanDocument { get { return m_stickmanDocument; } set { m_stickmanDocument = value; } }

        public GameState[] GameStates {
            get {
                return m_states;
            }
        }

        /// <summary>
        /// A key counts as down only when pressed and not filtered; since KeyUp clears the filter,
        /// a filtered key stays "up" until it is released and pressed again.
        /// </summary>
        public bool IsKeyDown(Keys key) {
            return m_isKeyDown.ContainsKey(key) && m_isKeyDown[key] && (!m_keyFilter.ContainsKey(key) || !m_keyFilter[key]);
        }

        /// <summary>
        /// Ignores the filter, and a key never pressed counts as not down.
        /// </summary>
        public bool IsNotKeyDown(Keys key) {
            return !m_isKeyDown.ContainsKey(key) || !m_isKeyDown[key];
        }

        public void SetKeyFilter(Keys key) {
            m_keyFilter[key] = true;
        }

        public GameLogic GameLogic { get { return m_gameLogic; } }

        /// <summary>
        /// Each state's Update returns itself, a replacement, or null to be dropped. A replacement
        /// is updated once more with zero delta so it sets its start time and keyframes before it
        /// is drawn. If that second call returns null, the replacement is dropped too.
        /// </summary>
        private void UpdateGame() {
            if (m_updating) return;

            m_updating = true;

            List<GameState> gameStates = new List<GameState>();

            // The step comes from the timer interval, not the measured time: 40 ms gives 0.04 s
            // per tick, even if ticks arrive late.
            float deltaTime = timer1.Interval / 1000.0f;
            foreach (GameState state in m_states) {
                GameState newState = state.Update(deltaTime, this);
                if (newState != null) {
                    if (state != newState) {
                        newState = newState.Update(0, this);
                    }
                    if (newState != null) gameStates.Add(newState);
                }
            }

            m_states = gameStates.ToArray();

            // The game runs after the states, so it sees the new array.
            m_game.Update(deltaTime);

            m_updating = false;
        }

        /// <summary>
        /// RefreshGraphics disposes the returned matrix, treating each result as its own.
        /// </summary>
        public Matrix CameraTransform {
            get {
                return RenderAnimationHelper.GraphicsTransform(box.Width, box.Height, m_camera.Matrix);
            }
        }

        /// <summary>
        /// The comparisons are strict, so a cursor on the box's first row or column counts as
        /// outside.
        /// </summary>
        public bool IsCursorInsideGameView {
            get {
                Point clientPoint = box.PointToClient(Cursor.Position);
                if (clientPoint.X > 0 && clientPoint.Y > 0 && clientPoint.X < box.Width && clientPoint.Y < box.Height)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Order matters: background in device coordinates, middle layer under the camera
        /// transform, transform restored, then the helper renders figures on top, and Refresh
        /// triggers BoxPaint.
        /// </summary>
        private void RefreshGraphics() {
            Graphics g = Graphics.FromImage(m_bmp);

            m_game.DrawBackground(m_bmp, g);

            Matrix original = g.Transform;
            Matrix cameraTransform = this.CameraTransform;
            g.Transform = cameraTransform;
            m_game.DrawMiddle(m_bmp, g);
            g.Transform = original;
            original.Dispose();
            cameraTransform.Dispose();
            g.Dispose();

            helper.Step9_Render();

            box.Refresh();
        }

        private void DrawRpg(Graphics g)
        {
            int width = box.Width;
            // Example: m_hp 50 of 100 gives f = 0.5 and a 50-pixel lime fill over the 100-pixel
            // red bar.
            DrawRpgBar(g, "HP", Brushes.Lime, 40, 5, 100, 5, m_hp / (float)m_maxHp);
            DrawRpgBar(g, "Magic", Brushes.Purple, 40, 25, 100, 5, m_magic / (float)m_maxMagic);
            DrawRpgBar(g, "Points", Brushes.Gold, 40, 45, 100, 5, m_points / (float)m_maxPoints);
        }

        /// <summary>
        /// Red full-width bar, fill of width w*f drawn over it, then an outline; an f above 1 makes
        /// the fill extend past the outline.
        /// </summary>
        private void DrawRpgBar(Graphics g, string text, Brush b, float x, float y, float w, float h, float f)
        {
            g.DrawString(text, Font, Brushes.Black, 0, y - 5);
            g.FillRectangle(Brushes.Red, x, y, w, h);
            g.FillRectangle(b, x, y, w * f, h);
            g.DrawRectangle(Pens.Black, x, y, w, h);
        }

        private void Timer1Tick(object sender, EventArgs e)
        {
            UpdateGame();
            RefreshGraphics();
        }

        /// <summary>
        /// Sets each template figure's visibility switch to index 1; the copies made by GameState
        /// set theirs to 0.
        /// </summary>
        private void HideFigures(string[] figures) {
            foreach (string figure in figures) {
                QuarinoDocument quarinoDoc = m_stickmanDocument.GetFigure(figure);
                SwitchElement switchVisibility = quarinoDoc.Calculator["visibilitySwitch"] as SwitchElement;
                switchVisibility.ShowIndex = 1;
            }
        }

        /// <summary>
        /// Load order: link the game, start the states, hide the templates, size the bitmaps from
        /// the box, and configure the helper in step order. One update and refresh run before the
        /// timer starts, so the first paint has content.
        /// </summary>
        private void GameFormLoad(object sender, EventArgs e)
        {
            m_game.GameForm = this;

            string[] figures = m_stickmanDocument.GetFigures();

            m_gameLogic = m_stickmanDocument.GameLogic;
            m_states = m_gameLogic.Start(m_stickmanDocument, box);

            HideFigures(figures);

            int width = box.Width;
            int height = box.Height;
            m_bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            m_mask = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            m_camera = new MatrixElement();
            m_camera.Offset = new PointF(360.0f, 288.0f);

            helper = new RenderAnimationHelper();
            helper.Step1_SetAnimation(m_stickmanDocument);
            helper.Step2_SetLowQuality(true);
            helper.Step3_SetResolution(width, height);
            helper.Step4_SetBitmaps(m_bmp, m_mask);
            helper.Step5_SetUseCurrentBackColor();
            helper.Step6_RenderAllFigures();
            helper.Step7_SetUseCurrentTime();
            helper.Step8_SetCameraTransform(m_camera.Matrix);

            UpdateGame();
            RefreshGraphics();

            timer1.Enabled = true;
        }

        /// <summary>
        /// SourceCopy replaces pixels, including alpha, and the bitmap matches the box size, so the
        /// fastest settings are enough.
        /// </summary>
        private void BoxPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.InterpolationMode = InterpolationMode.Low;
            e.Graphics.CompositingMode = CompositingMode.SourceCopy;
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
            e.Graphics.SmoothingMode = SmoothingMode.None;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.None;
            e.Graphics.DrawImageUnscaled(m_bmp, 0, 0);
        }

        /// <summary>
        /// KeyPreview lets the form receive keys before the picture box does.
        /// </summary>
        private void GameFormKeyDown(object sender, KeyEventArgs e) {
            m_isKeyDown[e.KeyCode] = true;
            e.Handled = true;
        }

        private void GameFormKeyUp(object sender, KeyEventArgs e)
        {
            m_isKeyDown[e.KeyCode] = false;
            m_keyFilter[e.KeyCode] = false;
            e.Handled = true;
        }

        /// <summary>
        /// Stops ticks from updating or drawing while the form closes.
        /// </summary>
        private void GameFormFormClosing(object sender, FormClosingEventArgs e)
        {
            timer1.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A 40 ms interval gives 25 ticks per second, the same rate GameState uses for frames.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            box = new PictureBox();
            timer1 = new Timer(components);
            ((System.ComponentModel.ISupportInitialize)box).BeginInit();
            SuspendLayout();

            box.BackColor = Color.White;
            box.BorderStyle = BorderStyle.FixedSingle;
            box.Location = new Point(12, 12);
            box.Name = "box";
            box.Size = new Size(STANDARD_WIDTH, STANDARD_HEIGHT);
            box.TabIndex = 0;
            box.TabStop = false;
            box.Paint += new PaintEventHandler(BoxPaint);

            timer1.Interval = 40;
            timer1.Tick += new EventHandler(Timer1Tick);

            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(505, 345);
            Controls.Add(box);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            KeyPreview = true;
            MaximizeBox = false;
            Name = "GameForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Xplode Game Engine";
            FormClosing += new FormClosingEventHandler(GameFormFormClosing);
            Load += new EventHandler(GameFormLoad);
            KeyDown += new KeyEventHandler(GameFormKeyDown);
            KeyUp += new KeyEventHandler(GameFormKeyUp);
            ((System.ComponentModel.ISupportInitialize)box).EndInit();
            ResumeLayout(false);
        }
    }
}
