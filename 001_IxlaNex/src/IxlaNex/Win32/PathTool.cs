/*
 * Editor tool that shows and edits the path an item's offset takes across the time slider's
 * preview range. Draw evaluates the item's matrix through the parent graph at every frame in that
 * range, joins the offsets with gray lines, circles each key frame, labels the hovered key with
 * its time and marks the current frame with a cross. MouseDown picks an own (non-inherited) key
 * within 6 units of the pointer and keeps a copy of its matrix. MouseMove then drags that key's
 * offset, or when nothing is picked tracks which key is hovered. MouseUp raises Changed with an
 * undo action if the offset moved. The m_ fields carry this state between the mouse calls and are
 * reset on MouseUp.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using IxlaNex;
using HelpLib;
using SvenLib;

namespace IxlaNex.Win32
{
	public class PathTool : ITool
	{
		public IObjectBrowserData ObjectBrowserData()
		{
			return new PathToolObjectBrowserData();
		}


		public ToolModeManager ToolModeManager
		{
			get
			{
				return null;
			}
		}


		public MatrixFrameManager MatrixFrameManager
		{
			get
			{
				return m_matrixFrameManager;
			}
			set
			{
				m_matrixFrameManager = value;
			}
		}
		public int SelectedTime
		{
			get
			{
				return m_selectedTime;
			}
		}
		public string Item
		{
			get
			{
				return m_item;
			}
			set
			{
				m_item = value;
			}
		}
		/// <summary>
		/// True from a MouseDown that picked a key until the next MouseUp.
		/// </summary>
		public bool IsDoingSomething
		{
			get
			{
				return !(m_operation == OPERATION.NONE);
			}
		}
		public StickmanDocument StickmanDocument
		{
			get
			{
				return m_stickmanDoc;
			}
			set
			{
				m_stickmanDoc = value;
			}
		}
		public TimeSlider Slider
		{
			get
			{
				return m_slider;
			}
			set
			{
				m_slider = value;
			}
		}
		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
			}
		}
		/// <summary>
		/// Cross while the pointer hovers a key marker (set by MouseMove), otherwise the default
		/// arrow.
		/// </summary>
		public Cursor Cursor
		{
			get
			{
				if (m_mouseOverTime == -1)
				{
					return Cursors.Default;
				}
				else
				{
					return Cursors.Cross;
				}
			}
			set
			{
			}
		}
		public event ChangedEventHandler Changed;

		public void Draw(ToolManager manager)
		{
			ToolGraphics g = manager.ToolGraphics;
			int workAreaWidth = g.Graphics.GetScreenWidth(this);
			int workAreaHeight = g.Graphics.GetScreenHeight(this);
			Font f = new Font("Verdana", 18, FontStyle.Regular, GraphicsUnit.Pixel);
			// With no frame manager or fewer than two keys, only a hint text is drawn and the path
			// is skipped.
			if (m_matrixFrameManager == null || m_matrixFrameManager.KeyFrames.Count < 2)
			{
				g.Graphics.DrawString(this, Language.Stickman.ADD_AT_LEAST_TWO_KEYS, f, new QuarinoSolidBrush(Color.Gray), 30, 200);
				return;
			}
			int start = m_slider.StartFrame;
			// The range end is exclusive, so frames start to start+PreviewLength-1 are sampled;
			// PreviewLength 50 from frame 10 covers 10..59.
			int stop = m_slider.StartFrame+m_slider.PreviewLength;
			int currentTime = m_slider.CurrentFrame;
			Matrix matrix = null;
			MatrixElement mInfo = null;
			PointF oldPoint = new PointF(0,0);
			bool havePoint = false;
			PointF currentPoint = new PointF(0, 0);
			Color c1 = Color.FromArgb(0, Color.Blue);
			Color c2 = Color.Lime;
			Color c3 = Color.FromArgb(0, Color.Red);
			Pen p = new Pen(Color.Gray, 1);
			for (int i = start; i < stop; i++)
			{
				matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, i);
				mInfo = MatrixElement.GetMatrixInfo(matrix);
				currentPoint = mInfo.Offset;
				float t;
				if (i < currentTime)
				{
					t = ((float)i-(float)start) / ((float)currentTime - (float)start);
					t = t * t;
					Color c = Color.FromArgb(
						(int)Math.Floor(c1.A + t * (c2.A - c1.A)),
						(int)Math.Floor(c1.R + t * (c2.R - c1.R)),
						(int)Math.Floor(c1.G + t * (c2.G - c1.G)),
						(int)Math.Floor(c1.B + t * (c2.B - c1.B)));
				}
				else
				{
					t =((float)i-(float)currentTime) / ((float)stop - (float)currentTime);
					t = 1f - (1f - t) * (1f - t);
					Color c = Color.FromArgb(
						(int)Math.Floor(c2.A + t * (c3.A - c2.A)),
						(int)Math.Floor(c2.R + t * (c3.R - c2.R)),
						(int)Math.Floor(c2.G + t * (c3.G - c2.G)),
						(int)Math.Floor(c2.B + t * (c3.B - c2.B)));
				}
				// The first sample only sets the start point; each later sample draws a segment
				// from the previous offset.
				if (havePoint)
				{
					g.DrawLine(p, oldPoint, currentPoint);
				}
				oldPoint = currentPoint;
				havePoint = true;
			}

			// The key walk starts at start-1 so that a key exactly at start is returned, and then
			// advances nextTime to each found key. It stops when no key is returned, when the same
			// key comes back twice (which would otherwise loop forever), or when the key lies past
			// the last frame of the range.
			int lastKeyFrame = -1;
			KeyFrame es = null;
			int nextTime = start-1;
			while (nextTime < stop-1)
			{
				es = m_matrixFrameManager.KeyFrames.NextFrameAt(nextTime);
				if (es == null ||
					es.Time == lastKeyFrame ||
					es.Time > stop-1)
				{
					break;
				}

				MatrixElement mi;

				// Inheritance is looked up at nextTime+1, the first frame after the previous key,
				// not at the key's own time.
				ParentConnection pc = m_stickmanDoc.ParentGraph.GetActiveConnection(m_item, nextTime+1);
				bool inheriting = (pc != null && pc.Parent != null);
				matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, es.Time);
				mi = MatrixElement.GetMatrixInfo(matrix);
				PointF currentPoint2 = mi.Offset;
				// Keys that take their position from a parent are filled gray, the item's own keys
				// white; both get a dark blue outline of radius 5.
				if (inheriting)
				{
					g.FillEllipse(new QuarinoSolidBrush(Color.Gray), currentPoint2.X-5, currentPoint2.Y-5, 10, 10);
				}
				else
				{
					g.FillEllipse(new QuarinoSolidBrush(Color.White), currentPoint2.X-5, currentPoint2.Y-5, 10, 10);
				}
				g.DrawEllipse(Pens.DarkBlue, currentPoint2.X-5, currentPoint2.Y-5, 10, 10);
				// Only the hovered key is labelled, and only while no key is being dragged.
				if (es.Time == m_mouseOverTime && m_selectedMatrix == null)
				{
					// The fixed 20,20 screen offset is mapped through the inverted view matrix;
					// TransformVectors ignores translation, so only scale and rotation apply,
					// keeping the label at a constant screen distance up and left of the marker.
					PointF [] pts = new PointF[1] {new PointF(20, 20)};
					Matrix m = manager.Matrix.Clone();
					m.Invert();
					m.TransformVectors(pts);
					SizeF sz = Utils.TextBounds("" + es.Time, f);
					float prop = Utils.ProportionalScale(m);
					float w, h;
					// The label box is the text size plus 10 of padding, brought back into drawing
					// units by the view's scale and then, like the offset, multiplied by the ratio
					// of work-area size to work area.
					w = (sz.Width+10) / prop;
					h = (sz.Height+10) / prop;
					float factor = manager.WorkAreaSize.Width/manager.WorkArea.Width;
					w *= factor;
					h *= factor;
					pts[0].X *= factor;
					pts[0].Y  *= factor;
					g.FillRectangle(this, new QuarinoSolidBrush(Color.Black), currentPoint2.X-pts[0].X, currentPoint2.Y-pts[0].Y, w, h);
					g.DrawString(this, "" + es.Time, f, new QuarinoSolidBrush(Color.White), currentPoint2.X-pts[0].X, currentPoint2.Y-pts[0].Y);
				}
				nextTime = es.Time;
				lastKeyFrame = es.Time;
			}

			// The cross marks the item's position at the slider's current frame, drawn after the
			// keys so it stays on top.
			matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, currentTime);
			mInfo = MatrixElement.GetMatrixInfo(matrix);
			PointF cur = mInfo.Offset;
			g.DrawLine(p, new PointF(cur.X-10, cur.Y), new PointF(cur.X+10, cur.Y));
			g.DrawLine(Pens.Black, new PointF(cur.X, cur.Y-10), new PointF(cur.X, cur.Y+10));
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		public object Manipulated
		{
			get
			{
				return m_matrixFrameManager;
			}
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			// Without a frame manager there are no keys to pick, and m_mouseDown stays false.
			if (m_matrixFrameManager == null)
			{
				return;
			}

			int start = m_slider.StartFrame;
			int stop = m_slider.StartFrame+m_slider.PreviewLength;

			int lastKeyFrame = -1;
			KeyFrame es = null;
			int nextTime = start-1;
			// Same key walk as Draw; keys inheriting from a parent are skipped, so only the item's
			// own keys can be dragged.
			while (nextTime < stop-1)
			{
				es = m_matrixFrameManager.KeyFrames.NextFrameAt(nextTime);
				if (es == null ||
					es.Time == lastKeyFrame ||
					es.Time > stop-1)
				{
					break;
				}
				ParentConnection pc = m_stickmanDoc.ParentGraph.GetActiveConnection(m_item, nextTime+1);
				bool inheriting = (pc != null && pc.Parent != null);
				if (!inheriting)
				{
					Matrix matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, es.Time);
					MatrixElement mInfo = MatrixElement.GetMatrixInfo(matrix);
					// Both points pass through the manager's transform before measuring, so the
					// 6-unit pick radius applies in transformed coordinates.
					PointF mousePoint = manager.Transform(new PointF(x, y));
					PointF cur = manager.Transform(mInfo.Offset);
					if (Vecmath.Length(Vecmath.Subtract(mousePoint, cur)) < 6)
					{
						m_operation = OPERATION.DRAG;
						// When several keys are in reach, the last one found in the walk wins; the
						// key's Tag must be a MatrixElement or the cast throws.
						m_selectedMatrix = (MatrixElement) es.Tag;
						m_selectedTime = es.Time;
					}
				}
				nextTime = es.Time;
				lastKeyFrame = es.Time;
			}
			if (m_selectedMatrix != null)
			{
				// The copy keeps the state before the drag, which MouseUp uses as the undo's old
				// value.
				m_oldMatrix = (MatrixElement) m_selectedMatrix.Copy();
			}
			
			m_mouseDown = true;
			// The helper is primed with the press point here; MouseMove then asks it for deltas.
			manager.TranslateHelper.Step1_SetMouseDown(new PointF(x, y));
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			if (m_mouseDown && m_selectedMatrix != null)
			{
				// The delta is added straight onto the MatrixElement held in the key's Tag, so the
				// path updates live during the drag.
				PointF p = manager.TranslateHelper.Step2_MoveToDelta(new PointF(x, y));

				m_selectedMatrix.Offset = Vecmath.Add(m_selectedMatrix.Offset, p);
			}
			// Hover tracking runs only while nothing is picked; m_mouseOverTime is cleared first
			// and stays -1 unless a key lies under the pointer.
			if (m_selectedMatrix == null)
			{
				m_mouseOverTime = -1;
				if (m_matrixFrameManager == null)
				{
					return;
				}
				int start = m_slider.StartFrame;
				int stop = m_slider.StartFrame+m_slider.PreviewLength;

				int lastKeyFrame = -1;
				KeyFrame es = null;
				int nextTime = start-1;
				while (nextTime < stop-1)
				{
					es = m_matrixFrameManager.KeyFrames.NextFrameAt(nextTime);
					if (es == null ||
						es.Time == lastKeyFrame)
					{
						break;
					}
					// A key past the range ends the call directly, which has the same effect as
					// the break in the other walks.
					if (es.Time > stop-1)
					{
						return;
					}
					ParentConnection pc = m_stickmanDoc.ParentGraph.GetActiveConnection(m_item, nextTime+1);
					bool inheriting = (pc != null && pc.Parent != null);
					if (!inheriting)
					{
						Matrix matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, es.Time);
						MatrixElement mInfo = MatrixElement.GetMatrixInfo(matrix);
						PointF mousePoint = manager.Transform(new PointF(x, y));
						PointF cur = manager.Transform(mInfo.Offset);
						if (Vecmath.Length(Vecmath.Subtract(mousePoint, cur)) < 6)
						{
							m_mouseOverTime = es.Time;
						}
					}
					nextTime = es.Time;
					lastKeyFrame = es.Time;
				}
			}
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			if (m_mouseDown && m_selectedMatrix != null)
			{
				// The undo pairs a copy of the pre-drag matrix with the dragged element. It is
				// raised through Changed, with a graphics refresh added, only when HasChanged sees
				// a difference, so a click without movement records nothing.
				UndoSubUndoListAction sa = new UndoSubUndoListAction(Language.Stickman.CHANGE_PATH + " '" + m_item + "'");
				MatrixElement m = (MatrixElement) m_oldMatrix.Copy();
				sa.AddSubUndo(new ChangeCameraSubUndo(manager.App, m, m_selectedMatrix));
				if (MatrixDrawingTool.HasChanged(m, m_selectedMatrix))
				{
					sa.AddSubAction(new RefreshGraphicsSubAction(manager.App));
					if (Changed != null)
					{
						Changed(this, new UndoActionEventArgs(sa));
					}
				}
			}

			// This reset runs on every mouse-up, drag or not; m_selectedTime is left as it was.
			m_mouseDown = false;
			m_selectedMatrix = null;
			m_operation = OPERATION.NONE;
		}


		// Delegates

		public delegate void DocChangedEventHandler(object sender, UndoActionEventArgs evt);		
		public delegate void RequestDrawingEventHandler(object sender, EventArgs evt);

		private OPERATION m_operation = OPERATION.NONE;
		private Color m_color = Color.Gray;
		private MatrixFrameManager m_matrixFrameManager;
		private TimeSlider m_slider;
		private StickmanDocument m_stickmanDoc;
		private string m_item;

		private bool m_mouseDown = false;
		/// <summary>
		/// -1 means no key is hovered; otherwise this holds the time of the hovered key, which also
		/// drives Cursor and the label in Draw.
		/// </summary>
		private int m_mouseOverTime = -1;
		private int m_selectedTime;
		private MatrixElement m_selectedMatrix;

		/// <summary>
		/// Stores the frame manager, slider, document and item name that every draw and mouse call
		/// reads.
		/// </summary>
		public PathTool(MatrixFrameManager manager, TimeSlider slider, StickmanDocument stickmanDocument, string item)
		{
			m_matrixFrameManager = manager;
			m_slider = slider;
			m_stickmanDoc = stickmanDocument;
			m_item = item;
			if (RequestDrawing != null)
			{
				RequestDrawing(this, new EventArgs());
			}
			
		}

		private MatrixElement m_oldMatrix;
		public event IxlaNex.RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// Selection is blocked while a key is picked for dragging.
		/// </summary>
		public bool AllowSelection(ToolManager manager)
		{
			if (m_selectedMatrix != null)
			{
				return false;
			}
			return true;
		}

		public string Title
		{
			get
			{
				return "Path Tool";
			}
		}
	}
}
