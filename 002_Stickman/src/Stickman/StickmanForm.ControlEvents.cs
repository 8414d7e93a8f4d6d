/*
 * Event handlers of the main form tie menus, toolbar buttons and child controls to
 * StickmanDocument and the undo manager. Editing handlers change the document, then push an
 * UndoCustomAction that wraps a specific undo object onto m_undoManager. Popup handlers only
 * enable, disable or relabel menu items from the current state. Parenting takes two steps:
 * SelectParent builds a menu of figures and their containers, hovering a figure stores its name in
 * m_selectedParent, and containerMenuItem_Click rewrites the child's ParentGraph connections and,
 * for animated changes, re-keys its matrix so the figure keeps its placement. The Load handler
 * localizes texts, disables features the key manager does not grant, reads render settings and
 * loads images and two helper documents.
 */
using System;
using System.Configuration;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IxlaNex;
using Stickman;
using ExpressionLib;
using HelpLib;
using System.Drawing.Text;
using ToolBarButtonSelector = Stickman.ToolBarButtonSelector;
using SvenLib.FileIcon;
using UndoHandling;
	
namespace Stickman
{
	public partial class StickmanForm : System.Windows.Forms.Form, IStickman, IBaseApp, IFileApp
	{
		/// <summary>
		/// Relabels Undo and Redo on each opening so they name the action they would run. A null
		/// LastAction or NextAction disables the item and leaves the bare label.
		/// </summary>
		private void editMenuItem_Popup(object sender, System.EventArgs e)
		{
			IUndoAction lastAction = this.m_undoManager.LastAction;
			IUndoAction nextAction = this.m_undoManager.NextAction;
			undoMenuItem.Enabled = lastAction != null;
			redoMenuItem.Enabled = nextAction != null;
			if (lastAction != null) undoMenuItem.Text = IxlaNex.Language.Menu.UNDO + " " + lastAction.Description;
			else undoMenuItem.Text = IxlaNex.Language.Menu.UNDO;
			if (nextAction != null) redoMenuItem.Text = IxlaNex.Language.Menu.REDO + " " + nextAction.Description;
			else redoMenuItem.Text = IxlaNex.Language.Menu.REDO;
		}

		/// <summary>
		/// Records a frame change made through the slider as an undoable step. Nothing is recorded
		/// while m_preview is set.
		/// </summary>
		private void slider_AfterCurrentFrameChanged(object sender, TimeSlider.CurrentFrameChangedEventArgs evt)
		{
			if (!this.m_preview)
			{
				UndoCustomAction action = new UndoCustomAction(this);
				action.Action = new UndoChangeFrameAction(this, evt.OldFrame, evt.NewFrame);
				m_undoManager.AddUndo(action);
			}
		}

		/// <summary>
		/// A visible frame control (control points, switches, camera) takes the jump over the
		/// slider. Otherwise the slider advances only while the current frame is below FrameCount -
		/// 1 + Offset. For example, with FrameCount 100 and Offset 0, frame 98 may advance to 99,
		/// but 99 may not.
		/// </summary>
		private void m_nextFrameButton_Click(object sender, System.EventArgs e)
		{
			if (this.controlPointsFrameControl.Visible) controlPointsFrameControl.JumpToNextFrame();
			else if (this.switchFrameControl.Visible) switchFrameControl.JumpToNextFrame();
			else if (this.cameraFrameControl.Visible) cameraFrameControl.JumpToNextFrame();
			else if (this.slider.CurrentFrame < this.slider.FrameCount - 1 + this.slider.Offset)
			{
				int oldFrame = this.slider.CurrentFrame;
				// Prefix increment on the property: it sets CurrentFrame to the next value and
				// returns that new value, while oldFrame keeps the prior one for the undo step.
				int newFrame = ++this.slider.CurrentFrame;
				// Scrolls the visible window when the new frame falls outside it. With StartFrame
				// 0 and PreviewLength 20, moving to frame 20 gives 20 - 0 >= 20, so StartFrame
				// becomes 1 and frame 20 is the last visible one.
				if (newFrame - this.slider.StartFrame >= this.slider.PreviewLength) 
				    this.slider.StartFrame++;
				CurrentFrameChanged();
				slider.Refresh();
				UndoCustomAction action = new UndoCustomAction(this);
				action.Action = new UndoChangeFrameAction(this, oldFrame, newFrame);
				this.m_undoManager.AddUndo(action);
			}
		}

		private void nextFrameMenuItem_Click(object sender, System.EventArgs e)
		{
			// Routes the menu command through the button so both share one code path and the
			// button's Enabled state.
			m_nextFrameButton.PerformClick();
		}

		private void actionsMenuItem_Popup(object sender, System.EventArgs e)
		{
			// Mirrors the toolbar button, so the menu item is disabled whenever the button is.
			nextFrameMenuItem.Enabled = m_nextFrameButton.Enabled;

			bool compatible = false;
			string selected = this.SelectedFigure;
			if (selected != null)
			{
				// SelectedFigure is used as the key into StickmanListItems. Walk is enabled only
				// for a selected figure whose document WalkAction accepts.
				StickmanListItem item = (StickmanListItem)StickmanDocument.StickmanListItems[selected];
				compatible = WalkAction.IsCompatible(item.Doc);
			}
			this.walkMenuItem.Enabled = compatible;
		}

		private void addKeyMenuItem_Click(object sender, System.EventArgs e)
		{
			m_addKeyframeButton.PerformClick();
		}

		private void deleteKeyMenuItem_Click(object sender, System.EventArgs e)
		{
			m_deleteKeyframeButton.PerformClick();
		}

		private void refreshStickmanMenuItem_Click(object sender, System.EventArgs e)
		{
			ReloadFigureAction.ReloadFigure(this);
		}

		private void stickmanListMenu_Popup(object sender, System.EventArgs e)
		{
			bool selected = SelectedFigure != null;
			// Reload is offered only when the selected figure's source file still exists on disk.
			// A figure with no selection is never refreshable.
			bool refreshable = SelectedFigure != null && File.Exists(((StickmanListItem)StickmanDocument.StickmanListItems[SelectedFigure]).Filename);
			this.refreshStickmanMenuItem.Enabled = refreshable;
		}

		private void addPictureMenuItem_Click(object sender, System.EventArgs e)
		{
			AddFigureAction.AddPicture(this);
		}

		private void figuresListControl_SelectedFigureChanged(object sender, System.EventArgs e)
		{
			string newSelectedFigure = this.SelectedFigure;
			// The event may fire without a real change, so the refresh runs only when the name
			// differs from the last one seen. String != compares by value, and null to non-null
			// counts as a change.
			if(newSelectedFigure != m_oldSelectedFigure)
			{				
				this.toolModeToolbar.RefreshFigure();
				this.drawOrderGraphControl.SelectFigure(newSelectedFigure);
				this.RefreshSelectedFigure();
			}
			m_oldSelectedFigure = newSelectedFigure;
		}


		private void parentMenuItem_Popup(object sender, System.EventArgs evt)
		{
			// Runs when a figure entry in the parent menu is highlighted. It stores that figure's
			// name as the parent the next container click will use, so hovering must happen before
			// the click.
			m_selectedParent = ((MenuItem)sender).Text;
		}

		/// <summary>
		/// Attaches the selected figure to the container chosen from the parent menu. The container
		/// name comes from m_containerHash and the parent name from m_selectedParent.
		/// </summary>
		private void containerMenuItem_Click(object sender, System.EventArgs evt)
		{
			// Drops the hover preview of a container, because the choice is now final.
			m_previewContainer = null;
			string parent = m_selectedParent;
			string container = (string)m_containerHash[sender];
			string child = this.SelectedFigure;
			int startTime = this.SelectedFrame;
			// -1 stands for the start connection, the one in effect from the beginning rather than
			// from the selected frame.
			if (m_isParentStart) startTime = -1;

			UndoParentAction undoAction = new UndoParentAction(this);
			undoAction.Name = child;

			// It's possible that we are the opposite end.  Delete the other connection...
			ParentConnection connectionBefore = StickmanDocument.ParentGraph.GetActiveConnection(child, startTime);
			// A connection that begins exactly at startTime is replaced. It is deleted and
			// recorded so undo can restore it.
			if ((connectionBefore != null) && (connectionBefore.StartTime == startTime))
			{
				StickmanDocument.ParentGraph.DeleteConnection(child, connectionBefore);
				undoAction.DeletedConnections.Add(connectionBefore);
			}
			else if ((connectionBefore == null) && (startTime != -1))
				StickmanDocument.ParentGraph.AddConnection(child, null, null, -1);
			
			// Delete old matching connection...
			ParentConnection connectionAfter = StickmanDocument.ParentGraph.GetNextConnection(child, startTime);
			// A following connection to the same parent and container would repeat the one about
			// to be added, so it is removed and recorded for undo.
			if (connectionAfter != null && connectionAfter.Parent == parent && connectionAfter.Container == container)
			{
				StickmanDocument.ParentGraph.DeleteConnection(child, connectionAfter);
				undoAction.DeletedConnections.Add(connectionAfter);
			}
				
			// Add the new parent connection
			int currentFrame = SelectedFrame;

			// Captures the figure's computed matrix at the current frame before the new connection
			// is added. This is the placement the figure should keep once the new parent takes
			// effect.
			Matrix oldMatrix = StickmanDocument.ParentGraph.ComputeMatrix(child, StickmanDocument, currentFrame).Clone();

			ParentConnection connectionPrev = StickmanDocument.ParentGraph.GetActiveConnection(child, SelectedFrame - 1);
			// A new connection is added unless the figure is already attached to this same parent
			// and container from an earlier frame. For example, with the same parent active from
			// frame 5 and frame 10 selected, nothing is added.
			if (connectionPrev == null || 
				connectionPrev.Parent != parent ||
				connectionPrev.Container != container ||
				connectionPrev.StartTime >= this.SelectedFrame) 
			{
				StickmanDocument.ParentGraph.AddConnection(child, parent, container, startTime);
				undoAction.CreatedConnection = StickmanDocument.ParentGraph.GetActiveConnection(child, startTime);
			}

			undoAction.Action = IxlaNex.Language.Common.PARENT;

			// Now compute the difference
			if (!m_isParentStart && SelectedFrame > 0)
			{
				int frame = SelectedFrame;
				// Add keyframes before and after
				MatrixFrameManager fm = (MatrixFrameManager)StickmanDocument.MatrixFrameManagers[child];
				// A figure with no matrix animation yet gets a new manager registered under its
				// name.
				if (fm == null)
				{
					fm = new MatrixFrameManager();
					StickmanDocument.MatrixFrameManagers.Add(child, fm);
				}
				// Keyframes at the previous and current frame pin the motion, so only the current
				// frame's matrix changes. Keys created here are recorded for undo.
				KeyFrame prevKeyFrame = fm.KeyFrames[currentFrame - 1];
				KeyFrame nowKeyFrame = fm.KeyFrames[currentFrame];
				if (prevKeyFrame == null)
				{
					prevKeyFrame = fm.GetKey(currentFrame - 1, fm.MatrixAt(currentFrame - 1));
					fm.KeyFrames.AddKeyFrame(prevKeyFrame);
					undoAction.AddPrevKeyFrame = new UndoAddKeyFrameAction(this, prevKeyFrame, child, UndoAddKeyFrameAction.KEYFRAME_TYPE.SPACE, frame);
				}
				if (nowKeyFrame == null)
				{
					nowKeyFrame = fm.GetKey(currentFrame, fm.MatrixAt(currentFrame));
					fm.KeyFrames.AddKeyFrame(nowKeyFrame);
					undoAction.AddNowKeyFrame = new UndoAddKeyFrameAction(this, nowKeyFrame, child, UndoAddKeyFrameAction.KEYFRAME_TYPE.SPACE, frame);
				}
				// Positions the document at the current frame so ComputeMatrix sees the new
				// connection in that frame's state.
				StickmanDocument.SetFrame(currentFrame);
				Matrix nowMatrix = StickmanDocument.ParentGraph.ComputeMatrix(child, StickmanDocument, currentFrame).Clone();
				Matrix relMatrix = oldMatrix.Clone();
				Matrix existingMatrix = fm.MatrixAt(currentFrame).Matrix;
				// newTotalMatrix is the same object as existingMatrix, so the multiplications act
				// on the matrix returned by MatrixAt. Multiply defaults to MatrixOrder.Prepend, so
				// the result applies relMatrix, then the inverse of nowMatrix, then the existing
				// matrix. This cancels the new parent's effect and restores the old placement.
				Matrix newTotalMatrix = existingMatrix;
				nowMatrix.Invert();
				newTotalMatrix.Multiply(nowMatrix);
				newTotalMatrix.Multiply(relMatrix);
				// Splits the combined matrix into offset, rotation, scale and shear, and writes
				// them into the current keyframe's element. A copy is kept first for undo.
				MatrixElement relElement = MatrixElement.GetMatrixInfo(newTotalMatrix);
				MatrixElement me = (MatrixElement)nowKeyFrame.Tag;
				MatrixElement undoMe = (MatrixElement)me.Copy();
				me.Offset = relElement.Offset;
				// Rotation goes through RotateFunction.Rotate with the keyframe's prior rotation
				// rather than being assigned directly.
				me.Rotate = RotateFunction.Rotate(relElement.Rotate, me.Rotate);
				me.Scale = relElement.Scale;
				// Near-uniform scale is snapped to uniform. For example, 1.0 and 1.0004 differ by
				// under 0.001 and become 1.0 and 1.0.
				if (Math.Abs(me.Scale.X - me.Scale.Y) < 0.001)
					me.Scale = new PointF(me.Scale.X, me.Scale.X);
				me.Shear = relElement.Shear;
				undoAction.MoveNowKeyFrame = new ChangeCameraSubUndo(this, undoMe, me);
				nowKeyFrame.Tag = me;
			}

			// All connection, keyframe and matrix changes of this click go into one undo entry.
			UndoCustomAction undoCustomAction = new UndoCustomAction(this);
			undoCustomAction.Action = undoAction;
			m_undoManager.AddUndo(undoCustomAction);

			this.RefreshSelectedFigure();
		}

		/// <summary>
		/// Builds and shows the parent menu for the selected figure. start selects a start
		/// connection or an animated one from the selected frame, and is kept in m_isParentStart
		/// for the click handler.
		/// </summary>
		private void SelectParent(bool start)
		{
			m_isParentStart = start;
			if (this.SelectedFigure != null)
			{
				// A single item in the list is the selected figure itself, so there is nothing to
				// parent to.
				if (figuresListControl.StickmansListBox.Items.Count == 1)
					MessageBox.Show(IxlaNex.Language.Stickman.ADD_MORE_FIGURES_FIRST, IxlaNex.Language.Stickman.CANT_CREATE_PARENT_CONNECTION, MessageBoxButtons.OK, MessageBoxIcon.Information); 
				else
				{
					// Menu items and the item-to-container map are rebuilt on each call, so
					// entries from an earlier menu cannot resolve.
					this.parentMenu.MenuItems.Clear();
					m_containerHash.Clear();

					string child = this.SelectedFigure;
					foreach (string name in figuresListControl.StickmansListBox.Items)
						// You can't parent itself and impossible connections can be denied.
						if (!name.Equals(child) && !StickmanDocument.ParentGraph.IsRecursive(child, name, this.SelectedFrame))
						{
							MenuItem figureMenu = new MenuItem(name);
							QuarinoDocument doc = ((StickmanListItem)StickmanDocument.StickmanListItems[name]).Doc;
							IDrawOperation[] containers = doc.GetContainers();

							foreach (IDrawOperation op in containers)
							{
								// The menu shows Utils.ToEasyName of the container, but the hash
								// keeps the raw name that ParentGraph connections use.
								MenuItem childMenu = new MenuItem(Utils.ToEasyName(op.Tag.Name));
								childMenu.Click += new EventHandler(this.containerMenuItem_Click);
								childMenu.Select += new EventHandler(this.cMenu_Select);
								m_containerHash[childMenu] = op.Tag.Name;
								figureMenu.MenuItems.Add(childMenu);
							}
							// Figures without containers get no entry, since nothing could be
							// chosen under them.
							if (containers.Length > 0)
							{
								figureMenu.Select += new System.EventHandler(this.parentMenuItem_Popup);
								this.parentMenu.MenuItems.Add(figureMenu);
							}
						}
					if (this.parentMenu.MenuItems.Count == 0)
						MessageBox.Show( IxlaNex.Language.Stickman.THERE_IS_NO_OTHER_FIGURE_WITH_AVAILABLE_CONTAINERS, IxlaNex.Language.Stickman.CANT_CREATE_PARENT_CONNECTION, MessageBoxButtons.OK, MessageBoxIcon.Information);
					// The menu opens at the cursor, converted to parentControl's client
					// coordinates. It is shown even when empty, after the message.
					this.parentMenu.Show(this.parentControl, this.parentControl.PointToClient(Cursor.Position));
					// A container preview set while hovering (through cMenu_Select) is cleared,
					// and the view redrawn, once Show returns.
					if (m_previewContainer != null) 
					{
						m_previewContainer = null;
						RefreshGraphics();
					}
				}
			}
		}

		private void parentControl_SelectParentStart(object sender, EventArgs evt)
		{
			this.SelectParent(true);
		}

		private void parentControl_SelectParentAnimated(object sender, EventArgs evt)
		{
			this.SelectParent(false);
		}

		/// <summary>
		/// Removes the parent of the figure named in parentControl, either for the start (-1) or
		/// from the selected frame. It mirrors containerMenuItem_Click, with a null parent and
		/// container.
		/// </summary>
		private void Unparent(bool start)
		{
			if (this.SelectedFigure != null)
			{
				int endTime = this.SelectedFrame;
				if (start) endTime = -1;
				// The figure comes from parentControl.ItemName; SelectedFigure only gates the
				// call.
				string figureName = this.parentControl.ItemName;

				UndoParentAction undoAction = new UndoParentAction(this);
				undoAction.Action = "Unparent";

				// Delete the parent connection for start frame.
				ParentConnection ifConnection = StickmanDocument.ParentGraph.GetActiveConnection(figureName, endTime);
				if (ifConnection != null && ifConnection.StartTime == endTime)
				{
					StickmanDocument.ParentGraph.DeleteConnection(figureName, ifConnection);
					undoAction.DeletedConnections.Add(ifConnection);
					// Re-read after deletion, so the check below sees whatever connection is now
					// active at endTime.
					ifConnection = StickmanDocument.ParentGraph.GetActiveConnection(figureName, endTime);
				}
				
				// Delete the parent connection for rest frames.
				ParentConnection nextIfConnection = StickmanDocument.ParentGraph.GetNextConnection(figureName, endTime);
				// A later connection with no parent repeats the unparenting being made here, so it
				// is removed and recorded for undo.
				if (nextIfConnection != null && nextIfConnection.Parent == null)
				{
					StickmanDocument.ParentGraph.DeleteConnection(figureName, nextIfConnection);
					undoAction.DeletedConnections.Add(nextIfConnection);
				}
				
				// only add a new one if it doesn't already exist.
				if (ifConnection == null || ifConnection.Parent != null)
				{
					StickmanDocument.ParentGraph.AddConnection(figureName, null, null, endTime);
					undoAction.CreatedConnection = StickmanDocument.ParentGraph.GetActiveConnection(figureName, endTime);
				}
				// Now compute the difference
				if (!start && SelectedFrame > 0)
				{
					int frame = SelectedFrame;
					int currentFrame = SelectedFrame;
					// Add keyframes before and after
					MatrixFrameManager fm = (MatrixFrameManager)StickmanDocument.MatrixFrameManagers[figureName];
					if (fm == null)
					{
						fm = new MatrixFrameManager();
						StickmanDocument.MatrixFrameManagers.Add(figureName, fm);
					}
					KeyFrame prevKeyFrame = fm.KeyFrames[currentFrame - 1];
					KeyFrame nowKeyFrame = fm.KeyFrames[currentFrame];
					if (prevKeyFrame == null)
					{
						prevKeyFrame = fm.GetKey(currentFrame - 1, fm.MatrixAt(currentFrame - 1));
						fm.KeyFrames.AddKeyFrame(prevKeyFrame);
						undoAction.AddPrevKeyFrame = new UndoAddKeyFrameAction(this, prevKeyFrame, figureName, UndoAddKeyFrameAction.KEYFRAME_TYPE.SPACE, frame);
					}
					if (nowKeyFrame == null)
					{
						nowKeyFrame = fm.GetKey(currentFrame, fm.MatrixAt(currentFrame));
						fm.KeyFrames.AddKeyFrame(nowKeyFrame);
						undoAction.AddNowKeyFrame = new UndoAddKeyFrameAction(this, nowKeyFrame, figureName, UndoAddKeyFrameAction.KEYFRAME_TYPE.SPACE, frame);
					}
					// Unlike parenting, the reference placement is the computed matrix at the
					// previous frame, where the old parent is still active. The document is set to
					// each frame before ComputeMatrix so each result matches its frame.
					StickmanDocument.SetFrame(currentFrame - 1);
					Matrix prevMatrix = StickmanDocument.ParentGraph.ComputeMatrix(figureName, StickmanDocument, currentFrame - 1).Clone();
					StickmanDocument.SetFrame(currentFrame);
					Matrix nowMatrix = StickmanDocument.ParentGraph.ComputeMatrix(figureName, StickmanDocument, currentFrame).Clone();
					Matrix relMatrix = prevMatrix.Clone();
					Matrix existingMatrix = fm.MatrixAt(currentFrame).Matrix;
					// Same compensation as in containerMenuItem_Click: the keyframe matrix is
					// rewritten in place so the figure at the current frame lands where it was one
					// frame earlier.
					Matrix newTotalMatrix = existingMatrix;
					nowMatrix.Invert();
					newTotalMatrix.Multiply(nowMatrix);
					newTotalMatrix.Multiply(relMatrix);
					MatrixElement relElement = MatrixElement.GetMatrixInfo(newTotalMatrix);
					MatrixElement me = (MatrixElement)nowKeyFrame.Tag;
					MatrixElement undoMe = (MatrixElement)me.Copy();
					me.Offset = relElement.Offset;
					me.Rotate = RotateFunction.Rotate(relElement.Rotate, me.Rotate);
					me.Scale = relElement.Scale;
					if (Math.Abs(me.Scale.X - me.Scale.Y) < 0.001)
						me.Scale = new PointF(me.Scale.X, me.Scale.X);
					me.Shear = relElement.Shear;
					undoAction.MoveNowKeyFrame = new ChangeCameraSubUndo(this, undoMe, me);
					nowKeyFrame.Tag = me;
				}
				undoAction.Name = figureName;
				UndoCustomAction undoCustomAction = new UndoCustomAction(this);
				undoCustomAction.Action = undoAction;
				m_undoManager.AddUndo(undoCustomAction);
				this.RefreshSelectedFigure();
			}
		}

		private void parentControl_UnparentStart(object sender, EventArgs evt)
		{
			Unparent(true);
		}

		private void parentControl_UnparentAnimated(object sender, EventArgs evt)
		{
			Unparent(false);
		}

		private void parentControl_StartChanged(object sender, EventArgs evt)
		{
			RefreshParentControl();
		}

		private void drawOrderGraphControl_StartChanged(object sender, EventArgs evt)
		{
			RefreshParentControl();
		}

		/// <summary>
		/// The draw order graph's Base is copied before and after the move. The first copy must
		/// come before PerformMoveOperations, or undo would hold the changed state.
		/// </summary>
		private void drawOrderGraphControl_MoveStartItem(object sender, DrawOrderGraphControl.MoveOperationEventArgs evt)
		{
			UndoChangeDrawOrderAction change = new UndoChangeDrawOrderAction(this);
			change.OldState = this.StickmanDocument.DrawOrderGraph.Base.Copy();
			StickmanDocument.DrawOrderGraph.Base.PerformMoveOperations(
				evt.MoveOperation,
				-1, 
				0);
			change.NewState = this.StickmanDocument.DrawOrderGraph.Base.Copy();
			UndoCustomAction action = new UndoCustomAction(this);
			action.Action = change;
			m_undoManager.AddUndo(action);
			this.RefreshSelectedFrame();
		}

		private void cameraControl_NewCamera(object sender, EventArgs evt)
		{
			AddCameraAction.AddCamera(this);
		}

		private void cameraControl_SelectedCameraChanged(object sender, EventArgs evt)
		{
			string selectedCamera = cameraControl.SelectedCamera;
			// A null selection, for example after the last camera is removed, skips the keyframe
			// refresh.
			if (selectedCamera != null) this.RefreshSelectedKeyFrames();
		}

		private void cameraControl_DeleteCamera(object sender, EventArgs evt)
		{
			DeleteCameraAction.DeleteSelectedCamera(this);
		}

		private void figuresListControl_AddLocalFigure(object sender, EventArgs e)
		{
			AddFigureAction.AddLocalFigure(this);
		}


		private void toolsMenuItem_Popup(object sender, System.EventArgs e)
		{
			// Reset is available only for the camera and matrix tools, and its label names the
			// active one. Lock Points needs the control points tool.
			this.resetMatrixToolMenuItem.Enabled = (m_toolManager.Tool is CameraTool) || (m_toolManager.Tool is MatrixTool);
			if (m_toolManager.Tool is CameraTool) this.resetMatrixToolMenuItem.Text = IxlaNex.Language.Stickman.RESET_CAMERA_TOOL;
			else if (m_toolManager.Tool is MatrixTool) this.resetMatrixToolMenuItem.Text = IxlaNex.Language.Stickman.RESET_MATRIX_TOOL;
			this.lockPointsMenuItem.Enabled = m_toolManager.Tool is ControlPointsTool;
		}

		private void resetMatrixToolMenuItem_Click(object sender, System.EventArgs e)
		{
			// The matrix tool is checked first. With neither tool active the click does nothing,
			// though the popup disables the item in that case.
			if (m_toolManager.Tool is MatrixTool) ResetMatrixAction.ResetMatrix(this);
			else if (m_toolManager.Tool is CameraTool) ResetCameraAction.ResetSelectedCamera(this);
		}

		private void editStickmanMenuItem_Click(object sender, System.EventArgs e)
		{
			EditFontsAndColorsAction.EditFontsAndColors(this);
		}

		private void StickmanForm_Load(object sender, EventArgs e)
		{
			// Applies localized texts from IxlaNex.Language to menu items, toolbar texts and child
			// controls. Labels that open a dialog get a trailing "...".
			this.fileMenuItem.Text = IxlaNex.Language.Menu.FILE;
			this.newMenuItem.Text = IxlaNex.Language.Menu.NEW;
			this.openMenuItem.Text = IxlaNex.Language.Menu.OPEN + "...";
			this.addPictureMenuItem.Text = IxlaNex.Language.Stickman.ADD_PICTURE;
			this.addDeformedPictureMenuItem.Text = IxlaNex.Language.Stickman.ADD_DEFORMED_PICTURE;
			this.saveMenuItem.Text = IxlaNex.Language.Menu.SAVE;
			this.saveAsMenuItem.Text = IxlaNex.Language.Menu.SAVE_AS + "...";
			this.exitMenuItem.Text = IxlaNex.Language.Menu.EXIT;
			this.editMenuItem.Text = IxlaNex.Language.Menu.EDIT;
			this.viewMenuItem.Text = IxlaNex.Language.Menu.VIEW;
			this.viewAllMenuItem.Text = IxlaNex.Language.Stickman.ALL_FIGURES;
			this.viewSelectionMenuItem.Text = IxlaNex.Language.Stickman.SELECTED_FIGURE;
			this.viewMouseMenuItem.Text = IxlaNex.Language.Stickman.MOUSE;
			this.toolsMenuItem.Text = IxlaNex.Language.Menu.TOOLS;
			this.pathToolMenuItem.Text = IxlaNex.Language.Stickman.PATH_TOOL;
			this.matrixToolButton.Text = IxlaNex.Language.Stickman.MATRIX_TOOL;
			this.controlPointsToolButton.Text = IxlaNex.Language.Stickman.CONTROL_POINTS;
			this.switchToolMenuItem.Text = IxlaNex.Language.Stickman.SWITCH_TOOL;
			this.editStickmanMenuItem.Text = IxlaNex.Language.Stickman.EDIT_FONTS_AND_COLORS + "...";
			this.refreshStickmanMenuItem.Text = IxlaNex.Language.Stickman.RELOAD_FIGURE;
			this.colorToolMenuItem.Text = IxlaNex.Language.Stickman.COLOR_TOOL;
			this.selectToolMenuItem.Text = IxlaNex.Language.Stickman.SELECT_TOOL;
			this.designCameraToolMenuItem.Text = IxlaNex.Language.Stickman.DESIGN_CAMERA_TOOL;
			this.cameraToolMenuItem.Text = IxlaNex.Language.Stickman.CAMERA_TOOL;
			this.viewFigureMenuItem.Text = IxlaNex.Language.Stickman.GOTO_SELECTED_FIGURE;
			this.lockPointsMenuItem.Text = IxlaNex.Language.Stickman.LOCK_SELECTED_POINTS;
			this.optionsMenuItem.Text = IxlaNex.Language.Menu.OPTIONS+"...";
			this.nextFrameMenuItem.Text = IxlaNex.Language.Stickman.NEXT_FRAME;
			this.packageMenuItem.Text = IxlaNex.Language.Stickman.PACKAGE;
			this.importPackageMenuItem.Text =  IxlaNex.Language.Stickman.IMPORT_PACKAGE+"...";
			this.helpMenuItem.Text = IxlaNex.Language.Menu.HELP;
			this.aboutMenuItem.Text = IxlaNex.Language.Stickman.ABOUT+"...";
			this.unlockSelectedPoints.Text = IxlaNex.Language.Stickman.UNLOCK_POINTS;
			this.actionsFigureMenuItem.Text = IxlaNex.Language.Stickman.FIGURE;
			this.actionsAnimationMenuItem.Text = IxlaNex.Language.Stickman.ANIMATION;
			this.actionsCameraMenuItem.Text = IxlaNex.Language.Common.CAMERA;
			this.actionsTimeLineMenuItem.Text = IxlaNex.Language.Stickman.TIME_LINE;
			this.addKeyFrameMenuItem.Text = IxlaNex.Language.Stickman.ADD_KEY;
			this.deleteKeyFrameMenuItem.Text = IxlaNex.Language.Stickman.DELETE_KEY;
			this.walkMenuItem.Text = IxlaNex.Language.Stickman.WALK;
			this.resetCameraMenuItem.Text = IxlaNex.Language.Stickman.RESET_CAMERA_TOOL;
			this.helpHelpMenuItem.Text = IxlaNex.Language.Menu.HELP+"...";
			this.insertKeySpaceMenuItem.Text = IxlaNex.Language.Stickman.INSERT_KEY_SPACE;
			this.deleteKeySpaceMenuItem.Text = IxlaNex.Language.Stickman.DELETE_KEY_SPACE;
			this.insertMenuItem.Text = IxlaNex.Language.Common.INSERT;
			this.deleteMenuItem.Text = IxlaNex.Language.Common.DELETE;
			this.editInsertPackageFigure.Text =   IxlaNex.Language.Stickman.PACKAGE_FIGURE+"...";
			this.editInsertLocalFigure.Text =IxlaNex.Language.Stickman.LOCAL_FIGURE+ "...";
			this.editInsertPictureMenuItem.Text = IxlaNex.Language.Stickman.PICTURE + "...";
			this.editInsertDeformedPictureMenuItem.Text = IxlaNex.Language.Stickman.DEFORMED_PICTURE + "...";
			this.editInsertCameraMenuItem.Text = IxlaNex.Language.Common.CAMERA + "...";
			this.editInsertSoundMenuItem.Text = IxlaNex.Language.Common.SOUND + "...";
			this.editInsertKeyFrameMenuItem.Text = IxlaNex.Language.Stickman.KEY_FRAME;
			this.editInsertKeySpaceMenuItem.Text = IxlaNex.Language.Stickman.KEY_SPACE ;
			this.editDeleteFigureMenuItem.Text = IxlaNex.Language.Stickman.SELECTED_FIGURE ;
			this.editDeleteCameraMenuItem.Text = IxlaNex.Language.Stickman.SELECTED_CAMERA ;
			this.editDeleteSoundMenuItem.Text = IxlaNex.Language.Stickman.SELECTED_SOUND ;
			this.editDeleteKeyFrameMenuItem.Text = IxlaNex.Language.Stickman.KEY_FRAME ;
			this.editDeleteKeySpaceMenuItem.Text = IxlaNex.Language.Stickman.KEY_SPACE ;
			this.copyMenuItem.Text = IxlaNex.Language.Common.COPY ;
			this.pasteMenuItem.Text = IxlaNex.Language.Common.PASTE ;
			this.drawEffectsMenuItem.Text  = IxlaNex.Language.Menu.DRAW_EFFECTS ;
			this.drawReferencePointsMenuItem.Text  = IxlaNex.Language.Menu.DRAW_REFERENCE_POINTS ;

			this.figuresListControl.AddFigureButton.Text = IxlaNex.Language.Stickman.ADD+"...";
			this.figuresListControl.DeleteFigureButton.Text = IxlaNex.Language.Common.DELETE;

			this.pointControl.ControlPointsText = IxlaNex.Language.Stickman.CONTROL_POINTS;
			this.switchControl.SwitchesText = IxlaNex.Language.Stickman.SWITCHES;
			this.cameraControl.CameraesText = IxlaNex.Language.Stickman.CAMERAES;
			this.cameraControl.NewText = IxlaNex.Language.Stickman.CAMERACONTROL_NEW;
			this.cameraControl.DeleteText = IxlaNex.Language.Common.DELETE;
			this.toolModeToolbar.ColorToolText = IxlaNex.Language.Stickman.COLOR_TOOL;
			this.toolModeToolbar.SelectToolText = IxlaNex.Language.Stickman.SELECT_TOOL;
			this.toolModeToolbar.PathToolText = IxlaNex.Language.Stickman.PATH_TOOL;
			this.toolModeToolbar.MatrixToolText = IxlaNex.Language.Stickman.MATRIX_TOOL;
			this.toolModeToolbar.ControlPointsText = IxlaNex.Language.Stickman.CONTROL_POINTS;
			this.toolModeToolbar.SwitchToolText = IxlaNex.Language.Stickman.SWITCH_TOOL;
			this.toolModeToolbar.DesignCameraToolText = IxlaNex.Language.Stickman.DESIGN_CAMERA_TOOL;
			this.toolModeToolbar.CameraToolText = IxlaNex.Language.Stickman.CAMERA_TOOL;
			this.resetMatrixToolMenuItem.Text = IxlaNex.Language.Stickman.RESET_MATRIX_TOOL;

			// RunKey returns null for a feature that is not available. The color tool, deformed
			// pictures and web content are then disabled.
			IColorToolKey ck = (IColorToolKey)m_keyManager.RunKey(this, KeyManager.FUNCTIONALITY.COLOR_TOOL);
			if (ck == null)
			{
				this.toolModeToolbar.EnableColorTool = false;
				this.colorToolMenuItem.Enabled = false;
			}

			IAddDeformedPictureKey adpk = (IAddDeformedPictureKey)m_keyManager.RunKey(this, KeyManager.FUNCTIONALITY.ADD_DEFORMED_PICTURE);
			if (adpk == null)
			{
				this.addDeformedPictureMenuItem.Enabled = false;
			}

			IRenderFlashKey rfk = (IRenderFlashKey)m_keyManager.RunKey(this, KeyManager.FUNCTIONALITY.RENDER_FLASH);
			if (rfk == null) 
			{
				animationInfoControl.WebContentEnable = false;
			}
			else 
			{
				animationInfoControl.WebContentEnable = true;
			}

			// AppSettingsReader.GetValue throws when a key is missing from the config file.
			// RenderWidth, RenderHeight and FramesPerSecond must therefore exist, while
			// OutputFormat is optional through the catch.
			System.Configuration.AppSettingsReader reader = new AppSettingsReader();
			string renderWidth = (string)reader.GetValue("RenderWidth", typeof(string));
			string renderHeight = (string)reader.GetValue("RenderHeight", typeof(string));
			string framesPerSecond = (string)reader.GetValue("FramesPerSecond", typeof(string));
			string outputFormat = null;
			try
			{
				outputFormat = (string)reader.GetValue("OutputFormat", typeof(string));
			}
			catch
			{
				; // ignore rest.
			}

			// Blank or whitespace values leave the defaults in m_stickmanInfo. Other values go
			// through int.Parse and throw when not numeric.
			if (renderWidth != null && renderWidth.Trim() != "") this.m_stickmanInfo.RenderWidth = int.Parse(renderWidth);
			if (renderHeight != null && renderHeight.Trim() != "") this.m_stickmanInfo.RenderHeight = int.Parse(renderHeight);
			if (framesPerSecond != null && framesPerSecond.Trim() != "") this.m_stickmanInfo.FramesPerSecond = int.Parse(framesPerSecond);
			// Enum.Parse matches the text to a RENDER_TYPE member name, case-sensitively, and
			// throws for any other text.
			if (outputFormat != null && outputFormat.Trim() != "") this.m_stickmanInfo.OutputFormat = (RENDER_TYPE)Enum.Parse(typeof(RENDER_TYPE), outputFormat);

			// Open runs before the GetPicture calls that read tool and mouse-button images.
			IxlaNex.Pictures.Open();
			m_camToolImage = IxlaNex.Pictures.GetPicture("cam-tool2.png");
			m_designCamToolImage = IxlaNex.Pictures.GetPicture("cam-tool.png");
			m_matrixToolImage = IxlaNex.Pictures.GetPicture("matrix-tool.png");
			m_switchToolImage = IxlaNex.Pictures.GetPicture("switch-tool.png");
			m_controlPointsToolImage = IxlaNex.Pictures.GetPicture("control-points-tool.png");
			m_pathToolImage = IxlaNex.Pictures.GetPicture("path-tool.png");
			m_colorToolImage = IxlaNex.Pictures.GetPicture("color-tool.png");
			m_selectToolImage = IxlaNex.Pictures.GetPicture("select.png");
			m_speakerToolImage = IxlaNex.Pictures.GetPicture("speaker.png");
			m_volumeToolImage = IxlaNex.Pictures.GetPicture("volume.png");

			Bitmap leftMouse = IxlaNex.Pictures.GetPicture("leftmouse.png");
			Bitmap rightMouse = IxlaNex.Pictures.GetPicture("rightmouse.png");
			Bitmap middleMouse = IxlaNex.Pictures.GetPicture("middlemouse.png");
			// The three mouse images go to HelpIconManager as left, right and middle button icons,
			// in that order.
			HelpIconManager.SetIcons(leftMouse, rightMouse, middleMouse);

			// mouse.quarino and snapshot.quarino are read from the application folder, and load
			// fails if they are missing.
			m_mouse = new QuarinoDocument(new QuarinoTimeServer(), renderBox, null);
			m_mouse.ReadFromFile(Application.StartupPath + "\\mouse.quarino");
			m_mouse.RunExpressions = true;

			// Snapshot is an invisible animation for taking screenshots.
			m_snapshot = new QuarinoDocument(
				new QuarinoTimeServer(), 
				renderBox, 
				null);
			m_snapshot.ReadFromFile(Application.StartupPath + "\\snapshot.quarino");
			m_snapshot.RunExpressions = true;

			// setting default tool
			this.ToolType = STICKMAN_TOOL_TYPE.STICKMAN_TOOL_SELECT_FIGURE;
		}


		private void lockPointsMenuItem_Click(object sender, System.EventArgs e)
		{
			LockPointsAction.LockSelectedPoints(this);
		}

		/// <summary>
		/// Clears the check mark of every item directly under the package menu.
		/// </summary>
		private void UncheckPackageMenuItems()
		{
			foreach (MenuItem item in this.packageMenuItem.MenuItems)
			{
				item.Checked = false;
			}
		}
	}
}
