/*
 * Captures the camera, figure or sound selected in the app when each view is built, and puts that
 * selection back when Restore is called. Only the figure view also refreshes the selected figure
 * afterwards.
 */
namespace IxlaNex
{
	/// <summary>
	/// 選択カメラの表示状態
	/// </summary>
	public class SelectedCameraView : RefreshLib.IView
	{
		string m_selectedCamera;
		IStickman m_app;

		public SelectedCameraView( IStickman app )
		{
			// The selection is captured at construction, so Restore returns to that moment's
			// choice and not to any later one.
			m_selectedCamera = app.SelectedCamera;
			m_app = app;
		}

		public void Restore()
		{
			m_app.SelectedCamera = m_selectedCamera;
		}
	}

	/// <summary>
	/// 選択人物の表示状態
	/// </summary>
	public class SelectedFigureView : RefreshLib.IView
	{
		string m_selectedFigure;
		
		IStickman m_app;
		public SelectedFigureView( IStickman app )
		{
			m_app = app;
			m_selectedFigure = m_app.SelectedFigure;
		}

		public void Restore()
		{
			// The figure is set before the refresh, so the refresh shows the restored figure.
			m_app.SelectedFigure = m_selectedFigure;
			m_app.RefreshSelectedFigure();
		}
	}

	/// <summary>
	/// 選択サウンドの表示状態
	/// </summary>
	public class SelectedSoundView : RefreshLib.IView
	{
		IStickman m_app;
		string m_selectedSound;

		public SelectedSoundView( IStickman app )
		{
			m_app = app;
			m_selectedSound = app.SelectedSound;
		}

		public void Restore()
		{
			m_app.SelectedSound = m_selectedSound;
		}
	}
}
