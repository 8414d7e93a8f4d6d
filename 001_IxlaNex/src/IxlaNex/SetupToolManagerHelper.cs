/*
 * Configures a ToolManager's work area and point matrix for the active editor. The Step1 to Step5
 * calls only store values, and Step6_SetToolMatrix applies them. The work area covers either the
 * whole control or the 720x576 frame fitted into it, and stays untouched when neither mode was
 * chosen. The matrix source is checked in the order stickman application, quarino application,
 * bare quarino document, so the first Step3 flag that is set wins.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
	public class SetupToolManagerHelper
	{
		Control m_control;

		Matrix m_cameraTransform;

		IStickman m_stickmanApp;

		STICKMAN_TOOL_TYPE m_toolType;
		Matrix m_screenTransform;

		IQuarino m_quarinoApp;

		ITool m_tool;
		QuarinoDocument m_quarinoDocument;

		bool m_fillControl = false;
		bool m_fitStandardSize = false;

		bool m_useStickman = false;
		bool m_useQuarino = false;
		bool m_useQuarinoDocument = false;

		public SetupToolManagerHelper()
		{
		}

		public void Step1_SetControl(Control control)
		{ 
			m_control = control;
		}

		public void Step2_SetStickmanToolType(STICKMAN_TOOL_TYPE toolType, Matrix screenTransform)
		{ 
			m_toolType = toolType;
			m_screenTransform = screenTransform;
		}

		public void Step2_SetQuarinoTool(ITool tool, Matrix screenTransform)
		{ 
			m_tool = tool;
			m_screenTransform = screenTransform;
		}

		public void Step3_SetStickman(IStickman app)
		{
			m_useStickman = true;
			m_stickmanApp = app;
		}

		public void Step3_SetQuarino(IQuarino app)
		{ 
			m_useQuarino = true;
			m_quarinoApp = app;
		}

		public void Step3_SetQuarinoDocument(QuarinoDocument doc)
		{ 
			m_useQuarinoDocument = true;
			m_quarinoDocument = doc;
		}

		public void Step4_SetCameraTransform(Matrix cameraTransform)
		{ 
			m_cameraTransform = cameraTransform;
		}

		public void Step5_SetWorkAreaFillControl()
		{ 
			m_fillControl = true;
		}

		public void Step5_SetWorkAreaFitStandardSize()
		{ 
			m_fitStandardSize = true;
		}

		public void Step6_SetToolMatrix(ToolManager manager)
		{
			if (m_fillControl)
			{
				// Fill mode makes both the work area and its size the control's pixel size. Fit
				// mode keeps a 720x576 logical size inside the fitted rectangle.
				manager.WorkArea = new RectangleF(0, 0, m_control.Width, m_control.Height);
				manager.WorkAreaSize = new SizeF(m_control.Width, m_control.Height);
			}
			else if (m_fitStandardSize)
			{
				manager.WorkAreaSize = new SizeF(720, 576);
				manager.WorkArea = Utils.ComputeRenderRect(720, 576, m_control.Width, m_control.Height);
			}

			if (m_useStickman)
			{
				// Each Multiply prepends, so matrices added later act on points first: drawing or
				// placement, then parent graph, then camera. CONTROL_POINTS and SWITCH get camera,
				// parent and placement; MATRIX gets camera and parent; DRAWING gets camera and
				// drawing connection; PATH and all other types get the camera only.
				Matrix matrix = new Matrix();
				
				if (m_toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS || m_toolType == STICKMAN_TOOL_TYPE.SWITCH ||
					m_toolType == STICKMAN_TOOL_TYPE.MATRIX || m_toolType == STICKMAN_TOOL_TYPE.DRAWING)
				{
					matrix.Multiply(m_cameraTransform);

					string figure = m_stickmanApp.SelectedFigure;
					if (figure != null)
					{
						StickmanDocument doc = m_stickmanApp.StickmanDocument;
						if (m_toolType != STICKMAN_TOOL_TYPE.DRAWING)
							matrix.Multiply(doc.ParentGraph.ComputeMatrix(figure, doc, m_stickmanApp.SelectedFrame));
						if (m_toolType != STICKMAN_TOOL_TYPE.MATRIX && m_toolType != STICKMAN_TOOL_TYPE.DRAWING)
						{
							QuarinoDocument quarinoDocument = doc.GetFigure(figure);
							matrix.Multiply(quarinoDocument.Placement.Matrix);
						}
						if (m_toolType == STICKMAN_TOOL_TYPE.DRAWING)
						{
							int frame = m_stickmanApp.SelectedFrame;
							string path = m_stickmanApp.StickmanToolbar.drawingToolControl.SelectedDrawingPath;
							// The drawing name is the part after the last backslash, so Body\Arm
							// gives Arm. With no backslash, LastIndexOf returns -1 and the whole
							// path is used.
							string name = path.Substring(path.LastIndexOf("\\") + 1);
							ParentConnection drawingConnection = new ParentConnection(figure, name, frame);
							Matrix drawingMatrix = doc.ParentGraph.ComputeConnection(doc, drawingConnection, frame, frame);
							matrix.Multiply(drawingMatrix);
						}
					}
				}
				else if (m_toolType == STICKMAN_TOOL_TYPE.PATH)
				{ 
					matrix.Multiply(m_cameraTransform);
				}
				else
				{
					matrix.Multiply(m_cameraTransform);
				}

				manager.Matrix = matrix;
			}
			else if (m_useQuarino)
			{ 
				// Cloning keeps the stored camera transform intact while the placement and
				// draw-order matrices are multiplied in.
				Matrix matrix = m_cameraTransform.Clone();
				// Tools that manipulate an absolute element work in screen coordinates, so the
				// camera and placement are skipped for them.
				if (m_tool != null && m_tool.Manipulated is IAbsolute && ((IAbsolute)m_tool.Manipulated).Absolute)
				{
					matrix = m_screenTransform;
				}
				else
				{
					// apply the matrix of the current document
					QuarinoDocument doc = m_quarinoApp.QuarinoDocument;
					matrix.Multiply(doc.Placement.Matrix);

					// if we are in edit mode and have selected an Element
					// in the drawOrderControl multiply the tool matrix with
					// the elements of the drawOrder
					// the checks esure that we are not editing the document itself
					// and that we are not using a MatrixDrawingTool

					if (m_quarinoApp.QuarinoModeToolbar.ToolType == QuarinoModeToolbar.TOOL_TYPE.SELECTION
						&& (m_tool == null || ((m_tool as MatrixDrawingTool) == null
						|| ((object)((MatrixDrawingTool)m_tool).Matrix != (object)doc.Placement))))
					{
						bool flag = false;
						Matrix drawOrder =
							m_quarinoApp.DrawOrderControl.CurrentMatrix(out flag);
						if (flag)
						{
							// this means that the matrix we received contains absolute elements,
							// therefore the transform must be the screen transform.
							// we have to do this because we need to draw the control points
							// on the Quarino app panel.
							matrix = m_screenTransform.Clone();
						}

						matrix.Multiply(drawOrder);
					}
				}

				manager.Matrix = matrix;
				
			}else if (m_useQuarinoDocument)
			{ 
				Matrix matrix = m_cameraTransform.Clone();
				if (m_tool != null && m_tool.Manipulated is IAbsolute && ((IAbsolute)m_tool.Manipulated).Absolute)
				{
					matrix = m_screenTransform;
				}
				else
				{
					// apply the matrix of the current document
					QuarinoDocument doc = m_quarinoDocument;
					// Without a document, only the camera applies.
					if (doc != null)
						matrix.Multiply(doc.Placement.Matrix);
				}

				manager.Matrix = matrix;
			}
		}
	}
}
