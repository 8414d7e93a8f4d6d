/*
 * Maps the document's animation type onto the render info. PAL4X3 gives 400 by 300, SMALL gives
 * 640 by 360, and USER_DEFINED or any other type keeps the size already set. With no document
 * loaded, nothing is changed.
 */
using System.Windows.Forms;
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  /// <summary>
  /// Sets render size based on the animation type.
  /// </summary>
  public class RenderButtonTextController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public RenderButtonTextController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      StickmanDocument stickmanDocument = m_form.StickmanDocument;
      StickmanRenderInfo renderInfo = m_form.StickmanInfo;
      if(stickmanDocument != null)
      {
        AnimationInfo animationInfo = stickmanDocument.AnimationInfo;

        if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.PAL4X3)
        {
          renderInfo.RenderWidth = 400;
          renderInfo.RenderHeight = 300;
        }
        else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.SMALL)
        {
          renderInfo.RenderWidth = 640;
          renderInfo.RenderHeight = 360;
        }
        else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.USER_DEFINED)
        {
        }
      }
    }
  }
}
