/*
 * Implements a modal editor for one expression, drawing the text, highlights, a suggestion popup
 * and its own scroll bars into a PictureBox instead of using a text control. The lines, cursor and
 * selection live in a CodeDocument (m_doc), and m_scrolling holds the row and column scroll
 * offsets. Key, mouse and toolbar handlers change that state while holding m_dummy. A 25 ms
 * drawTimer repaints the box, and each paint also clamps the scroll offsets and stores the scroll
 * bar hit rectangles that the mouse handlers test, so clicks rely on an earlier paint. Key,
 * Calculator and App must be set before the form loads, since Load reads the property type and OK
 * writes the expression back through UpdateExpression.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.VisualBasic;
using CodeEditorLib;
using System.Diagnostics;
using ExpressionLib;
using StickmanLayout;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for ExpressionCodeForm.
	/// </summary>
	public class ExpressionCodeForm : System.Windows.Forms.Form
	{
		#region EVENTS
		#region ScrollBarAction
		/// <summary>
		/// Repeats a scroll step while an arrow button is held down. StartAction arms an 800 ms
		/// one-shot delay, whose tick hands over to a 150 ms repeat timer. Both timers raise the
		/// event that matches the stored ACTION until StopAction disables them. box_MouseDown does
		/// the first step itself, so the repeated steps follow it.
		/// </summary>
		private class ScrollBarAction
		{
			#region EVENTS
			#region GO_NEXT
			/// <summary>
			/// The four events are raised only from FireEvent, one per ACTION value; the form
			/// subscribes to all of them in its constructor.
			/// </summary>
			public event GoUpEventHandler GoUp;
			public delegate void GoUpEventHandler(
				object sender, 
				EventArgs evt);
			#endregion

			#region GO_DOWN
			public event GoDownEventHandler GoDown;
			public delegate void GoDownEventHandler(
				object sender, 
				EventArgs evt);
			#endregion

			#region GO_LEFT
			public event GoLeftEventHandler GoLeft;
			public delegate void GoLeftEventHandler(
				object sender, 
				EventArgs evt);
			#endregion

			#region GO_RIGHT
			public event GoRightEventHandler GoRight;
			public delegate void GoRightEventHandler(
				object sender, 
				EventArgs evt);
			#endregion
			#endregion

			#region METHODS
			#region StartAction
			/// <summary>
			/// Only the delay timer is enabled here, so the first repeated step comes 800 ms after
			/// the call, and later steps come from m_timer every 150 ms.
			/// </summary>
			public void StartAction(ACTION action)
			{
				m_currentAction = action;
				m_startTimer.Enabled = true;
			}
			#endregion

			#region StopAction
			/// <summary>
			/// Disables both timers, so it stops the sequence in either phase. Mouse up calls it,
			/// and so do the form's Go* handlers once scrolling reaches a limit.
			/// </summary>
			public void StopAction()
			{
				m_startTimer.Enabled = false;
				m_timer.Enabled = false;
			}
			#endregion
			#endregion

			#region PROPERTIES
			#region STARTING_ACTION
			/// <summary>
			/// Chooses which of the four events FireEvent raises on each tick.
			/// </summary>
			public enum ACTION : int
			{
				GO_UP,
				GO_DOWN,
				GO_LEFT,
				GO_RIGHT
			}
			#endregion
			#endregion

			#region DATAMEMEBERS
			/// <summary>
			/// Read on every tick, so a new StartAction call changes the direction of a sequence
			/// that is already running.
			/// </summary>
			private ACTION m_currentAction;
			/// <summary>
			/// Windows Forms timers tick on the UI thread, so the events run on the same thread as
			/// the form's mouse and paint handlers.
			/// </summary>
			private System.Windows.Forms.Timer m_startTimer = new System.Windows.Forms.Timer();
			private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
			#endregion

			#region CONSTRUCTION
			#region ScrollBarAction
			public ScrollBarAction()
			{
				// An 800 ms wait before repetition begins, then 150 ms between steps, so a short
				// click scrolls only by the step box_MouseDown makes itself.
				m_startTimer.Interval = 800;
				m_timer.Interval = 150;
				m_startTimer.Tick += new EventHandler(m_startTimer_Tick);
				m_timer.Tick += new EventHandler(m_timer_Tick);
			}
			#endregion
			#endregion

			#region EVENT HANDLERS
			#region FireEvent
			/// <summary>
			/// Each event is checked for null because it may have no subscriber; an ACTION outside
			/// the four cases raises nothing.
			/// </summary>
			private void FireEvent()
			{
				switch (m_currentAction)
					{
					case ACTION.GO_UP:
						if (GoUp != null)
							GoUp(this, new EventArgs());
						break;
					case ACTION.GO_DOWN:
						if (GoDown != null)
							GoDown(this, new EventArgs());
						break;
					case ACTION.GO_LEFT:
						if (GoLeft != null)
							GoLeft(this, new EventArgs());
						break;
					case ACTION.GO_RIGHT:
						if (GoRight != null)
							GoRight(this, new EventArgs());
						break;
				}
			}
			#endregion

			#region m_startTimer_Tick
			private void m_startTimer_Tick(object sender, System.EventArgs e)
			{
				// Turning off the delay timer here makes it fire once, and enabling m_timer starts
				// the steady repeat.
				m_startTimer.Enabled = false; 
				m_timer.Enabled = true;
				FireEvent();
			}
			#endregion

			#region m_timer_Tick
			private void m_timer_Tick(object sender, System.EventArgs e)
			{
				FireEvent();
			}
			#endregion
			#endregion
		}
		#endregion
		#endregion

		#region INTERNAL DATAMEMMBERS
		/// <summary>
		/// Container that owns the timer and image list created in InitializeComponent; Dispose
		/// releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The single surface that all text, overlays, the suggestion list and the scroll bars are
		/// painted onto; its size feeds every visible-row and visible-column calculation.
		/// </summary>
		internal System.Windows.Forms.PictureBox box;
		/// <summary>
		/// Ticks every 25 ms (set in InitializeComponent) and forces a repaint, which also drives
		/// the cursor blink; it is enabled in Load and disabled when the form is closing.
		/// </summary>
		internal System.Windows.Forms.Timer drawTimer;
		/// <summary>
		/// Status area for validation messages, the success text, function documentation and
		/// assignment errors.
		/// </summary>
		internal System.Windows.Forms.Label docLabel;
		internal System.Windows.Forms.ToolBar codeToolBar;
		internal System.Windows.Forms.ToolBarButton testToolbarButton;
		internal System.Windows.Forms.ToolBarButton autoformatToolbarButton;
		internal System.Windows.Forms.ToolBarButton docToolbarButton;
		internal System.Windows.Forms.ToolBarButton assignToolbarButton;
		internal System.Windows.Forms.ImageList images;
		internal System.Windows.Forms.MenuItem previewMenuItem;
		internal System.Windows.Forms.ContextMenu expressionMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem cutMenuItem;
		private System.Windows.Forms.MenuItem copyMenuItem;
		private System.Windows.Forms.MenuItem pasteMenuItem;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label propertyTypeLabel;
		#endregion

		#region STATIC FIELDS
		/// <summary>
		/// Fixed pixel height of the suggestion popup; entries beyond it are cut off by the clip
		/// set in DrawSuggestions.
		/// </summary>
		const int SUGGESTION_HEIGHT = 100;
		/// <summary>
		/// Character cell size in pixels at 96 DPI. box_Paint rescales both values to the current
		/// DPI on every paint, and every pixel-to-cell conversion reads them. They are static, so
		/// all instances share them; at 120 DPI the width becomes 8.25*120/96 = 10.3125 and the
		/// height 17*120/96 = 21.25.
		/// </summary>
		static float TEXT_WIDTH = 8.25F;
		static float TEXT_HEIGHT = 17.0F;
		#endregion

		#region ENUM SUGGESTION_LIST_TYPE
		/// <summary>
		/// Kind of list shown in the last paint; when it changes, DrawSuggestions resets
		/// m_currentSuggestionIndex.
		/// </summary>
		public enum SUGGESTION_LIST_TYPE : int
		{
			VARIABLES_AND_FUNCTIONS,
			PROPERTIES			
		}
		#endregion

		#region CLASS SuggestListItem
		/// <summary>
		/// One entry of the suggestion popup. CompareTo lets ArrayList.Sort order the entries by
		/// name without regard to case.
		/// </summary>
		class SuggestListItem : IComparable
		{
			#region INTERFACE IComparable
			public int CompareTo(object obj)
			{
				SuggestListItem p = (SuggestListItem) obj;
				// Compares lower-cased names, so "abs" sorts before "Cos" although an ordinal
				// comparison would put the upper-case name first.
				return m_name.ToLower().CompareTo(p.m_name.ToLower());
			}
			#endregion

			#region CONSTRUCTOR
			public SuggestListItem(string name, ITEM_TYPE itemType)
			{
				m_name = name;
				m_itemType = itemType;
			}
			#endregion

			#region PROPERTIES
			public ITEM_TYPE ItemType { get { return m_itemType; } set { m_itemType = value; } }
			public string Name { get { return m_name; } set { m_name = value; } }
			#endregion
			/// <summary>
			/// Controls how DrawSuggestions renders an entry (a function in blue with "(...)", a
			/// property with a leading ".") and what box_MouseDown inserts for it.
			/// </summary>
			public enum ITEM_TYPE : int
			{
				FUNCTION,
				PROPERTY,
				VARIABLE
			}

			ITEM_TYPE m_itemType;
			
			string m_name;
		}
		#endregion
		
		#region CONSTRUCTOR
		#region public ExpressionForm()
		/// <summary>
		/// Wires every handler after the designer controls exist. drawTimer stays off until Load,
		/// so nothing is painted by the timer before the key and calculator are known.
		/// </summary>
		public ExpressionCodeForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Closing += new CancelEventHandler(ExpressionCodeForm_Closing);
			KeyDown += new KeyEventHandler(ExpressionCodeForm_KeyDown);
			KeyPress += new KeyPressEventHandler(ExpressionCodeForm_KeyPress);
			KeyUp += new KeyEventHandler(ExpressionCodeForm_KeyUp);
			Load += new EventHandler(ExpressionCodeForm_Load);
			box.MouseDown += new MouseEventHandler(box_MouseDown);
			box.MouseMove += new MouseEventHandler(box_MouseMove);
			box.MouseUp += new MouseEventHandler(box_MouseUp);
			box.Paint += new PaintEventHandler(box_Paint);
			codeToolBar.ButtonClick += new ToolBarButtonClickEventHandler(codeToolBar_ButtonClick);
			drawTimer.Tick += new EventHandler(drawTimer_Tick);
			expressionMenu.Popup += new EventHandler(expressionMenu_Popup);
			m_scrollBarAction.GoDown += new ExpressionCodeForm.ScrollBarAction.GoDownEventHandler(m_scrollBarAction_GoDown);
			m_scrollBarAction.GoLeft += new ExpressionCodeForm.ScrollBarAction.GoLeftEventHandler(m_scrollBarAction_GoLeft);
			m_scrollBarAction.GoUp += new ExpressionCodeForm.ScrollBarAction.GoUpEventHandler(m_scrollBarAction_GoUp);
			m_scrollBarAction.GoRight += new ExpressionCodeForm.ScrollBarAction.GoRightEventHandler(m_scrollBarAction_GoRight);
			previewMenuItem.Click += new EventHandler(previewMenuItem_Click);
		}
		#endregion

		#region DISPOSE
		/// <summary>
		/// Standard designer disposal; releases the components container on explicit dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#endregion

		#region PROPERTIES
		#region APPLICATION
		/// <summary>
		/// Host used to register undo actions and refresh graphics and variables after an
		/// assignment or update.
		/// </summary>
		public IQuarino App
		{
			get { return m_app; }
			set { m_app = value; }
		}
		#endregion

		#region UPDATE BUTTON
		/// <summary>
		/// Also enables or disables the OK button, so with false the expression cannot be committed
		/// through OK.
		/// </summary>
		public bool UseUpdateButton
		{
			get { return m_useUpdateButton; }
			set
			{
				m_useUpdateButton = value;
				okButton.Enabled = value;
			}
		}
		#endregion

		#region USE ASSIGN BUTTON
		/// <summary>
		/// Enables or disables the assign toolbar button in step with the flag.
		/// </summary>
		public bool UseAssignButton
		{
			get { return m_useAssignButton; }
			set
			{
				m_useAssignButton = value;
				assignToolbarButton.Enabled = value;
			}
		}
		#endregion

		#region Key
		string m_key;
		/// <summary>
		/// Expression key of the form "variable.property"; UpdateExpression and Load split it at
		/// the dot. Setting it also puts the key in the window title.
		/// </summary>
		public string Key
		{
			get { return m_key; }
			set
			{
				m_key = value;
				this.Text = "Code: " + m_key;
			}
		}
		#endregion

		#region Code
		/// <summary>
		/// Monitor object shared by the Code setter, paint, key, mouse and toolbar handlers, so
		/// they do not touch m_doc at the same time.
		/// </summary>
		object m_dummy = new object();
		public string Code
		{
			set
			{
				lock (m_dummy)   // Use m_dummy as the synchronisation monitor
				{					
					// Line breaks are normalised to "\n" before splitting, so "a\r\nb" becomes the
					// two lines "a" and "b" rather than a line ending in '\r'; a lone '\r' stays
					// in the text.
					value = value.Replace("\r\n", "\n");
					string[] lines = value.Split('\n');
					m_doc.Lines.Clear();
					m_doc.Lines.AddRange(lines);
					// With auto-format pushed, newly loaded code is re-indented at once.
					if (autoformatToolbarButton.Pushed)
						LineUp();
				}
			}
			// Rejoins with "\r\n", so setting "a\nb" and reading it back gives "a\r\nb". The
			// getter does not take the lock.
			get
			{
				string[] lines = new string[m_doc.Lines.Count];
				m_doc.Lines.CopyTo(lines, 0);
				return string.Join("\r\n", lines);
			}
		}
		#endregion

		#region SCROLLABLE
		/// <summary>
		/// Repeats the thumb geometry of DrawScrollbars to tell whether the vertical thumb has
		/// reached the bottom of its track. The track is the box height minus three 24 px cells (up
		/// arrow, down arrow, horizontal bar), and lineCount is the number of whole lines that fit
		/// above the horizontal bar below the top margin. When all lines fit, oneStep is 0 and the
		/// thumb fills the track, so the result is false.
		/// </summary>
		public bool CanGoDown
		{
			get
			{
				int lineCount = (int) Math.Floor((float) (this.box.Height - 24 - m_offsetY)/((float) TEXT_HEIGHT));
				float vScrollbarHeight = Math.Min(lineCount/m_doc.Lines.Count, 1) * (float) (this.box.Height - 24 - 24 - 24);
				float oneStep;
				if (m_doc.Lines.Count > lineCount)
				{
					oneStep = (float) ((this.box.Height - 24 - 24 - 24) - vScrollbarHeight)
						/(float) (m_doc.Lines.Count - lineCount);
				}
				else
					oneStep = 0;
				// True while the thumb's height plus VScrollValue steps is still shorter than the
				// track.
				bool scrollable = (int) vScrollbarHeight +
					(oneStep * m_scrolling.VScrollValue) < this.box.Height - 24 - 24 - 24;
				return scrollable;
			}
		}

		public bool CanGoUp
		{
			get
			{
				// Any positive row offset can still be reduced by one.
				bool scrollable = m_scrolling.VScrollValue != 0;
				return scrollable;
			}
		}
		
		public bool CanGoRight
		{
			get
			{
				// Whole character columns that fit between the left margin and the vertical bar;
				// the horizontal thumb logic mirrors the vertical one, using the longest line
				// instead of the line count.
				int colCount = (int) Math.Floor((float) (this.box.Width - m_offsetX - 24)/((float) TEXT_WIDTH));
				float hScrollbarWidth;
				int maxColumnLength = m_doc.GetMaxColumnLength();
				
				// An empty document gives a full-width thumb, which avoids dividing by a zero line
				// length.
				if (maxColumnLength == 0)
				{
					hScrollbarWidth = this.box.Width - 24 - 24 - 24;
				}
				else
				{
					hScrollbarWidth = Math.Min(colCount/maxColumnLength, 1) * (float) (this.box.Width - 24 - 24 - 24);
				}
				float oneStep;
				if (maxColumnLength > colCount)
				{
					oneStep = ((this.box.Width - 24 - 24 - 24) - hScrollbarWidth)
						/(float) (maxColumnLength - colCount);
				}
				else
					oneStep = 0F;
				// True while the thumb's width plus HScrollValue steps is still shorter than the
				// track; when the longest line fits, oneStep is 0 and the result is false.
				bool scrollable = (int) hScrollbarWidth +
					(oneStep * m_scrolling.HScrollValue) < this.box.Width - 24 - 24 - 24;
				return scrollable;
			}
		}

		public bool CanGoLeft
		{
			get
			{
				// Any positive column offset can still be reduced by one.
				bool scrollable = m_scrolling.HScrollValue != 0;
				return scrollable;
			}
		}
		#endregion

		#region CALCULATOR
		/// <summary>
		/// Supplies variables, functions and evaluation. It must be set before Load, which indexes
		/// it by the key's variable name, and the handlers call it without null checks.
		/// </summary>
		ExpressionLib.Calculator m_calculator;
		public ExpressionLib.Calculator Calculator
		{
			get { return m_calculator; }
			set { m_calculator = value; }
		}
		#endregion

		#region RELATIVE VARIABLE NAME
		/// <summary>
		/// Variable passed as context to Compute, and used in place of the name when a token starts
		/// with '.', so ".Wi" lists the properties of this variable.
		/// </summary>
		string m_relativeVariableName;
		public string RelativeVariableName
		{
			get { return m_relativeVariableName; }
			set { m_relativeVariableName = value; }
		}
		#endregion

		#region SelectedText
		/// <summary>
		/// Returns null when nothing is selected (SelectRowEnd is -1). Otherwise it joins, with
		/// "\r\n", one slice per rectangle from GetSelectedText, where X is the start column, Y the
		/// row and Width the length.
		/// </summary>
		public string SelectedText
		{
			get
			{
				if (m_doc.SelectRowEnd == -1)
					return null;				
				else
				{
					Rectangle[] selectRects = m_doc.GetSelectedText();
					string result = "";
					for (int i = 0; i <= selectRects.Length - 1; i++)
					{
						Rectangle rect = selectRects[i];
						string line = (string) m_doc.Lines[rect.Y];
						if (result != "")
							result += "\r\n";
						// The width is clamped to what remains of the line, so for the line "abc"
						// a rectangle with X 1 and Width 5 yields "bc" instead of throwing.
						result += line.Substring(rect.X, Math.Min(rect.Width, line.Length - rect.X));
					}
					return result;
				}
			}
		}
		#endregion
		#endregion

		#region USER INTERACTIONS
		#region m_interaction
		/// <summary>
		/// Holds the Shift state, the mouse-down and drag flags, and WantedColumn, which keeps the
		/// column across Up and Down moves.
		/// </summary>
		CodeEditInteraction m_interaction = new CodeEditInteraction();
		#endregion
		#region m_scrolling
		/// <summary>
		/// Holds the row and column offsets, the thumb and arrow rectangles stored by the last
		/// paint, and the anchors of a thumb drag.
		/// </summary>
		CodeEditScrolling m_scrolling = new CodeEditScrolling();
		#endregion
		#region m_scrollBarAction
		/// <summary>
		/// Repeats arrow scrolling while the mouse stays pressed; its events are handled by the
		/// m_scrollBarAction_Go* methods.
		/// </summary>
		ScrollBarAction m_scrollBarAction = new ScrollBarAction();
		#endregion
		#endregion
		#region TEXT DRAWING
		
		#region TextRectangleF
		/// <summary>
		/// Maps a document cell to its pixel cell at the current scroll offsets; the Graphics
		/// argument is not read. With VScroll 2 and HScroll 0 at 96 DPI, row 5 and column 3 give x
		/// = 3*8.25+8 = 32.75 and y = (5-2)*17+8 = 59. Rows above the offset come out at negative
		/// y.
		/// </summary>
		public RectangleF TextRectangleF(Graphics g, int row, int column)
		{
			SizeF size = new SizeF(TEXT_WIDTH, TEXT_HEIGHT);
			return new RectangleF(
				(float) (column - m_scrolling.HScrollValue) * size.Width + m_offsetX,
				(row - m_scrolling.VScrollValue) * size.Height + m_offsetY,
				size.Width,
				size.Height);
		}
		#endregion

		#region TextRow
		public int TextRow(float y)
		{
			// Subtracting half a line before rounding picks the row whose cell centre is nearest
			// to y, which is the row whose cell contains y. With VScroll 2, y = 60 gives
			// (60-8-8.5)/17+2 = 4.56, which rounds to row 5.
			return (int) Math.Round((float) (y - m_offsetY - (TEXT_HEIGHT / 2.0))/TEXT_HEIGHT + m_scrolling.VScrollValue);
		}
		#endregion

		#region TextColumn
		public int TextColumn(float x)
		{
			// Flooring maps any x inside a cell to that cell's column: with an 8 px margin and
			// HScroll 0, x = 32.75 gives floor(24.75/8.25) = 3.
			return (int) Math.Floor((float) (x - m_offsetY)/ TEXT_WIDTH) + m_scrolling.HScrollValue;
		}
		#endregion
		#endregion

		#region DATA MEMBERS
		
		
		#region m_doc
		/// <summary>
		/// Owns the lines (an ArrayList of strings), the cursor Row and Column, and the four
		/// selection corners. A SelectRowEnd of -1 means no selection everywhere in this form.
		/// </summary>
		CodeDocument m_doc = new CodeDocument();
		#endregion
		#region m_offsetX
		/// <summary>
		/// Pixel margins between the edge of the box and the first text cell.
		/// </summary>
		int m_offsetX = 8;
		#endregion
		#region m_offsetY
		int m_offsetY = 8;
		#endregion
		#region m_textFont
		/// <summary>
		/// A monospaced font, so every character fits the fixed TEXT_WIDTH grid that all hit tests
		/// assume.
		/// </summary>
		Font m_textFont = new Font("Courier New", 10, System.Drawing.FontStyle.Regular);
		#endregion
		#region m_lastNavigateDownTime
		/// <summary>
		/// TickCount of the last keyboard move or drag. DrawCursor keeps the cursor lit for one
		/// second after it, and -1 means no such move yet.
		/// </summary>
		long m_lastNavigateDownTime = -1;
		#endregion
		#region m_selectColorBackground
		Color m_selectColorBackground = SystemColors.Highlight;
		#endregion
		#region m_selectColorForeground
		Color m_selectColorForeground = SystemColors.HighlightText;
		#endregion
		#region helper access
		/// <summary>
		/// The text document, font and selection colours, read by ExpressionCodeHelper.
		/// </summary>
		public CodeDocument CodeDocument
		{
			// Lets outside code reach the document the editor paints from; changes made through it
			// show on the next timer repaint.
			get { return m_doc; }
		}
		public Font TextFont
		{
			get { return m_textFont; }
		}
		public Color SelectColorBackground
		{
			get { return m_selectColorBackground; }
		}
		public Color SelectColorForeground
		{
			get { return m_selectColorForeground; }
		}
		#endregion
		#region m_suggestionDisplayed
		/// <summary>
		/// Set by DrawSuggestions on every paint; the mouse handlers test it together with
		/// m_currentSuggestionRect to send clicks and hovers to the popup.
		/// </summary>
		bool m_suggestionDisplayed = false;
		#endregion
		#region m_selectedSuggestionIndex
		/// <summary>
		/// Index of the entry last chosen by a click, drawn highlighted; it is reset to -1 whenever
		/// the popup is hidden.
		/// </summary>
		int m_selectedSuggestionIndex = -1;
		#endregion
		#endregion
		#region DRAWING
		#region box_Paint
		/// <summary>
		/// Rescales the cell size to the device DPI, then draws in layers. Plain text comes first.
		/// The bracket, token and unbalanced-function overlays then white out cells and redraw
		/// glyphs over them. The popup covers the text, the selection and cursor follow, and the
		/// scroll bars are drawn last. DrawScrollbars also clamps the scroll offsets and stores the
		/// hit rectangles used by the mouse handlers.
		/// </summary>
		private void box_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
		{
			TEXT_WIDTH = 8.25F * e.Graphics.DpiX  / 96F;
			TEXT_HEIGHT = 17F * e.Graphics.DpiY / 96F;

			lock (m_dummy)   // Use m_dummy as the synchronisation monitor
			{
				e.Graphics.SmoothingMode = (System.Drawing.Drawing2D.SmoothingMode.HighQuality);
				DrawExpression(e.Graphics);
				DrawFunctionParanthesis(e.Graphics);
				DrawToken(e.Graphics);
				DrawNotClosedFunctions(e.Graphics);
				DrawSuggestions(e.Graphics);
				DrawSelection(e.Graphics);
				DrawCursor(e.Graphics);
				DrawScrollbars(e.Graphics);
			}
		}
		#endregion

		#region DrawFunctionParanthesis
		/// <summary>
		/// With no selection, highlights a bracket pair in bold: either the '(' under the cursor or
		/// the ')' just left of it, together with its partner. The guard skips painting when the
		/// cursor lies outside the document.
		/// </summary>
		void DrawFunctionParanthesis(Graphics g)
		{
			if ( 
				m_doc.Row < 0 || m_doc.Row > m_doc.Lines.Count - 1 ||
				m_doc.Column < 0 || m_doc.Column > ((string) m_doc.Lines[m_doc.Row]).Length)
				return;
			if (m_doc.SelectRowEnd == -1)
			{
				string lineText = (string) m_doc.Lines[m_doc.Row];
				// The '(' under the cursor wins, so with the cursor between ")(" the pair opened
				// at the cursor is shown. In "f(a)" with the cursor at column 1, the partner found
				// from column 2 is the ')' at column 3.
				if ( m_doc.Column <= lineText.Length - 1 && lineText[m_doc.Column] == '(')
				{					
					RectangleF rectOpen = TextRectangleF(g, m_doc.Row, m_doc.Column);
					// The white fill erases the normal glyph first. If no partner exists the cell
					// stays blank here, and DrawNotClosedFunctions, painted next, may redraw it in
					// red.
					g.FillRectangle(Brushes.White, rectOpen);					
					// The search starts one past the bracket and returns a Point with X as column
					// and Y as row, or -1 parts when there is no partner.
					Point closePos = m_doc.FindClosingParanthesis(m_doc.Row, m_doc.Column + 1);
					if (closePos.X != -1 && closePos.Y != -1)
					{
						
						RectangleF rectClose = TextRectangleF(g, closePos.Y, closePos.X);
						g.DrawString("(", new Font(m_textFont, FontStyle.Bold), Brushes.Black, rectOpen.X, rectOpen.Y);
						g.FillRectangle(Brushes.White, rectClose);					
						g.DrawString(")", new Font(m_textFont, FontStyle.Bold), Brushes.Black, rectClose.X, rectClose.Y);						
					}
					return;
				}
				else if ( m_doc.Column > 0 && lineText[m_doc.Column - 1] == ')')
				{
					// A ')' just left of the cursor; the backward search starts at column-2 so it
					// skips this bracket itself.
					RectangleF rectClose = TextRectangleF(g, m_doc.Row, m_doc.Column - 1);					
					g.FillRectangle(Brushes.White, rectClose);
					Point openPos = m_doc.FindStartParanthesis(m_doc.Row, m_doc.Column - 2);
					if (openPos.X != -1 && openPos.Y != -1)
					{
						RectangleF rectOpen = TextRectangleF(g, openPos.Y, openPos.X);
						g.FillRectangle(Brushes.White, rectOpen);					
						g.DrawString("(", new Font(m_textFont, FontStyle.Bold), Brushes.Black, rectOpen.X, rectOpen.Y);
						g.DrawString(")", new Font(m_textFont, FontStyle.Bold), Brushes.Black, rectClose.X, rectClose.Y);
					}
				}
			}
		}
		#endregion

		#region DrawToken
		/// <summary>
		/// With no selection, redraws the token around the cursor in dark cyan on a white band as
		/// wide as the token; an empty line is skipped.
		/// </summary>
		void DrawToken(Graphics g)
		{
			if ( 
				m_doc.Row < 0 || m_doc.Row > m_doc.Lines.Count - 1 ||
				m_doc.Column < 0 || m_doc.Column > ((string) m_doc.Lines[m_doc.Row]).Length)
				return;
			if (m_doc.SelectRowEnd == -1)
			{
				string lineText = (string) m_doc.Lines[m_doc.Row];
				if (lineText == "")
					return;
				int startToken = HelpFunctions.FindStartToken(lineText, m_doc.Column);
				int endToken = HelpFunctions.FindEndToken(lineText, m_doc.Column);
				if (startToken < endToken)
				{
					string token = lineText.Substring(startToken, endToken - startToken);					
					RectangleF rect = TextRectangleF(g, m_doc.Row, startToken);
					g.FillRectangle(Brushes.White, rect.X, rect.Y, rect.Width * (endToken - startToken), rect.Height);
					g.DrawString(token, m_textFont, Brushes.DarkCyan, rect.X, rect.Y);
				}
			}
		}
		#endregion

		#region DrawNotClosedFunctions
		/// <summary>
		/// Scans every line, not just the visible ones, on each repaint. A name followed by a
		/// matched '(' is redrawn in blue, a name with an unmatched '(' becomes red "name(", and a
		/// ')' without an opener is drawn red. Nothing is coloured while a selection exists.
		/// </summary>
		void DrawNotClosedFunctions(Graphics g)
		{
			if (m_doc.SelectRowEnd != -1)
				return;
			int row = 0;
			foreach (string lineText in m_doc.Lines)
			{
				int lineLength = lineText.Length;
				for (int column = 0; column < lineLength; column++)
				{
					if (lineText[column] == '(')
					{
						Point endParPos = m_doc.FindClosingParanthesis(row, column + 1);
						// A '(' at column 0 has no name before it, so nothing is recoloured for
						// it.
						if (column != 0)
						{
							// Searching from column-1 finds the name just left of the bracket; in
							// "Abs(x" the '(' at column 3 yields the token "Abs".
							int startToken = HelpFunctions.FindStartToken(lineText, column - 1);
							int endToken = column;
							if (startToken < endToken)
							{
								string token = lineText.Substring(startToken, endToken - startToken);
								RectangleF rect = TextRectangleF(g, row, startToken);
								g.FillRectangle(Brushes.White, rect.X, rect.Y, rect.Width * (endToken - startToken), rect.Height);
								if (endParPos.X != -1 && endParPos.Y != -1)
									g.DrawString(token, m_textFont, Brushes.Blue, rect.X, rect.Y);
								else
									g.DrawString(token + "(", m_textFont, Brushes.Red, rect.X, rect.Y);
							}
						}
					}
					else if (lineText[column] == ')')
					{
						Point startParPos = m_doc.FindStartParanthesis(row, column - 1);
						if (startParPos.X == -1 || startParPos.Y == -1)
						{
							RectangleF rect = TextRectangleF(g, row, column);
							g.DrawString(")", m_textFont, Brushes.Red, rect.X, rect.Y);
						}
					}
				}
				// The row is counted by hand because foreach over the ArrayList gives no index.
				row++;
			}
		}
		#endregion

		#region DrawCursor
		/// <summary>
		/// Places the cursor at Row/Column. When a selection exists and no drag is running, it goes
		/// at the selection end; during a drag, Row/Column hold the drop point.
		/// </summary>
		private void DrawCursor(Graphics g)
		{
			int drawRow = m_doc.Row;
			int drawColumn = m_doc.Column;
			if (!m_interaction.Dragging && m_doc.SelectRowEnd != -1)
			{
				drawRow = m_doc.SelectRowEnd;
				drawColumn = m_doc.SelectColumnEnd;
			}
			// The cursor blinks by showing in the second half of each second of TickCount (12 700
			// ms gives 0.7, so it is drawn) and stays lit for one second after navigation.
			// Math.Abs handles the negative TickCount after wraparound.
			if (Math.Abs(Environment.TickCount % 1000)/1000.0 > 0.5
				|| m_lastNavigateDownTime != -1 && Environment.TickCount - m_lastNavigateDownTime < 1000)
			{
				RectangleF textRect = TextRectangleF(g, drawRow, drawColumn);
				// A 2 px vertical line at the left edge of the cell, so it sits between the
				// previous character and this one.
				g.DrawLine(new Pen(Color.Black, 2), textRect.X + 1, textRect.Y, 
					textRect.X + 2, textRect.Y + textRect.Height);
			}
		}
		#endregion

		#region DrawExpression
		private void DrawExpression(Graphics g)
		{
			// Starts at the first visible row; rows below the box are drawn and clipped by the
			// Graphics. Horizontal scrolling comes from TextRectangleF shifting x to the left.
			for (int i = m_scrolling.VScrollValue; i <= m_doc.Lines.Count - 1; i++)
			{
				RectangleF textRect = TextRectangleF(g, i, 0);
				string line = (string) m_doc.Lines[i];
				g.DrawString(line, m_textFont, new SolidBrush(Color.Black), 
					textRect.X, textRect.Y);
			}
		}
		#endregion

		#region DrawSelection
		/// <summary>
		/// Paints the selection in highlight colours over the text already drawn. The two corners
		/// may be in either order, so the top row and the column on each row are worked out before
		/// painting.
		/// </summary>
		private void DrawSelection(Graphics g)
		{
			if (m_doc.SelectRowEnd != -1)
			{
				int minline = Math.Min(m_doc.SelectRowStart, m_doc.SelectRowEnd);
				int maxline = Math.Max(m_doc.SelectRowStart, m_doc.SelectRowEnd);
				if (minline == maxline)
				{
					// On a single row the columns are ordered, and the slice is clamped to the
					// line so a selection reaching past its end still paints.
					int minColumn = Math.Min(m_doc.SelectColumnStart, m_doc.SelectColumnEnd);
					int maxColumn = Math.Max(m_doc.SelectColumnStart, m_doc.SelectColumnEnd);
					RectangleF textRect = TextRectangleF(g, minline, minColumn);					
					textRect = new RectangleF(textRect.X, textRect.Y, textRect.Width * (maxColumn - minColumn), textRect.Height);
					g.FillRectangle(new SolidBrush(m_selectColorBackground), textRect);
					string lineText = (string) m_doc.Lines[minline];
					lineText = lineText.Substring(minColumn, Math.Min(maxColumn - minColumn, lineText.Length - minColumn));
					g.DrawString(lineText, m_textFont, new SolidBrush(m_selectColorForeground), 
						textRect.X, textRect.Y);
				}
				else
				{
					int startColumn;
					// On the top row the start column belongs to whichever corner lies on that
					// row, because a selection may run backwards.
					if (minline == m_doc.SelectRowStart)
						startColumn = m_doc.SelectColumnStart;
					else
						startColumn = m_doc.SelectColumnEnd;				
					string lineText = (string) m_doc.Lines[minline];
					int fillLength = lineText.Length - startColumn;
					// One extra cell is filled past the line end to show the selected line break;
					// the middle rows get the same extra cell.
					fillLength += 1;
					RectangleF textRect = TextRectangleF(g, minline, startColumn);					
					g.FillRectangle(new SolidBrush(m_selectColorBackground), textRect.X, textRect.Y, textRect.Width * fillLength, textRect.Height);
					string subString = lineText.Substring(startColumn, lineText.Length - startColumn);
					g.DrawString(subString, m_textFont, new SolidBrush(m_selectColorForeground), 
						textRect.X, textRect.Y);

					for (int line = minline + 1; line <= maxline - 1; line++)
					{
						lineText =(string) m_doc.Lines[line];
						fillLength = lineText.Length;
						fillLength += 1;
						textRect = TextRectangleF(g, line, 0);					
						g.FillRectangle(new SolidBrush(m_selectColorBackground), textRect.X, textRect.Y, textRect.Width * fillLength, textRect.Height);
						g.DrawString(lineText, m_textFont, new SolidBrush(m_selectColorForeground), 
							textRect.X, textRect.Y);
					}
					int endColumn;
					// The bottom row is highlighted from column 0 up to the corner on that row.
					if (maxline == m_doc.SelectRowStart)
						endColumn = m_doc.SelectColumnStart;
					else
						endColumn = m_doc.SelectColumnEnd;
					lineText = (string) m_doc.Lines[maxline];
					textRect = TextRectangleF(g, maxline, endColumn);					
					// The rectangle is taken at endColumn and moved left by endColumn cells, so
					// the fill starts at column 0.
					g.FillRectangle(new SolidBrush(m_selectColorBackground), textRect.X - textRect.Width * endColumn, textRect.Y, textRect.Width * endColumn, textRect.Height);
					subString = lineText.Substring(0, endColumn);
					g.DrawString(subString, m_textFont, new SolidBrush(m_selectColorForeground), 
						textRect.X - textRect.Width * endColumn, textRect.Y);
				}
			}
		}
		#endregion

		#region GetVariableAndFunctionsList
		/// <summary>
		/// Collects every variable and function name from the calculator, sorted without regard to
		/// case; a name present as both kinds appears twice.
		/// </summary>
		ArrayList GetVariableAndFunctionsList()
		{
			ArrayList suggestionList = new ArrayList();
			IVariable[] variables = m_calculator.GetVariables();
			SuggestListItem[] items = new SuggestListItem[variables.Length];
			for (int i = 0; i <= variables.Length - 1; i++)
				items[i] = new SuggestListItem(variables[i].Name, SuggestListItem.ITEM_TYPE.VARIABLE);
			suggestionList.AddRange(items);
			IFunction[] functions = m_calculator.Functions.GetFunctions();
			SuggestListItem[] functionItems = new SuggestListItem[functions.Length];
			for (int i = 0; i <= functions.Length - 1; i++)
				functionItems[i] = new SuggestListItem(functions[i].Name, SuggestListItem.ITEM_TYPE.FUNCTION);
			suggestionList.AddRange(functionItems);
			suggestionList.Sort();
			return suggestionList;
		}
		#endregion

		#region GetVariableList
		/// <summary>
		/// Same as GetVariableAndFunctionsList but with variable names only.
		/// </summary>
		ArrayList GetVariableList()
		{
			ArrayList suggestionList = new ArrayList();
			IVariable[] variables = m_calculator.GetVariables();
			SuggestListItem[] items = new SuggestListItem[variables.Length];
			for (int i = 0; i <= variables.Length - 1; i++)
				items[i] = new SuggestListItem(variables[i].Name, SuggestListItem.ITEM_TYPE.VARIABLE);
			suggestionList.AddRange(items);
			suggestionList.Sort();
			return suggestionList;
		}
		#endregion

		#region IsPropVisible
		/// <summary>
		/// True unless the property is readable and carries [Browsable(false)]; a property that
		/// cannot be read returns true here, so callers test CanRead themselves.
		/// </summary>
		static public bool IsPropVisible(PropertyInfo prop)
		{
            bool Result = false;
            if (prop.CanRead)
            {
                // Passing true also returns attributes inherited from overridden base members.
                object[] attr = prop.GetCustomAttributes(true);
                foreach (object atr in attr)
                {
                    if (atr is BrowsableAttribute && !((BrowsableAttribute)atr).Browsable)
                        Result = true;
                }
            }
            return !Result;
		}
		#endregion

		#region GetPropertyList
		/// <summary>
		/// Expects a token with a '.', and only the part before the first dot is read. It lists the
		/// readable, browsable public properties of the variable's runtime type, sorted. It returns
		/// null when the calculator has no such variable, which DrawSuggestions treats as no popup.
		/// </summary>
		ArrayList GetPropertyList(string token)
		{
			ArrayList suggestionList = new ArrayList();
			int index = token.IndexOf('.');
			string variableName = token.Substring(0, index);
			IVariable variable = m_calculator.Variable(variableName);
			if (variable == null)
				return null;
			Type varType = variable.GetType();
			PropertyInfo[] props = varType.GetProperties();			
			foreach (PropertyInfo prop in props)
			{
                if (prop.CanRead&&IsPropVisible(prop))
                    suggestionList.Add(new SuggestListItem(prop.Name, SuggestListItem.ITEM_TYPE.PROPERTY));					
			}
			suggestionList.Sort();
			return suggestionList;
		}
		#endregion

		#region GetMaxLength
		/// <summary>
		/// Popup width in character cells: the longest name, at least 8, plus 2. The names "X" and
		/// "Width" give max(5, 8)+2 = 10.
		/// </summary>
		int GetMaxLength(ArrayList suggestionList)
		{
			int max = 0;
			foreach (SuggestListItem item in suggestionList)
			{
				if (item.Name.Length > max)
					max = item.Name.Length;
			}
			return Math.Max(max, 8) + 2;
		}
		#endregion

		#region GetSuggestIndex
		/// <summary>
		/// Finds the first entry whose name compares at or after the typed prefix, so the popup
		/// opens at the nearest match. For ["Abs", "Cos", "Sin"] and "Co" it returns 1. When
		/// nothing matches it returns 0, which shows the list from the top.
		/// </summary>
		int GetSuggestIndex(ArrayList suggestionList, string name)
		{
			for (int i = 0; i < suggestionList.Count; i++)
			{				
				SuggestListItem item = (SuggestListItem) suggestionList[i];
				if (item.Name.CompareTo(name) >= 0)
					return i;
			}
			return 0;
		}
		#endregion

		#region DrawSuggestions
		/// <summary>
		/// Decides on every paint whether to show a completion popup for the token at the cursor.
		/// Numbers and exact names hide it. A token without a dot lists variables and functions,
		/// while "name.part" lists the variable's properties. The popup opens one row below the
		/// cursor, and its first entry, the list and the rectangle are stored so box_MouseDown can
		/// turn a clicked row into an entry.
		/// </summary>
		private void DrawSuggestions(Graphics g)
		{
			if ( 
				m_doc.Row < 0 || m_doc.Row > m_doc.Lines.Count - 1 ||
				m_doc.Column < 0 || m_doc.Column > ((string) m_doc.Lines[m_doc.Row]).Length)
				return;

			if (m_doc.SelectRowEnd == -1)
			{
				// The popup is anchored one row below the cursor row, at the cursor column.
				RectangleF textRect = TextRectangleF(g, m_doc.Row + 1, m_doc.Column);
				string lineText = (string) m_doc.Lines[m_doc.Row];				
				int startToken = HelpFunctions.FindStartToken(lineText, m_doc.Column);
				int endToken = HelpFunctions.FindEndToken(lineText, m_doc.Column);
				if (startToken < endToken)
				{
					string token = lineText.Substring(startToken, endToken - startToken);					
					// Information.IsNumeric comes from the Visual Basic runtime; a token such as
					// "12.5" shows no popup.
					if (Information.IsNumeric(token))
					{
						m_selectedSuggestionIndex = -1;
						m_suggestionDisplayed = false;
						return;
					}					
					ArrayList suggestionList;
					if (token.IndexOf('.') == -1)
					{
						// A complete variable or function name needs no completion, so the popup
						// is hidden.
						if (m_calculator.Variable(token) != null)
						{
							m_selectedSuggestionIndex = -1;
							m_suggestionDisplayed = false;
							return;
						}
						if (m_calculator.Functions.Item(token) != null)
						{
							m_selectedSuggestionIndex = -1;
							m_suggestionDisplayed = false;
							return;
						}
						suggestionList = GetVariableAndFunctionsList();						
						// When the list kind changes, the stored first index is reset, since it
						// referred to the other list.
						if (m_suggestionListType != SUGGESTION_LIST_TYPE.VARIABLES_AND_FUNCTIONS)
							m_currentSuggestionIndex = -1;						
						m_suggestionListType = SUGGESTION_LIST_TYPE.VARIABLES_AND_FUNCTIONS;
					}
					else
					{
						// "Shape.Wi" splits into the variable "Shape" and the partial property
						// "Wi"; ".Wi" uses the relative variable instead. Only the first dot
						// counts, so "a.b.c" looks for properties of "a" starting with "b.c".
						string variableName = token.Substring(0, token.IndexOf('.'));
						if (variableName == "")
							variableName = m_relativeVariableName;						
						token = token.Substring(token.IndexOf('.') + 1);
						// The pair is rebuilt as "variable.part" because GetPropertyList splits at
						// the first dot again.
						suggestionList = GetPropertyList(variableName + "." + token);
						IVariable variable = m_calculator.Variable(variableName);
						// GetProperty matches the exact, case-sensitive name, so a finished
						// property name hides the popup.
						if (variable != null && variable.GetType().GetProperty(token) != null)
						{
							m_selectedSuggestionIndex = -1;
							m_suggestionDisplayed = false;
							return;
						}
						if (m_suggestionListType != SUGGESTION_LIST_TYPE.PROPERTIES)
							m_currentSuggestionIndex = -1;						
						m_suggestionListType = SUGGESTION_LIST_TYPE.PROPERTIES;
					}

					if (suggestionList != null)
					{
						int maxLength = GetMaxLength(suggestionList);
						// The width comes from GetMaxLength in cells; the height is the fixed
						// SUGGESTION_HEIGHT.
						RectangleF suggestListTextRect = new RectangleF(textRect.X, textRect.Y, textRect.Width * maxLength, SUGGESTION_HEIGHT);
						// Alpha 230 leaves the code underneath faintly visible through the popup.
						g.FillRectangle(new SolidBrush(Color.FromArgb(230, Color.White)), suggestListTextRect);
						g.DrawRectangle(Pens.Black, suggestListTextRect.X, suggestListTextRect.Y, suggestListTextRect.Width, suggestListTextRect.Height);					
						g.Save();
						// The clip keeps entries past the popup's height from being drawn over the
						// code below; ResetClip further down removes it.
						g.SetClip(suggestListTextRect);
						int visibleStart = GetSuggestIndex(suggestionList, token);
						if (visibleStart != -1)
						{
							for (int i = visibleStart; i < suggestionList.Count; i++)
							{
								SuggestListItem item = (SuggestListItem) suggestionList[i];
								// Entry i is drawn on row Row+1+(i-visibleStart), so the first
								// shown entry sits just under the cursor line; box_MouseDown
								// inverts this mapping.
								RectangleF rect = TextRectangleF(g, m_doc.Row + 1 + i - visibleStart, m_doc.Column);
								Brush textBrush = Brushes.Black;
								string sItem = null;
								if (i == m_selectedSuggestionIndex)
									g.FillRectangle(new SolidBrush(m_selectColorBackground), rect.X, rect.Y, suggestListTextRect.Width, rect.Height);
								if (item.ItemType == SuggestListItem.ITEM_TYPE.FUNCTION)
								{
									textBrush = Brushes.Blue;
									sItem = item.Name + "(...)";
								}
								else if (item.ItemType == SuggestListItem.ITEM_TYPE.VARIABLE)
								{
									textBrush = Brushes.Black;
									sItem = item.Name;
								}
								else if (item.ItemType == SuggestListItem.ITEM_TYPE.PROPERTY)
								{
									textBrush = Brushes.Black;
									sItem = "." + item.Name;
								}
								if (i == m_selectedSuggestionIndex)									
									g.DrawString(sItem, m_textFont, new SolidBrush(m_selectColorForeground), rect.X, rect.Y);
								else
									g.DrawString(sItem, m_textFont, textBrush, rect.X, rect.Y);
							}
						}
						g.ResetClip();
						// These fields are the only link between the popup drawn here and the
						// click handling in box_MouseDown.
						m_suggestionDisplayed = true;
						m_currentSuggestionIndex = visibleStart;
						m_currentSuggestionRect = suggestListTextRect;
						m_suggestionList = suggestionList;
						return;
					}
					else
					{
						m_suggestionDisplayed = false;
						m_selectedSuggestionIndex = -1;
						return;
					}									
				}
				// Reached when the cursor is not on a token; the popup is hidden and the chosen
				// entry cleared.
				m_suggestionDisplayed = false;
				m_selectedSuggestionIndex = -1;
				return;
			}
			// Reached when a selection exists; the popup is hidden.
			m_suggestionDisplayed = false;
			m_selectedSuggestionIndex = -1;
		}
		#endregion

		#region DrawScrollbars
		/// <summary>
		/// Draws both scroll bars in 24 px cells: the vertical bar runs down the right edge, and
		/// the horizontal bar along the bottom stops 48 px short of the right. The arrows sit at
		/// the ends of each bar. The method also clamps both offsets, and the rectangles it stores
		/// are the hit areas for the mouse handlers.
		/// </summary>
		private void DrawScrollbars(Graphics g)
		{
			string lineText = (string) m_doc.Lines[m_doc.Row];
			RectangleF textRect = TextRectangleF(g, m_doc.Row, lineText.Length);

			Pen outerBorderPen = new Pen(SystemColors.ControlDarkDark);
			Brush fillBrush = new SolidBrush(SystemColors.ControlDarkDark);
			Rectangle vScrollBarRect = new Rectangle(this.box.Width - 24, 0, 24, this.box.Height - 24);
			g.FillRectangle(fillBrush, vScrollBarRect);
			g.DrawRectangle(outerBorderPen, vScrollBarRect);
			Rectangle hScrollBarRect = new Rectangle(0, this.box.Height - 24, this.box.Width - 24 - 24, 24);
			g.FillRectangle(fillBrush, hScrollBarRect);
			g.DrawRectangle(outerBorderPen, hScrollBarRect);
			Brush vScrollBrush = new SolidBrush(SystemColors.Control);
			
			// With a 256 px box at 96 DPI, lineCount = floor((256-24-8)/17) = 13 rows and the
			// track is 256-72 = 184 px.
			int lineCount = (int) Math.Floor((float) (this.box.Height - 24 - m_offsetY)/((float) TEXT_HEIGHT));
			// With 20 lines the thumb is 13/20*184 = 119.6 px tall, and oneStep =
			// (184-119.6)/(20-13) = 9.2 px per row. At the largest offset, 7, the thumb's bottom
			// meets the end of the track.
			float vScrollbarHeight = Math.Min((float) lineCount/(float) m_doc.Lines.Count, 1) * (float) (this.box.Height - 24 - 24 - 24);
			float oneStep;
			if (m_doc.Lines.Count > lineCount)
			{
				oneStep = ((float) (this.box.Height - 24 - 24 - 24) - vScrollbarHeight)
					/(float) (m_doc.Lines.Count - lineCount);
			}
			else
				oneStep = 0;			
			// Keeps VScrollValue between 0 and lineCount less than the number of lines; when every
			// line fits the upper bound is negative and the value becomes 0.
			m_scrolling.VScrollValue = Math.Max(Math.Min(m_doc.Lines.Count - lineCount, m_scrolling.VScrollValue), 0);
			// The thumb starts 24 px down, below the up arrow, and moves oneStep pixels per
			// scrolled row.
			m_scrolling.CurrentVScrollRect = new RectangleF(this.box.Width - 24, 24 + m_scrolling.VScrollValue * oneStep, 24, vScrollbarHeight);
			g.FillRectangle(vScrollBrush, m_scrolling.CurrentVScrollRect);
			g.DrawRectangle(outerBorderPen, m_scrolling.CurrentVScrollRect.X, m_scrolling.CurrentVScrollRect.Y, 
			m_scrolling.CurrentVScrollRect.Width, m_scrolling.CurrentVScrollRect.Height);

			// With a 440 px box, colCount = floor((440-8-24)/8.25) = 49 and the track is 440-72 =
			// 368 px. A 98-character line gives a 184 px thumb and steps of (368-184)/49 = 3.76
			// px.
			int colCount = (int) Math.Floor((float) (this.box.Width - m_offsetX - 24)/((float) TEXT_WIDTH));
			float hScrollbarWidth;
			int maxColumnLength = m_doc.GetMaxColumnLength();
			if (maxColumnLength == 0)
			{
				hScrollbarWidth = this.box.Width - 24 - 24 - 24;
			}
			else
			{
				hScrollbarWidth = Math.Min((float) colCount/(float) maxColumnLength, 1) * (float) (this.box.Width - 24 - 24 - 24);
			}
			float oneWidthStep;
			if (maxColumnLength > colCount)
			{
				oneWidthStep = ((this.box.Width - 24 - 24 - 24) - hScrollbarWidth)
					/(float) (maxColumnLength - colCount);
			}
			else
				oneWidthStep = 0;								
			// Keeps HScrollValue between 0 and the longest line less the visible columns, so
			// shortening lines pulls the view back.
			m_scrolling.HScrollValue = Math.Max(Math.Min(maxColumnLength - colCount, m_scrolling.HScrollValue), 0);
			m_scrolling.CurrentHScrollRect = new RectangleF(24 + m_scrolling.HScrollValue * oneWidthStep, this.box.Height - 24, 
				hScrollbarWidth, 24);
			g.FillRectangle(vScrollBrush, m_scrolling.CurrentHScrollRect);
			g.DrawRectangle(outerBorderPen, m_scrolling.CurrentHScrollRect.X, m_scrolling.CurrentHScrollRect.Y, 
				m_scrolling.CurrentHScrollRect.Width, m_scrolling.CurrentHScrollRect.Height);

			// Fills the corner square where the two bars meet.
			g.FillRectangle(vScrollBrush, this.box.Width - 24, this.box.Height - 24, 24, 24);

			// The arrow hit rectangles are stored only here, so until the first paint they are
			// empty and no click reaches them.
			m_scrolling.GoUpScrollRect = new RectangleF(this.box.Width - 24, 0, 24, 24);
			g.FillRectangle(vScrollBrush, this.box.Width - 24, 0, 24, 24);
			g.DrawRectangle(outerBorderPen, this.box.Width - 24, 0, 24, 24);
			g.FillPolygon(fillBrush, new PointF[3]{new PointF(this.box.Width - 12.5f, 6F),
															  new PointF(this.box.Width - 8, 16),
															  new PointF(this.box.Width - 17, 16)});

			m_scrolling.GoDownScrollRect = new RectangleF(this.box.Width - 24, this.box.Height - 24 - 24, 24, 24);
			g.FillRectangle(vScrollBrush, this.box.Width - 24, this.box.Height - 24 - 24, 24, 24);
			g.DrawRectangle(outerBorderPen, this.box.Width - 24, this.box.Height - 24 - 24, 24, 24);
			g.FillPolygon(fillBrush, new PointF[3]{new PointF(this.box.Width - 12.5f, this.box.Height - 24 - 6),
															  new PointF(this.box.Width - 8, this.box.Height - 24 - 16),
															  new PointF(this.box.Width - 17, this.box.Height - 24 - 16)});

			m_scrolling.GoLeftScrollRect = new RectangleF(0, this.box.Height - 24, 24, 24);
			g.FillRectangle(vScrollBrush, m_scrolling.GoLeftScrollRect);
			g.DrawRectangle(outerBorderPen, m_scrolling.GoLeftScrollRect.X, m_scrolling.GoLeftScrollRect.Y, 
				m_scrolling.GoLeftScrollRect.Width, m_scrolling.GoLeftScrollRect.Height);
			g.FillPolygon(fillBrush, new PointF[3]{new PointF(6F, this.box.Height - 12.5f),
															  new PointF(16, this.box.Height - 17),
															  new PointF(16, this.box.Height - 8)});

			m_scrolling.GoRightScrollRect = new RectangleF(this.box.Width - 24 - 24, this.box.Height - 24, 24, 24);
			g.FillRectangle(vScrollBrush, m_scrolling.GoRightScrollRect);
			g.DrawRectangle(outerBorderPen, m_scrolling.GoRightScrollRect.X, m_scrolling.GoRightScrollRect.Y, 
				m_scrolling.GoRightScrollRect.Width, m_scrolling.GoRightScrollRect.Height);
			g.FillPolygon(fillBrush, new PointF[3]{new PointF(this.box.Width - 24 - 6F, this.box.Height - 12.5f),
															  new PointF(this.box.Width - 24 - 16, this.box.Height - 17),
															  new PointF(this.box.Width - 24 - 16, this.box.Height - 8)});
		}
		#endregion
		#endregion		
		
		#region MENU
		#region expressionMenu_Popup
		/// <summary>
		/// Evaluates the selected text, or the whole code when nothing is selected, against the
		/// relative variable. It shows the result as expression text in the first menu item when
		/// the context menu opens; evaluation errors and values that cannot be formatted appear in
		/// brackets instead.
		/// </summary>
		private void expressionMenu_Popup(object sender, EventArgs e)
		{
			string code = null;
			if (this.SelectedText != null && this.SelectedText != "")
				code = this.SelectedText;
			else
				code = Code;
			object result;
			IVariable relativeVariable;
			try
			{
				
				m_calculator.ResetBuffer();
				relativeVariable = m_calculator.Variable(m_relativeVariableName);
				result = m_calculator.Compute(code, relativeVariable);				
			}
			catch (Exception exc)
			{
				previewMenuItem.Visible = true;
				previewMenuItem.Text = "[calculation error: " + exc.Message + "]";
				return;
			}
			// GetResultAsCode returns null for value types it cannot print, which shows as
			// "[unparsable value]".
			string resultString = GetResultAsCode(result);
			if (resultString == null)
			{
				previewMenuItem.Visible = true;
				previewMenuItem.Text = "[unparsable value]";
				return;
			}
			else
			{
				previewMenuItem.Visible = true;
				previewMenuItem.Text = resultString;
			}
		}
		#endregion

		#region GetQuarinoType
		/// <summary>
		/// Turns a CLR type name into the name shown in the property type label: "Single" and
		/// "Int32" both become "Number". Unknown names pass through unchanged.
		/// </summary>
		public static string GetQuarinoType(string declaringType)
		{
			if (declaringType == "PointF")
				return "Point";
			if (declaringType == "Single")
				return "Number";
			if (declaringType == "RectangleF")
				return "Rectangle";
			if (declaringType == "Bitmap")
				return "Image";
			if (declaringType == "Int32")
				return "Number";
			if (declaringType == "PointElement[]")
				return "PointVariables";
			if (declaringType == "QuarinoBrush")
				return "Brush";
			return declaringType;
		}
		#endregion

		#region GetResult
		/// <summary>
		/// Formats a computed value as expression source with ';' between arguments, using
		/// current-culture "F" formatting with two decimals. Numbers are tested first, so 3.14159
		/// becomes "3.14" where the decimal mark is '.'. A Color becomes "Color(255;10;20;30)" in
		/// A, R, G, B order, and only solid brushes can be printed. Other types return null.
		/// </summary>
		public static string GetResultAsCode(object value)
		{
			if (Information.IsNumeric(value))
			{
				float n = System.Convert.ToSingle(value);				
				return n.ToString("F");
			}
			if (value is System.Drawing.Color)
			{
				System.Drawing.Color c = ((System.Drawing.Color) value);
				return "Color(" +
					c.A.ToString() + ";" +
					c.R.ToString() + ";" +
					c.G.ToString() + ";" +
					c.B.ToString() + ")";
			}
			if (value is System.Drawing.Pen)
			{
				System.Drawing.Pen pen = ((System.Drawing.Pen) value);
				return "Pen(" + GetResultAsCode(pen.Color) + ";" + pen.Width + ")";
			}
			if (value is QuarinoBrush)
			{
				QuarinoBrush brush = ((QuarinoBrush) value);
				Brush gdiBrush = brush.ToGdiBrush();
				if (gdiBrush is System.Drawing.SolidBrush)
				{
					return "SolidBrush(" + GetResultAsCode(((SolidBrush) gdiBrush).Color) + ")";
				}
                return null;
			}
			if (value is System.Drawing.PointF)
			{				
				System.Drawing.PointF p = ((System.Drawing.PointF) value);
				return PointToCode(p);
			}
			if (value is System.Drawing.RectangleF)
			{
				System.Drawing.RectangleF r = ((System.Drawing.RectangleF) value);
				// Rounding to five decimals happens before "F" cuts the text to two.
				r.X = (float) System.Math.Round(r.X, 5);
				r.Y = (float) System.Math.Round(r.Y, 5);
				r.Width = (float) System.Math.Round(r.Width, 5);				
				r.Height = (float) System.Math.Round(r.Height, 5);
				return "Rectangle(" +
					r.X.ToString("F") + ";" +
					r.Y.ToString("F") + ";" +
					r.Width.ToString("F") + ";" +
					r.Height.ToString("F") + ")";
			}
			if (value is PointCollection)
			{
				string PointCollectionString = "PointCollection(";
				
				System.Drawing.PointF[] points = ((PointCollection) value).GetPoints();
				string[] pointStrings = new string[points.Length];
				int i = 0;
				foreach (System.Drawing.PointF p in points)
				{
					pointStrings[i] = PointToCode(p);
					i++;
				}
				// Fewer than seven points are put one per line with ";\r\n"; seven or more stay on
				// a single line.
				if (points.Length < 7)
					return PointCollectionString + string.Join(";\r\n", pointStrings) + ")";
				else
					return PointCollectionString + string.Join(";", pointStrings) + ")";
				}
			// Point variables are printed by name, not by coordinates.
			if (value is PointElement[])
			{
				string PointVariablesString = "PointVariables(";
				PointElement[] points = (PointElement[]) value;
				string[] pointStrings = new string[points.Length];
				int i = 0;
				foreach (PointElement p in points)
				{
					pointStrings[i] = p.Name;
					i++;
				}
				if (points.Length < 7)
					return PointVariablesString + string.Join(";\r\n", pointStrings) + ")";
				else
					return PointVariablesString + string.Join(";", pointStrings) + ")";
			}
				
			if (value is string)
			{
				// Inner quotes are doubled, so He said "hi" becomes "He said ""hi""" in quotes.
				string text = "\"" + ((string) value).Replace("\"", "\"\"") + "\"";
				return text;
			}
			return null;
		}
		#endregion

		#region GetResultAsJavascriptCode
		/// <summary>
		/// Same shapes as GetResultAsCode but with ',' separators and the invariant culture, so 1.5
		/// always prints as "1.50" whatever the user's locale. There is no case for PointElement
		/// arrays, so they return null.
		/// </summary>
		public static string GetResultAsJavascriptCode(object value)
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
			if (Information.IsNumeric(value))
			{
				float n = System.Convert.ToSingle(value);				
				return n.ToString("F", culture);
			}
			if (value is System.Drawing.Color)
			{
				System.Drawing.Color c = ((System.Drawing.Color) value);
				return "Color(" +
					c.A.ToString(culture) + "," +
					c.R.ToString(culture) + "," +
					c.G.ToString(culture) + "," +
					c.B.ToString(culture) + ")";
			}
			if (value is System.Drawing.Pen)
			{
				System.Drawing.Pen pen = ((System.Drawing.Pen) value);
				return "Pen(" + GetResultAsJavascriptCode(pen.Color) + "," + pen.Width.ToString(culture) + ")";
			}
			if (value is QuarinoBrush)
			{
				QuarinoBrush brush = ((QuarinoBrush) value);								
				Brush gdiBrush = brush.ToGdiBrush();
				if (gdiBrush is System.Drawing.SolidBrush)
				{
					return "SolidBrush(" + GetResultAsJavascriptCode(((SolidBrush) gdiBrush).Color) + ")";
				}
				return null;
			}

			if (value is System.Drawing.PointF)
			{				
				System.Drawing.PointF p = ((System.Drawing.PointF) value);
				return PointToJavascriptCode(p);
			}
			if (value is System.Drawing.RectangleF)
			{
				System.Drawing.RectangleF r = ((System.Drawing.RectangleF) value);
				r.X = (float) System.Math.Round(r.X, 5);
				r.Y = (float) System.Math.Round(r.Y, 5);
				r.Width = (float) System.Math.Round(r.Width, 5);				
				r.Height = (float) System.Math.Round(r.Height, 5);
				return "Rectangle(" +
					r.X.ToString("F", culture) + "," +
					r.Y.ToString("F", culture) + "," +
					r.Width.ToString("F", culture) + "," +
					r.Height.ToString("F", culture) + ")";
			}
			if (value is PointCollection)
			{
				string PointCollectionString = "PointCollection(";
				
				System.Drawing.PointF[] points = ((PointCollection) value).GetPoints();
				string[] pointStrings = new string[points.Length];
				int i = 0;
				foreach (System.Drawing.PointF p in points)
				{
					pointStrings[i] = PointToJavascriptCode(p);
					i++;
				}
				if (points.Length < 7)
					return PointCollectionString + string.Join(",\r\n", pointStrings) + ")";
				else
					return PointCollectionString + string.Join(",", pointStrings) + ")";
			}			
			if (value is string)
			{
				string text = "\"" + ((string) value).Replace("\"", "\"\"") + "\"";
				return text;
			}
			return null;
		}
		#endregion
		#region PointToJavascriptCode
		static string PointToJavascriptCode(System.Drawing.PointF p)
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
			return "Point(" + p.X.ToString("F", culture) + "," + p.Y.ToString("F", culture) + ")";
		}
		#endregion
		#region PointToCode
		static string PointToCode(System.Drawing.PointF p)
		{
			return "Point(" + p.X.ToString("F") + ";" + p.Y.ToString("F") + ")";
		}
		#endregion
		#region previewMenuItem_Click
		/// <summary>
		/// Copies the preview text, including a bracketed error message, to the clipboard.
		/// </summary>
		private void previewMenuItem_Click(object sender, EventArgs e)
		{
			Clipboard.SetDataObject(previewMenuItem.Text);
		}
		#endregion
		#endregion

		#region OTHER METHODS
		#region LineUp
		/// <summary>
		/// Re-indents every line with four spaces per '(' left open by the lines above it, after
		/// trimming. Lines "Max(", "a;" and "b)" become "Max(", "    a;", "    b)", because the
		/// count is 1 before the third line and drops to 0 after its ')'. The cursor column is
		/// shifted by the added indentation and then clamped.
		/// </summary>
		public void LineUp()
		{
			string[] lines = new string[m_doc.Lines.Count];
			m_doc.Lines.CopyTo(lines, 0);
			int brackets = 0;
			for (int i = 0; i <= lines.Length - 1; i++)
			{
				string lineText = lines[i];
				int oldLength = lineText.Length;
				lineText = lineText.Trim();
				if (lineText != "")
				{
					// Blank lines stay empty and get no indentation.
					for (int j = 0; j <= brackets - 1; j++)
					{
						lineText = "    " + lineText;
					}
				}
				lines[i] = lineText;
				// Only growth moves the cursor; when trimming shortens the line the column is left
				// alone and clamped at the end.
				if (m_doc.Row == i)
					m_doc.Column += System.Math.Max(lineText.Length - oldLength, 0);
				for (int j = 0; j <= lineText.Length - 1; j++)
				{
					if (lineText[j] == '(')
						brackets += 1;
					else if (lineText[j] == ')')
						brackets -= 1;
				}
				// The count is floored at 0 after each line, so a stray ')' cannot produce
				// negative indentation for later lines.
				brackets = System.Math.Max(0, brackets);
 			}
			m_doc.Lines.Clear();
			m_doc.Lines.AddRange(lines);
			// The rebuilt lines may be shorter, so the cursor is clamped to a valid row and
			// column.
			m_doc.Row = System.Math.Max(0, System.Math.Min(m_doc.Lines.Count - 1, m_doc.Row));
			m_doc.Column = System.Math.Max(0, System.Math.Min(((string) m_doc.Lines[m_doc.Row]).Length, m_doc.Column));
		}
		#endregion
		#endregion

		#region codeToolBar_ButtonClick
		/// <summary>
		/// Dispatches the four toolbar buttons by identity under the editor lock. Each successful
		/// action toggles docLabel between SUCCEED and SUCCESS, so a repeated success still changes
		/// the visible text.
		/// </summary>
		private void codeToolBar_ButtonClick(object sender, 
			ToolBarButtonClickEventArgs e)
		{
			lock (m_dummy)   // Use m_dummy as the synchronisation monitor
			{
				if (ReferenceEquals(e.Button, testToolbarButton))
				{
					try
					{
						// Test computes the code with the relative variable as context, then
						// validates it for the key without storing anything.
						IVariable v = m_calculator.Variable(m_relativeVariableName);
						m_calculator.Compute(this.Code, v);
						ExpressionValidationHelper.Validate(m_calculator, m_key, this.Code);
						if (docLabel.Text == Language.Quarino.SUCCEED)
							docLabel.Text = Language.Quarino.SUCCESS;
						else
							docLabel.Text = Language.Quarino.SUCCEED;
					}
					catch (ExpressionException exc)
					{
						docLabel.Text = exc.Message;
						// An ExpressionException gives an offset into the whole text; GetTextPos
						// turns it into a Point (X column, Y row), and the faulty span becomes the
						// selection.
						Point point = m_doc.GetTextPos(exc.Column);
						m_doc.SelectRowStart = point.Y;
						m_doc.SelectColumnStart = point.X;				
						point = m_doc.GetTextPos(exc.Column + exc.Length);
						m_doc.SelectRowEnd = point.Y;
						m_doc.SelectColumnEnd = point.X;				
					}
				}
				else if (ReferenceEquals(e.Button, autoformatToolbarButton))
				{
					// Re-indents when the toggle is in its pushed state after the click.
					if (e.Button.Pushed)
						LineUp();
				}
//  DOC IMPLEMENTATION
				else if (ReferenceEquals(e.Button, docToolbarButton))
				{
					// Looks the token at the cursor up as a function. If it is one, its
					// documentation goes to docLabel and an object browser opens beside this form,
					// searching for that name.
					string lineText = (string) m_doc.Lines[m_doc.Row];				
					int startToken = HelpFunctions.FindStartToken(lineText, m_doc.Column);
					int endToken = HelpFunctions.FindEndToken(lineText, m_doc.Column);
					if (startToken < endToken)
					{
						string token = lineText.Substring(startToken, endToken - startToken);					
						IFunction function = m_calculator.Functions.Item(token);
						if (function != null)
						{
							docLabel.Text = function.Documentation;						
							HelpLib.ObjectBrowserForm browserForm = new HelpLib.ObjectBrowserForm();
							browserForm.ObjectBrowserData = new HelpLib.QuarinoObjectBrowserData();
							browserForm.searchTextBox.Text = token;
							browserForm.StartPosition = FormStartPosition.Manual;
							browserForm.Top = this.Top;
							browserForm.Left = this.Left + this.Width;
							browserForm.Show();
						}
					}
					else
					{
						docLabel.Text = "Click on the function first to show info about parameters. Ex. 'Ab|s'.";
					}
				}
//  ASSIGN IMPLEMENTATION
				else if (ReferenceEquals(e.Button, assignToolbarButton))
				{
					try
					{
						// Assign checks the result type against the key's property, computes the
						// code with the owning variable as context, converts the value and writes
						// it through reflection. Copies taken before and after the write form an
						// undoable change.
						ExpressionValidationHelper.ValidateCompatiblePropertyType(m_calculator, m_key, Code);
						IVariable variable = ExpressionValidationHelper.GetVariable(m_calculator, m_key);
						string property = ExpressionValidationHelper.GetProperty(m_calculator, m_key);
						object val = m_calculator.Compute(Code, variable);
						val = ExpressionValidationHelper.ConvertValue(m_calculator, m_key, val);
						// The copy must be taken before the write so the undo entry holds the old
						// state.
						IVariable oldVariable = variable.Copy();
						// Reflection raises MissingMethodException when no matching setter accepts
						// the value, which the catch below reports.
						variable.GetType().InvokeMember(property, System.Reflection.BindingFlags.SetProperty, null, variable, new object[] {val});
						IVariable newVariable = variable.Copy();
						UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.SET_VALUE + " '" + this.m_key + "'");
						action.AddSubUndo(new ChangeVariableSubUndo(this.m_app, oldVariable, newVariable));
						action.AddSubAction(new RefreshGraphicsSubAction(this.m_app));
						this.m_app.AddUndo(action);
						m_app.RefreshGraphics();
						if (docLabel.Text == Language.Quarino.SUCCEED)
							docLabel.Text = Language.Quarino.SUCCESS;
						else
							docLabel.Text = Language.Quarino.SUCCEED;
					}
					catch (ExpressionException exc)
					{
						{
							// Besides selecting the faulty span, this also moves the cursor to its
							// end.
							docLabel.Text = exc.Message;
							Point point = m_doc.GetTextPos(exc.Column);
							m_doc.SelectRowStart = point.Y;
							m_doc.SelectColumnStart = point.X;				
							point = m_doc.GetTextPos(exc.Column + exc.Length);
							m_doc.SelectRowEnd = point.Y;
							m_doc.SelectColumnEnd = point.X;				
							m_doc.Row = m_doc.SelectRowEnd;
							m_doc.Column = m_doc.SelectColumnEnd;
						}
					}
					catch (MissingMethodException exc)
					{
						docLabel.Text = "Expression result is incompatible with the type of variable property:\r\n" + exc.Message;
					}
					catch 
					{						
					}
				}
			}
		}
		#endregion

		#region UpdateExpression
		/// <summary>
		/// Commits the code to the calculator under the key and records undo; it returns true on
		/// success so OK can close. Blank code removes an existing expression, with undo, or does
		/// nothing. On failure it shows the message and returns false, selecting the faulty span
		/// for expression errors.
		/// </summary>
		public bool UpdateExpression()
		{
			try
			{
				string newExpression = Code;
				string oldExpression = m_calculator.GetExpression(m_key);
				if (newExpression.Trim() == "")
				{
					if (oldExpression != null)
					{
						m_calculator.RemoveExpression(m_key);
						UndoSubUndoListAction action2 = new UndoSubUndoListAction(Language.Quarino.DELETE_EXPRESSION + " '" + m_key + "'");
						action2.AddSubUndo(new DeleteExpressionSubUndo(m_app, m_key, oldExpression));
						action2.AddSubAction(new RefreshVariablesSubAction(m_app));
						this.m_app.AddUndo(action2);
					}
					return true;
				}
				// Substring throws when the key has no '.', and the general catch turns that into
				// a false return with the message shown.
				string variableName = m_key.Substring(0, Key.IndexOf('.'));
				ExpressionValidationHelper.Validate(m_calculator, m_key, newExpression);
				if (m_calculator.ContainsExpression(m_key))
					m_calculator.RemoveExpression(m_key);
				m_calculator.AddExpression(m_key, Code);
				UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.ADD_EXPRESSION + " '" + m_key + "'");
				// The undo entry keeps both the new and the old text; the old one is null when the
				// key had no expression.
				action.AddSubUndo(new AddExpressionSubUndo(m_app, m_key, newExpression, oldExpression));				
				action.AddSubAction(new RefreshSelectedVariableAction(m_app));
				m_app.AddUndo(action);
				if (docLabel.Text == Language.Quarino.SUCCEED)
					docLabel.Text = Language.Quarino.SUCCESS;
				else
					docLabel.Text = Language.Quarino.SUCCEED;
				m_app.VariableSetControl.RefreshData();
				return true;
			}
			catch (ExpressionException exc)
			{
				docLabel.Text = exc.Message;
				Point point = m_doc.GetTextPos(exc.Column);
				m_doc.SelectRowStart = point.Y;
				m_doc.SelectColumnStart = point.X;				
				point = m_doc.GetTextPos(exc.Column + exc.Length);
				m_doc.SelectRowEnd = point.Y;
				m_doc.SelectColumnEnd = point.X;				
				m_doc.Row = m_doc.SelectRowEnd;
				m_doc.Column = m_doc.SelectColumnEnd;
				return false;
			}
			catch (Exception exc)
			{
				docLabel.Text = exc.Message;
				return false;
			}
		}
		#endregion

		#region ProcessKey
		/// <summary>
		/// Applies one typed character. Enter splits the line, Tab types four spaces, a character
		/// accepted by HelpFunctions.IsSpecialCharacter is inserted, and Backspace deletes left or
		/// joins lines. A selection is removed first for these keys, and Backspace with a selection
		/// only removes it. Re-indenting and scrolling to the cursor follow.
		/// </summary>
		public void ProcessKey(char c)
		{			
			if (m_doc.SelectRowEnd != -1 
				&& (c == (char)8 || c == (char)13 || HelpFunctions.IsSpecialCharacter(c)))
			{
				RemoveSelection();
				if (c == (char)8)
				{
					ShowCursor();
					return;
				}
			}
			if (c == (char)13)
			{
				// Splitting "abcd" at column 2 leaves "ab" and puts "cd" on a new line below, with
				// the cursor at its start.
				string firstLine = (string) m_doc.Lines[m_doc.Row];
				string secondLine = firstLine.Substring(m_doc.Column);
				firstLine = firstLine.Substring(0, m_doc.Column);
				m_doc.Lines[m_doc.Row] = firstLine;
				m_doc.Lines.Insert(m_doc.Row + 1, secondLine);
				m_doc.Row += 1;
				m_doc.Column = 0;				
			}
			else if (c == (char) 9)
			{
				// Tab recurses four times with a space, so each space also runs re-indenting and
				// ShowCursor.
				ProcessKey(' ');
				ProcessKey(' ');
				ProcessKey(' ');
				ProcessKey(' ');			
				return;
			}
			else if (HelpFunctions.IsSpecialCharacter(c))
			{
				string lineText = (string) m_doc.Lines[m_doc.Row];
				lineText = lineText.Substring(0, m_doc.Column) + c + lineText.Substring(m_doc.Column);
				m_doc.Lines[m_doc.Row] = lineText;
				m_doc.Column += 1;
			}
			else if (c == (char)8)
			{
				string lineText = (string) m_doc.Lines[m_doc.Row];
				// At column 0 the line is appended to the previous one and the cursor lands at the
				// old end of that line: "ab" and "cd" with the cursor at (row 1, column 0) become
				// "abcd" with the cursor at column 2. Row 0 column 0 does nothing.
				if (m_doc.Column == 0)
				{
					if (m_doc.Row != 0)
					{						
						m_doc.Lines.RemoveAt(m_doc.Row);
						m_doc.Row -= 1;
						m_doc.Column = ((string) m_doc.Lines[m_doc.Row]).Length;
						m_doc.Lines[m_doc.Row] = (string) m_doc.Lines[m_doc.Row] + lineText;
					}
				}
				else
				{
					lineText = lineText.Substring(0, m_doc.Column - 1) + lineText.Substring(m_doc.Column);
					m_doc.Lines[m_doc.Row] = lineText;
					m_doc.Column -= 1;
				}
			}
			
			if (autoformatToolbarButton.Pushed)
				LineUp();
			ShowCursor();
		}
		#endregion
		#region ShowCursor
		/// <summary>
		/// Scrolls as little as needed to bring the cursor into view, then clamps both offsets to
		/// the content. With 13 visible rows, Row 20 and VScroll 0, the offset becomes min(20,
		/// max(8, 0)) = 8, showing rows 8 to 20; Row 3 with VScroll 8 gives 3.
		/// </summary>
		void ShowCursor()
		{
			int lineCount2 = (int) Math.Floor((float) (this.box.Height - 24 - m_offsetY)/((float) TEXT_HEIGHT));
			m_scrolling.VScrollValue = Math.Min(m_doc.Row, Math.Max(m_doc.Row - lineCount2 + 1, m_scrolling.VScrollValue));
			int colCount2 = (int) Math.Floor((float) (this.box.Width - m_offsetX - 24)/((float) TEXT_WIDTH));			
			m_scrolling.HScrollValue = Math.Min(m_doc.Column, Math.Max(m_doc.Column - colCount2 + 1, m_scrolling.HScrollValue));
			int maxColumnLength = m_doc.GetMaxColumnLength();
			lineCount2 = (int) Math.Floor((float) (this.box.Height - 24 - m_offsetY)/((float) TEXT_HEIGHT));
			// Clamping keeps the view from scrolling past the longest line or the last row, and
			// never below 0.
			m_scrolling.HScrollValue = Math.Max(Math.Min(maxColumnLength - colCount2, m_scrolling.HScrollValue), 0);
			m_scrolling.VScrollValue = Math.Max(Math.Min(m_doc.Lines.Count - lineCount2, m_scrolling.VScrollValue), 0);
		}
		#endregion
		#region Events
		#region ExpressionCodeForm_KeyPress
		/// <summary>
		/// KeyPreview is set, so the form receives typed characters even while a toolbar or button
		/// has focus.
		/// </summary>
		private void ExpressionCodeForm_KeyPress(object sender,
			System.Windows.Forms.KeyPressEventArgs e)
		{
			lock (m_dummy)   // Use m_dummy as the synchronisation monitor
			{
				ProcessKey(e.KeyChar);
			}
		}
		#endregion

		#region ExpressionCodeForm_KeyDown
		/// <summary>
		/// Handles navigation, selection and shortcuts. Keys are ignored while a selection drag is
		/// running, and every key is marked handled at the end. Shift is tracked through KeyDown
		/// and KeyUp in m_interaction rather than from the event.
		/// </summary>
		private void ExpressionCodeForm_KeyDown(object sender, KeyEventArgs e)
		{
			lock (m_dummy)   // Use m_dummy as the synchronisation monitor
			{
				if (m_interaction.Dragging)
				{					
					e.Handled = true;
					return;
				}
				if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey)
				{
					m_interaction.ShiftDown = true;
				}
				if (e.KeyCode == System.Windows.Forms.Keys.Left)
				{			
					// Without Shift, Left wraps to the end of the previous line, clears the
					// selection and forgets WantedColumn.
					if (!m_interaction.ShiftDown)
					{
						if (m_doc.Column == 0)
						{
							if (m_doc.Row != 0)
							{
								m_doc.Row -= 1;
								string lineText = (string) m_doc.Lines[m_doc.Row];
								m_doc.Column = lineText.Length;
							}
						}
						else
							m_doc.Column = m_doc.Column - 1;
						m_interaction.WantedColumn = -1;					
						m_lastNavigateDownTime = Environment.TickCount;
						m_doc.SelectRowStart = -1;
						m_doc.SelectRowEnd = -1;
						m_doc.SelectColumnStart = -1;
						m_doc.SelectColumnEnd = -1;
					}
					else if (m_doc.Column > 0)
					{
						// With Shift, the selection grows one column to the left within the
						// current line, starting from the cursor when none exists, and the cursor
						// follows the selection end. It does not wrap at column 0.
						if (m_doc.SelectRowEnd == -1)
						{
							m_doc.SelectRowStart = m_doc.Row;
							m_doc.SelectColumnStart = m_doc.Column;				
						}
						m_doc.SelectRowEnd = m_doc.Row;					
						m_doc.SelectColumnEnd = m_doc.Column - 1;

						m_doc.Row = m_doc.SelectRowEnd;
						m_doc.Column = m_doc.SelectColumnEnd;					
					}				
				}
				else if (e.KeyValue == (int) System.Windows.Forms.Keys.Right)
				{					
					if (!m_interaction.ShiftDown)
					{
						// Right without Shift wraps to the start of the next line, except on the
						// last line.
						string lineText = (string) m_doc.Lines[m_doc.Row];
						if (m_doc.Column == lineText.Length)
						{
							if (m_doc.Row != m_doc.Lines.Count - 1)
							{
								m_doc.Column = 0;
								m_doc.Row += 1;
							}
						}
						else
							m_doc.Column = m_doc.Column + 1;
						m_interaction.WantedColumn = -1;					
						m_lastNavigateDownTime = Environment.TickCount;
						m_doc.SelectRowStart = -1;
						m_doc.SelectRowEnd = -1;
						m_doc.SelectColumnStart = -1;
						m_doc.SelectColumnEnd = -1;
					}
					else
					{
						string lineText = (string) m_doc.Lines[m_doc.Row];
						if (m_doc.Column <  lineText.Length)
						{
							if (m_doc.SelectRowEnd == -1)
							{
								m_doc.SelectRowStart = m_doc.Row;
								m_doc.SelectColumnStart = m_doc.Column;				
							}
							m_doc.SelectRowEnd = m_doc.Row;					
							m_doc.SelectColumnEnd = m_doc.Column + 1;

							m_doc.Row = m_doc.SelectRowEnd;
							m_doc.Column = m_doc.SelectColumnEnd;					
						}
					}				
				}
				else if (e.KeyValue == (int) System.Windows.Forms.Keys.Up)
				{
					if (m_doc.Row != 0)
					{
						m_doc.Row -= 1;
						// WantedColumn keeps the column across short lines: from column 10, moving
						// up to a 4-character line gives 4, and moving again to a 12-character
						// line returns to 10. Up and Down always clear the selection.
						if (m_interaction.WantedColumn == -1)
							m_interaction.WantedColumn = m_doc.Column;
						m_doc.Column = Math.Min(m_interaction.WantedColumn, ((string) m_doc.Lines[m_doc.Row]).Length);
					}
					m_lastNavigateDownTime = Environment.TickCount;
					m_doc.SelectRowStart = -1;
					m_doc.SelectRowEnd = -1;
					m_doc.SelectColumnStart = -1;
					m_doc.SelectColumnEnd = -1;
				}
				else if (e.KeyValue == (int) System.Windows.Forms.Keys.Down)
				{
					if (m_doc.Row != m_doc.Lines.Count - 1)
					{
						m_doc.Row += 1;
						if (m_interaction.WantedColumn == -1)
							m_interaction.WantedColumn = m_doc.Column;
						m_doc.Column = Math.Min(m_interaction.WantedColumn, 
							((string) m_doc.Lines[m_doc.Row]).Length);
					}
					m_lastNavigateDownTime = Environment.TickCount;
					m_doc.SelectRowStart = -1;
					m_doc.SelectRowEnd = -1;
					m_doc.SelectColumnStart = -1;
					m_doc.SelectColumnEnd = -1;
				}
				else if (e.KeyCode == System.Windows.Forms.Keys.End)
				{
					// End and Home only move the column; they leave the selection and WantedColumn
					// unchanged.
					m_doc.Column = ((string) m_doc.Lines[m_doc.Row]).Length;
				}
				else if (e.KeyCode == System.Windows.Forms.Keys.Home)
				{
					m_doc.Column = 0;
				}
				// Ctrl+A selects from the start of the first line to the end of the last and puts
				// the cursor at the end.
				if (e.KeyValue == 65 && e.Control)
				{
					m_doc.SelectRowStart = 0;
					m_doc.SelectColumnStart = 0;
					m_doc.SelectRowEnd = m_doc.Lines.Count - 1;
					m_doc.SelectColumnEnd = ((string) m_doc.Lines[m_doc.Lines.Count - 1]).Length;
					m_doc.Row = m_doc.SelectRowEnd;
					m_doc.Column = m_doc.SelectColumnEnd;
				}
					// Paste?
				else if (e.KeyValue == 86 && e.Control)
				{
					PasteSelectedText();
				}
					// Cut?
				else if (e.KeyValue == 88 || e.KeyValue == 67)
				{
					// Key 88 (X) cuts and 67 (C) copies, both only with Ctrl.
					if (e.Control)				
						CopySelectedText(e.KeyValue == 88);
				}
				if (e.KeyValue == (int) System.Windows.Forms.Keys.Delete)
				{
					// Delete without a selection removes the character under the cursor, or at the
					// line end joins the next line onto this one.
					if (m_doc.SelectRowEnd == -1)
					{
						string lineText = (string) m_doc.Lines[m_doc.Row];
						if (m_doc.Column >= lineText.Length)
						{
							if (m_doc.Row < m_doc.Lines.Count - 1)
							{
								string nextLineText = (string) m_doc.Lines[m_doc.Row + 1];
								m_doc.Lines.RemoveAt(m_doc.Row + 1);
								m_doc.Lines[m_doc.Row] = lineText + nextLineText;
							}
						}
						else
						{
							m_doc.Lines[m_doc.Row] = lineText.Substring(0, m_doc.Column) + 
								lineText.Substring(m_doc.Column + 1);
						}
					}
					else
					{
						RemoveSelection();
					}
				}
				// Scrolls to the cursor after every key, and marks the key handled even when no
				// branch acted on it.
				ShowCursor();
				e.Handled = true;
			}
		}
		#endregion

		#region PasteSelectedText
		/// <summary>
		/// Replaces any selection with the clipboard text, converted to text where possible. The
		/// cursor moves to the end position InsertText returns, with X as column and Y as row.
		/// </summary>
		public void PasteSelectedText()
		{
			IDataObject data = Clipboard.GetDataObject();
			if (data.GetDataPresent(DataFormats.Text, true))
			{
				if (m_doc.SelectRowEnd != -1)
					RemoveSelection();
                string text = (string) data.GetData(DataFormats.Text, true);
				Point point = m_doc.InsertText(text, m_doc.Row, m_doc.Column);
				m_doc.Row = point.Y;
				m_doc.Column = point.X;
			}
		}
		#endregion

		#region box_MouseUp
		/// <summary>
		/// Ends scroll repetition and finishes a press in the text area by moving the cursor to the
		/// release point. A selection with equal corners, such as a plain click, is cleared. When a
		/// drag drops outside the selected text, the text is moved there; a drop inside it within
		/// 0.7 s of the press counts as a click and clears the selection.
		/// </summary>
		private void box_MouseUp(object sender, 
			System.Windows.Forms.MouseEventArgs e)
		{
			lock (m_dummy)   // Use m_dummy as the synchronisation monitor
			{
				m_scrollBarAction.StopAction();
				if (m_interaction.MouseDown)
				{
					m_doc.Row = Math.Max(Math.Min(this.m_doc.Lines.Count - 1, TextRow(e.Y)), 0);
					m_doc.Column = Math.Max(Math.Min(((string) m_doc.Lines[m_doc.Row]).Length, TextColumn(e.X)), 0);
					if (m_doc.SelectColumnStart == m_doc.SelectColumnEnd
						&& m_doc.SelectRowStart == m_doc.SelectRowEnd)
					{
						m_doc.SelectRowStart = -1;
						m_doc.SelectColumnStart = -1;
						m_doc.SelectRowEnd = -1;
						m_doc.SelectColumnEnd = -1;
					}
					if (m_interaction.Dragging && m_doc.SelectRowEnd != -1)
					{
						Rectangle[] selectRects = m_doc.GetSelectedText();
						if (!IsInSelection(m_doc.Row, m_doc.Column, selectRects))
						{
							string[] lines = new string[selectRects.Length];
							for (int i = 0; i <= selectRects.Length - 1; i++)
							{
								Rectangle rect = selectRects[i];
								string line = (string) m_doc.Lines[rect.Y];
								lines[i] = line.Substring(rect.X, rect.Width);
							}
							// RemoveSelection shifts Row and Column to allow for deleted text that
							// lay before the drop point, so the text is inserted at the same place
							// in what remains.
							RemoveSelection();
							m_doc.InsertText(lines, m_doc.Row, m_doc.Column);
							// The moved text becomes the new selection so it stays highlighted at
							// its new place.
							m_doc.SelectRowStart = m_doc.Row;
							m_doc.SelectRowEnd = m_doc.Row + lines.Length - 1;
							m_doc.SelectColumnStart = m_doc.Column;
							m_doc.SelectColumnEnd = Math.Min(lines[lines.Length - 1].Length + m_doc.Column, 
								((string) m_doc.Lines[m_doc.SelectRowEnd]).Length);
						}
						else if (DateTime.Now.Subtract(m_mouseDownTime).TotalSeconds < 0.7)
						{
							m_doc.SelectRowStart = -1;
							m_doc.SelectColumnStart = -1;
							m_doc.SelectRowEnd = -1;
							m_doc.SelectColumnEnd = -1;							
						}
					}
					m_interaction.Dragging = false;
					m_interaction.MouseDown = false;
				}
				m_scrolling.DragVScroll = false;
				m_scrolling.DragHScroll = false;
			}
		}
		#endregion

		#region box_MouseDown
		/// <summary>
		/// Hit-tests in a fixed order. Arrows come first and step once at once, then the thumbs
		/// start a drag, then the track areas beside a thumb scroll a page. Only then is the click
		/// treated as text: Shift-click extends the selection, a press inside it starts a drag, a
		/// press in the popup picks an entry, and anything else anchors a new selection.
		/// </summary>
		private void box_MouseDown(object sender, 
			System.Windows.Forms.MouseEventArgs e)
		{
			lock (m_dummy)   // Use m_dummy as the synchronisation monitor
			{
				if (e.X > m_scrolling.GoDownScrollRect.X)
				{
					if (e.Y > m_scrolling.GoDownScrollRect.Y)
					{
						if (e.X < m_scrolling.GoDownScrollRect.X + m_scrolling.GoDownScrollRect.Width)
						{
							if (e.Y < m_scrolling.GoDownScrollRect.Y + m_scrolling.GoDownScrollRect.Height)
							{
								// The immediate step here is followed, after 800 ms, by the
								// repeats of m_scrollBarAction.
								if (this.CanGoDown)
								{
									m_scrolling.VScrollValue += 1;
									m_scrollBarAction.StartAction(ScrollBarAction.ACTION.GO_DOWN);
								}
								return;
							}
						}
					}
				}
				if (e.X > m_scrolling.GoUpScrollRect.X)
				{
					if (e.Y > m_scrolling.GoUpScrollRect.Y)
					{
						if (e.X < m_scrolling.GoUpScrollRect.X + m_scrolling.GoUpScrollRect.Width)
						{
							if (e.Y < m_scrolling.GoUpScrollRect.Y + m_scrolling.GoUpScrollRect.Height)
							{
								if (this.CanGoUp)
								{
									m_scrolling.VScrollValue -= 1;
									m_scrollBarAction.StartAction(ScrollBarAction.ACTION.GO_UP);
								}
								return;
							}
						}
					}
				}
				if (e.X > m_scrolling.GoLeftScrollRect.X)
				{
					if (e.Y > m_scrolling.GoLeftScrollRect.Y)
					{
						if (e.X < m_scrolling.GoLeftScrollRect.X + m_scrolling.GoLeftScrollRect.Width)
						{
							if (e.Y < m_scrolling.GoLeftScrollRect.Y + m_scrolling.GoLeftScrollRect.Height)
							{
								if (CanGoLeft)
								{
									m_scrolling.HScrollValue -= 1;
									m_scrollBarAction.StartAction(ScrollBarAction.ACTION.GO_LEFT);
								}
								return;
							}
						}
					}
				}
				if (e.X > m_scrolling.GoRightScrollRect.X)
				{
					if (e.Y > m_scrolling.GoRightScrollRect.Y)
					{
						if (e.X < m_scrolling.GoRightScrollRect.X + m_scrolling.GoRightScrollRect.Width)
						{
							if (e.Y < m_scrolling.GoRightScrollRect.Y + m_scrolling.GoRightScrollRect.Height)
							{
								if (CanGoRight)
								{
									m_scrolling.HScrollValue += 1;
									m_scrollBarAction.StartAction(ScrollBarAction.ACTION.GO_RIGHT);
								}
								return;
							}
						}
					}
				}

				if (e.X >= m_scrolling.CurrentVScrollRect.X)
				{
					if (e.Y >= m_scrolling.CurrentVScrollRect.Y)
					{
						if (e.X <= m_scrolling.CurrentVScrollRect.X + m_scrolling.CurrentVScrollRect.Width)
						{
							if (e.Y <= m_scrolling.CurrentVScrollRect.Y + m_scrolling.CurrentVScrollRect.Height)
							{
								// The press point and the thumb's top are kept so box_MouseMove
								// can move the thumb by the mouse's offset from them.
								m_scrolling.DragVScrollPos = new Point(e.X, e.Y);					
								m_scrolling.DragVScrollY = m_scrolling.CurrentVScrollRect.Y;
								m_scrolling.DragVScroll = true;							
								return;
							}
						}
					}
				}
				if (e.X >= m_scrolling.CurrentHScrollRect.X)
				{
					if (e.Y >= m_scrolling.CurrentHScrollRect.Y)
					{
						if (e.X <= m_scrolling.CurrentHScrollRect.X + m_scrolling.CurrentHScrollRect.Width)
						{
							if (e.Y <= m_scrolling.CurrentHScrollRect.Y + m_scrolling.CurrentHScrollRect.Height)
							{
								m_scrolling.DragHScrollPos = new Point(e.X, e.Y);					
								m_scrolling.DragHScrollX = m_scrolling.CurrentHScrollRect.X;
								m_scrolling.DragHScroll = true;				
								return;
							}
						}
					}
				}

				if (e.X >= m_scrolling.GoUpScrollRect.X)
				{
					if (e.Y >= m_scrolling.GoUpScrollRect.Y)
					{
						if (e.X <= m_scrolling.CurrentVScrollRect.X + m_scrolling.CurrentVScrollRect.Width)
						{
							if (e.Y <= m_scrolling.CurrentVScrollRect.Y)
							{
								// The arrows are tested earlier, so this area is the track above
								// the thumb; it scrolls up by one screen of rows, stopping at 0.
								int visibleLines = (int) Math.Floor((float) (this.box.Height - 24 - m_offsetY)/((float) TEXT_HEIGHT));
								m_scrolling.VScrollValue = Math.Max(0, m_scrolling.VScrollValue - visibleLines);
								return;
							}
						}
					}
				}
				if (e.X >= m_scrolling.CurrentVScrollRect.X)
				{
					if (e.Y >= m_scrolling.CurrentVScrollRect.Y)
					{
						if (e.X <= m_scrolling.GoDownScrollRect.X + m_scrolling.GoDownScrollRect.Width)
						{
							if (e.Y <= m_scrolling.GoDownScrollRect.Y)
							{
								int visibleLines = (int) Math.Floor((float) (this.box.Height - 24 - m_offsetY)/((float) TEXT_HEIGHT));
								// Pages down by one screen; the upper bound may be negative for a
								// short document, and DrawScrollbars clamps it to 0 on the next
								// paint.
								m_scrolling.VScrollValue = Math.Min(m_doc.Lines.Count - visibleLines, m_scrolling.VScrollValue + visibleLines);
								return;
							}
						}
					}
				}
				if (e.X >= m_scrolling.GoLeftScrollRect.X + m_scrolling.GoLeftScrollRect.Width)
				{
					if (e.Y >= m_scrolling.GoLeftScrollRect.Y)
					{
						if (e.X <= m_scrolling.CurrentHScrollRect.X)
						{
							if (e.Y <= m_scrolling.CurrentHScrollRect.Y + m_scrolling.CurrentHScrollRect.Height)
							{
								// The track left of the horizontal thumb scrolls left by one
								// screen of columns, stopping at 0.
								int visibleColumns = (int) Math.Floor((float) (this.box.Width - m_offsetX - 24)/((float) TEXT_WIDTH));
								m_scrolling.HScrollValue = Math.Max(0, m_scrolling.HScrollValue - visibleColumns);
								return;
							}
						}
					}
				}
				if (e.X >= m_scrolling.CurrentHScrollRect.X + m_scrolling.CurrentHScrollRect.Width)
				{
					if (e.Y >= m_scrolling.CurrentHScrollRect.Y)
					{
						if (e.X <= m_scrolling.GoRightScrollRect.X)
						{
							if (e.Y <= m_scrolling.GoRightScrollRect.Y + m_scrolling.GoRightScrollRect.Height)
							{
								int colCount2 = (int) Math.Floor((float) (this.box.Width - m_offsetX - 24)/((float) TEXT_WIDTH));
								int maxColumnLength = m_doc.GetMaxColumnLength();
								// The track right of the thumb pages right only when there is
								// text; with an empty document the click falls through to the text
								// area.
								if (maxColumnLength != 0)
								{									
									m_scrolling.HScrollValue = Math.Min(maxColumnLength - colCount2, 
										m_scrolling.HScrollValue + colCount2);
									return;
								}
							}
						}
					}
				}
				
				if (m_interaction.ShiftDown)
				{
					// Shift-click anchors at the cursor when no selection exists and moves the end
					// to the clicked cell, clamped to the document; the cursor itself stays.
					if (m_doc.SelectRowStart == -1)
					{
						m_doc.SelectRowStart = m_doc.Row;
						m_doc.SelectColumnStart = m_doc.Column;
					}
					m_doc.SelectRowEnd = Math.Max(Math.Min(this.m_doc.Lines.Count - 1, TextRow(e.Y)), 0);
					m_doc.SelectColumnEnd = Math.Max(Math.Min(((string) m_doc.Lines[m_doc.SelectRowEnd]).Length, TextColumn(e.X)), 0);
				}
				else
				{
					// Stored for the 0.7 s click-versus-drag test in box_MouseUp.
					m_mouseDownTime = DateTime.Now;
					Rectangle[] selectRects = m_doc.GetSelectedText();
					if (selectRects != null)
					{
						int selectRow = TextRow(e.Y);
						int selectColumn = TextColumn(e.X);
						if (IsInSelection(selectRow, selectColumn, selectRects))
						{
							m_interaction.Dragging = true;
							m_interaction.MouseDown = true;
							return;
						}
					}
					else if (m_suggestionDisplayed && e.X > m_currentSuggestionRect.X && e.Y > m_currentSuggestionRect.Y
						&& e.X < m_currentSuggestionRect.X + m_currentSuggestionRect.Width
						&& e.Y < m_currentSuggestionRect.Y + m_currentSuggestionRect.Height)
					{						
						// Reverses the popup's row layout: with Row 4 and first shown entry 3, a
						// click on text row 6 gives 3+(6-1)-4 = 4, the second entry shown.
						int index = m_currentSuggestionIndex + (TextRow(e.Y) - 1) - m_doc.Row;
						// Clicking the entry already chosen does not insert it again.
						if (index != m_selectedSuggestionIndex && index <= m_suggestionList.Count - 1)
						{
							SuggestListItem item = (SuggestListItem) m_suggestionList[index];
							string lineText = (string) m_doc.Lines[m_doc.Row];
							int startToken = HelpFunctions.FindStartToken(lineText, m_doc.Column);
							int endToken = HelpFunctions.FindEndToken(lineText, m_doc.Column);
							// The partial token is cut out first and the chosen name is inserted
							// at its start.
							m_doc.Lines[m_doc.Row] = lineText.Substring(0, startToken) + lineText.Substring(endToken);
							if (item.ItemType ==  SuggestListItem.ITEM_TYPE.FUNCTION)
							{								
								Point pos;																
								// A function gets a '(' unless one already follows the token, so
								// "Ab" becomes "Abs(" but "Ab(x)" becomes "Abs(x)".
								if (endToken <= lineText.Length-1 && lineText[endToken] == '(')
									pos = m_doc.InsertText(item.Name, m_doc.Row, startToken);
								else
									pos = m_doc.InsertText(item.Name + "(", m_doc.Row, startToken);
								m_doc.Column = pos.X;
							}
							else if (item.ItemType == SuggestListItem.ITEM_TYPE.VARIABLE)
							{								
								Point pos = m_doc.InsertText(item.Name, m_doc.Row, startToken);
								m_doc.Column = pos.X;
							}
							else if (item.ItemType == SuggestListItem.ITEM_TYPE.PROPERTY)
							{
								// The variable part before the first dot is kept and the rest
								// replaced, so "Shape.Wi" becomes "Shape.Width" and ".Wi" becomes
								// ".Width".
								string token = lineText.Substring(startToken, endToken - startToken);
								token = token.Substring(0, token.IndexOf('.'));
								Point pos = m_doc.InsertText(token + '.' + item.Name, m_doc.Row, startToken);
								m_doc.Column = pos.X;
							}
						}
						m_selectedSuggestionIndex = index;
						return;
					}
					// A plain click sets only the selection anchor; box_MouseMove supplies the end
					// while dragging, and box_MouseUp moves the cursor.
					m_doc.SelectRowStart = Math.Max(Math.Min(m_doc.Lines.Count - 1, TextRow(e.Y)), 0);
					m_doc.SelectColumnStart = Math.Max(Math.Min(((string) m_doc.Lines[m_doc.SelectRowStart]).Length, 
						TextColumn(e.X)), 0);
					m_doc.SelectRowEnd = -1;
					m_doc.SelectColumnEnd = -1;
					m_interaction.MouseDown = true;
				}
			}
		}

		#region IsInSelection
		/// <summary>
		/// Selection rectangles come one per row from top to bottom, so the rectangle for a row is
		/// at index row minus the first row. Both column bounds are inclusive: X 2 with Width 3
		/// accepts columns 2 to 5.
		/// </summary>
		bool IsInSelection(int row, int column, Rectangle[] selectRects)
		{		
			int minLine = selectRects[0].Y;
			int maxLine = selectRects[selectRects.Length - 1].Y;
			if (row < minLine || row > maxLine)
				return false;
			Rectangle rect = selectRects[row - minLine];			
			if (column < rect.X || column > rect.X + rect.Width)
				return false;
			return true;
		}
		#endregion
		#endregion

		#region box_MouseMove
		/// <summary>
		/// While a thumb is dragged, the mouse offset becomes a scroll value. With the button down
		/// in the text, it either tracks a drop point or extends the selection and scrolls along.
		/// Otherwise it only picks the mouse pointer for the region under it.
		/// </summary>
		private void box_MouseMove(object sender, 
			System.Windows.Forms.MouseEventArgs e)
		{
			lock (m_dummy)   // Use m_dummy as the synchronisation monitor
			{
				if (m_scrolling.DragVScroll)
				{
					int lineCount2 = (int) Math.Floor((float) (this.box.Height - 24 - m_offsetY)/((float) TEXT_HEIGHT));				
					float vScrollbarHeight = Math.Min((float) lineCount2/(float) m_doc.Lines.Count, 1) * (float) (this.box.Height - 24 - 24 - 24);
					float oneStep;
					if (m_doc.Lines.Count > lineCount2)
					{
						oneStep = ((float) (this.box.Height - 24 - 24 - 24) - vScrollbarHeight)/(float) (m_doc.Lines.Count - lineCount2);
						// With the thumb's top at 24, a 46 px drag and 9.2 px per row,
						// (24+46-24)/9.2 = 5 rows. The result is clamped between 0 and the largest
						// offset.
						m_scrolling.VScrollValue = (int) Math.Min(Math.Max((int) ((m_scrolling.DragVScrollY +
							(e.Y - m_scrolling.DragVScrollPos.Y) - 24F))/oneStep, 0F), 
							m_doc.Lines.Count - lineCount2);												
					}
				}
				else if (m_scrolling.DragHScroll)
				{
					int colCount2 = (int) Math.Floor((float) (this.box.Width - m_offsetX - 24)/((float) TEXT_WIDTH));				
					int maxColumnLength = m_doc.GetMaxColumnLength();
					float oneWidthStep;
					float hScrollbarWidth;
					if (maxColumnLength == 0)
					{
						hScrollbarWidth = this.box.Width - 24 - 24 - 24;
					}
					else
					{
						hScrollbarWidth = Math.Min((float) colCount2/(float) maxColumnLength, 1) * (float) (this.box.Width - 24 - 24 - 24);
					}
					if (maxColumnLength > colCount2)
					{
						oneWidthStep = ((this.box.Width - 24 - 24 - 24) - hScrollbarWidth)
							/(float) (maxColumnLength - colCount2);				
						// Same conversion for the horizontal thumb, using the pixel step per
						// column.
						m_scrolling.HScrollValue = (int) Math.Min(Math.Max((int) ((m_scrolling.DragHScrollX +
							(e.X - m_scrolling.DragHScrollPos.X) - 24F))/oneWidthStep, 0F), 
							maxColumnLength - colCount2);
					}
				}
				if (m_interaction.MouseDown)
				{
					int selectRow = TextRow(e.Y);
					if (m_interaction.Dragging)
					{
						// During a drag the cursor follows the mouse as the drop point and
						// DrawCursor shows it there; ShowCursor scrolls when the mouse nears an
						// edge.
						m_doc.Row = Math.Max(Math.Min(selectRow, m_doc.Lines.Count - 1), 0);
						m_doc.Column = Math.Max(Math.Min(TextColumn(e.X), ((string) m_doc.Lines[m_doc.Row]).Length), 0);
						m_lastNavigateDownTime = Environment.TickCount;						
						this.box.Cursor = System.Windows.Forms.Cursors.Hand;
						ShowCursor();
					}
					else
					{
						// The selection end follows the mouse. Below the last row it snaps to that
						// line's end, and above the first row to column 0, so sweeping out of the
						// box selects up to the document edge.
						m_doc.SelectRowEnd = Math.Max(Math.Min(this.m_doc.Lines.Count - 1, selectRow), 0);
						if (selectRow > this.m_doc.Lines.Count - 1)
							m_doc.SelectColumnEnd = ((string) m_doc.Lines[m_doc.SelectRowEnd]).Length;
						else if (selectRow <  0)
							m_doc.SelectColumnEnd = 0;
						else
							m_doc.SelectColumnEnd = Math.Max(Math.Min(((string) m_doc.Lines[m_doc.SelectRowEnd]).Length, TextColumn(e.X)), 0);
						this.box.Cursor = System.Windows.Forms.Cursors.IBeam;
						m_doc.Row = m_doc.SelectRowEnd;
						m_doc.Column = m_doc.SelectColumnEnd;
						ShowCursor();
					}
				}
				else
				{
					// Over the arrows and tracks the pointer becomes the default arrow.
					if (e.X > m_scrolling.GoDownScrollRect.X)
					{
						if (e.Y > m_scrolling.GoDownScrollRect.Y)
						{
							if (e.X < m_scrolling.GoDownScrollRect.X + m_scrolling.GoDownScrollRect.Width)
							{
								if (e.Y < m_scrolling.GoDownScrollRect.Y + m_scrolling.GoDownScrollRect.Height)
								{
									this.box.Cursor = System.Windows.Forms.Cursors.Default;
									return;
								}
							}
						}
					}
					if (e.X > m_scrolling.GoUpScrollRect.X)
					{
						if (e.Y > m_scrolling.GoUpScrollRect.Y)
						{
							if (e.X < m_scrolling.GoUpScrollRect.X + m_scrolling.GoUpScrollRect.Width)
							{
								if (e.Y < m_scrolling.GoUpScrollRect.Y + m_scrolling.GoUpScrollRect.Height)
								{
									this.box.Cursor = System.Windows.Forms.Cursors.Default;
									return;
								}
							}
						}
					}
					if (e.X > m_scrolling.GoLeftScrollRect.X)
					{
						if (e.Y > m_scrolling.GoLeftScrollRect.Y)
						{
							if (e.X < m_scrolling.GoLeftScrollRect.X + m_scrolling.GoLeftScrollRect.Width)
							{
								if (e.Y < m_scrolling.GoLeftScrollRect.Y + m_scrolling.GoLeftScrollRect.Height)
								{
									this.box.Cursor = System.Windows.Forms.Cursors.Default;
									return;
								}
							}
						}
					}
					if (e.X > m_scrolling.GoRightScrollRect.X)
					{
						if (e.Y > m_scrolling.GoRightScrollRect.Y)
						{
							if (e.X < m_scrolling.GoRightScrollRect.X + m_scrolling.GoRightScrollRect.Width)
							{
								if (e.Y < m_scrolling.GoRightScrollRect.Y + m_scrolling.GoRightScrollRect.Height)
								{
									this.box.Cursor = System.Windows.Forms.Cursors.Default;
									return;
								}
							}
						}
					}
					// The region between the up and down arrows, covering the vertical track and
					// thumb.
					if (e.X >= m_scrolling.GoUpScrollRect.X)
					{
						if (e.Y >= m_scrolling.GoUpScrollRect.Y + m_scrolling.GoUpScrollRect.Height)
						{
							if (e.X <= m_scrolling.GoDownScrollRect.X + m_scrolling.GoDownScrollRect.Width)
							{
								if (e.Y <= m_scrolling.GoDownScrollRect.Y)
								{
									this.box.Cursor = System.Windows.Forms.Cursors.Default;
									return;
								}
							}
						}
					}
					if (e.X >= m_scrolling.GoLeftScrollRect.X + m_scrolling.GoLeftScrollRect.Width)
					{
						if (e.Y >= m_scrolling.GoLeftScrollRect.Y)
						{
							if (e.X <= m_scrolling.GoRightScrollRect.X)
							{
								if (e.Y <= m_scrolling.GoRightScrollRect.Y + m_scrolling.GoRightScrollRect.Height)
								{
									this.box.Cursor = System.Windows.Forms.Cursors.Default;
									return;
								}
							}
						}
					}
					// Over selected text the arrow pointer hints that it can be dragged; elsewhere
					// in the text an I-beam is shown.
					Rectangle[] selectRects = m_doc.GetSelectedText();
					if (selectRects != null)
					{
						int selectRow = TextRow(e.Y);
						int selectColumn = TextColumn(e.X);
						if (IsInSelection(selectRow, selectColumn, selectRects))
						{
							this.box.Cursor = System.Windows.Forms.Cursors.Default;
						}
						else
						{
							this.box.Cursor = System.Windows.Forms.Cursors.IBeam;
						}
					}
					else if (m_suggestionDisplayed && e.X > m_currentSuggestionRect.X && e.Y > m_currentSuggestionRect.Y
						&& e.X < m_currentSuggestionRect.X + m_currentSuggestionRect.Width
						&& e.Y < m_currentSuggestionRect.Y + m_currentSuggestionRect.Height)
					{
						this.box.Cursor = System.Windows.Forms.Cursors.Default;						
					}
					else
					{
						this.box.Cursor = System.Windows.Forms.Cursors.IBeam;
					}
				}
			}
		}
		#endregion

		#region m_scrollBarAction_GoDown
		/// <summary>
		/// Each repeat tick scrolls one step, or stops the repeat at the limit so held buttons go
		/// quiet at the end.
		/// </summary>
		void m_scrollBarAction_GoDown(object sender, EventArgs evt)
		{
			if (CanGoDown)
				m_scrolling.VScrollValue += 1;
			else
				m_scrollBarAction.StopAction();
		}
		#endregion
		#region m_scrollBarAction_GoUp
		void m_scrollBarAction_GoUp(object sender, EventArgs evt)
		{
			if (CanGoUp)
				m_scrolling.VScrollValue -= 1;
			else
				m_scrollBarAction.StopAction();
		}
		#endregion
		#region m_scrollBarAction_GoLeft
		void m_scrollBarAction_GoLeft(object sender, EventArgs evt)
		{
			if (CanGoLeft)
				m_scrolling.HScrollValue -= 1;
			else
				m_scrollBarAction.StopAction();
		}
		#endregion
		#region m_scrollBarAction_GoRight
		void m_scrollBarAction_GoRight(object sender, EventArgs evt)
		{
			if (CanGoRight)
				m_scrolling.HScrollValue += 1;
			else
				m_scrollBarAction.StopAction();
		}
		#endregion
		#region drawTimer_Tick
		/// <summary>
		/// Refresh repaints at once; the handlers do not invalidate the box themselves, so edits,
		/// scrolling and the cursor blink show through this timer.
		/// </summary>
		private void drawTimer_Tick(object sender, System.EventArgs e)
		{
			box.Refresh();
		}
		#endregion
		#region ExpressionCodeForm_Closing
		/// <summary>
		/// Stops the repaint timer so the box is not redrawn while the form closes.
		/// </summary>
		private void ExpressionCodeForm_Closing(object sender, CancelEventArgs e)
		{
			drawTimer.Enabled = false;
		}
		#endregion
		#region ExpressionCodeForm_Load
		/// <summary>
		/// Reads the type of the edited property by reflection on the runtime type of the key's
		/// variable and shows its mapped name, then starts the repaint timer. It throws if the
		/// calculator does not know the variable or the property name.
		/// </summary>
		private void ExpressionCodeForm_Load(object sender, EventArgs e)
		{			
			string variableName = ExpressionLib.Calculator.VariableOfKey(this.m_key);
			string memberName = ExpressionLib.Calculator.PropertyOfKey(this.m_key);
			object containerVariable = this.m_calculator[variableName];
			System.Type type = containerVariable.GetType();
			string propertyType = type.GetProperty(memberName).PropertyType.Name;
			propertyType = GetQuarinoType(propertyType);
			propertyTypeLabel.Text = propertyType;
			drawTimer.Enabled = true;
			this.codeToolBar.Select();
			StickmanLayout.Colors.SetImportantButton(okButton);
		}
		#endregion

		#region ExpressionCodeForm_KeyUp
		/// <summary>
		/// Pairs with KeyDown to keep the Shift flag that selection extension relies on.
		/// </summary>
		private void ExpressionCodeForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey)
			{
				m_interaction.ShiftDown = false;
			}
		}
		#endregion
		#endregion

		#region RemoveSelection
		/// <summary>
		/// Deletes the selected text rectangle by rectangle from the bottom up, so removing or
		/// joining lower rows never moves the rows still to be processed. Alongside, it tracks
		/// where the cursor ends up, clears the selection, and keeps at least one line. For lines
		/// "abc", "def", "ghi" with rectangles (X1 W2 row 0), (X0 W3 row 1) and (X0 W1 row 2), the
		/// steps give "defhi", then "abchi", then "ahi".
		/// </summary>
		void RemoveSelection()
		{
			Rectangle[] selectRects = m_doc.GetSelectedText();
			int row = m_doc.Row;
			int column = m_doc.Column;
			for (int i = selectRects.Length-1; 0 <= i ; i += -1)
			{
				Rectangle rect = selectRects[i];
				string line = (string) m_doc.Lines[rect.Y];
				// A fully selected line is removed, unless it is the top rectangle, which must
				// remain to receive the joined text.
				if (line.Length == rect.Width && i != 0)
				{ 					
					m_doc.Lines.RemoveAt(rect.Y);
					if (row >= rect.Y)
					{
						if (row == rect.Y && column >= rect.Width)
						{
							if (rect.Y > 0)
							{
								string previousLine = (string) m_doc.Lines[row - 1];							
								column = previousLine.Length;
							}
							else
								column = 0;
						}
						row -= 1;
					}
				}
				else
				{
					line = line.Substring(0, rect.X) + line.Substring(rect.X + rect.Width);
					if (row == rect.Y && column >= rect.X)
					{
						// Moves the cursor left by the removed text that lay before it: with X 2
						// and Width 3, column 7 becomes 4 and column 3 becomes 2.
						column -= Math.Min(rect.Width, column - rect.X);				
					}
					// A cut starting at column 0 below the top row also removes the line break
					// above it, so the remainder is appended to the previous line and a cursor on
					// this row shifts by that line's length.
					if (rect.X == 0 && rect.Y != 0 && i != 0)
					{
						string preLine = (string) m_doc.Lines[rect.Y - 1];
						m_doc.Lines.RemoveAt(rect.Y);
						m_doc.Lines[rect.Y - 1] = preLine + line;
						if (row >= rect.Y)
						{
							if (row == rect.Y)
								column += preLine.Length;

							row -= 1;
						}
					}
					else
					{					
						m_doc.Lines[rect.Y] = line;
					}
				}
			}
			// When the cursor sat on a selection corner, the usual case after keyboard or mouse
			// selection, it moves to the top corner, where the deleted text began.
			if ((m_doc.Row == m_doc.SelectRowStart && m_doc.Column == m_doc.SelectColumnStart)
				|| (m_doc.Row == m_doc.SelectRowEnd && m_doc.Column == m_doc.SelectColumnEnd))
			{
				m_doc.Row = Math.Min(m_doc.SelectRowStart, m_doc.SelectRowEnd);
				if (m_doc.SelectRowStart == m_doc.SelectRowEnd)
				{
					m_doc.Column = Math.Min(m_doc.SelectColumnStart, m_doc.SelectColumnEnd);
				}
				else
				{
					if (m_doc.Row == m_doc.SelectRowStart)
						m_doc.Column = m_doc.SelectColumnStart;
					else
						m_doc.Column = m_doc.SelectColumnEnd;
				}
			}
			else
			{
				m_doc.Row = row;
				m_doc.Column = column;
			}
			m_doc.SelectRowStart = -1;
			m_doc.SelectRowEnd = -1;
			m_doc.SelectColumnStart = -1;
			m_doc.SelectColumnEnd = -1;
			// Many handlers index Lines[Row] without checks, so the document always keeps one
			// line, even if empty.
			if (m_doc.Lines.Count == 0)
				m_doc.Lines.Add("");
		}
		#endregion

		#region m_suggestionList
		/// <summary>
		/// The list drawn in the last paint; box_MouseDown indexes it with the clicked row.
		/// </summary>
		ArrayList m_suggestionList;
		#endregion
		#region m_currentSuggestionIndex
		/// <summary>
		/// Index of the first entry shown in the popup, so clicked rows map to the correct entry.
		/// </summary>
		int m_currentSuggestionIndex;
		#endregion
		#region m_currentSuggestionRect
		/// <summary>
		/// Popup bounds from the last paint, used for hit-testing clicks and hovers.
		/// </summary>
		RectangleF m_currentSuggestionRect;
		#endregion
		#region m_suggestionListType
		SUGGESTION_LIST_TYPE m_suggestionListType;
		#endregion

		#region m_useUpdateButton
		bool m_useUpdateButton = true;
		#endregion

		#region m_useAssignButton
		bool m_useAssignButton = true;
		#endregion

		#region m_app
		private IQuarino m_app;
		#endregion

		#region m_mouseDownTime
		/// <summary>
		/// Time of the last plain press, used by box_MouseUp to treat a quick press inside a
		/// selection as a click.
		/// </summary>
		private DateTime m_mouseDownTime;
		#endregion

		#region SelectedText
		private void cutMenuItem_Click(object sender, System.EventArgs e)
		{
			CopySelectedText(true);
		}

		/// <summary>
		/// Does nothing without a selection; otherwise it copies the text and, for a cut, deletes
		/// the selection afterwards.
		/// </summary>
		public void CopySelectedText(bool removeSelection)
		{
			string selectedText = this.SelectedText;
			
			if (selectedText != null)
			{
				Clipboard.SetDataObject(selectedText);
				if (removeSelection)
					RemoveSelection();
			}
		}

		private void copyMenuItem_Click(object sender, System.EventArgs e)
		{
			CopySelectedText(false);
		}

		private void pasteMenuItem_Click(object sender, System.EventArgs e)
		{
			PasteSelectedText();
		}
		#endregion

		/// <summary>
		/// Closes with OK only when UpdateExpression succeeds; on failure the form stays open with
		/// the message and the faulty span highlighted.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			if (UpdateExpression())
			{
				DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Designer setup. The box is anchored on all sides, so resizing the form changes the
		/// visible rows and columns worked out from its size; KeyPreview sends keys to the form's
		/// handlers, and drawTimer gets its 25 ms interval.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExpressionCodeForm));
			this.box = new System.Windows.Forms.PictureBox();
			this.expressionMenu = new System.Windows.Forms.ContextMenu();
			this.previewMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.cutMenuItem = new System.Windows.Forms.MenuItem();
			this.copyMenuItem = new System.Windows.Forms.MenuItem();
			this.pasteMenuItem = new System.Windows.Forms.MenuItem();
			this.drawTimer = new System.Windows.Forms.Timer(this.components);
			this.docLabel = new System.Windows.Forms.Label();
			this.codeToolBar = new System.Windows.Forms.ToolBar();
			this.testToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.autoformatToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.docToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.assignToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.cancel = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.propertyTypeLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// box
			// 
			this.box.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.box.BackColor = System.Drawing.Color.White;
			this.box.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.box.ContextMenu = this.expressionMenu;
			this.box.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.box.Location = new System.Drawing.Point(8, 32);
			this.box.Name = "box";
			this.box.Size = new System.Drawing.Size(440, 256);
			this.box.TabIndex = 0;
			this.box.TabStop = false;
			// 
			// expressionMenu
			// 
			this.expressionMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.previewMenuItem,
																							this.menuItem1,
																							this.cutMenuItem,
																							this.copyMenuItem,
																							this.pasteMenuItem});
			// 
			// previewMenuItem
			// 
			this.previewMenuItem.Index = 0;
			this.previewMenuItem.Text = "[preview]";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// cutMenuItem
			// 
			this.cutMenuItem.Index = 2;
			this.cutMenuItem.Text = "Cut";
			this.cutMenuItem.Click += new System.EventHandler(this.cutMenuItem_Click);
			// 
			// copyMenuItem
			// 
			this.copyMenuItem.Index = 3;
			this.copyMenuItem.Text = "Copy";
			this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
			// 
			// pasteMenuItem
			// 
			this.pasteMenuItem.Index = 4;
			this.pasteMenuItem.Text = "Paste";
			this.pasteMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
			// 
			// drawTimer
			// 
			this.drawTimer.Interval = 25;
			// 
			// docLabel
			// 
			this.docLabel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.docLabel.BackColor = System.Drawing.Color.White;
			this.docLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.docLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.docLabel.Location = new System.Drawing.Point(8, 296);
			this.docLabel.Name = "docLabel";
			this.docLabel.Size = new System.Drawing.Size(440, 56);
			this.docLabel.TabIndex = 4;
			// 
			// codeToolBar
			// 
			this.codeToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.codeToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.testToolbarButton,
																							this.autoformatToolbarButton,
																							this.docToolbarButton,
																							this.assignToolbarButton});
			this.codeToolBar.DropDownArrows = true;
			this.codeToolBar.ImageList = this.images;
			this.codeToolBar.Location = new System.Drawing.Point(0, 0);
			this.codeToolBar.Name = "codeToolBar";
			this.codeToolBar.ShowToolTips = true;
			this.codeToolBar.Size = new System.Drawing.Size(456, 28);
			this.codeToolBar.TabIndex = 5;
			// 
			// testToolbarButton
			// 
			this.testToolbarButton.ImageIndex = 0;
			this.testToolbarButton.ToolTipText = "Test, check whether the expression is valid";
			// 
			// autoformatToolbarButton
			// 
			this.autoformatToolbarButton.ImageIndex = 1;
			this.autoformatToolbarButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.autoformatToolbarButton.ToolTipText = "Auto format";
			// 
			// docToolbarButton
			// 
			this.docToolbarButton.ImageIndex = 2;
			this.docToolbarButton.ToolTipText = "Help, select function, ex. Reg|ion(";
			// 
			// assignToolbarButton
			// 
			this.assignToolbarButton.ImageIndex = 3;
			this.assignToolbarButton.ToolTipText = "Set Value, calculate the value and set to the property";
			// 
			// images
			// 
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// cancel
			// 
			this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel.BackColor = System.Drawing.SystemColors.Control;
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancel.Location = new System.Drawing.Point(368, 360);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 6;
			this.cancel.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.BackColor = System.Drawing.SystemColors.Control;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.okButton.Location = new System.Drawing.Point(288, 360);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(8, 360);
			this.label1.Name = "label1";
			this.label1.TabIndex = 8;
			this.label1.Text = "Property Type:";
			// 
			// propertyTypeLabel
			// 
			this.propertyTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.propertyTypeLabel.BackColor = System.Drawing.Color.White;
			this.propertyTypeLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.propertyTypeLabel.Location = new System.Drawing.Point(112, 360);
			this.propertyTypeLabel.Name = "propertyTypeLabel";
			this.propertyTypeLabel.Size = new System.Drawing.Size(168, 23);
			this.propertyTypeLabel.TabIndex = 9;
			this.propertyTypeLabel.Text = "Point";
			// 
			// ExpressionCodeForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(456, 398);
			this.Controls.Add(this.propertyTypeLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.docLabel);
			this.Controls.Add(this.box);
			this.Controls.Add(this.codeToolBar);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "ExpressionCodeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Expression";
			this.ResumeLayout(false);

		}
	}
}
