using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// The variables of a figure document: a sorted list of names and types, the expressions of the
	/// selected variable and which variables read it. The variable menu renames the selected
	/// variable, through QuarinoHelper so the rename is undone as one step, and opens the code
	/// window on the expression of one of its properties.
	/// </summary>
	public class VariableSetControl : UserControl
	{
		public event EventHandler SelectedVariableChanged;

		private Label variablesLabel;
		private ListView variablesListView;
		private TextBox expressionsTextBox;
		private Label referenceLabel;
		/// <summary>
		/// Public, as the form merges it into its Tools menu.
		/// </summary>
		public MenuItem variableMenu;
		private MenuItem renameMenuItem;
		private IQuarino m_app;
		private bool m_changeExpressions = true;
		private bool m_refreshing = false;

		public VariableSetControl()
		{
			variablesLabel = new Label();
			variablesLabel.Dock = DockStyle.Top;
			variablesLabel.Height = 16;
			variablesLabel.BackColor = Color.Black;
			variablesLabel.ForeColor = Color.White;
			variablesLabel.BorderStyle = BorderStyle.Fixed3D;
			variablesLabel.TextAlign = ContentAlignment.TopCenter;
			variablesLabel.Font = new Font("Verdana", 8.25F, FontStyle.Bold);
			variablesLabel.Text = "Variables";

			variablesListView = new ListView();
			variablesListView.Dock = DockStyle.Fill;
			variablesListView.View = View.Details;
			variablesListView.FullRowSelect = true;
			variablesListView.HideSelection = false;
			variablesListView.MultiSelect = false;
			variablesListView.Sorting = SortOrder.Ascending;
			variablesListView.Columns.Add("Name", 90, HorizontalAlignment.Left);
			variablesListView.Columns.Add("Type", 90, HorizontalAlignment.Left);
			variablesListView.SelectedIndexChanged += new EventHandler(variablesListView_SelectedIndexChanged);

			referenceLabel = new Label();
			referenceLabel.Dock = DockStyle.Bottom;
			referenceLabel.Height = 32;

			expressionsTextBox = new TextBox();
			expressionsTextBox.Dock = DockStyle.Bottom;
			expressionsTextBox.Multiline = true;
			expressionsTextBox.ReadOnly = true;
			expressionsTextBox.ScrollBars = ScrollBars.Vertical;
			expressionsTextBox.Height = 80;

			renameMenuItem = new MenuItem("Rename Variable...", new EventHandler(renameMenuItem_Click));
			// The placeholder makes it a submenu; its properties are listed when it opens.
			MenuItem expressionMenuItem = new MenuItem("Edit Expression", new MenuItem[] { new MenuItem("-") });
			expressionMenuItem.Popup += new EventHandler(expressionMenuItem_Popup);
			variableMenu = new MenuItem("Variable", new MenuItem[] { renameMenuItem, expressionMenuItem });
			variableMenu.Popup += new EventHandler(variableMenu_Popup);
			ContextMenu listMenu = new ContextMenu();
			listMenu.MergeMenu(variableMenu);
			listMenu.Popup += new EventHandler(variableMenu_Popup);
			variablesListView.ContextMenu = listMenu;

			this.Controls.Add(variablesListView);
			this.Controls.Add(expressionsTextBox);
			this.Controls.Add(referenceLabel);
			this.Controls.Add(variablesLabel);
		}

		[Browsable(false)]
		public IQuarino App
		{
			get { return m_app; }
			set { m_app = value; }
		}

		/// <summary>
		/// False while the figure runs: then nothing may be renamed and no expression changed.
		/// </summary>
		public bool ChangeExpressions
		{
			get { return m_changeExpressions; }
			set { m_changeExpressions = value; }
		}

		/// <summary>
		/// Name of the selected variable, or null.
		/// </summary>
		public string SelectedVariable
		{
			get
			{
				if (variablesListView.SelectedItems.Count == 0)
					return null;
				return variablesListView.SelectedItems[0].Text;
			}
		}

		private Calculator CurrentCalculator
		{
			get
			{
				if (m_app == null || m_app.QuarinoDocument == null)
					return null;
				return m_app.QuarinoDocument.Calculator;
			}
		}

		/// <summary>
		/// Lists the variables of the app's document, keeping the selection while it exists.
		/// </summary>
		public void RefreshData()
		{
			string selected = SelectedVariable;
			m_refreshing = true;
			variablesListView.BeginUpdate();
			variablesListView.Items.Clear();
			Calculator calc = CurrentCalculator;
			if (calc != null)
			{
				foreach (IVariable variable in calc.GetVariables())
				{
					if (variable.Name == null)
						continue;
					ListViewItem item = new ListViewItem(variable.Name);
					item.SubItems.Add(variable.GetType().Name);
					variablesListView.Items.Add(item);
				}
			}
			variablesListView.EndUpdate();
			m_refreshing = false;
			SelectVariable(selected, true);
		}

		/// <summary>
		/// The list row of the variable, or null when it is not listed.
		/// </summary>
		public ListViewItem VisibleViewItem(string name)
		{
			if (name == null)
				return null;
			foreach (ListViewItem item in variablesListView.Items)
			{
				if (item.Text == name)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Selects the variable's row (none for null), scrolling it into view when ensureVisible,
		/// and shows its expressions.
		/// </summary>
		public void SelectVariable(string name, bool ensureVisible)
		{
			ListViewItem item = VisibleViewItem(name);
			m_refreshing = true;
			variablesListView.SelectedItems.Clear();
			if (item != null)
			{
				item.Selected = true;
				item.Focused = true;
				if (ensureVisible)
					item.EnsureVisible();
			}
			m_refreshing = false;
			RefreshSelectedVariable();
		}

		/// <summary>
		/// Shows the expressions that set the selected variable's properties, one "key = formula"
		/// a line, and the reference text.
		/// </summary>
		public void RefreshSelectedVariable()
		{
			StringBuilder text = new StringBuilder();
			string name = SelectedVariable;
			Calculator calc = CurrentCalculator;
			if (name != null && calc != null)
			{
				foreach (Expression expression in calc.GetExpressions())
				{
					if (Calculator.VariableOfKey(expression.Key) == name)
						text.Append(expression.Key + " = " + expression.Formula + "\r\n");
				}
			}
			expressionsTextBox.Text = text.ToString();
			RefreshReferenceText();
		}

		/// <summary>
		/// Names the variables whose expressions read the selected variable.
		/// </summary>
		public void RefreshReferenceText()
		{
			string name = SelectedVariable;
			Calculator calc = CurrentCalculator;
			if (name == null || calc == null)
			{
				referenceLabel.Text = "";
				return;
			}
			ArrayList users = new ArrayList();
			foreach (Expression expression in calc.GetExpressions())
			{
				string user = Calculator.VariableOfKey(expression.Key);
				if (user != name && !users.Contains(user) && ReplaceIdentifier(expression.Formula, name, name) != null)
					users.Add(user);
			}
			users.Sort();
			referenceLabel.Text = users.Count == 0 ? "Not used by other variables"
				: "Used by: " + String.Join(", ", (string[])users.ToArray(typeof(string)));
		}

		/// <summary>
		/// Selects the variable of the exception's expression and shows the error under its
		/// expressions.
		/// </summary>
		public void DisplayException(ExpressionException exception)
		{
			if (exception == null)
				return;
			string name = Calculator.VariableOfKey(exception.Key);
			SelectVariable(name, true);
			expressionsTextBox.Text += exception.Key + ": " + exception.Message + "\r\n";
		}

		/// <summary>
		/// Rewrites the expression's formula so it reads newName where it read oldName, and puts
		/// it back in the calculator under its key. Members ("a.oldName") and text in quotes are
		/// left alone.
		/// </summary>
		public static void RenameExpression(Calculator calculator, Expression expression, string oldName, string newName)
		{
			if (expression == null)
				return;
			string formula = ReplaceIdentifier(expression.Formula, oldName, newName);
			if (formula == null || formula == expression.Formula)
				return;
			calculator.AddExpression(expression.Key, formula);
		}

		/// <summary>
		/// The formula with each identifier oldName that is no member and no quoted text replaced by
		/// newName; null when there is none.
		/// </summary>
		private static string ReplaceIdentifier(string formula, string oldName, string newName)
		{
			if (formula == null)
				return null;
			StringBuilder result = new StringBuilder();
			bool found = false;
			int i = 0;
			while (i < formula.Length)
			{
				char c = formula[i];
				if (c == '"')
				{
					int end = formula.IndexOf('"', i + 1);
					end = end == -1 ? formula.Length : end + 1;
					result.Append(formula, i, end - i);
					i = end;
				}
				else if (Char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < formula.Length && (Char.IsLetterOrDigit(formula[i]) || formula[i] == '_'))
						i++;
					string word = formula.Substring(start, i - start);
					int before = start - 1;
					while (before >= 0 && Char.IsWhiteSpace(formula[before]))
						before--;
					bool isMember = before >= 0 && formula[before] == '.';
					if (word == oldName && !isMember)
					{
						result.Append(newName);
						found = true;
					}
					else
					{
						result.Append(word);
					}
				}
				else if (Char.IsDigit(c))
				{
					// A number such as 2e3 is no identifier.
					int start = i;
					while (i < formula.Length && (Char.IsLetterOrDigit(formula[i]) || formula[i] == '.'))
						i++;
					result.Append(formula, start, i - start);
				}
				else
				{
					result.Append(c);
					i++;
				}
			}
			return found ? result.ToString() : null;
		}

		/// <summary>
		/// Renames the variable of the selected draw operation as one undo step and keeps the draw
		/// operation selected.
		/// </summary>
		public static void Rename(IDrawOperation selectedOp, string variable, string newName, IQuarino app)
		{
			Calculator calc = app.QuarinoDocument.Calculator;
			if (calc.Variable(newName) != null)
			{
				MessageBox.Show("A variable named '" + newName + "' already exists.", Language.Quarino.RENAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			IVariable var = calc.Variable(variable);
			if (var == null)
				return;
			UndoSubUndoListAction undo = new UndoSubUndoListAction("Rename '" + variable + "'");
			QuarinoHelper helper = new QuarinoHelper(app, undo);
			helper.RenameVariable(var, newName);
			helper.Refresh();
			app.AddUndo(undo);
			if (selectedOp != null)
				app.DrawOrderControl.SelectedDrawOperation = selectedOp;
		}

		private void variablesListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_refreshing)
				return;
			RefreshSelectedVariable();
			if (SelectedVariableChanged != null)
				SelectedVariableChanged(this, new EventArgs());
		}

		private void variableMenu_Popup(object sender, EventArgs e)
		{
			renameMenuItem.Enabled = m_changeExpressions && SelectedVariable != null;
			foreach (MenuItem item in variablesListView.ContextMenu.MenuItems)
				item.Enabled = renameMenuItem.Enabled;
		}

		private void renameMenuItem_Click(object sender, EventArgs e)
		{
			string variable = SelectedVariable;
			if (m_app == null || variable == null || !m_changeExpressions)
				return;
			string newName = Win32.InputBoxForm.InputBox(Language.Quarino.NEW_NAME + ": ", Language.Quarino.RENAME, variable);
			if (newName == null || newName.Trim() == "" || newName.Trim() == variable)
				return;
			newName = newName.Trim();
			if (!System.Text.RegularExpressions.Regex.IsMatch(newName, "^[a-zA-Z]+[0-9]*$"))
			{
				MessageBox.Show(Language.Quarino.INVALID_NAME_USE_LETTERS_A_TO_Z_EXAMPLE, Language.Quarino.RENAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			Rename(null, variable, newName, m_app);
		}

		/// <summary>
		/// Lists the properties of the selected variable that the code window offers. The menu
		/// merged into the form's Tools menu is a copy, so the item that opens is filled.
		/// </summary>
		private void expressionMenuItem_Popup(object sender, EventArgs e)
		{
			MenuItem menu = (MenuItem)sender;
			menu.MenuItems.Clear();
			Calculator calc = CurrentCalculator;
			IVariable variable = calc == null || SelectedVariable == null ? null : calc.Variable(SelectedVariable);
			if (variable != null)
			{
				ArrayList names = new ArrayList();
				foreach (PropertyInfo prop in variable.GetType().GetProperties())
				{
					if (prop.CanRead && ExpressionCodeForm.IsPropVisible(prop))
						names.Add(prop.Name);
				}
				names.Sort();
				foreach (string name in names)
				{
					MenuItem item = new MenuItem(name, new EventHandler(propertyMenuItem_Click));
					item.Enabled = m_changeExpressions;
					menu.MenuItems.Add(item);
				}
			}
			if (menu.MenuItems.Count == 0)
				menu.MenuItems.Add("-");
		}

		/// <summary>
		/// Opens the code window on "variable.Property" with its expression; OK stores it with its
		/// undo step, and the panel shows it.
		/// </summary>
		private void propertyMenuItem_Click(object sender, EventArgs e)
		{
			string variable = SelectedVariable;
			Calculator calc = CurrentCalculator;
			if (calc == null || variable == null || !m_changeExpressions)
				return;
			ExpressionCodeForm form = new ExpressionCodeForm();
			form.App = m_app;
			form.Calculator = calc;
			form.Key = variable + "." + ((MenuItem)sender).Text;
			string code = calc.GetExpression(form.Key);
			form.Code = code == null ? "" : code;
			form.RelativeVariableName = variable;
			if (form.ShowDialog(this.FindForm()) == DialogResult.OK)
				RefreshSelectedVariable();
			form.Dispose();
		}
	}
}
