/*
 * Keeps, for each figure name, a timeline of parent connections and turns them into combined
 * matrices. ComputeMatrix takes the figure's own keyed matrix at a time and, when the active
 * connection names a container, combines it with the chain that ComputeConnection builds by
 * climbing parent figures recursively. IsRecursive reports whether a proposed parent would close a
 * cycle. AddConnection does no such check, and a cycle would make ComputeConnection recurse
 * without end. AddStickman and RemoveStickman keep the node and original tables keyed by the same
 * names.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
  /// <summary>
  /// Represents the hierarchy between figures
  /// sm A
  /// |sm B
  ///      |sm C
  /// </summary>
  public class ParentGraph
  {
    ParentGraph m_original;
    Hashtable   m_nodes = new Hashtable();   // key is string, value is ParentGraphNode
    /// <summary>
    /// Figure documents keyed and sorted by name.
    /// </summary>
    SortedList  m_originals = new SortedList();

    /// <summary>
    /// Originals come from newDoc, not from this graph. Each connection is recreated with the same
    /// values, so edits to the copy do not touch this graph.
    /// </summary>
    public ParentGraph Copy(StickmanDocument newDoc)
    {
      ParentGraph graph = new ParentGraph();

      // copy originals from new document
      string[] figs = newDoc.GetFigures();
      foreach(string fig in figs)
        graph.m_originals.Add(fig, newDoc.GetFigure(fig));
      
      // Transfer nodes
      foreach(DictionaryEntry entry in m_nodes)
      {
        string          name = (string)entry.Key;
        ParentGraphNode node = (ParentGraphNode)entry.Value;

        ParentGraphNode newNode = new ParentGraphNode();
        
        // save connections
        foreach(ParentConnection con in node.Connections)
          newNode.AddConnection(con.Parent, con.Container, con.StartTime);

        graph.m_nodes.Add(name, newNode);
      }

      return graph;
    }

    public Hashtable Nodes{ get{ return m_nodes;} }

    public ParentGraphNode GetNode(string name)
    {
      return (ParentGraphNode)m_nodes[name];
    }

    public Matrix ComputeMatrix(string name, StickmanDocument stickmanDoc, float time)
    {
      ParentGraphNode node = (ParentGraphNode)m_nodes[name];
      // The time is truncated to a whole frame, so 12.7 looks up the connection active at 12.
      ParentConnection con = node.GetActiveConnection((int)time);

      MatrixFrameManager manager = (MatrixFrameManager)stickmanDoc.FrameManager(
														STICKMAN_TOOL_TYPE.MATRIX, name, true);
      // The matrix is cloned so the Multiply calls below do not change the frame manager's stored
      // matrix.
      Matrix res = manager.MatrixAt(time).Matrix.Clone();

      if(con != null)
      {
        if(con.Container == null) // parented to world
          return res;
        Matrix conMat = ComputeConnection(stickmanDoc, con, time, time);
        // Multiply prepends by default, so a point goes through the figure's own matrix first,
        // then the parent chain.
        conMat.Multiply(res);
        return conMat;
      }
      else // No parent
      {
        return res;
      }
    }

    public Matrix ComputeConnection(StickmanDocument stickmanDoc, ParentConnection connection, float frame, float time)
    {
      // The parent's document supplies its placement and its container variable.
      QuarinoDocument doc = stickmanDoc.GetFigure(connection.Parent);

      // Get frame manager
      MatrixFrameManager manager = (MatrixFrameManager)stickmanDoc.FrameManager(
													STICKMAN_TOOL_TYPE.MATRIX, connection.Parent, true);

      Matrix res = new Matrix();

      if (manager != null)	// Baseproject figures don't have frame managers
      	res.Multiply(manager.MatrixAt(frame).Matrix);

      res.Multiply(doc.Placement.Matrix);

      // Get matrix
      IVariable var = doc.Calculator.Variable(connection.Container);
      if(var != null)
        res.Multiply(((MatrixElement)var).Matrix);

      // Evaluate container
      ParentGraphNode parentCon = (ParentGraphNode)m_nodes[connection.Parent];
      // The parent's own active connection at the same frame decides whether to climb further; the
      // chain stops at a connection with no parent figure.
      ParentConnection ncon = parentCon.GetActiveConnection((int)frame);
      if(ncon != null && ncon.Parent != null)
      {
        Matrix parentMat = ComputeConnection(stickmanDoc, ncon, frame, time);
        parentMat.Multiply(res);
        return parentMat;
      }
      else
      {
        return res;
      }
    }

    /// <summary>
    /// Hashtable.Add and SortedList.Add throw ArgumentException if the name is already present.
    /// </summary>
    public void AddStickman(string name, QuarinoDocument doc)
    {
      ParentGraphNode node = new ParentGraphNode();
      m_nodes.Add(name, node);
      m_originals.Add(name, doc);
    }

    public void RemoveStickman(string name)
    {
      m_originals.Remove(name);
      m_nodes.Remove(name);
      // Other figures' connections to the removed figure are deleted too; the backward loop keeps
      // RemoveAt from skipping entries.
      foreach(DictionaryEntry entry in m_nodes)
      {
        ParentGraphNode node = (ParentGraphNode)entry.Value;
        // remove all parent connections
        for(int i = node.Connections.Count - 1; i >= 0; i --)
        {
          ParentConnection con = (ParentConnection)node.Connections[i];
          if(con.Parent == name)
            node.Connections.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// The node deletes by matching StartTime, not by object identity.
    /// </summary>
    public void DeleteConnection(string name, ParentConnection con)
    {
      ParentGraphNode node = (ParentGraphNode)m_nodes[name];
      node.DeleteConnection(con);
    }

    public ParentConnection GetActiveConnection(string name, int t)
    {
      ParentGraphNode node = (ParentGraphNode)m_nodes[name];
      return node.GetActiveConnection(t);
    }

    public void AddConnection(string name, string parent, string container, int t)
    {
      ParentGraphNode node = (ParentGraphNode)m_nodes[name];
      node.AddConnection(parent, container, t);
    }

    public bool IsRecursive(string name, string parent, int t)
    {
      return SubIsRecursive(name, parent, t);
    }

    private bool SubIsRecursive(string name, string parent, int t)
    {      
      // Example: A is a child of B and B a child of C at t; IsRecursive("C", "A", t) climbs A to B
      // to C and returns true, because making A the parent of C would close a cycle.
      if(parent == name)
        return true;
      ParentGraphNode pNode = (ParentGraphNode)m_nodes[parent];
      if(pNode == null)
        return false; // this happens when a new figure is being added

      ParentConnection pCon = pNode.GetActiveConnection(t);
      if(pCon != null && pCon.Parent != null)
      {
        if(pCon.Parent.Equals(name)) 
          return true;
        return SubIsRecursive(name, pCon.Parent, t);
      }
      return false;
    }

    public ParentConnection GetNextConnection(string name, int t)
    {
      ParentGraphNode node = (ParentGraphNode)m_nodes[name];
      return node.GetNextConnection(t);
    }
  }
}
