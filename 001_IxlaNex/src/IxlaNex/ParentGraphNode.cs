/*
 * Keeps one figure's parent connections sorted by StartTime and finds the one that applies at a
 * given frame. AddConnection re-sorts with this object's Compare, and GetActiveConnection's search
 * depends on that order. Next and previous are found by position relative to the active
 * connection.
 */
using System;
using System.Collections;

namespace IxlaNex
{
  public class ParentGraphNode : IComparer
  {
    ArrayList m_connections = new ArrayList();

    public ArrayList Connections { get { return m_connections; } }

    public void DeleteConnection(ParentConnection con)
    {
      // Removes only the first connection with the same start time; if none matches, nothing
      // changes.
      for(int i = 0; i <= m_connections.Count - 1; i++)
      {
        ParentConnection nc = (ParentConnection)m_connections[i];
        if(nc.StartTime == con.StartTime)
        {
          m_connections.RemoveAt(i);
          return;
        }
      }
    }

    public ParentConnection GetNextConnection(int t)
    {
      ParentConnection con = GetActiveConnection(t);
      // With no connections the active one is null, IndexOf gives -1 and Count is 0, so the result
      // is null.
      int ind = m_connections.IndexOf(con);
      if(ind + 1 < m_connections.Count)
        return (ParentConnection)m_connections[ind + 1];
      return null;
    }

    public ParentConnection GetPrevConnection(int t)
    {
      ParentConnection con = GetActiveConnection(t);
      int ind = m_connections.IndexOf(con);
      if(ind > 0)
        return (ParentConnection)m_connections[ind - 1];
      return null;
    }

    public void AddConnection(string parent, string container, int t)
    {
      m_connections.Add(new ParentConnection(parent, container, t));
      m_connections.Sort(this);
    }

    public ParentConnection GetActiveConnection(int t)      
    {
      int count = m_connections.Count;
      int ind = -1;

      // Binary search which maintains *high* availability in the full tree
      // see http://c2.com/cgi/wiki?BinarySearchInverted
      int hibit = (int)Math.Pow(2, Math.Floor(Math.Log(count) / Math.Log(2)));
      
      int path = -1;
      bool greaterTest = true; // greater or later
      bool found = false;
      
      if(count == 0)
        return null;
      
      // Trace with start times [0, 10, 20] and t = 15: path 1 (10 < 15, go right), then path 2 (20
      // > 15, go left), then hibit reaches 0 and the step back below gives index 1.
      while(!found && hibit != 0)
      {
        // Move up (right) or down (left)
        if(greaterTest)
        {
          path += hibit;
          if(path >= count)
            greaterTest = false;
        }
        else
        {
          path -= hibit;
          if(path < 0)
            greaterTest = true;
        }
                
        if(path >= 0 && path < count)
        {
          ParentConnection trial = (ParentConnection)m_connections[path];
          if(trial.StartTime == t)
          {
            found = true;
            ind = path;
            continue;
          }
          else if(trial.StartTime < t)
          {
            greaterTest = true;
          }
          else if(trial.StartTime > t)
          {
            greaterTest = false;
          }
        }
        hibit /= 2;
      }

      // The result is the latest connection whose StartTime is at or before t. If t precedes every
      // start, the clamp returns the first connection.
      if(!found)
      {
        if(!greaterTest)
          path --; // subtract 1 if smaller, since the last should not be included
        if(path < 0)
          path = 0;
        else if(path > count - 1)
          path = count - 1;
        ind = path;
      }
      
      return (ParentConnection)m_connections[ind];
    }

    /// <summary>
    /// Orders by StartTime only; equal start times compare equal, and ArrayList.Sort does not keep
    /// their original order.
    /// </summary>
    public int Compare(object x, object y)
    {
      ParentConnection conX = (ParentConnection)x;
      ParentConnection conY = (ParentConnection)y;
      return conX.StartTime.CompareTo(conY.StartTime);
    }

  }
}
