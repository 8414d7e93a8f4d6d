/*
 * Fills the parent panel for the selected figure. With no selection, every name and the child list
 * are cleared, the panel takes the form's background color, and the method returns without
 * RefreshData. Otherwise it shows the figure's parent and container for frame -1 and for the
 * selected frame. It also lists every parent-graph node whose connection active at that frame
 * names this figure as parent. RefreshData runs last, after all properties are set.
 */
using System;
using RefreshLib;
using IxlaNex;
using System.Collections;

namespace Stickman
{
  public class ParentControlController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public ParentControlController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      string selectedFigure = m_form.SelectedFigure;
      ParentControl parentControl = m_form.parentControl;
      StickmanDocument stickmanDocument = m_form.StickmanDocument;

      if(selectedFigure == null)
      {
        parentControl.ItemName = null;
        parentControl.StartParentName = null;
        parentControl.StartContainerName = null;
        parentControl.AnimatedParentName = null;
        parentControl.AnimatedContainerName = null;
        parentControl.Children = null;
        parentControl.BackColor = m_form.BackColor;
        return;
      }

      // Looks up the figure's list item by the selected name; its Name is what the parent graph is
      // queried with.
      StickmanListItem stickmanListItem = (StickmanListItem)stickmanDocument.StickmanListItems[selectedFigure];

      parentControl.ItemName = stickmanListItem.Name;


      int frame = m_form.SelectedFrame;

      // The -1 query feeds the Start fields; the query at the selected frame feeds the Animated
      // fields.
      ParentConnection parentConnection = stickmanDocument.ParentGraph.
      GetActiveConnection(stickmanListItem.Name, -1);

      ParentConnection animatedParentConnection = stickmanDocument.ParentGraph.
      GetActiveConnection(stickmanListItem.Name, frame);

      if(parentConnection == null)
      {
        parentControl.StartParentName = null;
        parentControl.StartContainerName = null;
      }
      else
      {
        parentControl.StartParentName = parentConnection.Parent;
        parentControl.StartContainerName = parentConnection.Container;
      }
      if(animatedParentConnection == null)
      {
        parentControl.AnimatedParentName = null;
        parentControl.AnimatedContainerName = null;
      }
      else
      {
        parentControl.AnimatedParentName = animatedParentConnection.Parent;
        parentControl.AnimatedContainerName = animatedParentConnection.Container;
        // Only the animated connection records the frame it begins at.
        parentControl.AnimatedFrameStart = animatedParentConnection.StartTime;
      }

      parentControl.Frame = frame;

      ArrayList list = new ArrayList();
      // Each child entry is the container's easy name, a backslash, then the node key. For
      // example, a node keyed "arm" whose active parent is this figure, with container C, yields
      // EasyName(C) + "\arm".
      foreach(DictionaryEntry entry in stickmanDocument.ParentGraph.Nodes)
      {
        ParentGraphNode node = (ParentGraphNode)entry.Value;
        ParentConnection nodeConnection = node.GetActiveConnection(frame);

        if(nodeConnection != null && nodeConnection.Parent == stickmanListItem.Name)
        {
          list.Add(Utils.ToEasyName(nodeConnection.Container)+"\\"+((string)entry.Key));
        }
      }
      // The ArrayList is copied out because Children takes a string array.
      string[] children = new string[list.Count];
      list.CopyTo(children);
      parentControl.Children = children;

      parentControl.RefreshData();
    }
  }
}
