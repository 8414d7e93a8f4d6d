/*
 * Merges the variables, draw operations, references and expressions of another Quarino document
 * into the current one. In the interactive path, StartAction shows a file step whose NextClicked
 * runs ImportFigure. That method reads the chosen .quarino file, adds a renamed copy of the
 * imported Placement as a wrapping variable, and inserts the imported draw tree under each target
 * operation, all recorded in one undo action. The static ImportFigure does the merge directly at
 * an index without undo and returns the map from old name to new variable. ImportDrawOperation
 * rebuilds draw trees from such a map.
 */
using System;
using System.Collections;
using ExpressionLib;

using IxlaNex;
using System.Windows.Forms;

namespace IxlaNex
{
	public class ImportFigureAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;
		private SelectFileStepControl m_selectFileStep;

		public ImportFigureAction()
		{
		}

		public QuarinoActionsControl QuarinoActionsControl
		{
			get { return m_actionsControl; }
			set { m_actionsControl = value; }
		}

		public string SelectedVariable
		{
			get { return m_selectedVariable; }
			set { m_selectedVariable = value; }
		}

		public void StartAction()
		{
			m_selectFileStep = new SelectFileStepControl();
			m_selectFileStep.Filter = "Quarino (*.quarino)|*.quarino";
			m_actionsControl.PushControl(m_selectFileStep);
			m_selectFileStep.NextClicked += new EventHandler(m_selectFileStep_NextClicked);
		}

		/// <summary>
		/// A name listed in keepVariables that already exists in doc is mapped to that existing
		/// variable. Every other imported variable is copied and, if its name is taken in doc,
		/// renamed.
		/// </summary>
		public static Hashtable ImportFigure(QuarinoDocument doc, QuarinoDocument importDoc, DrawOperationCollection insertOperation, int insertIndex, params string[] keepVariables)
		{
			IVariable[] importDocVars = importDoc.Calculator.GetVariables();
			Hashtable varMap = new Hashtable();
			Hashtable keepMap = new Hashtable();
			foreach (String keepStr in keepVariables)
				keepMap.Add(keepStr, true);

			foreach (IVariable origVar in importDocVars)
			{
				if (!keepMap.Contains(origVar.Name) || doc.Calculator[origVar.Name] == null)
				{
					IVariable newVar = origVar.Copy();
					if (doc.Calculator[origVar.Name] != null)
					{
						String baseName = Utils.GetBaseName(origVar.Name);
						int i = 1;
						// The loop tries baseName1, baseName2 and so on until a name is free in
						// both documents. For example, if B1 exists in either document, the copy
						// becomes B2. Checking importDoc stops a rename from taking a name that
						// another imported variable will keep.
						for (; doc.Calculator[baseName + i] != null || importDoc.Calculator[baseName + i] != null; i++)
						{ }
						newVar.Name = baseName + i;
					}
					doc.Calculator.AddNew(newVar);
					varMap[origVar.Name] = newVar;
				}
				else
				{
					varMap[origVar.Name] = doc.Calculator[origVar.Name];
				}
			}

			// A temporary matrix operation collects the rebuilt tree and is then detached. Its
			// children are inserted one by one from insertIndex, so the top-level imported
			// operations keep their order and have no wrapper.
			IDrawOperation matrixOp = new MatrixDrawOperation();
			insertOperation.AddChild(matrixOp);
			ImportDrawOperation(importDoc.DrawOrderManager, (DrawOperationCollection)matrixOp, varMap, null, null, doc);
			insertOperation.RemoveChild(matrixOp);

			IDrawOperation[] children = ((DrawOperationCollection)matrixOp).GetChildren();
			for (int i = 0; i < children.Length; i++)
				insertOperation.Insert(insertIndex + i, children[i]);

			Reference[] refs = importDoc.ReferenceManager.GetReferences();
			foreach (Reference origRef in refs)
			{
				IVariable fromEle = (IVariable)varMap[origRef.FromElement.Name];
				IVariable toEle = (IVariable)varMap[origRef.ToElement.Name];
				// Each reference is rebuilt against the mapped variables. The constructor takes
				// the To side before the From side.
				Reference r = new Reference(toEle, origRef.ToProp, fromEle, origRef.FromProp);
				doc.ReferenceManager.AddReference(r);
			}

			ExpressionLib.Expression[] exps = importDoc.Calculator.GetExpressions();
			// Every imported expression is rewritten once for each mapped name, old to new. This
			// changes importDoc's expressions, which are then copied into doc.
			foreach (DictionaryEntry indx in varMap)
			{
				foreach (ExpressionLib.Expression exp in exps)
				{
					String ox = (String)indx.Key;
					String nx = ((IVariable)indx.Value).Name;
					VariableSetControl.RenameExpression(importDoc.Calculator, exp, ox, nx);
				}
			}
			foreach (ExpressionLib.Expression exp in exps)
			{
				String srcName = exp.Variable.Name;
				// Each formula is added under its owner's mapped name plus '.' plus the property
				// name. Every owner must appear in varMap.
				String newName = ((IVariable)varMap[srcName]).Name;
				String fullName = newName + '.' + exp.PropName;
				doc.Calculator.AddExpression(fullName, exp.Formula);
			}

			return varMap;
		}

		private void ImportFigure()
		{
			QuarinoDocument doc = m_actionsControl.App.QuarinoDocument;
			String fileName = m_selectFileStep.SelectedFile;

			// If reading fails, the error is shown and the method returns before any variable or
			// undo is created.
			QuarinoDocument importDoc = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			try
			{
				importDoc.ReadFromFile(fileName);
			}
			catch (Exception e)
			{
				MessageBox.Show(m_actionsControl.FindForm(), e.Message, Language.Common.ERROR);
				return;
			}

			IQuarino app = m_actionsControl.App;
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction("Import Figure");
			QuarinoHelper helper = new QuarinoHelper(app, undoAction);

			IVariable parentVar = importDoc.Placement.Copy();
			parentVar.Name = doc.Calculator.GenerateNewName("importMatrix");
			helper.AddVariable(parentVar);

			//find operation to insert new operations into
			IVariable selectedVar = (IVariable)doc.Calculator[m_selectedVariable];
			// The targets are every draw operation of the selected variable. If the selected draw
			// operation is tagged with that same variable, only that one is used. Each target is
			// cast to DrawOperationCollection below.
			IDrawOperation[] ops = doc.DrawOrderManager.FindDrawOperations(selectedVar);

			IDrawOperation selectedOp = m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;
			if (selectedOp != null && selectedOp.Tag == selectedVar)
				ops = new IDrawOperation[] { selectedOp };

			IVariable[] importDocVars = importDoc.Calculator.GetVariables();
			Hashtable varMap = new Hashtable();
			// Unlike the static version, every imported variable here is copied; none is reused.
			foreach (IVariable origVar in importDocVars)
			{
				IVariable newVar = origVar.Copy();
				if (doc.Calculator[origVar.Name] != null)
				{
					String baseName = Utils.GetBaseName(origVar.Name);
					int i = 1;
					for (; doc.Calculator[baseName + i] != null || importDoc.Calculator[baseName + i] != null; i++)
					{ }
					newVar.Name = baseName + i;
				}
				helper.AddVariable(newVar);
				varMap[origVar.Name] = newVar;
			}

			foreach (IDrawOperation destop in ops)
			{
				DrawOperationCollection destParent = (DrawOperationCollection) destop;

				// Each target gets its own wrapping operation for parentVar, with the imported
				// tree rebuilt as its children. The variables are shared, so only the draw
				// operations are duplicated per target.
				IDrawOperation matrixOp = DrawOrderManager.GetStandardDrawOperation(parentVar);
				helper.AddDrawOperation(matrixOp, destParent, -1);
				ImportDrawOperation(importDoc.DrawOrderManager, (DrawOperationCollection)matrixOp, varMap, undoAction, app, doc);
			}

			Reference[] refs = importDoc.ReferenceManager.GetReferences();
			foreach (Reference origRef in refs)
			{
				IVariable fromEle = (IVariable)varMap[origRef.FromElement.Name];
				IVariable toEle = (IVariable)varMap[origRef.ToElement.Name];
				Reference r = new Reference(toEle, origRef.ToProp, fromEle, origRef.FromProp);
				helper.AddReference(r);
			}

			ExpressionLib.Expression[] exps = importDoc.Calculator.GetExpressions();
			foreach (DictionaryEntry indx in varMap)
			{
				foreach (ExpressionLib.Expression exp in exps)
				{
					String ox = (String)indx.Key;
					String nx = ((IVariable)indx.Value).Name;
					VariableSetControl.RenameExpression(importDoc.Calculator, exp, ox, nx);
				}
			}
			foreach (ExpressionLib.Expression exp in exps)
			{
				String srcName = exp.Variable.Name;
				String newName = ((IVariable)varMap[srcName]).Name;
				String fullName = newName + '.' + exp.PropName;
				helper.AddExpression(fullName, exp.Formula);
			}

			helper.Refresh();
			app.AddUndo(undoAction);
			// The actions control's data is refreshed after the undo is registered.
			app.ActionsControl.RefreshData();
		}

		/// <summary>
		/// For each child, finds the mapped variable by the child's tag name, creates its standard
		/// operation and appends it to parent. A sub-undo is recorded only when undoAction is
		/// non-null, which the static path avoids by passing null. Collection children are rebuilt
		/// recursively under their new counterpart. Every tag name must be present in the map.
		/// </summary>
		private static void ImportDrawOperation(DrawOperationCollection collection, DrawOperationCollection parent, Hashtable map, UndoSubUndoListAction undoAction, IQuarino app, QuarinoDocument doc)
		{
			IDrawOperation[] children = collection.GetChildren();
			foreach (IDrawOperation origOp in children)
			{
				IVariable newVar = (IVariable)map[origOp.Tag.Name];
				IDrawOperation newOp = DrawOrderManager.GetStandardDrawOperation(newVar);
				parent.AddChild(newOp);
				if (undoAction != null)
					undoAction.AddSubUndo(new AddDrawOperationSubUndo(app, doc, newOp, false));

				if (origOp is DrawOperationCollection)
					ImportDrawOperation((DrawOperationCollection)origOp, (DrawOperationCollection)newOp, map, undoAction, app, doc);
			}
		}

		void m_selectFileStep_NextClicked(object sender, EventArgs e)
		{
			ImportFigure();
		}
	}
}
