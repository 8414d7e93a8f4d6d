using System;
using Quarino;

namespace IxlaNex
{
	/// <summary>
	/// Provides actions for refreshing key frame time info.
	/// </summary>
	public class RefreshAnimationInfoSubAction : ISubAction
	{
		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Action method.
		/// </summary>
		public void DoAction()
		{
			// Forwards to the application so the time info is rebuilt inside a list of sub
			// actions.
			m_app.RefreshAnimationInfo();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RefreshAnimationInfoSubAction"/>
		/// class using the specified Stickman application interface.
		/// </summary>
		public RefreshAnimationInfoSubAction(IStickman app)
		{
			m_app = app;
		}
	}
}
