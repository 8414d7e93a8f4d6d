/*
 * Lists the actions that apply to one selected variable and turns the chosen entry into a new
 * action object. Setting SelectedVariable rebuilds the sorted list box from type checks and from
 * static capability tests on the action classes, and each entry carries a display text and a fixed
 * tag string. When the selection changes, SelectedActionChanged is raised so a caller can call
 * CreateAction, which maps the selected entry's tag back to an action instance. Every tag written
 * in RefreshActionsSelectNone must match, character for character, a string compared in
 * CreateAction, or that entry produces null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// 
	/// </summary>
	public class ActionsControl : UserControl
	{
		private ListBox actionsListBox;
		private Label actionsLabel;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 
		/// </summary>
		public ActionsControl()
		{
			InitializeComponent();

			// Runs after InitializeComponent, which sets the fixed English text "Actions", so the
			// localized string replaces it.
			actionsLabel.Text = Language.Stickman.ACTIONS;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Only an explicit Dispose releases the designer container; on the finalizer path
			// managed members are left alone.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The fill-docked list box is added before the top-docked label; WinForms docks controls
		/// in reverse order of addition, so the label takes its 23-pixel strip first and the list
		/// fills the rest. Because the list is Sorted, entries show alphabetically by their
		/// localized text, not in the order they are added.
		/// </summary>
		private void InitializeComponent()
		{
			this.actionsListBox = new ListBox();
			this.actionsLabel = new Label();
			this.SuspendLayout();

			// actionsListBox
			this.actionsListBox.BorderStyle = BorderStyle.FixedSingle;
			this.actionsListBox.Dock = DockStyle.Fill;
			this.actionsListBox.IntegralHeight = false;
			this.actionsListBox.Location = new System.Drawing.Point(0, 23);
			this.actionsListBox.Name = "actionsListBox";
			this.actionsListBox.Size = new System.Drawing.Size(150, 127);
			this.actionsListBox.Sorted = true;
			this.actionsListBox.TabIndex = 0;
			this.actionsListBox.SelectedIndexChanged += new EventHandler(this.actionsListBox_SelectedIndexChanged);

			// actionsLabel
			this.actionsLabel.Dock = DockStyle.Top;
			this.actionsLabel.Location = new System.Drawing.Point(0, 0);
			this.actionsLabel.Name = "actionsLabel";
			this.actionsLabel.Size = new System.Drawing.Size(150, 23);
			this.actionsLabel.TabIndex = 1;
			this.actionsLabel.Text = "Actions";

			// ActionsControl
			this.Controls.Add(this.actionsListBox);
			this.Controls.Add(this.actionsLabel);
			this.Name = "ActionsControl";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 
		/// </summary>
		public event EventHandler SelectedActionChanged;

		/// <summary>
		/// The variable whose actions are listed; null until a caller assigns one.
		/// </summary>
		private IVariable m_selectedVariable = null;

		/// <summary>
		/// 
		/// </summary>
		public IVariable SelectedVariable
		{
			get
			{
				return m_selectedVariable;
			}
			set
			{
				m_selectedVariable = value;
				// Every assignment rebuilds the list and clears the selection, even when the same
				// variable is assigned again.
				RefreshActionsSelectNone();
			}
		}

		/// <summary>
		/// F&eumlr st&aumlllning av applikation.
		/// </summary>
		public IQuarino App
		{
			get
			{
				return m_app;
			}
			set
			{
				m_app = value;
			}
		}

		/// <summary>
		/// Used only to reach the current document when the list is rebuilt.
		/// </summary>
		private IQuarino m_app = null;

		/// <summary>
		/// Rebuilds the list for the current variable and leaves nothing selected. It reads
		/// m_app.QuarinoDocument first, so App must be set before SelectedVariable is assigned.
		/// The order of adding does not matter for display because the list box is sorted.
		/// </summary>
		private void RefreshActionsSelectNone()
		{
			QuarinoDocument doc = m_app.QuarinoDocument;
			actionsListBox.Items.Clear();
			// Delete, Rename and Duplicate are offered for every variable; all other entries
			// depend on the variable's type or on a capability test.
			actionsListBox.Items.Add(new ActionListItem(Language.Common.DELETE, "Delete"));
            if (m_selectedVariable is CurveElement ||
				m_selectedVariable is EllipseElement ||
				m_selectedVariable is RectangleElement ||
				m_selectedVariable is PolygonElement ||
				m_selectedVariable is TextElement)
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.BORDER, "Border"));
			}
			// Attach is withheld when any attach pattern in the document already refers to this
			// matrix instance.
			if (m_selectedVariable is MatrixElement &&
				!AttachQuarinoAction.IsAttached((MatrixElement)m_selectedVariable, doc))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.ATTACH, "Attach"));
			}
			// Any variable that has a standard draw operation can be inserted into the draw order
			// or put in a matrix.
			if (DrawOrderManager.GetStandardDrawOperation(m_selectedVariable) != null)
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.INSERT_IN_DRAW_ORDER, "Insert in Draw Order"));
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.PUT_IN_MATRIX, "Put in Matrix"));
			}
			actionsListBox.Items.Add(new ActionListItem(Language.Quarino.RENAME, "Rename"));
			actionsListBox.Items.Add(new ActionListItem(Language.Quarino.DUPLICATE, "Duplicate"));
			if (FlipQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.FLIP, "Flip"));
			}
			if (CenterQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.CENTER, "Center"));
			}
			if (OpenFileQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.OPEN_FILE, "Open File"));
			}
			if (LowResolutionQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.LOW_RESOLUTION, "Low Resolution"));
			}
			if (SetupQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.SETUP, "Setup"));
			}
			if (m_selectedVariable is BoneElement)
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.CONVERT_TO_FEEDBACK, "Convert to Feedback"));
			}
			if (m_selectedVariable is ClipElement)
			{
                actionsListBox.Items.Add(new ActionListItem(Language.Quarino.HIDE_INTERSECTION, "Hide Intersection"));
			}
			if (ResetQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.RESET, "Reset"));
			}
			if (CreateControlPointsQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.CREATE_CONTROL_POINTS, "Create Control Points"));
			}
			// Import Figure, Export and Clear apply only when the standard draw operation is a
			// collection, and Clear additionally needs that collection to be non-empty in the
			// document.
			if (DrawOrderManager.GetStandardDrawOperation(m_selectedVariable) is DrawOperationCollection)
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.IMPORT_FIGURE, "Import Figure"));
			}
			if (m_selectedVariable is PointElement)
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.LOCK_TO_LINE, "Lock to Line"));
			}
			if (SetTransparencyQuarinoAction.CanSetTransparency(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.SET_TRANSPARENCY, "Set Transparency"));
			}
			if (ClipQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.CLIP, "Clip"));
			}
			// Any ICurve gets both Reverse here and Deform further down.
			if (m_selectedVariable is ICurve)
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.REVERSE, "Reverse"));
			}
            if ((DrawOrderManager.GetStandardDrawOperation(m_selectedVariable) is DrawOperationCollection))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Menu.EXPORT, "Export"));
			}
            if ((DrawOrderManager.GetStandardDrawOperation(m_selectedVariable) is DrawOperationCollection)&&(ClearQuarinoAction.IsEmpty(m_selectedVariable,doc)==false))
            {
                actionsListBox.Items.Add(new ActionListItem(Language.Quarino.CLEAR, "Clear"));
            }
			if (CreatePolygonQuarinoAction.CanPerformCreatePolygonActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.CREATE_POLYGON, "Create Polygon"));
			}
			if (CreateCurveQuarinoAction.CanPerformCreateCurveActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.CREATE_CURVE, "Create Curve"));
			}
			if (m_selectedVariable is ICurve)
			{
				actionsListBox.Items.Add(new ActionListItem(Language.Quarino.DEFORM, "Deform"));
			}
			if (TexturePaintQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				// These two entries use literal English text instead of a Language string, so they
				// are not localized; the tag still matches CreateAction.
				actionsListBox.Items.Add(new ActionListItem("Texture Paint", "Texture Paint"));
			}
			if (ImagePaintQuarinoAction.CanPerformActionOnVariable(m_selectedVariable))
			{
				actionsListBox.Items.Add(new ActionListItem("Image Paint", "Image Paint"));
			}
		}

		/// <summary>
		/// Invoker SelectedActionChanged hvis den er sat.
		/// </summary>
		/// <param name="sender">V&aelginstansen.</param>
		/// <param name="e">V&aelgvirkninger.</param>
		private void actionsListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Raising only when there are subscribers avoids calling a null delegate.
			if (SelectedActionChanged != null)
			{
				SelectedActionChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Opretter den valgte QuarinoAction.
		/// </summary>
		/// <returns></returns>
		public IQuarinoAction CreateAction()
		{
			// Requires a selected entry: with none, SelectedItem is null and reading Tag throws.
			// For example an entry built with the tag "Flip" returns a new FlipQuarinoAction
			// whatever its localized text is.
			string tag = ((ActionListItem)actionsListBox.SelectedItem).Tag;
			if (tag == "Delete")
			{
				return new DeleteQuarinoAction();
			}
			else if (tag == "Border")
			{
				return new BorderQuarinoAction();
			}
			else if (tag == "Attach")
			{
				return new AttachQuarinoAction();
			}
			else if (tag == "Insert in Draw Order")
			{
				return new DrawQuarinoAction();
			}
			else if (tag == "Rename")
			{
				return new RenameQuarinoAction();
			}
			else if (tag == "Duplicate")
			{
				return new DuplicateQuarinoAction();
			}
			else if (tag == "Flip")
			{
				return new FlipQuarinoAction();
			}
			else if (tag == "Center")
			{
				return new CenterQuarinoAction();
			}
			else if (tag == "Open File")
			{
				return new OpenFileQuarinoAction();
			}
			else if (tag == "Low Resolution")
			{
				return new LowResolutionQuarinoAction();
			}
			else if (tag == "Setup")
			{
				return new SetupQuarinoAction();
			}
			else if (tag == "Convert to Feedback")
			{
				return new ConvertToFeedbackQuarinoAction();
			}
            else if (tag == "Hide Intersection")
            {
                return new HideIntersectionQuarinoAction();
            }
			else if (tag == "Put in Matrix")
			{
				return new PutInMatrixQuarinoAction();
			}
			else if (tag == "Reset")
			{
				return new ResetQuarinoAction();
			}
			else if (tag == "Create Control Points")
			{
				return new CreateControlPointsQuarinoAction();
			}
			else if (tag == "Import Figure")
			{
				return new ImportFigureAction();
			}
			else if (tag == "Lock to Line")
			{
				return new LockToLineQuarinoAction();
			}
			else if (tag == "Set Transparency")
			{
				return new SetTransparencyQuarinoAction();
			}
			else if (tag == "Clip")
			{
				return new ClipQuarinoAction();
			}
			else if (tag == "Reverse")
			{
				return new ReverseQuarinoAction();
			}
			else if (tag == "Export")
			{
				return new ExportQuarinoAction();
			}
            else if (tag == "Clear")
            {
                return new ClearQuarinoAction();
            }
			else if (tag == "Create Polygon")
			{
				return new CreatePolygonQuarinoAction();
			}
			else if (tag == "Create Curve")
			{
				return new CreateCurveQuarinoAction();
			}
			else if (tag == "Deform")
			{
				return new DeformQuarinoAction();
			}
			else if (tag == "Texture Paint")
			{
				return new TexturePaintQuarinoAction();
			}
			else if (tag == "Image Paint")
			{
				return new ImagePaintQuarinoAction();
			}
			// A tag not listed above yields null, so callers must handle a null action.
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		public class ActionListItem
		{
			/// <summary>
			/// 
			/// </summary>
			public string Text
			{
				set
				{
					m_text = value;
				}
				get
				{
					return m_text;
				}
			}
			/// <summary>
			/// The localized text shown in the list.
			/// </summary>
			private string m_text;

			/// <summary>
			/// 
			/// </summary>
			public string Tag
			{
				set
				{
					m_tag = value;
				}
				get
				{
					return m_tag;
				}
			}
			/// <summary>
			/// The language-independent key that CreateAction compares against.
			/// </summary>
			private string m_tag;

			/// <summary>
			/// 
			/// </summary>
			/// <param name="text">ActionListItem'ens tekst.</param>
			/// <param name="tag">ActionListItem's tag.</param>
			public ActionListItem(string text, string tag)
			{
				// Both values are stored as given; no check is made for null or duplicate tags.
				m_text = text;
				m_tag = tag;
			}

			/// <summary>
			/// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
			/// </summary>
			/// <returns>
			/// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
			/// </returns>
			/// <filterpriority>2</filterpriority>
			public override string ToString()
			{
				// The list box displays and sorts items by this string, so the visible order
				// follows the current language while Tag stays fixed.
				return m_text;
			}
		}
	}
}
