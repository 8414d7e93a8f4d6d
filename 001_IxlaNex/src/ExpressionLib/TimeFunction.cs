using IxlaNex;

namespace ExpressionLib
{
	/// <summary>
	/// Time(): the seconds the document's or the game's time server has run; 0 without a time
	/// server.
	/// </summary>
	public class TimeFunction : IRandomFunction, IIntelligenceFunction, IFunction
	{
		private QuarinoDocument m_doc;
		private Game.GameForm m_game;

		public TimeFunction(QuarinoDocument doc)
		{
			m_doc = doc;
		}

		public TimeFunction(Game.GameForm game)
		{
			m_game = game;
		}

		public string Name
		{
			get { return "Time"; }
		}

		public string Documentation
		{
			get { return "Time()  - Returns the time in seconds."; }
		}

		public object Run(object[] @params)
		{
			ITimeServer server = null;
			if (m_doc != null)
				server = m_doc.TimeServer;
			else if (m_game != null)
				server = m_game.TimeServer;
			return server == null ? 0.0 : server.Time;
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(null);
		}
	}
}
