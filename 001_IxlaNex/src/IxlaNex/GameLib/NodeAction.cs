/*
 * Pairs an item with optional add and delete callbacks so a tree node can carry them in its Tag;
 * the non-generic base lets callers query and invoke them without knowing the item type.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
	public abstract class NodeBaseAction
	{ 
		public abstract bool IsAddEnabled();
		public abstract bool IsDeleteEnabled();
		
		public abstract void Add();
		public abstract void Delete();
	}
	
	public class NodeAction<T> : NodeBaseAction
	{ 
		public T Data;
		public Action<T> AddAction;
		public Action<T> DeleteAction;
		
		public override bool IsAddEnabled()  { return (AddAction != null); }
		public override bool IsDeleteEnabled()  { return (DeleteAction != null); }
		
		/// <summary>
		/// A null delegate throws NullReferenceException here, so check IsAddEnabled or
		/// IsDeleteEnabled first.
		/// </summary>
		public override void Add() { AddAction(Data); }
		public override void Delete() { DeleteAction(Data); }
	}
}
