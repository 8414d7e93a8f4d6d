/*
 * Keeps four channel sliders and a preview control showing one shared color. Each control's
 * ColorChanged is routed to a handler here. The handler copies that control's color into m_color,
 * raises this object's ColorChanged, and calls Refresh. Refresh writes m_color back into all five
 * controls and repaints them, so an edit in one slider updates the gradients of the others.
 */
namespace IxlaNex
{
	using System;
	using System.Drawing;

	public class ColorControlBinder
	{
		private AlphaControl m_alphaControl;
		private RedControl m_redControl;
		private GreenControl m_greenControl;
		private BlueControl m_blueControl;
		private PreviewColorControl m_previewControl;

		/// <summary>
		/// The color all five controls are kept in step with.
		/// </summary>
		private Color m_color;

		public event EventHandler ColorChanged;

		public ColorControlBinder(AlphaControl alphaControl,
			RedControl redControl,
			GreenControl greenControl,
			BlueControl blueControl,
			PreviewColorControl previewControl) 
		{
			m_alphaControl = alphaControl;
			m_alphaControl.ColorChanged += new AlphaControl.ColorChangedEventHandler(this.m_alphaControl_ColorChanged);
			m_redControl = redControl;
			m_redControl.ColorChanged += new RedControl.ColorChangedEventHandler(this.m_redControl_ColorChanged);
			m_greenControl = greenControl;
			m_greenControl.ColorChanged += new GreenControl.ColorChangedEventHandler(this.m_greenControl_ColorChanged);
			m_blueControl = blueControl;
			m_blueControl.ColorChanged += new BlueControl.ColorChangedEventHandler(this.m_blueControl_ColorChanged);
			m_previewControl = previewControl;
			m_previewControl.ColorChanged += new PreviewColorControl.ColorChangedEventHandler(this.m_previewControl_ColorChanged);
		}

		public Color Color {
			get {
				return m_color;
			}
			// Pushes the color into the four channel controls, but not into the preview, and does
			// not repaint. A channel whose box value changes raises its ColorChanged, and that
			// reaches the handlers below.
			set {
				m_color = value;
				m_alphaControl.Color = value;
				m_redControl.Color = value;
				m_greenControl.Color = value;
				m_blueControl.Color = value;
			}
		}

		/// <summary>
		/// Listeners are told before the other controls are brought in line by Refresh.
		/// </summary>
		private void m_redControl_ColorChanged(object sender, EventArgs evt)
		{
			m_color = m_redControl.Color;
			if (ColorChanged != null) {
				ColorChanged(this, new EventArgs());
			}
			Refresh();
		}

		private void m_greenControl_ColorChanged(object sender, EventArgs evt)
		{
			m_color = m_greenControl.Color;
			if (ColorChanged != null) {
				ColorChanged(this, new EventArgs());
			}
			Refresh();
		}

		private void m_blueControl_ColorChanged(object sender, EventArgs evt)
		{
			m_color = m_blueControl.Color;
			if (ColorChanged != null) {
				ColorChanged(this, new EventArgs());
			}
			Refresh();
		}

		/// <summary>
		/// NumericUpDown raises ValueChanged only when its value actually changes. So writing back
		/// channels that already match m_color does not raise more ColorChanged events.
		/// </summary>
		public void Refresh() 
		{
			m_alphaControl.Color = m_color;
			m_redControl.Color = m_color;
			m_greenControl.Color = m_color;
			m_blueControl.Color = m_color;
			m_previewControl.Color = m_color;
			m_alphaControl.Refresh();		
			m_redControl.Refresh();		
			m_greenControl.Refresh();		
			m_blueControl.Refresh();
			m_previewControl.Refresh();
		}

		private void m_alphaControl_ColorChanged(object sender, EventArgs evt)
		{
			m_color = m_alphaControl.Color;
			if (ColorChanged != null) {
				ColorChanged(this, new EventArgs());
			}
			Refresh();
		}

		/// <summary>
		/// The preview can also change the color; it takes the same path as the sliders.
		/// </summary>
		private void m_previewControl_ColorChanged(object sender, EventArgs evt)
		{
			m_color = m_previewControl.Color;
			if (ColorChanged != null) {
				ColorChanged(this, new EventArgs());
			}
			Refresh();
		}

	}
}
