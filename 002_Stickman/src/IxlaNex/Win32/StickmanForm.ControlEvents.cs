/*
 * Event handlers and helpers that connect the form's time slider, menus, figure list, parent
 * control, draw-order graph and camera control to the document and the undo manager. Most editing
 * handlers build an undo action object, fill it with before-and-after state, wrap it in an
 * UndoCustomAction, push it to m_undoManager and then refresh the affected views. Several handlers
 * first show a modal DemoForm whenever SetDate.IsInstallingRefered is false, and only then do
 * their work. Parenting runs in two steps: SelectParent fills a popup menu and records per-item
 * state in m_selectedParent and m_containerHash, and containerMenuItem_Click later reads that
 * state to rewire the figure's parent connections.
 */
namespace IxlaNex.Win32 {
  using System;
  using System.IO;
  using System.Collections;
  using System.Configuration.Install;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Drawing.Imaging;
  using System.Windows.Forms;
  using Microsoft.VisualBasic;
  using UndoHandling;

  /// <summary>
  /// Summary description for StickmanForm.
  /// </summary>
  public partial class StickmanForm : System.Windows.Forms.Form, IStickman, IBaseApp, IFileApp {
    #region ============  Win32 Designer defined methods  ============
    /// <summary>
    /// Records the key frame move as an undoable action first, then moves the document and the
    /// selection to the frame where the key landed.
    /// </summary>
    private void slider_KeyFrameMoved (object sender, TimeSlider.KeyFrameMovedEventArgs evt) {
      // The current tool type and selected path are captured so undoing can restore the same
      // editing context.
      UndoMoveKeyFrameAction action = new UndoMoveKeyFrameAction (this, ToolType, SelectedPath);
      action.OldTime = evt.OldFrame;
      action.NewTime = evt.NewFrame;
      action.KeyFrame = evt.KeyFrame;
      action.OldSelectedFrame = evt.OldSelectedFrame;
      action.NewSelectedFrame = evt.NewSelectedFrame;
      UndoCustomAction undo = new UndoCustomAction (this);
      undo.Action = action;
      m_undoManager.AddUndo (undo);
      StickmanDocument.SetFrame (evt.NewFrame);
      SelectedFrame = evt.NewFrame;
      RefreshSelectedFrame ();
    }
    /// <summary>
    /// Records a key frame copy for undo; the copy itself is already in place when this runs, so
    /// only the key frame buttons need refreshing.
    /// </summary>
    private void slider_KeyFrameCopied (object sender, TimeSlider.KeyFrameCopiedEventArgs evt) {
      UndoCopyKeyFrameAction action = new UndoCopyKeyFrameAction (this, ToolType, SelectedPath);
      action.KeyFrame = evt.KeyFrame;
      action.InsertTime = evt.InsertTime;
      UndoCustomAction undo = new UndoCustomAction (this);
      undo.Action = action;      
      m_undoManager.AddUndo (undo);
      RefreshKeyFrameEnable ();
    }
    /// <summary>
    /// The last action is read before Undo runs, because afterwards LastAction points to a
    /// different entry and the title suffix would name the wrong step.
    /// </summary>
    private void undoMenuItem_Click(object sender, System.EventArgs e) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      IUndoAction action = m_undoManager.LastAction;
      if (action != null) {
        m_undoManager.Undo ();
        // RefreshTitle resets Text first, so the undo suffix is appended once and does not pile up
        // over repeated undos.
        RefreshTitle ();
        Text = Text + " - " + Language.Menu.UNDO + " " + action.Description;
      }
    }
    /// <summary>
    /// Mirrors the undo handler: NextAction is read before Redo so its description can still be
    /// shown in the title.
    /// </summary>
    private void redoMenuItem_Click(object sender, System.EventArgs e) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      IUndoAction action = m_undoManager.NextAction;
      if (action != null) {
        m_undoManager.Redo ();
        RefreshTitle ();
        Text = Text + " - " + Language.Menu.REDO + " " + action.Description;
      }
    }
    /// <summary>
    /// Runs each time the Edit menu opens, so the item captions and enabled states always match the
    /// undo stack at that moment, for example "Undo " plus the last action's description.
    /// </summary>
    private void editMenuItem_Popup(object sender, System.EventArgs e) {
      IUndoAction last = m_undoManager.LastAction;
      IUndoAction next = m_undoManager.NextAction;
      undoMenuItem.Enabled = (last != null);
      redoMenuItem.Enabled = (next != null);
      if (last != null)
        undoMenuItem.Text = Language.Menu.UNDO + " " + last.Description;
      else
        undoMenuItem.Text = Language.Menu.UNDO;
      if (next != null)
        redoMenuItem.Text = Language.Menu.REDO + " " + next.Description;
      else
        redoMenuItem.Text = Language.Menu.REDO;
    }
    /// <summary>
    /// Plain frame changes go on the undo stack as well, but not while m_preview is set, so a
    /// preview does not flood the stack with frame steps.
    /// </summary>
    private void slider_AfterCurrentFrameChanged (object sender, TimeSlider.CurrentFrameChangedEventArgs evt) {
      if (!m_preview) {
        UndoCustomAction undo = new UndoCustomAction (this);
        undo.Action = new UndoChangeFrameAction (this, evt.OldFrame, evt.NewFrame);
        m_undoManager.AddUndo (undo);
        // The linked form's title is refreshed because it shows the current frame state.
        if (m_linkPhotoshopForm != null)
          m_linkPhotoshopForm.RefreshTitle ();
      }
    }

    /// <summary>
    /// Jumps the selection to the next key frame of the slider's current key set.
    /// </summary>
    private void m_nextFrameButton_Click (object sender, System.EventArgs e) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      KeyFrameCollection keys = slider.KeyFrames;
      if (keys != null) {
        KeyFrame keyf = keys.NextFrameAt (slider.CurrentFrame);
        // NextFrameAt may return the key at the current frame; that case is skipped so that
        // clicking never reselects the same frame.
        if (keyf != null && keyf.Time != slider.CurrentFrame) {
          SelectedFrame = keyf.Time;
          RefreshKeyFrameEnable ();
          RefreshSelectedTool ();
        }
      }
    }
    
    /// <summary>
    /// Menu items reuse the toolbar buttons through PerformClick, so checks and side effects are
    /// kept in one place.
    /// </summary>
    private void nextFrameMenuItem_Click (object sender, System.EventArgs e) {
      m_nextFrameButton.PerformClick ();
    }
    
    /// <summary>
    /// Before the menu opens, the next-frame item copies the button's enabled state, and the walk
    /// item is enabled only when a figure is selected and WalkAction accepts the current
    /// QuarinoDocument.
    /// </summary>
    private void actionsMenuItem_Popup(object sender, System.EventArgs e) {
      nextFrameMenuItem.Enabled = m_nextFrameButton.Enabled;
      bool enabled = false;
      string figure = SelectedFigure;
      if (figure != null)
        enabled = WalkAction.IsCompatible (QuarinoDocument);
      walkMenuItem.Enabled = enabled;
    }
    private void addKeyMenuItem_Click(object sender, System.EventArgs e) {
      m_addKeyframeButton.PerformClick ();
    }
    private void deleteKeyMenuItem_Click(object sender, System.EventArgs e) {
      m_deleteKeyframeButton.PerformClick ();
    }
    private void refreshStickmanMenuItem_Click(object sender, EventArgs e) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      ReloadFigureAction.ReloadFigure (this);
    }
    /// <summary>
    /// Reloading is allowed only when a figure is selected and the file its list entry names still
    /// exists on disk.
    /// </summary>
    private void stickmanListMenu_Popup(object sender, EventArgs e) {
      bool figSelected = (SelectedFigure != null);
      bool figSelectedAndExists = (SelectedFigure != null) && File.Exists (StickmanDocument.GetStickmanListItem (SelectedFigure).Filename);
      refreshStickmanMenuItem.Enabled = figSelectedAndExists;
    }
    private void addPictureMenuItem_Click(object sender, System.EventArgs e) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      AddFigureAction.AddPicture (this);
    }
    /// <summary>
    /// Menus and graphs are refreshed only on a real change of selection; the previous name is
    /// stored every time so the next event can be compared against it.
    /// </summary>
    private void figuresListControl_SelectedFigureChanged(object sender, System.EventArgs e) {
      string name = SelectedFigure;
      // Primeiro verifica se houve alguma diferença com um figura.
      // Senão houver figura selecionada, considera que é a mesma
      if (name != m_oldSelectedFigure) {
        toolModeToolbar.RefreshFigure ();
        drawOrderGraphControl.SelectFigure (name);
        RefreshSelectedFigure ();
      }
      m_oldSelectedFigure = name;
    }
    /// <summary>
    /// The four parent handlers differ only in the flag passed: true acts on the connection at the
    /// start (time -1), and false acts at the selected frame.
    /// </summary>
    private void parentControl_SelectParentStart (object sender, System.EventArgs evt) {
      SelectParent (true);
    }
    private void parentControl_SelectParentAnimated (object sender, System.EventArgs evt) {
      SelectParent (false);
    }
    private void parentControl_UnparentStart (object sender, System.EventArgs evt) {
      Unparent (true);
    }
    private void parentControl_UnparentAnimated (object sender, System.EventArgs evt) {
      Unparent (false);
    }
    private void parentControl_StartChanged(object sender, System.EventArgs evt) {
      RefreshParentControl ();
    }
    private void drawOrderGraphControl_StartChanged(object sender, System.EventArgs evt) {
      RefreshParentControl ();
    }
    /// <summary>
    /// Whole snapshots of the draw order base are stored before and after the move, so undo and
    /// redo replace the state as a whole instead of reversing each operation.
    /// </summary>
    private void drawOrderGraphControl_MoveStartItem(object sender, IxlaNex.DrawOrderGraphControl.MoveOperationEventArgs evt) {
      UndoChangeDrawOrderAction action = new UndoChangeDrawOrderAction (this);
      action.OldState = StickmanDocument.DrawOrderGraph.Base.Copy ();
      StickmanDocument.DrawOrderGraph.Base.PerformMoveOperations (evt.MoveOperation, -1, 0);
      action.NewState = StickmanDocument.DrawOrderGraph.Base.Copy ();
      UndoCustomAction undo = new UndoCustomAction (this);
      undo.Action = action;
      m_undoManager.AddUndo (undo);
      RefreshSelectedFrame ();
    }
    private void cameraControl_NewCamera(object sender, System.EventArgs evt) {
      AddCameraAction.AddCamera (this);
    }
    /// <summary>
    /// Key frames are refreshed only when a camera is actually selected; a null selection leaves
    /// the views as they are.
    /// </summary>
    private void cameraControl_SelectedCameraChanged(object sender, System.EventArgs evt) {
      string name = cameraControl.SelectedCamera;
      if (name != null) {
        RefreshSelectedKeyFrames ();
      }
    }
    private void cameraControl_DeleteCamera(object sender, System.EventArgs evt) {
      DeleteCameraAction.DeleteSelectedCamera (this);
    }
    #endregion

    #region ==========  Miscellaneous methods  ==========
    /// <summary>
    /// Builds the popup menu of possible parents: every other figure that would not create a cycle
    /// at the selected frame and that has at least one container, with one submenu item for each
    /// distinct container tag.
    /// </summary>
    private void SelectParent (bool start) {
      // The flag is stored so that containerMenuItem_Click, which runs later from the menu, knows
      // whether to create the connection at the start or at the selected frame.
      m_isParentStart = start;
      if (SelectedFigure != null) {
        // With a single figure in the list there is nothing to parent to, so only a message is
        // shown.
        if (figuresListControl.StickmansListBox.Items.Count == 1) {
          MessageBox.Show (Language.Stickman.ADD_MORE_FIGURES_FIRST,
            Language.Stickman.CANT_CREATE_PARENT_CONNECTION,
            MessageBoxButtons.OK, MessageBoxIcon.Information);
        } else {
          parentMenu.MenuItems.Clear ();
          // The map from submenu item to container name is rebuilt for every popup, so stale
          // entries from an earlier menu cannot be matched on click.
          m_containerHash.Clear ();
          string selectedName = SelectedFigure;
          foreach (string name in figuresListControl.StickmansListBox.Items) {
            if (!name.Equals (selectedName)){
              // IsRecursive filters out any figure that would make the selected figure its own
              // ancestor at this frame.
              if (!StickmanDocument.ParentGraph.IsRecursive (selectedName, name, SelectedFrame)){
                MenuItem item = new MenuItem (name);
                QuarinoDocument obj = StickmanDocument.GetFigure (name);
                IDrawOperation[] contDrawOperations = obj.GetContainers ();
                Hashtable containersAdded = new Hashtable ();
                foreach (IDrawOperation op in contDrawOperations) {
                  // Several draw operations can share one tag; the local table keeps a single
                  // submenu item per tag.
                  if (!containersAdded.Contains (op.Tag)) {
                    containersAdded [op.Tag] = true;
                    MenuItem subItem = new MenuItem (Utils.ToEasyName (op.Tag.Name));
                    subItem.Click += new System.EventHandler (containerMenuItem_Click);
                    subItem.Select += new System.EventHandler (cMenu_Select);
                    m_containerHash [subItem] = op.Tag.Name;
                    item.MenuItems.Add (subItem);
                  }
                }
                if (contDrawOperations.Length > 0) {
                  // Hovering a figure item stores its text as m_selectedParent, and the container
                  // click later uses that value as the parent name.
                  item.Select += new System.EventHandler (parentMenuItem_Popup);
                  parentMenu.MenuItems.Add (item);
                }
              }
            }
          }
          if (parentMenu.MenuItems.Count == 0) {
            MessageBox.Show (Language.Stickman.THERE_IS_NO_OTHER_FIGURE_WITH_AVAILABLE_CONTAINERS,
              Language.Stickman.CANT_CREATE_PARENT_CONNECTION,
              MessageBoxButtons.OK, MessageBoxIcon.Information);
          }
          // The menu is shown at the cursor even when it is empty, after the message has told the
          // user why.
          parentMenu.Show (parentControl, parentControl.PointToClient (Cursor.Position));
          if (m_previewContainer != null){
            m_previewContainer = null;
            RefreshGraphics();
          }
        }
      }
    }
    /// <summary>
    /// Rewires the selected figure to the chosen parent and container, either at the start (time
    /// -1) or at the selected frame, and records every deleted or created connection and any key
    /// frame changes in a single undo entry.
    /// </summary>
    private void containerMenuItem_Click (object sender, System.EventArgs evt) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      m_previewContainer = null;
      string parentName  = m_selectedParent;
      string containerName = (string) m_containerHash [sender];
      string name = SelectedFigure;
      int time = SelectedFrame;
      if (m_isParentStart)
        time = -1;

      // Cria a ação de undo
      UndoParentAction undo = new UndoParentAction (this);
      undo.Name = name;
      ParentConnection conn = StickmanDocument.ParentGraph.GetActiveConnection (name, time);

      // Adiciona as ações necessárias para desligar os parentes,
      // necessário porque vai criar um parente animado novo
      if (conn != null && conn.StartTime == time) {
        StickmanDocument.ParentGraph.DeleteConnection (name, conn);
        undo.DeletedConnections.Add (conn);
      } else if (conn == null && time != -1) {
        StickmanDocument.ParentGraph.AddConnection (name, null, null, -1);
      }

      // Apaga parentesco instantaneo presente na figura selecionada caso exista
      ParentConnection otherConnection = StickmanDocument.ParentGraph.GetNextConnection (name, time);
      if (otherConnection != null && otherConnection.Parent == parentName &&
        otherConnection.Container == containerName) {
        StickmanDocument.ParentGraph.DeleteConnection (name, otherConnection);
        undo.DeletedConnections.Add (otherConnection);
      }

      // Cria o novo parente animado
      int frame = SelectedFrame;
      // This world matrix is taken before the new connection is added; it is the P0 that keeps the
      // figure in place after the reparenting.
      Matrix oldParentMatrix = StickmanDocument.ParentGraph.ComputeMatrix (name, this.StickmanDocument, frame).Clone ();
      ParentConnection conn2 = StickmanDocument.ParentGraph.GetActiveConnection (name, SelectedFrame - 1);
      // A new connection is added unless the one active just before the selected frame already
      // uses the same parent and container and started earlier, e.g. parent A, container C, start
      // 3, selected frame 10 means no duplicate is added.
      if (conn2 == null || !(conn2.Parent == parentName) ||
        !(conn2.Container == containerName) || (conn2.StartTime >= SelectedFrame)) {
        StickmanDocument.ParentGraph.AddConnection (name, parentName, containerName, time);
        undo.CreatedConnection = StickmanDocument.ParentGraph.GetActiveConnection (name, time);
      }
      undo.Action = Language.Common.PARENT;
      // For an animated reparent after frame 0, matrix keys at now - 1 and now keep the earlier
      // motion unchanged and put the compensation at the current frame.
      if (!m_isParentStart && SelectedFrame > 0) {
        int now = SelectedFrame;
        MatrixFrameManager manager = (MatrixFrameManager) StickmanDocument.FrameManager (STICKMAN_TOOL_TYPE.MATRIX, name, true);
        // Any temporary key is ended first so the key lookups below see only committed key frames.
        manager.EndTempKey ();
        KeyFrame prevKeyFrame = manager.KeyFrames [now - 1];
        KeyFrame nowKeyFrame = manager.KeyFrames [now];
        if (prevKeyFrame == null) {
          prevKeyFrame = manager.CreateKeyFrame (manager.MatrixAt (now - 1), now - 1);
          manager.KeyFrames.AddKeyFrame (prevKeyFrame);
          undo.AddPrevKeyFrame = new AddKeyFrameSubUndo (this, prevKeyFrame, STICKMAN_TOOL_TYPE.MATRIX, name);
        }
        if (nowKeyFrame == null) {
          nowKeyFrame = manager.CreateKeyFrame (manager.MatrixAt (now), now);
          manager.KeyFrames.AddKeyFrame (nowKeyFrame);
          undo.AddNowKeyFrame = new AddKeyFrameSubUndo (this, nowKeyFrame, STICKMAN_TOOL_TYPE.MATRIX, name);
        }
        // The document is moved to the frame before the new parent's matrix is computed, so P1
        // matches the new connection.
        StickmanDocument.SetFrame (now);
        Matrix newParentMatrix = StickmanDocument.ParentGraph.ComputeMatrix (name, StickmanDocument, now).Clone ();
        Matrix oldChildMatrix = oldParentMatrix.Clone ();
        Matrix currentMatrix = manager.MatrixAt (now).Matrix;
        // M a = P1^-1 * M[t] * P0
        Matrix matrixA = currentMatrix;
        // Matrix.Multiply prepends by default, so after the inversion each multiplication adds its
        // factor in front of the current child matrix.
        newParentMatrix.Invert ();
        matrixA.Multiply (newParentMatrix);
        matrixA.Multiply (oldChildMatrix);
        MatrixElement elem = MatrixElement.GetMatrixInfo (matrixA);
        MatrixElement nowElement = (MatrixElement) nowKeyFrame.Tag;
        MatrixElement oldElement = (MatrixElement) nowElement.Copy ();
        nowElement.Offset = elem.Offset;
        // RotateFunction.Rotate takes both the decomposed angle and the key's existing angle,
        // rather than writing the raw decomposed angle into the key.
        nowElement.Rotate = ExpressionLib.RotateFunction.Rotate (elem.Rotate, nowElement.Rotate);
        nowElement.Scale = elem.Scale;
        // Nearly uniform scale is snapped to exactly uniform, e.g. (1.0004, 1.0) becomes (1.0004,
        // 1.0004), so decomposition noise does not add a tiny stretch.
        if (Math.Abs (nowElement.Scale.X - nowElement.Scale.Y) < 0.001f)
          nowElement.Scale = new PointF (nowElement.Scale.X, nowElement.Scale.X);
        nowElement.Shear = elem.Shear;
        // The old and new element values are kept so undo can restore the key's previous
        // transform.
        undo.MoveNowKeyFrame = new ChangeCameraSubUndo (this, oldElement, nowElement);
        nowKeyFrame.Tag = nowElement;
      }
      UndoCustomAction u = new UndoCustomAction (this);
      u.Action = undo;
      m_undoManager.AddUndo (u);
      // The frame is set again so that the document evaluates the new connections and keys before
      // the views refresh.
      StickmanDocument.SetFrame (SelectedFrame);
      RefreshSelectedKeyFrames ();
      RefreshSelectedFrame ();
    }
    /// <summary>
    /// Despite its name, this is attached to the Select event of each figure item in SelectParent,
    /// and it stores the hovered figure name as the pending parent.
    /// </summary>
    private void parentMenuItem_Popup (object sender, System.EventArgs evt) {
      m_selectedParent = ((MenuItem)sender).Text;
    }

    /// <summary>
    /// Detaches the selected figure from its parent at the start or at the selected frame, and for
    /// an animated detach after frame 0 it adjusts the current matrix key so the figure keeps the
    /// same world placement.
    /// </summary>
    private void Unparent (bool start) {
      if (SelectedFigure != null) {
        // Apaga a conexão de parentesco de uma figura
        int frame = SelectedFrame;
        if (start) frame = -1;
        string oldName = parentControl.ItemName;
        int now = SelectedFrame;
        // The world matrix is taken before any connection changes; it serves as P0 for the
        // compensation below.
        Matrix oldChildMatrix = this.StickmanDocument.ParentGraph.ComputeMatrix (oldName, this.StickmanDocument, now).Clone ();
        UndoParentAction undo = new UndoParentAction (this);
        undo.Action = "Unparent";

        ParentConnection oldConn = StickmanDocument.ParentGraph.GetActiveConnection (oldName, frame);
        // A connection that starts exactly at this frame is deleted and the lookup is repeated, so
        // the check below sees whatever is active once it is gone.
        if (oldConn != null && oldConn.StartTime == frame) {
          StickmanDocument.ParentGraph.DeleteConnection (oldName, oldConn);
          undo.DeletedConnections.Add (oldConn);
          oldConn = StickmanDocument.ParentGraph.GetActiveConnection (oldName, frame);
        }
        ParentConnection nextConn = StickmanDocument.ParentGraph.GetNextConnection (oldName, frame);
        // A following connection that is already unparented would duplicate the one created here,
        // so it is removed.
        if (nextConn != null && nextConn.Parent == null) {
          this.StickmanDocument.ParentGraph.DeleteConnection (oldName, nextConn);
          undo.DeletedConnections.Add (nextConn);
        }

        // Create new instant connection
        if (oldConn == null || oldConn.Parent != null) {
          StickmanDocument.ParentGraph.AddConnection (oldName, null, null, frame);
          undo.CreatedConnection = StickmanDocument.ParentGraph.GetActiveConnection (oldName, frame);
        }

        if (!start && SelectedFrame > 0) {
          // Anima o movimento e encaixa na keyframe atual
          int now2 = SelectedFrame;
          MatrixFrameManager manager = (MatrixFrameManager) StickmanDocument.FrameManager (STICKMAN_TOOL_TYPE.MATRIX, oldName, true);
          manager.EndTempKey ();
          // Key frames are indexed by now, the selected frame read before any change, to pin the
          // matrix one frame earlier and at the current frame.
          KeyFrame prevKeyFrame = manager.KeyFrames [now - 1];
          KeyFrame nowKeyFrame = manager.KeyFrames [now];
          if (prevKeyFrame == null) {
            prevKeyFrame = manager.CreateKeyFrame (manager.MatrixAt (now - 1), now - 1);
            manager.KeyFrames.AddKeyFrame (prevKeyFrame);
            undo.AddPrevKeyFrame = new AddKeyFrameSubUndo (this, prevKeyFrame, STICKMAN_TOOL_TYPE.MATRIX, oldName);
          }
          if (nowKeyFrame == null) {
            nowKeyFrame = manager.CreateKeyFrame (manager.MatrixAt (now), now);
            manager.KeyFrames.AddKeyFrame (nowKeyFrame);
            undo.AddNowKeyFrame = new AddKeyFrameSubUndo (this, nowKeyFrame, STICKMAN_TOOL_TYPE.MATRIX, oldName);
          }
          StickmanDocument.SetFrame (now);
          // With the connection gone, the recomputed matrix acts as the new parent term P1 for the
          // same correction used in containerMenuItem_Click.
          Matrix newParentMatrix = this.StickmanDocument.ParentGraph.ComputeMatrix (oldName, this.StickmanDocument, now).Clone ();
          Matrix oldChildMatrix2 = oldChildMatrix.Clone ();
          Matrix currentMatrix = manager.MatrixAt (now).Matrix;
          // Ma = P1^-1 * M[t] * P0
          Matrix matrixA = currentMatrix;
          newParentMatrix.Invert ();
          matrixA.Multiply (newParentMatrix);
          matrixA.Multiply (oldChildMatrix2);
          MatrixElement elem = MatrixElement.GetMatrixInfo (matrixA);
          MatrixElement nowElement = (MatrixElement) nowKeyFrame.Tag;
          MatrixElement oldElement = (MatrixElement) nowElement.Copy ();
          nowElement.Offset = elem.Offset;
          nowElement.Rotate = ExpressionLib.RotateFunction.Rotate (elem.Rotate, nowElement.Rotate);
          nowElement.Scale = elem.Scale;
          if (Math.Abs (nowElement.Scale.X - nowElement.Scale.Y) < 0.001f)
            nowElement.Scale = new PointF (nowElement.Scale.X, nowElement.Scale.X);
          nowElement.Shear = elem.Shear;
          undo.MoveNowKeyFrame = new ChangeCameraSubUndo (this, oldElement, nowElement);
          nowKeyFrame.Tag = nowElement;
        }

        // The figure name is set last and the whole group goes on the stack as one entry, so one
        // undo reverses the connection edits and the key changes together.
        undo.Name = oldName;
        UndoCustomAction u = new UndoCustomAction (this);
        u.Action = undo;
        m_undoManager.AddUndo (u);
        RefreshSelectedFigure ();
      }
    }
    private void figuresListControl_AddLocalFigure(object sender, EventArgs e) {
      AddFigureAction.AddLocalFigure (this);
    }

    /// <summary>
    /// Resetting the matrix applies only while the matrix drawing tool is active; with any other
    /// tool the click does nothing after the dialog check.
    /// </summary>
    private void resetMatrixToolMenuItem_Click(object sender, EventArgs e) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      if (this.m_toolManager.Tool is MatrixDrawingTool) {
        ResetMatrixAction.ResetMatrix (this);
      }
    }

    private void editStickmanMenuItem_Click(object sender, EventArgs e) {
      if (!SetDate.IsInstallingRefered)
        (new DemoForm ()).ShowDialog ();
      EditFontsAndColorsAction.EditFontsAndColors (this);
    }
    #endregion
  }
}
