using System;
using System.Collections;

namespace IxlaNex
{
	/// <summary>
	/// Base of every draw operation that holds child draw operations; keeps the children in draw
	/// order and finds operations in the tree by tag, parent or path ("2\0" is child 0 of the
	/// third child).
	/// </summary>
	public abstract class DrawOperationCollection
	{
		protected ArrayList m_children = new ArrayList();

		public abstract void Draw(IGraphics g);

		public int Count
		{
			get { return m_children.Count; }
		}

		public void AddChild(IDrawOperation op)
		{
			m_children.Add(op);
		}

		/// <summary>
		/// Inserts op right after the given operation, searched in the whole tree; when it is not
		/// found, op is appended here.
		/// </summary>
		public void AddChildAfterOperation(IDrawOperation after, IDrawOperation op)
		{
			DrawOperationCollection parent = GetParent(after);
			if (parent == null)
			{
				AddChild(op);
				return;
			}
			parent.Insert(parent.IndexOf(after) + 1, op);
		}

		public void Insert(int index, IDrawOperation op)
		{
			m_children.Insert(index, op);
		}

		public void RemoveChild(IDrawOperation op)
		{
			m_children.Remove(op);
		}

		public int IndexOf(IDrawOperation op)
		{
			return m_children.IndexOf(op);
		}

		public IDrawOperation ByIndex(int index)
		{
			return (IDrawOperation)m_children[index];
		}

		public void Clear()
		{
			m_children.Clear();
		}

		public IDrawOperation[] GetChildren()
		{
			IDrawOperation[] retV = new IDrawOperation[m_children.Count];
			m_children.CopyTo(retV, 0);
			return retV;
		}

		/// <summary>
		/// The collection that directly holds op, searched depth first; null when op is not in
		/// this tree.
		/// </summary>
		public DrawOperationCollection GetParent(object op)
		{
			if (m_children.Contains(op))
				return this;
			foreach (object child in m_children)
			{
				DrawOperationCollection coll = child as DrawOperationCollection;
				if (coll != null)
				{
					DrawOperationCollection parent = coll.GetParent(op);
					if (parent != null)
						return parent;
				}
			}
			return null;
		}

		/// <summary>
		/// The child indices from here down to op, joined by '\'; null when op is not in this
		/// tree.
		/// </summary>
		public string PathOf(object op)
		{
			for (int i = 0; i < m_children.Count; i++)
			{
				if (object.ReferenceEquals(m_children[i], op))
					return i.ToString();
				DrawOperationCollection coll = m_children[i] as DrawOperationCollection;
				if (coll != null)
				{
					string sub = coll.PathOf(op);
					if (sub != null)
						return i.ToString() + "\\" + sub;
				}
			}
			return null;
		}

		public IDrawOperation FindByPath(string path)
		{
			// PathOf gives null for no selection; it finds no operation.
			if (path == null)
				return null;
			string[] parts = path.Split('\\');
			DrawOperationCollection coll = this;
			IDrawOperation op = null;
			foreach (string part in parts)
			{
				if (coll == null)
					return null;
				int index = Int32.Parse(part);
				if (index < 0 || index >= coll.m_children.Count)
					return null;
				op = (IDrawOperation)coll.m_children[index];
				coll = op as DrawOperationCollection;
			}
			return op;
		}

		/// <summary>
		/// Hit tests the children from last to first, so the one drawn on top is hit first; a
		/// child that sets exitTest ends the search with its result.
		/// </summary>
		protected IDrawOperation TestHitChildren(float x, float y, ref bool exitTest, object doc)
		{
			for (int i = m_children.Count - 1; i >= 0; i--)
			{
				ITestHit testHit = m_children[i] as ITestHit;
				if (testHit != null)
				{
					IDrawOperation res = testHit.TestHit(x, y, ref exitTest, doc);
					if (exitTest || res != null)
						return res;
				}
			}
			return null;
		}

		/// <summary>
		/// Every operation in this tree whose tag is the given variable, in draw order.
		/// </summary>
		public IDrawOperation[] FindDrawOperations(IVariable variable)
		{
			ArrayList list = new ArrayList();
			FindDrawOperations(variable, list);
			IDrawOperation[] retV = new IDrawOperation[list.Count];
			list.CopyTo(retV, 0);
			return retV;
		}

		private void FindDrawOperations(IVariable variable, ArrayList list)
		{
			foreach (IDrawOperation op in m_children)
			{
				if (op.Tag != null && object.ReferenceEquals(op.Tag, variable))
					list.Add(op);
				if (op is DrawOperationCollection)
					((DrawOperationCollection)op).FindDrawOperations(variable, list);
			}
		}
	}
}
