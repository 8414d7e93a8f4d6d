/*
 * Represents one running instance of a figure. FromSettingsForFigure copies the template figure,
 * makes the copy visible, and gives it its own time server. It registers the copy under a
 * generated name in the document's list, parent graph and draw-order graph, and in a static
 * instance registry. Update advances Time at 25 frames per second and copies the template's
 * keyframe values into the instance's frame managers. At the end of a segment it either loops,
 * optionally carrying the motion into the offset, or hands over through SwapState. SwapState
 * unregisters the instance and builds the next state with the same offset matrix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex.GameLib {
    public class GameState {
        public string Name;
        public QuarinoDocument QuarinoDocument;
        public SettingsForFigure SettingsForFigure;
        public float Time;
        public bool TimeSet;
        /// <summary>
        /// Figure name latched from an OnKey action; it is read only when a repeating segment
        /// loops.
        /// </summary>
        private string m_gotoAction;
        public StickmanDocument StickmanDocument;
        public ControlPointCollection ControlPoints;

        private static Dictionary<string, StickmanDocument> m_files = new Dictionary<string, StickmanDocument>();
        private static Dictionary<string, int> m_fileUsage = new Dictionary<string, int>();
        /// <summary>
        /// Shared by all states; instances are added on creation and removed in SwapState.
        /// </summary>
        private static FigureInstances m_instances = new FigureInstances();

        public GameState()
        {
        }

        public StickmanDocument StateStickmanDocument(StickmanDocument defaultDoc, SettingsForFigure settings) {
            return defaultDoc;
        }

        /// <summary>
        /// Returns null when the figure is unknown. Working on a copy leaves the hidden template
        /// unchanged.
        /// </summary>
        public static GameState FromSettingsForFigure(StickmanDocument stickmanDoc, SettingsForFigure settings, Control renderBox)
        {
            GameState gameState = new GameState();
            gameState.StickmanDocument = stickmanDoc;
            QuarinoDocument quarinoDoc = gameState.StickmanDocument.GetFigure(settings.Figure);
            if (quarinoDoc == null)
                return null;
            quarinoDoc = quarinoDoc.Copy();

            SwitchElement switchVisibility = quarinoDoc.Calculator["visibilitySwitch"] as SwitchElement;
            switchVisibility.ShowIndex = 0;

            // An own time server lets each instance's clock advance on its own.
            quarinoDoc.TimeServer = new QuarinoTimeServer();
            quarinoDoc.RunExpressions = true;

            // The generated name prefixes the instance's frame manager paths and is the key for
            // removal in SwapState.
            gameState.Name = gameState.StickmanDocument.GenerateStickmanName(settings.Figure);
            gameState.SettingsForFigure = settings;
            gameState.QuarinoDocument = quarinoDoc;

            gameState.StickmanDocument.AddStickmanListItem(new StickmanListItem(gameState.Name, quarinoDoc, null));
            gameState.StickmanDocument.ParentGraph.AddStickman(gameState.Name, quarinoDoc);
            gameState.StickmanDocument.DrawOrderGraph.AddStickman(gameState.Name, quarinoDoc);

            gameState.ControlPoints = ControlPointCollection.FromDocument(gameState.QuarinoDocument);

            m_instances.AddInstance(settings.Figure, gameState.Name);
            return gameState;
        }

        /// <summary>
        /// Returns the axis-aligned bounds, or Empty without points. Example: points (1,2) and
        /// (4,7) give x 1, y 2, width 3, height 5.
        /// </summary>
        public RectangleF ControlPointsBounds() {
            PointElement[] controlPoints = ControlPoints.GetPoints();
            if (controlPoints.Length == 0) {
                return RectangleF.Empty;
            }
            float left = float.MaxValue;
            float top = float.MaxValue;
            float right = float.MinValue;
            float bottom = float.MinValue;
            foreach (PointElement pe in controlPoints) {
                PointF pos = pe.Pos;
                if (pos.X < left) left = pos.X;
                if (pos.Y < top) top = pos.Y;
                if (pos.X > right) right = pos.X;
                if (pos.Y > bottom) bottom = pos.Y;
            }
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Copies the value at frameTime into the target's first keyframe, creating one at frame 0
        /// when none exists. A visibility switch is copied and forced to index 0, so the instance
        /// stays shown while the template's variable is left as it was.
        /// </summary>
        public static void UpdateKey(IFrameManager from, IFrameManager to, float frameTime) {
            if (from == null || to == null) {
                return;
            }
            IVariable variable = from.VariableAt(frameTime);
            if (from.PathKey.EndsWith("\\visibilitySwitch"))  {
                variable = variable.Copy();
                (variable as SwitchElement).ShowIndex = 0;
            }
            if (to.KeyFrames.Count == 0) {
                to.KeyFrames.AddKeyFrame(new KeyFrame(0, Color.Black, null, variable));
            }
            else
                to.KeyFrames[0].Tag = variable;
        }

        /// <summary>
        /// Each template path is mapped by replacing the figure-name prefix with Name. For example,
        /// with figure "Figure", instance name "Figure1" and path "Figure\arm", the result is
        /// "Figure1\arm".
        /// </summary>
        private void UpdateKeyFrames(float frameTime, float deltaTime) {
            IFrameManager[] frames = StickmanDocument.GetFrameManagers(SettingsForFigure.Figure);

            foreach (IFrameManager from in frames) {
                string stickmanPrefix = Name + from.PathKey.Substring(SettingsForFigure.Figure.Length);
                IFrameManager to = StickmanDocument.FrameManager(from.ToolType, stickmanPrefix, true);
                UpdateKey(from, to, frameTime);
            }

            QuarinoTimeServer timeServer = QuarinoDocument.TimeServer as QuarinoTimeServer;
            // The time server counts milliseconds: a 0.04 s step adds 40.
            timeServer.Current = (long) (timeServer.Current + deltaTime * 1000);
            StickmanDocument.SetFrame(QuarinoDocument, frames, frameTime, true);
        }

        /// <summary>
        /// GDI+ Multiply prepends by default, so the offset clone is combined with the frame-0
        /// matrix and the placement. Each container's matrix is then applied to a fresh clone, and
        /// its translation is recorded under the container's name.
        /// </summary>
        private static Dictionary<string, PointF> ComputeContainerPoints(StickmanDocument stickmanDoc, QuarinoDocument quarinoDoc, string figure)
        {
            IFrameManager matrixFrameManager = stickmanDoc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, figure, true);
            Matrix matrixElement = (matrixFrameManager.VariableAt(0) as MatrixElement).Matrix;
            Dictionary<string, PointF> dict = new Dictionary<string, PointF>();
            Matrix tempMat = quarinoDoc.Offset.Clone();
            Matrix tempMat2 = quarinoDoc.Placement.Matrix;
            Matrix tempMat3 = tempMat;
            tempMat3.Multiply(matrixElement);
            tempMat3.Multiply(tempMat2);
            MatrixDrawOperation[] containers = quarinoDoc.GetContainers();
            foreach (MatrixDrawOperation matrixDrawOperation in containers)
            {
                Matrix clone = tempMat3.Clone();
                clone.Multiply(matrixDrawOperation.Matrix.Matrix);
                dict[matrixDrawOperation.Matrix.Name] = new PointF(clone.OffsetX, clone.OffsetY);
            }
            return dict;
        }

        public GameState Update(float deltaTime, GameForm gameForm)
        {
            StickmanDocument stickmanDoc = StickmanDocument;
            // States without Interval are returned unchanged and never advance.
            if (SettingsForFigure.Interval)
            {
                float rate = 25;
                if (!TimeSet) {
                    // Example: StartFrame 50 at rate 25 gives Time 2.0 s. GameForm's zero-delta
                    // first call then applies exactly frame 50.
                    Time = SettingsForFigure.StartFrame / rate;
                    TimeSet = true;
                }
                Time += deltaTime;
                float frameTime = Time * rate;
                UpdateKeyFrames(frameTime, deltaTime);
                // Example: StartFrame 50 and Length 25 end once frameTime reaches 75, which is 25
                // ticks of 40 ms.
                if (frameTime >= SettingsForFigure.StartFrame + SettingsForFigure.Length)
                {
                    // Applies the matrix change across one segment (the value at frameTime times
                    // the inverse of the value one Length earlier) to the offset. The next loop
                    // then starts where this one ended.
                    if (SettingsForFigure.Mobile) {
                        IFrameManager matrixFrameManager = stickmanDoc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, SettingsForFigure.Figure, true);
                        MatrixElement to = matrixFrameManager.VariableAt(frameTime) as MatrixElement;
                        MatrixElement from = matrixFrameManager.VariableAt(frameTime - SettingsForFigure.Length) as MatrixElement;
                        Matrix tempMatrix = from.Matrix.Clone();
                        tempMatrix.Invert();
                        QuarinoDocument.Offset.Multiply(to.Matrix);
                        QuarinoDocument.Offset.Multiply(tempMatrix);
                    }

                    if (SettingsForFigure.Repeat)
                    {
                        // Rewinds by one segment but keeps the overshoot, so frame 75.4 becomes
                        // 50.4. Keyframes are reapplied with zero delta, so the time server is not
                        // advanced twice.
                        Time -= SettingsForFigure.Length / rate;
                        UpdateKeyFrames(frameTime - SettingsForFigure.Length, 0);
                        // Precedence: a latched key action first, then OnNotKey while its key is
                        // up, otherwise keep looping.
                        if (m_gotoAction != null)
                            return SwapState(gameForm, m_gotoAction);
                        else if (SettingsForFigure.OnNotKey.Active && gameForm.IsNotKeyDown(SettingsForFigure.OnNotKey.Key))
                            return SwapState(gameForm, SettingsForFigure.OnNotKey.Figure);
                        else
                            return this;
                    }

                    // A non-repeating segment ends either by removing itself (null) or by
                    // switching to the OnEnd figure.
                    if (!SettingsForFigure.OnEnd.Active)
                        return SwapState(gameForm, null);
                    else
                        return SwapState(gameForm, SettingsForFigure.OnEnd.Figure);
                }

                // Latching happens only while no action is pending. Within one tick every pressed
                // key is scanned, so the last match in dictionary order wins.
                if (SettingsForFigure.OnKey.Active) {
                    if (m_gotoAction == null)
                    {
                        foreach (Keys key in SettingsForFigure.OnKey.Actions.Keys)
                        {
                            if (gameForm.IsKeyDown(key))
                            {
                                m_gotoAction = SettingsForFigure.OnKey.Actions[key];
                                // Filtering stops a held key from triggering the next state again
                                // until it is released.
                                if (SettingsForFigure.NoHoldingKey)
                                    gameForm.SetKeyFilter(key);
                            }
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Leaves this state with null document and settings, so it must not be updated again. It
        /// returns null, so GameForm drops it, when no target figure is given or the figure has no
        /// settings. The new state reuses the same offset Matrix object.
        /// </summary>
        public GameState SwapState(GameForm gameForm, string figure)
        {
            StickmanDocument.RemoveFigure(Name);
            StickmanDocument.ParentGraph.RemoveStickman(Name);
            StickmanDocument.DrawOrderGraph.RemoveStickman(Name);
            Matrix offset = QuarinoDocument.Offset;
            QuarinoDocument = null;
            SettingsForFigure oldSettingsForFigure = SettingsForFigure;
            SettingsForFigure = null;
            m_instances.RemoveInstance(oldSettingsForFigure.Figure, Name);

            if (figure == null)
                return null;

            if (!gameForm.GameLogic.FigureSettings.ContainsKey(figure))
                return null;

            SettingsForFigure settings = gameForm.GameLogic.FigureSettings[figure];
            GameState gameState = FromSettingsForFigure(StickmanDocument, settings, gameForm.box);
            gameState.QuarinoDocument.Offset = offset;
            return gameState;
        }
    }
}
