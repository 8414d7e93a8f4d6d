/*
 * Keeps the time slider's relation info in step with the selection. With no figure it is cleared.
 * Otherwise it is rebuilt on every refresh from the figure name, the document's parent graph and
 * its draw-order graph.
 */
using System;
using System.Windows.Forms;
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  public class RelationInfoController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public RelationInfoController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      Object Obj = m_form.SelectedFigure;
      TimeSlider timeSlider = m_form.slider;
      StickmanDocument stickmanDocument = m_form.StickmanDocument;

      if(Obj == null)
      {
        timeSlider.RelationInfo = null;
      }
      else
      {
        string figureName = m_form.SelectedFigure;
        timeSlider.RelationInfo = new RelationInfoCollection(figureName, stickmanDocument.ParentGraph, stickmanDocument.DrawOrderGraph);
      }
    }
  }
}
