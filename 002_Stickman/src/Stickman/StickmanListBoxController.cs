/*
 * Rebuilds the figures list box from the keys of the document's figure items, in the collection's
 * enumeration order. It is cleared first so repeated refreshes don't pile up entries, and the
 * sound list is reloaded afterwards.
 */
using RefreshLib;
using IxlaNex;
using System.Windows.Forms;

namespace Stickman
{
  public class StickmanListBoxController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public StickmanListBoxController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      StickmanDocument stickmanDocument = m_form.StickmanDocument;
      ListBox listBoxFigure = m_form.FiguresListControl.StickmansListBox;
      listBoxFigure.Items.Clear();
      foreach(System.Collections.DictionaryEntry entry in stickmanDocument.StickmanListItems)
        listBoxFigure.Items.Add((string)entry.Key);
      m_form.SoundListControl.RefreshData();
    }
  }
}
