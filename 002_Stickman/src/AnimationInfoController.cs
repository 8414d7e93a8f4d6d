/*
 * On each refresh, asks the form's animation info control to update, passing true.
 */
using RefreshLib;
using IxlaNex;
using Stickman;

// Håndterer info og farvestrepene
public class AnimationInfoController : IRefreshController
{
	private StickmanForm m_form;

	public AnimationInfoController(StickmanForm form)
	{
		m_form = form;
	}

	public void Refresh()
	{
		m_form.AnimationInfoControl.UpdateAnimationInfo( true );
	}
}
