/*
 * Draws and edits the on-screen motion path of one item across the slider's preview range. Draw
 * samples the item's computed matrix at each previewed frame and joins the offsets into a line
 * that fades in before the current frame and out after it, then marks every key frame with a dot
 * and its time. MouseDown hit-tests those key dots, MouseMove drags the picked key's
 * MatrixElement, and MouseUp wraps the change in an undo action sent through Changed. The three
 * mouse handlers share m_mouseDown, m_selectedMatrix, m_oldMatrix and m_operation, so they must
 * run in down, move, up order.
 */
using System;
using IxlaNex;
using SvenLib;
using System.Drawing;
using System.Windows.Forms;
using HelpLib;
using System.Drawing.Drawing2D;

public class PathTool : ITool
{
	/// <summary>
	/// Key frames walked by Draw and MouseDown; while it is null, Draw shows only the hint text and
	/// MouseDown returns at once.
	/// </summary>
	private MatrixFrameManager m_matrixFrameManager;
	private TimeSlider m_slider;
	private StickmanDocument m_stickmanDoc;
	/// <summary>
	/// Item name passed to ComputeMatrix and GetActiveConnection, so every sampled point and key
	/// belongs to this one item.
	/// </summary>
	private string m_item;
	/// <summary>
	/// Time of the key last hit by MouseDown; MouseUp does not reset it, so it keeps the last hit
	/// time.
	/// </summary>
	private int m_selectedTime;
	/// <summary>
	/// MatrixElement held in the hit key's Tag; MouseMove edits it in place and MouseUp sets it
	/// back to null.
	/// </summary>
	private MatrixElement m_selectedMatrix;
	private ChangedEventHandler m_changed;

	
	public PathTool()
	{
		if (m_RequestDrawing != null)
			m_RequestDrawing(this, new EventArgs());
	}

	#region ITool Members

	static private HelpIcon[] m_helpIcons = { new HelpIcon(HelpIcon.HELP_ICON.MOUSE_LEFT, Language.Common.SELECT + " +\n" + Language.Quarino.DRAG)};
	public HelpIcon[] HelpIcons()
	{
		return m_helpIcons;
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
	/// Set to MOVE_PATH when MouseDown hits a key and back to NONE by MouseUp; IsDoingSomething
	/// reads it.
	/// </summary>
	OPERATION m_operation = OPERATION.NONE;

	public bool IsDoingSomething
	{
		get
		{
			return m_operation != OPERATION.NONE;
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
	public event ChangedEventHandler Changed
	{
		add
		{
			m_changed += value;
		}
		remove
		{
			m_changed -= value;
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

	private Color m_color = Color.Gray;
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


	public int CurrentOperationIndex
	{
		get
		{
			return 0;
		}
	}


	public System.Windows.Forms.Cursor Cursor
	{
		get
		{
			return Cursors.Default;
		}
		set
		{
			
		}
	}

	public void Draw(ToolManager manager)
	{

		ToolGraphics tgfx = manager.ToolGraphics;
		int width = tgfx.Graphics.GetScreenWidth(this);
		int height = tgfx.Graphics.GetScreenHeight(this);

		Font f = new Font("Verdana", 18);
		// A path needs at least two keys, so with none or one key only the hint is drawn.
		if (m_matrixFrameManager == null || 
			m_matrixFrameManager.KeyFrames.Count < 2)
			tgfx.Graphics.DrawString(this, Language.Stickman.ADD_AT_LEAST_TWO_KEYS, f, Brushes.Gray,
				30, 200);
		else
		{
			int startFrame = m_slider.StartFrame;
			int endFrame = m_slider.StartFrame + m_slider.PreviewLength;
			int currentFrame = m_slider.CurrentFrame;

			Matrix matrix;
			MatrixElement matrixInfo;
			PointF pt;
			PointF prev = new PointF(0,0);
			bool isFirst = true;
			PointF lastPt = new PointF(0,0);

			Color m_invisibleColor = Color.FromArgb(0, Color.Blue);
			Color m_visibleColor = Color.Lime;
			Color m_highVisibleColor = Color.FromArgb(0, Color.Red);
			Color color;

			// Each segment is drawn twice: this 5-pixel gray pen with faded alpha first, then a
			// 2-pixel colored line on top of it.
			Pen p = new Pen(Color.Gray, 5);

			// Samples run from startFrame through endFrame - 1, one matrix per frame.
			for (int i = startFrame; i <= endFrame -1; i++)
			{
				matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, i);
				matrixInfo = MatrixElement.GetMatrixInfo(matrix);
				lastPt = matrixInfo.Offset;

				// A point within 3 units of the last accepted point is skipped, and prev stays
				// unchanged, so short steps add up until a segment is long enough to draw.
				if (!(SvenLib.Vecmath.Length(
						SvenLib.Vecmath.Subtract(lastPt, prev)) > 3))
					continue;

				if (i < currentFrame)
				{
					// Before the current frame, alpha and color ease in quadratically from
					// transparent blue to lime: with startFrame 0, currentFrame 10 and i 5, square
					// is 0.25, giving A 63, G 63 and B 191. The denominator is positive here
					// because i < currentFrame.
					float square = ((float)i - (float)startFrame) / 
						((float) currentFrame - startFrame);
					square *= square;
					p.Color = Color.FromArgb((int)(
																		m_invisibleColor.A + 
																		square * (m_visibleColor.A
																		- m_invisibleColor.A))
													, Color.Gray);
					color = Color.FromArgb(
									(int)(
									m_invisibleColor.A + 
									square * (m_visibleColor.A - m_invisibleColor.A)), 
									(int)(
									m_invisibleColor.R + 
									square * (m_visibleColor.R - m_invisibleColor.R)), 
									(int)(
									m_invisibleColor.G + 
									square * (m_visibleColor.G - m_invisibleColor.G)), 
									(int)(
									m_invisibleColor.B + 
									square * (m_visibleColor.B - m_invisibleColor.B)));
				}
				else
				{
					// From the current frame on, the eased value 1-(1-s)² fades lime to
					// transparent red: with currentFrame 10, endFrame 20 and i 15, s is 0.5 and
					// square is 0.75, giving A 63, R 191 and G 63. The loop bound keeps endFrame -
					// currentFrame at least 1.
					float square = ((float)i - (float)currentFrame) / 
						((float) endFrame - currentFrame);
					square = 1 - (1-square) * (1-square);
					p.Color = Color.FromArgb(
						(int)(
						m_visibleColor.A + square * (m_highVisibleColor.A - m_visibleColor.A))
						, Color.Gray);
					color = Color.FromArgb(
						(int)(
						m_visibleColor.A + square * (m_highVisibleColor.A - m_visibleColor.A))
						,
						(int)(
						m_visibleColor.R + square * (m_highVisibleColor.R - m_visibleColor.R))
						,
						(int)(
						m_visibleColor.G + square * (m_highVisibleColor.G - m_visibleColor.G))
						,
						(int)(
						m_visibleColor.B + square * (m_highVisibleColor.B - m_visibleColor.B))
						);
				}
 
				// The first accepted point has no predecessor, so it only seeds prev.
				if (!isFirst)
				{

					tgfx.DrawLine(p, prev, lastPt);
					tgfx.DrawLine(new Pen(color, 2), prev, lastPt);
				}

				prev = lastPt;
				isFirst = false;
			}

			// Key walk: NextFrameAt(i) gives a key, and i then jumps to that key's time. lastTime
			// stops the walk if the same key comes back.
			int lastTime = -1;
			KeyFrame key = null;
			for (int i = startFrame-1; i < endFrame -1;i++)
			{
				key = m_matrixFrameManager.KeyFrames.NextFrameAt(i);
				// This returns from Draw, so the walk ends at the first missing or repeated key,
				// or at one past endFrame - 1.
				if (key == null || key.Time == lastTime || key.Time > endFrame-1)
					return;


				ParentConnection connection = m_stickmanDoc.ParentGraph.
					GetActiveConnection(m_item, i + 1);
				// A key whose item has an active parent connection at i + 1 gets a gray dot; any
				// other key gets a white one.
				bool isSelected = connection != null && connection.Parent != null;
		

				matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, key.Time);
				matrixInfo = MatrixElement.GetMatrixInfo(matrix);
				pt = matrixInfo.Offset;

				if (isSelected)
					tgfx.FillEllipse(Brushes.Gray, pt.X -5, pt.Y - 5, 10, 10);
				else
					tgfx.FillEllipse(Brushes.White, pt.X -5, pt.Y - 5, 10, 10);

				tgfx.DrawEllipse(Pens.DarkBlue, pt.X - 5, pt.Y - 5, 10, 10);
				tgfx.DrawString(key.Time.ToString(),f, Brushes.Gray, matrixInfo.Offset.X + 3,
					matrixInfo.Offset.Y + 3);
				
				// The loop's i++ then asks for the key after this one.
				i = key.Time;
				lastTime = key.Time;
			}

		}
		
	}
	

	private bool m_mouseDown = false;
	
	public void KeyDown(ToolManager manager, System.Windows.Forms.Keys key)
	{
	}

	public void KeyUp(ToolManager manager, System.Windows.Forms.Keys key)
	{
	}

	public object Manipulated
	{
		get
		{
			return m_matrixFrameManager;
		}
	}

	/// <summary>
	/// Walks the keys the same way Draw does and picks a key whose dot lies within 6 units of the
	/// mouse; if several match, the last one in the walk wins.
	/// </summary>
	public void MouseDown(ToolManager manager, float x, float y, System.Windows.Forms.MouseButtons button)
	{
		if (m_matrixFrameManager == null)
			return;

		int startFrame = m_slider.StartFrame;
		int endFrame = m_slider.StartFrame + m_slider.PreviewLength;
		
		int lastTime = -1;
		KeyFrame key = null;
		for (int i = startFrame-1; i < endFrame -1;i++)
		{
			key = m_matrixFrameManager.KeyFrames.NextFrameAt(i);
			if (key == null || key.Time == lastTime || key.Time > endFrame-1)
				break;

			ParentConnection connection = m_stickmanDoc.ParentGraph.
				GetActiveConnection(m_item, i + 1);

			// Keys with an active parent connection are not hit-tested, so they cannot be dragged,
			// but the walk still advances past them.
			if (connection != null && connection.Parent != null)
			{
				i = key.Time;
				lastTime = key.Time;
				continue;
			}

			Matrix matrix = m_stickmanDoc.ParentGraph.ComputeMatrix(m_item, m_stickmanDoc, key.Time);
			MatrixElement matrixInfo = MatrixElement.GetMatrixInfo(matrix);

			// Both the mouse and the key offset go through manager.Transform, so the 6-unit radius
			// is measured in transformed coordinates.
			PointF mouse = manager.Transform(new PointF(x, y));
			PointF pt = manager.Transform(matrixInfo.Offset);

			if (SvenLib.Vecmath.Length(
				SvenLib.Vecmath.Subtract(mouse, pt)) < 6)
				{
					m_operation = OPERATION.MOVE_PATH;
					m_selectedMatrix = (MatrixElement)key.Tag;
					m_selectedTime = key.Time;
				}
				
			i = key.Time;
			lastTime = key.Time;
	}

		// The pre-drag state is snapshotted so that MouseUp can build the undo entry from it.
		if (m_selectedMatrix != null)
			m_oldMatrix = (MatrixElement)m_selectedMatrix.Copy();


		m_mouseDown = true;

		// Records the anchor that Step2_MoveToDelta measures each later move against.
		manager.TranslateHelper.Step1_SetMouseDown(new PointF(x, y));
		
	}

	private MatrixElement m_oldMatrix;
	/// <summary>
	/// Only acts between a MouseDown that hit a key and the following MouseUp.
	/// </summary>
	public void MouseMove(ToolManager manager, float x, float y)
	{
		if (m_mouseDown)
			if (m_selectedMatrix != null)
			{
				PointF delta = manager.TranslateHelper.Step2_MoveToDelta(new PointF(x, y));
				// Moves the key's offset live, so Draw shows the new path before the mouse is
				// released.
				m_selectedMatrix.Offset = SvenLib.Vecmath.Add(m_selectedMatrix.Offset, delta);
			}
	}

	public void MouseUp(ToolManager manager, System.Windows.Forms.MouseButtons button)
	{
		if (m_mouseDown && m_selectedMatrix != null)
		{
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Stickman.CHANGE_PATH + " '"
				+ m_item + "'");
			// The undo action gets a fresh copy of the snapshot together with the live,
			// already-moved element.
			MatrixElement oldMatrix = (MatrixElement)m_oldMatrix.Copy();
			undoAction.AddSubUndo(new ChangeCameraSubUndo(manager.App, 
				oldMatrix, m_selectedMatrix));

			// Changed fires only if the drag actually altered the matrix, so a simple click adds
			// no undo entry.
			if (MatrixTool.HasChanged(oldMatrix, m_selectedMatrix))
				if (m_changed != null)
					m_changed(this, new UndoActionEventArgs(undoAction));
		}

		// The drag state is cleared after every release, whether or not a key was hit.
		m_mouseDown = false;
		m_selectedMatrix = null;
		m_operation = OPERATION.NONE;

	}

	private IxlaNex.RequestDrawingEventHandler m_RequestDrawing;
	public event IxlaNex.RequestDrawingEventHandler RequestDrawing
	{
		add
		{
			m_RequestDrawing += value;
		}
		remove
		{
			m_RequestDrawing -= value;
		}
	}

	public string[] Operations()
	{
		return null;
	}

	

	public void StartOperation(ToolManager manager, string operation)
	{

	}

	#endregion


	public delegate void DocChangedEventHandler(object sender, 
		UndoActionEventArgs evt);
	public delegate void RequestDrawingEventHandler(object sender, EventArgs evt);
}
