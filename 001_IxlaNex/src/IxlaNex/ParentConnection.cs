/*
 * One time-stamped link from a figure to a parent figure and a named container variable in it. In
 * ParentGraph it applies from StartTime until the next connection starts, and a null Container
 * means the figure is parented to the world.
 */
namespace IxlaNex
{
  public class ParentConnection
  {
    private string m_parent;
    private string m_container;
    private int    m_startTime;
    
    public string Parent   { get { return m_parent;    } set { m_parent = value;    } }
    public string Container{ get { return m_container; } set { m_container = value; } }
    public int StartTime   { get { return m_startTime; } set { m_startTime = value; } }

    public ParentConnection(string parent, string container, int startTime)
    {
      m_parent = parent;
      m_container = container;
      m_startTime = startTime;
    }


  }
}
