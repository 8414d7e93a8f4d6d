/*
 * Turns a named scene figure into a clickable button. Each DoNextStep call reads the figure's
 * inside and mouse-down expressions and compares them with the previous call. GetText and SetText
 * read and write the figure's button text.
 */
using System;

namespace Game
{
	public class Button 
	{
		string m_figure;
		EventHandler m_onClick;
		bool m_wasInside = false;
		bool m_wasDown = false;

		public Button(string figure, EventHandler onClick)
		{
			m_figure = figure;
			m_onClick = onClick;
		}

		public void DoNextStep(IxlaNex.StickmanDocument scene) 
		{
			IxlaNex.QuarinoDocument button = scene.GetFigure(m_figure);

			bool isInside = (bool)button.Calculator.Compute("isInside.Value == 1");
			bool isDown =     (bool)button.Calculator.Compute("LeftMouseButton()==1");

			// A click fires on release: the button is up now, but it was down on the previous step
			// while the pointer was inside.
			if (!isDown && m_wasDown && m_wasInside) 
			{
				m_onClick(this,new EventArgs());
			}

			m_wasDown = isDown;
			m_wasInside = isInside;
		}

		public string GetText(IxlaNex.StickmanDocument scene)
		{
			IxlaNex.QuarinoDocument button = scene.GetFigure(m_figure);

			return (string)button.Calculator.Compute("buttonText.Text");
		}

		public void SetText(string text, IxlaNex.StickmanDocument scene)
		{
			IxlaNex.QuarinoDocument button = scene.GetFigure(m_figure);

			button.Calculator.AssignValue("buttonText.Text",text);
		}
	}
}
