/*
 * Re-applies a key-frame update under the tool type captured at construction, switching the
 * stickman back to that tool first; for non-stickman apps DoAction does nothing.
 */
using RefreshLib;

namespace IxlaNex
{
	public class UpdateKeyFrameSubAction : ISubAction
	{
		private IBaseApp m_app;

		private STICKMAN_TOOL_TYPE m_toolType;

		public UpdateKeyFrameSubAction(IBaseApp app)
		{
			m_app = app;
			if (app is IStickman)
			{
				m_toolType = ((IStickman)app).ToolType;
			}
		}

		public void DoAction()
		{
			if(m_app is IStickman)
			{
				IStickman stickman= (IStickman) m_app;
				if (stickman.ToolType != m_toolType)
					stickman.ToolType = m_toolType;
                stickman.UpdateKeyFrame();
			}
		}
	}
}
