/*
 * Menu, toolbar and shortcut event handlers for the main editing form. Most handlers forward to a
 * static action class, passing the form itself, or pick the active tool by assigning ToolType.
 * Toolbar and rendering entries reuse other controls' handlers through PerformClick. Handlers that
 * add figures take a SelectedFigureView snapshot before and after the change and push an
 * UndoAddStickman entry to the undo manager. Shared form state touched here includes
 * m_useAntigrain, m_isRendering, m_previewContainer, m_filename and several menu check marks.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace IxlaNex.Win32 {
	public partial class StickmanForm : Form, IStickman, IBaseApp, IFileApp {
        /// <summary>
        /// Flips the item's own check mark and then calls RefreshGraphics so the canvas is redrawn
        /// with the new setting.
        /// </summary>
        private void drawReferencePointsMenuItem_Click(object sender, System.EventArgs e)
        {
            // When SetDate.IsInstallingRefered is false, a DemoForm is shown modally. ShowDialog
            // blocks until it closes, and the handler then carries on whatever the dialog
            // returned. Most handlers in this file begin with this same check.
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            drawReferencePointsMenuItem.Checked = !drawReferencePointsMenuItem.Checked;
            RefreshGraphics();

        }

        /// <summary>
        /// The three toolbar file events call PerformClick on the matching File menu items, so
        /// toolbar and menu run the same new, open and save code.
        /// </summary>
        private void toolModeToolbar_NewFile(object sender, EventArgs e)
        {
            newMenuItem.PerformClick();
        }

        private void toolModeToolbar_OpenFile(object sender, EventArgs e)
        {
            openMenuItem.PerformClick();
        }

        private void toolModeToolbar_SaveFile(object sender, EventArgs e)
        {
            saveMenuItem.PerformClick();
        }

        /// <summary>
        /// Dispatches on the current tool. The matrix tool and the control-points tool copy
        /// straight away. Any other tool gets an informational popup instead.
        /// </summary>
        private void copyShortcutMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();

            switch (ToolType) {

                case STICKMAN_TOOL_TYPE.MATRIX:
                    CopyMatrixAction.CopySelectedMatrix(this);
                    break;
                case STICKMAN_TOOL_TYPE.CONTROL_POINTS:
                    CopyControlPointsAction.CopySelectedControlPoints(this);
                    break;
                default:
                    // Builds a popup with a disabled heading, a separator and the entries of the
                    // Copy submenu, so the user sees which copy commands exist.
                    ContextMenu menu = new ContextMenu();
                    MenuItem disabledMenu = new MenuItem(Language.Common.COPY);
                    disabledMenu.Enabled = false;
                    menu.MenuItems.Add(disabledMenu);
                    menu.MenuItems.Add(new MenuItem("-"));
                    // Merges the entries of copyMenuItem into the popup below the separator.
                    menu.MergeMenu(copyMenuItem);

                    // Disables every entry, merged ones included, so nothing can be run from this
                    // popup while an unsupported tool is active.
                    foreach (MenuItem menuI in menu.MenuItems) {

                        menuI.Enabled = false;
                    }

                    // Cursor.Position is in screen coordinates, while Show expects a point
                    // relative to the form, hence the PointToClient conversion.
                    menu.Show(this, PointToClient(Cursor.Position));
                    break;
            }
        }

        /// <summary>
        /// Mirrors the copy shortcut: matrix and control-points tools paste directly, and every
        /// other tool gets the same kind of fully disabled popup built from the Paste submenu.
        /// </summary>
        private void pasteShortcutMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();

            switch (ToolType) {

                case STICKMAN_TOOL_TYPE.MATRIX:
                    PasteMatrixAction.PasteMatrix(this);
                    break;
                case STICKMAN_TOOL_TYPE.CONTROL_POINTS:
                    PasteControlPointsAction.PasteSelectedControlPoints(this);
                    break;
                default:
                    ContextMenu menu = new ContextMenu();
                    MenuItem disabledMenu = new MenuItem(Language.Common.PASTE);
                    disabledMenu.Enabled = false;
                    menu.MenuItems.Add(disabledMenu);
                    menu.MenuItems.Add(new MenuItem("-"));
                    menu.MergeMenu(pasteMenuItem);
                    foreach (MenuItem menuI in menu.MenuItems) {

                        menuI.Enabled = false;
                    }

                    menu.Show(this, PointToClient(Cursor.Position));
                    break;
            }
        }

        /// <summary>
        /// Always opens a popup at the cursor. Unlike copy and paste, only the heading is disabled
        /// here, so the merged Insert entries stay usable and the user picks what to insert.
        /// </summary>
        private void insertShortcutMenuItem_Click(object sender, EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();

            ContextMenu menu = new ContextMenu();
            MenuItem disabledMenu = new MenuItem(Language.Common.INSERT);
            disabledMenu.Enabled = false;
            menu.MenuItems.Add(disabledMenu);
            menu.MenuItems.Add(new MenuItem("-"));
            menu.MergeMenu(insertMenuItem);

            menu.Show(this, PointToClient(Cursor.Position));
        }

        /// <summary>
        /// Same pattern as the insert shortcut, using the entries of the Delete submenu.
        /// </summary>
        private void deleteShortcutMenuItem_Click(object sender, EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();

            ContextMenu menu = new ContextMenu();
            MenuItem disabledMenu = new MenuItem(Language.Common.DELETE);
            disabledMenu.Enabled = false;
            menu.MenuItems.Add(disabledMenu);
            menu.MenuItems.Add(new MenuItem("-"));
            menu.MergeMenu(deleteMenuItem);

            menu.Show(this, PointToClient(Cursor.Position));
        }

		private void editInsertKeySpaceMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			InsertKeySpaceAction.InsertKeySpace(this);
		}

		private void editDeleteKeySpaceMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			DeleteKeySpaceAction.DeleteKeySpace(this);
		}

		private void editInsertPackageFigure_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			AddFigureAction.AddPackageFigure(this);
		}

		private void editInsertLocalFigure_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			AddFigureAction.AddLocalFigure(this);
		}

        private void editInsertPictureMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			AddFigureAction.AddPicture(this);
		}

        private void editInsertDeformedPictureMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            // Builds an AddDeformedPictureKey bound to this form and asks it to add the picture.
            IAddDeformedPictureKey deformedPicture = new AddDeformedPictureKey(this);
            if (deformedPicture != null)deformedPicture.AddPicture();
        }

        private void editInsertSoundMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            AddSoundAction.AddSound(this);
        }

        private void editInsertCameraMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            AddCameraAction.AddCamera(this);
        }

		private void editDeleteFigureMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			DeleteFigureAction.DeleteSelectedFigure(this);
		}


        private void editDeleteCameraMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            DeleteCameraAction.DeleteSelectedCamera(this);
        }

        private void editDeleteSoundMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            DeleteSoundAction.DeleteSelectedSound(this);
        }

        /// <summary>
        /// Selecting a tool from the menu or the tool buttons is done only by assigning ToolType.
        /// The handlers below differ only in the value they assign.
        /// </summary>
        private void designCameraToolMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            ToolType = STICKMAN_TOOL_TYPE.CAMERA_DESIGN;
        }

		private void selectToolMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			ToolType = STICKMAN_TOOL_TYPE.SELECTING;
		}

		private void colorToolMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			ToolType = STICKMAN_TOOL_TYPE.COLOR_TOOL;
		}

		private void drawingToolMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			ToolType = STICKMAN_TOOL_TYPE.DRAWING;
		}

		private void controlPointsToolButton_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			ToolType = STICKMAN_TOOL_TYPE.CONTROL_POINTS;
		}

		private void switchToolMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			ToolType = STICKMAN_TOOL_TYPE.SWITCH;
		}

		private void matrixToolButton_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			ToolType = STICKMAN_TOOL_TYPE.MATRIX;
		}

		private void pathToolMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			ToolType = STICKMAN_TOOL_TYPE.PATH;
		}

        private void cameraToolMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            ToolType = STICKMAN_TOOL_TYPE.CAMERA;
        }

        private void speakerToolMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            ToolType = STICKMAN_TOOL_TYPE.SPEAKER;
        }

        private void volumeToolMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            ToolType = STICKMAN_TOOL_TYPE.VOLUME;
        }

        private void editDeleteKeyFrameMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            DeleteKeyFrameAction.DeleteSelectedKeyFrame(this);
        }

        private void editInsertKeyFrameMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            AddKeyFrameAction.AddKeyFrame(this, false);
        }

        /// <summary>
        /// These Edit menu entries call the copy and paste actions directly, whatever tool is
        /// active. The shortcut handlers above choose by ToolType instead.
        /// </summary>
        private void editCopyControlPointsMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            CopyControlPointsAction.CopySelectedControlPoints(this);
        }

        private void editCopyMatrixMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            CopyMatrixAction.CopySelectedMatrix(this);
        }

        private void editPasteControlPointsMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            PasteControlPointsAction.PasteSelectedControlPoints(this);
        }

        private void editPasteMatrixMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            PasteMatrixAction.PasteMatrix(this);
        }

        private void resetCameraMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            ResetCameraAction.ResetSelectedCamera(this);
        }

        private void renderBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
        }

		private void helpHelpMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			// Process.Start with a web address lets the shell open it in the default browser. Any
			// exception is caught and its message is shown in an error box owned by this form.
			try {
				System.Diagnostics.Process.Start(@"http://www.figure-animator.example/tutorials.html");
			}
			catch (System.Exception ex) {
                MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void websiteMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			// Same pattern as the help entry, opening the website address.
			try {
				System.Diagnostics.Process.Start(@"http://www.figure-animator.example");
			}
			catch (System.Exception ex) {
				MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        /// <summary>
        /// The clicked menu item itself is the key into m_containerHash. The container name found
        /// there becomes m_previewContainer, and the canvas is redrawn.
        /// </summary>
        private void cMenu_Select(object sender, EventArgs e) {
            string container = (string)m_containerHash[sender];
            m_previewContainer = container;
            RefreshGraphics();
        }

        /// <summary>
        /// Sets the selected package item
        /// </summary>
        public void SetSelectedPackage(string package) {
            // Clicks every package entry whose Text exactly equals the given name, using
            // case-sensitive string equality. With no match nothing happens. With duplicate names
            // each matching entry is clicked.
            foreach (MenuItem item in packageMenuItem.MenuItems) {
                if (item.Text == package) {
                    item.PerformClick();
                }
            }
        }

        #region Package Events
        private void importPackageMenuItem_Click(object sender, System.EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
			// Only .stpack files are offered. If the dialog is cancelled, nothing is imported.
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Figure Package (*.stpack)|*.stpack";
			if (ofd.ShowDialog() == DialogResult.OK) {
				PackageManager.AddPackage(ofd.FileName);
				// The package menu is rebuilt so the new package appears at once.
				RefreshPackages();
			}
		}
        #endregion

        /// <summary>
        /// Runs each time the Actions menu opens, so the enabled states match the current
        /// selection. Walk needs a selected figure whose document passes WalkAction.IsCompatible.
        /// The reset and flip entries need the active tool to be a MatrixDrawingTool.
        /// </summary>
        private void actionsAnimationMenuItem_Popup(object sender, EventArgs e) {
            walkMenuItem.Enabled = SelectedFigure != null && WalkAction.IsCompatible(this.QuarinoDocument);
            bool showMatrix = m_toolManager.Tool is MatrixDrawingTool;
            this.resetMatrixToolMenuItem.Enabled = showMatrix;
            this.flipHorizontalMenuItem.Enabled = showMatrix;
            this.flipVerticalMenuItem.Enabled = showMatrix;
        }

        /// <summary>
        /// The menu rendering entries reuse the render toolbar buttons' click handlers.
        /// </summary>
        private void easyRenderingMenuItem_Click(object sender, EventArgs e) {
            this.m_renderEasyButton.PerformClick();
        }

        private void advancedRenderingMenuItem_Click(object sender, EventArgs e) {
            this.m_renderAdvancedButton.PerformClick();
        }

        private void importPackageFigureMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            AddFigureAction.AddPackageFigure(this);
        }

        private void importLocalFigureMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            AddFigureAction.AddLocalFigure(this);
        }

        /// <summary>
        /// The two preview entries behave as a radio pair: each click checks its own entry and
        /// unchecks the other, so exactly one stays checked.
        /// </summary>
        private void previewAnimationMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            previewTimeLineMenuItem.Checked = false;
            previewAnimationMenuItem.Checked = true;
        }

        private void previewTimeLineMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            previewAnimationMenuItem.Checked = false;
            previewTimeLineMenuItem.Checked = true;
        }

        /// <summary>
        /// Fires after an action is added to the undo manager.
        /// </summary>
        private void m_undoManager_AddedUndoAction(object sender, EventArgs e) {
            UndoHandling.IUndoAction iAction = m_undoManager.LastAction;
            if (iAction != null) {
                // RefreshTitle runs first so the title is rebuilt before the description is
                // appended. Without it, descriptions would pile up, e.g. "doc - Move - Rotate".
                RefreshTitle();
                this.Text += @" - " + iAction.Description;
            }
            // Reminds the user to save whenever the total action count is a multiple of 100, e.g.
            // at 100 and 200 but not at 150.
            if (m_undoManager.TotalActions % 100 == 0) {
                MessageBox.Show("You should save now", "Undo Operations: " + m_undoManager.TotalActions);
            }
        }

        private void spriteSheetMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            ISpriteSheetKey spriteSheetKey = new SpriteSheetKey(this);
            spriteSheetKey.OpenForm();
        }

        private void flipHorizontalMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            // The tool is checked again here, so a flip only runs while the matrix tool is active,
            // even if the menu entry was enabled earlier.
            if (m_toolManager.Tool is MatrixDrawingTool) {
                FlipAction.FlipHorizontalMatrix(this);
            }
        }

        private void flipVerticalMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            if (m_toolManager.Tool is MatrixDrawingTool) {
                FlipAction.FlipVerticalMatrix(this);
            }
        }

        private void keyboardControlMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            // Does nothing when no figure is selected.
            if (SelectedFigure != null) {
                QuarinoDocument doc = this.QuarinoDocument;

                KeyControlForm form = new KeyControlForm();
                form.ControlPointPath = pointControl.Path;
                form.Doc = doc;
                if (form.ShowDialog() == DialogResult.OK) {
                    // The dialog's chosen KeyControlManager is copied before it is stored, so the
                    // document does not keep the dialog's instance. The point control then
                    // redisplays the document and the tool is refreshed. Cancelling leaves the
                    // document as it was.
                    doc.KeyControlManager = form.SelectedKeyControlManager.Copy();
                    pointControl.DisplayDocument(doc);

                    RefreshSelectedTool();
                }
            }
        }

        private void replaceFigureMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            ReplaceFigureAction.ReplaceFigure(this);
        }

        private void preferencesMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            PreferencesForm form = new PreferencesForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the package list every time the menu opens.
        /// </summary>
        private void packageMenuItem_Popup(object sender, EventArgs e) {
            RefreshPackages();
        }

        private void deleteKeySpacesMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            DeleteKeySpaceAction.DeleteFollowingKeySpaces(this);
        }

        private void figureMixerMenuItem_Click(object sender, EventArgs e) {
            Quarino.FigureMixer mixer = new Quarino.FigureMixer(this.StickmanDocument);
            // When CanMixFigures is false, the message below explains that at least two figures
            // are needed.
            if(mixer.CanMixFigures){
                Quarino.FigureMixerForm form = new Quarino.FigureMixerForm();
                form.StickmanDocument = this.StickmanDocument;
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    // The new figure gets a generated name based on "mixed". Selection snapshots
                    // are taken on either side of AddStickman and passed to the undo entry
                    // together with the mixed figure.
                    string figureName = this.StickmanDocument.GenerateStickmanName("mixed");
                    IxlaNex.SelectedFigureView preFigure = new IxlaNex.SelectedFigureView(this);
                    IxlaNex.AddFigureAction.AddStickman(this, figureName, "", form.NewFigure);
                    IxlaNex.SelectedFigureView postFigure = new IxlaNex.SelectedFigureView(this);
                    m_undoManager.AddUndo(
                        new UndoAddStickman(
                            this, figureName, "", form.NewFigure, preFigure, postFigure));
                }
            } else {
                MessageBox.Show(
                    "Not enough figures to mix them. Needs at least two figures.",
                    "Can't Mix Figures",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        private void exportSingleFramesMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            // Copies the animation and render settings into the export dialog before showing it.
            IxlaNex.AnimationInfo animInfo = this.StickmanDocument.AnimationInfo;
            SingleFramesForm form = new SingleFramesForm();
            form.AnimationInfo = animInfo;
            form.UseAntigrain = m_useAntigrain;
            form.StickmanDocument = this.StickmanDocument;
            form.StartFrame = animInfo.Start;
            // Without a set ending, the last exported frame is the end of the preview range. For
            // example, PreviewStart 10 and PreviewLength 50 give EndFrame 59.
            if (animInfo.HasEnding) {
                form.EndFrame = animInfo.End;
            } else {
                form.EndFrame = PreviewStart + PreviewLength - 1;
            }
            form.StickmanRenderInfo = m_stickmanInfo;
            // A camera is passed only while the camera tool is active. Otherwise SelectedCamera is
            // left unset.
            if (ToolType == STICKMAN_TOOL_TYPE.CAMERA) {
                form.SelectedCamera = cameraControl.SelectedCamera;
            }
            // An unsaved document exports to the user's Documents folder. A saved one exports next
            // to its file.
            if (m_filename == null) {
                form.OutputFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            } else {
                form.OutputFolder = Path.GetDirectoryName(m_filename);
            }
            form.RenderBoxWidth = renderBox.Width;
            form.RenderBoxHeight = renderBox.Height;
            form.DesignCamera = m_designCamera;

            // m_isRendering is set and the canvas redrawn before the modal export dialog opens.
            // Afterwards the flag is cleared, the document is put back on SelectedFrame, and the
            // canvas is redrawn again.
            m_isRendering = true;
            RefreshGraphics();
            form.ShowDialog();
            m_isRendering = false;
            this.StickmanDocument.SetFrame(SelectedFrame);
            RefreshGraphics();
        }

        private void addPackageFigureMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            IxlaNex.AddFigureAction.AddPackageFigure(this);
        }

        private void addLocalFigureMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            IxlaNex.AddFigureAction.AddLocalFigure(this);
        }

        private void deleteSelectedFigureMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            IxlaNex.DeleteFigureAction.DeleteSelectedFigure(this);
        }

        private void gotoFrameMenuItem_Click(object sender, EventArgs e) {
            if (!SetDate.IsInstallingRefered) new DemoForm().ShowDialog();
            // Asks for a frame number with "0" as the default. Passing -1 for both positions lets
            // InputBox center the dialog.
            string frameStr = Microsoft.VisualBasic.Interaction.InputBox(
                "Goto Frame:",
                "Goto Frame",
                "0", -1, -1);
            try {
                // int.Parse throws on text that is not a number, on values outside the int range,
                // and on the empty string that InputBox returns on Cancel. A negative value is
                // turned into an exception too. So "12" goes to frame 12, while "-3", "abc" or
                // Cancel all end in the error box below.
                int frame = int.Parse(frameStr);
                if (frame < 0)
                    throw new Exception();
                IxlaNex.GotoFrameAction.GotoFrame(this, frame);
            } catch {
                MessageBox.Show(
                    "Invalid format. Must be positive a number.",
                    "Can not go to frame",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void parentControl_SelectChildRelation(object sender, EventArgs e) {
            // The relation chosen in the parent control is taken as a figure name and made the
            // selected figure, and the selection view is refreshed.
            string selectedFigure = parentControl.SelectedChildRelation;
            this.SelectedFigure = selectedFigure;
            RefreshSelectedFigure();
        }

        private void workAreaToolBox1_HowTo(object sender, EventArgs e) {
            // Shows the active tool's help content in an ObjectBrowserForm titled after the tool.
            // With no active tool, a tip is shown instead.
            if (m_toolManager.Tool != null) {
                HelpLib.IObjectBrowserData content = m_toolManager.Tool.ObjectBrowserData();
                HelpLib.ObjectBrowserForm obForm = new HelpLib.ObjectBrowserForm();
                obForm.ObjectBrowserData = content;
                obForm.Text = m_toolManager.Tool.Title;
                obForm.ShowDialog();
            } else {
                MessageBox.Show(
                    "There is no tool selected.\r\nTip: Some tools require to create a canvas or select a figure.",
                    "Can't Show Tool Howtos",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        private void newFigureMenuItem_Click(object sender, EventArgs e) {
            try {
                // A second instance of this program is started with the "-quarino" argument. Any
                // failure to start it is ignored.
                System.Diagnostics.Process.Start(Application.ExecutablePath, "-quarino");
            } catch {
            }
        }

        private void exportAnimationDataMenuItem_Click(object sender, EventArgs e) {
            // The options dialog starts from m_stickmanInfo. On OK, its frames per second, cast to
            // float, and its render size are passed to the export together with the current
            // document.
            IxlaNex.OptionsForm form = new IxlaNex.OptionsForm();
            form.Info = m_stickmanInfo;
            form.Text = "Export Animation Data Settings";
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                IxlaNex.ExportAnimationDataAction.ExportAnimationData(
                    m_stickmanDocument, (float)form.Info.FramesPerSecond,
                    form.Info.RenderWidth, form.Info.RenderHeight);
            }
        }

        private void speechBubbleMenuItem_Click(object sender, EventArgs e) {
            SpeechBubbleForm form = new SpeechBubbleForm();
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                // The bubble is added as a new figure under a generated name based on
                // "speechBubble".
                string figureName = m_stickmanDocument.GenerateStickmanName("speechBubble");
                QuarinoDocument doc = form.Doc;
                // The dialog's document gets the main document's TimeServer before it is added to
                // the scene.
                doc.TimeServer = this.StickmanDocument.TimeServer;

                IxlaNex.SelectedFigureView preFigure = new IxlaNex.SelectedFigureView(this);
                IxlaNex.AddFigureAction.AddStickman(this, figureName, "Figure", doc);
                IxlaNex.SelectedFigureView postFigure = new IxlaNex.SelectedFigureView(this);

                UndoHandling.IUndoAction undoAction =
                   new IxlaNex.UndoAddStickman(
                    this, figureName, null, doc, preFigure, postFigure);
                // Registers the add with the undo manager, using snapshots taken on either side of
                // AddStickman.
                UndoManager.AddUndo(undoAction);
            }
        }

        /// <summary>
        /// The two renderer entries act as a radio pair. Each sets m_useAntigrain, which is also
        /// passed to the single-frames export, then updates both check marks and redraws.
        /// </summary>
        private void gdiMenuItem_Click(object sender, EventArgs e) {
            m_useAntigrain = false;
            gdiMenuItem.Checked = true;
            antigrainMenuItem.Checked = false;
            RefreshGraphics();
        }

        private void antigrainMenuItem_Click(object sender, EventArgs e) {
            m_useAntigrain = true;
            gdiMenuItem.Checked = false;
            antigrainMenuItem.Checked = true;
            RefreshGraphics();
        }

        private void clearDrawingMenuItem_Click(object sender, EventArgs e) {
            IxlaNex.ClearDrawingAction.ClearDrawing(this);
        }

        private void createCanvasMenuItem_Click(object sender, EventArgs e) {
            IxlaNex.CreateCanvasAction.CreateCanvas(this);
        }

        private void slideMenuItem_Click(object sender, EventArgs e) {
            IxlaNex.SlideForm form = new IxlaNex.SlideForm();
            // Sliding needs a canvas selected in the drawing tool. Without one, only instructions
            // are shown and the slide form is not opened.
            string path = this.StickmanToolbar.drawingToolControl.SelectedDrawingPath;
            if (path == null) {
                MessageBox.Show(
                    "Please select a canvas using the Drawing Tool.\r\n" +
                    "The canvas will be used to slide on, and all figures with a parent relation to it will slide.\r\n" +
                    "To create a parent relation, select a figure,\r\n" +
                    "then select matrix tool and then add the relation using Start or Animated at left side of screen.\r\n");
            } else {
                // The form gets this application object before it is shown. Its dialog result is
                // not used here.
                form.App = this;
                if (form.ShowDialog() == DialogResult.OK) {
                    // nothing
                }
            }
        }

        private void duplicateMenuItem_Click(object sender, EventArgs e) {
            string figureToDuplicate = SelectedFigure;
            // Does nothing when no figure is selected.
            if (figureToDuplicate != null) {
                // The copy gets a new name generated from the source's base name, reuses the
                // source's file name, and holds a copied document bound to the main TimeServer.
                string newNameBase = IxlaNex.Utils.GetBaseName(figureToDuplicate);
                string newName = this.StickmanDocument.GenerateStickmanName(newNameBase);
                string newFilename = this.StickmanDocument.GetStickmanListItem(figureToDuplicate).Filename;
                IxlaNex.QuarinoDocument newDoc = this.StickmanDocument.GetFigure(figureToDuplicate).Copy();
                newDoc.TimeServer = this.StickmanDocument.TimeServer;

                IxlaNex.SelectedFigureView preFigure = new IxlaNex.SelectedFigureView(this);
                // Groups the animation-data copies into one undo entry, with one sub-undo for each
                // copied frame manager.
                IxlaNex.UndoSubUndoListAction frameManagerAction =
                   new IxlaNex.UndoSubUndoListAction(
                    "Copy Animation Data");

                IxlaNex.StickmanDocument smdoc = this.StickmanDocument;
                IxlaNex.IFrameManager[] fms = smdoc.GetFrameManagers(figureToDuplicate);
                foreach (IxlaNex.IFrameManager fm in fms) {
                    IxlaNex.IFrameManager newFm = fm.Copy();
                    string fmPath = fm.PathKey;
                    string pathToReplace = newName;
                    // Each copied frame manager's PathKey keeps everything from the first
                    // backslash and swaps the part before it for the new figure name. With a new
                    // name of, say, "walker2", "walker\arm\left" becomes "walker2\arm\left", and a
                    // key with no backslash becomes just "walker2".
                    int slashIndex = fmPath.IndexOf(@"\");
                    if (slashIndex != -1) {
                        pathToReplace += fmPath.Substring(slashIndex);
                    }
                    newFm.PathKey = pathToReplace;

                    // Each copy is added to the document at once, before AddStickman runs, and its
                    // sub-undo is recorded alongside.
                    smdoc.AddFrameManager(newFm);
                    frameManagerAction.AddSubUndo(
                        new IxlaNex.AddFrameManagerSubUndo(this, newFm));
                }
                // A keyframe refresh step is appended after all the frame-manager sub-undos.
                frameManagerAction.AddSubAction(
                    new IxlaNex.RefreshKeyframesSubAction(this, true));

                IxlaNex.AddFigureAction.AddStickman(this, newName, newFilename, newDoc);
                IxlaNex.SelectedFigureView postFigure = new IxlaNex.SelectedFigureView(this);
                UndoHandling.IUndoAction undoAction =
                   new IxlaNex.UndoAddStickman(
                    this, newName, newFilename, newDoc, preFigure, postFigure);
                // Two separate undo entries are pushed: first the figure add, then the
                // frame-manager group.
                UndoManager.AddUndo(undoAction);
                UndoManager.AddUndo(frameManagerAction);
            }
        }
    }
}
