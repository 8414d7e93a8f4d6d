/*
 * Keeps the first figure state inside the game view and draws a ground and one obstacle. Each
 * update it measures the figure's screen rectangle under the camera. It pushes the figure back
 * horizontally, and also vertically when Gravity is set, then collides it with the obstacle.
 * GameForm must be assigned before Update or DrawMiddle, since both read its camera transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex.GameLib.Games {
    public class SimpleGroundGame : IGame {

        private GameForm m_gameForm;
        private RectangleF m_figureRect;
        private RectangleF m_figureRectOnScreen;
        private RectangleF m_gameView;
        private bool m_isFigureInside;
        private bool m_isOnLeft;
        private bool m_isOnRight;

        private bool m_firstUpdate = true;
        private bool m_firstDrawing = true;

        /// <summary>
        /// Obstacle in game coordinates, 20 by 30 at (300,290); DrawMiddle converts it through the
        /// camera when drawing.
        /// </summary>
        private RectangleF m_obstacleRect = new RectangleF(300, 290, 20, 30);

        #region IGame Members

        public GameForm GameForm {
            get {
                return m_gameForm;
            }
            set
            {
                m_gameForm = value;
            }
        }

        private void LoadStuff() {
            // The view rectangle is loaded lazily on the first Update rather than at construction.
            m_gameView = GameMath.GameView();
        }

        public void Update(float deltaTime)
        {
            if (m_firstUpdate) {
                this.LoadStuff();
                m_firstUpdate = false;
            }

            Matrix cameraTransform = m_gameForm.CameraTransform;

            GameState[] gameStates = m_gameForm.GameStates;
            if (gameStates.Length == 0)
                return;

            // Only the first state is moved; any others are left untouched.
            GameState gameState = gameStates[0];
            
            m_figureRect = GameMath.FigureRectByControlPointsToStickmanDocument(gameState);
            m_figureRectOnScreen = GameMath.ToParentRect(m_figureRect, cameraTransform);
            m_isFigureInside = GameMath.IsInside(m_figureRectOnScreen, m_gameView);
            RectangleF distRect = GameMath.DistanceToInside(m_gameView, m_figureRectOnScreen);
            m_isOnLeft = distRect.X < 0 && distRect.Width > m_gameView.Width;
            m_isOnRight = distRect.X > m_gameView.Width && distRect.Width < 0;

            if (gameState.SettingsForFigure.Gravity) {
                // Gravity moves the figure by the vertical distance to the inside, converted
                // through the camera before offsetting.
                PointF vec = new PointF(0, distRect.Height);
                vec = GameMath.VecToClientPoint(vec, cameraTransform);
                gameState.QuarinoDocument.Offset.Translate(vec.X, vec.Y);
            }
            // A negative X pushes right by its magnitude, and a negative Width adds that negative
            // amount. For example, X -12 with Width 5 gives 12, and X 3 with Width -8 gives -8.
            float dist = ((distRect.X < 0) ? -distRect.X : 0) + ((distRect.Width < 0) ? distRect.Width : 0);
            PointF vec2 = new PointF(dist, 0);
            vec2 = GameMath.VecToClientPoint(vec2, cameraTransform);
            gameState.QuarinoDocument.Offset.Translate(vec2.X, vec2.Y);

            GameMath.CollideRectOutsideOnScreenX(gameState, cameraTransform, m_figureRectOnScreen, new RectangleF[] { m_obstacleRect });
        }

        public void DrawBackground(Bitmap bmp, Graphics g) {
            if (m_firstDrawing) {
                m_firstDrawing = false;
            }
            // Near-opaque white, so most of the previous frame is covered.
            g.Clear(Color.FromArgb(240, Color.White));
        }

        public void DrawMiddle(Bitmap bmp, Graphics g) {
            // draw ground
            Matrix cameraTransform = m_gameForm.CameraTransform;
            RectangleF visibleGameView = GameMath.ToClientRect(m_gameView, cameraTransform);
            // The lower half of the visible view is filled as ground.
            visibleGameView = GameMath.BottomSplit(visibleGameView, 0.5f);
            g.FillRectangle(Brushes.White, visibleGameView);

            // draw obstacle
            RectangleF visibleObstacle = GameMath.ToClientRect(m_obstacleRect, cameraTransform);
            GameMath.DrawRectangle(g, Pens.Black, visibleObstacle);
        }

        public void DrawForeground(Bitmap bmp, Graphics g) {
        }

        #endregion
    }

}
