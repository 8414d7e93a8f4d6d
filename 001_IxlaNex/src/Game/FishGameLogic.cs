/*
 * Runs a side-scrolling fish level: the background scrolls left at a fixed speed while the player
 * steers the fish up and down, eating food and avoiding traps. The fish is in one of three states
 * (swimming, home or trapped), and Home and Trapped both end swimming. While swimming, each step
 * moves the fish and background and tests food and trap distances. At home, the fish glides to the
 * background's home point while fading out, then the level ends. When trapped, the fish is pulled
 * to the trap, then the level restarts with one life fewer or the game ends. LoadLevel must run
 * first, since it builds the movement helpers DoNextStep uses.
 */
using System;

namespace Game
{
	/// <summary>
	/// Summary description for FishGameLogic.
	/// </summary>
	public class FishGameLogic : IGameLogic
	{
		#region Key Members

		/// <summary>
		/// Built in LoadLevel; m_homeMove is created on the first home step and m_trapMove on each
		/// trap hit.
		/// </summary>
		LinearMoveControl m_fishControl;
		LinearMovement m_homeMove;
		LinearMovement m_trapMove;
		SpeedBehaviour m_backgroundMove;

		bool m_isSwimming = true;
		bool m_isHome = false;
		bool m_isTrapped = false;

		float m_upDownSpeed = 10f;
		float m_speed = 5f;

		int m_foodCount = 0;
		int m_trapCount = 0;

		float m_foodDistance = 40f;
		float m_trapDistance = 30f;

		string m_backgroundFile = null;
		string m_fadeEffectFile = null;
		string m_foodFile = null;
		string m_trapFile = null;
		string m_fishFile = null;
		int m_totalPoints = 0;
		/// <summary>
		/// Lives left; LoadLevel replaces this unless it is passed -1.
		/// </summary>
		int m_life = 3;

		/// <summary>
		/// Bounds of -270 and 270, applied to the fish figure on each swimming step.
		/// </summary>
		VerticalLimits m_fishLimits = new VerticalLimits(-270,270,"fish");

		string m_eatSoundFile = null;
		string m_musicSoundFile = null;
		#endregion

		public FishGameLogic()
		{
		}

		#region Properties
		public bool IsSwimming 
		{
			get 
			{
				return m_isSwimming;
			}
		}

		public bool IsHome  
		{
			get 
			{
				return m_isHome;
			}
		}

		public bool IsTrapped 
		{
			get 
			{
				return m_isTrapped;
			}
		}

		#endregion

		#region Action Functions

		public void Home() 
		{
			m_isSwimming = false;
			m_isHome = true;
		}

		public void Trapped()
		{
			m_isSwimming = false;
			m_isTrapped = true;
		}
	
		#endregion

		#region Set Getters
		public float UpDownSpeed {
			get {
				return m_upDownSpeed;
			}
			set {
				m_upDownSpeed = value;
			}
		}

		public float Speed {
			get {
				return m_speed;
			}
			set {
				m_speed = value;
			}
		}

		public float FoodDistance {
			get {
				return m_foodDistance;
			}
			set {
				m_foodDistance = value;
			}
		}

		public float TrapDistance {
			get {
				return m_trapDistance;
			}
			set {
				m_trapDistance = value;
			}
		}

		public string BackgroundFile {
			get {
				return m_backgroundFile;
			}
			set {
				m_backgroundFile = value;
			}
		}
		public string FadeEffectFile {
			get {
				return m_fadeEffectFile;
			}
			set {
				m_fadeEffectFile = value;
			}
		}

		public string FoodFile {
			get {
				return m_foodFile;
			}
			set {
				m_foodFile = value;
			}
		}

		public string TrapFile {
			get {
				return m_trapFile;
			}
			set {
				m_trapFile = value;
			}
		}

		public string FishFile {
			get {
				return m_fishFile;
			}
			set {
				m_fishFile = value;
			}
		}

		public string EatSoundFile 
		{
			get 
			{
				return m_eatSoundFile;
			}
			set 
			{
				m_eatSoundFile = value;
			}
		}

		public string MusicSoundFile 
		{
			get 
			{
				return m_musicSoundFile;
			}
			set 
			{
				m_musicSoundFile = value;
			}
		}

		#endregion

		#region IGameLogic Members

		public void LoadLevel(GameForm game,IxlaNex.StickmanDocument scene,int life) 
		{
			// -1 keeps the current life count.
			if (life != -1) 
			{
				m_life = life;
			}

			game.LoadQuarino("background",m_backgroundFile);
			IxlaNex.QuarinoDocument background = scene.GetFigure("background");
			// One food instance and one trap instance are made for each point of the background's
			// food and trap polygons.
			IxlaNex.PointCollection foodLocations = (IxlaNex.PointCollection)background.Calculator.Compute("foodPolygon.Points");
			m_foodCount = foodLocations.Count;
			IxlaNex.PointCollection trapLocations = (IxlaNex.PointCollection)background.Calculator.Compute("trapPolygon.Points");
			m_trapCount = trapLocations.Count;

			game.LoadQuarinoInstances("food",m_foodFile,foodLocations);
			game.LoadQuarino("fish",m_fishFile);
			game.LoadQuarinoInstances("trap",m_trapFile,trapLocations);
			game.LoadQuarinoInstances("foodPoint","foodPoints.quarino",foodLocations);
			game.LoadQuarino("fadeEffect",m_fadeEffectFile);

			game.LoadQuarino("life","life.quarino");
			game.LoadQuarino("totalPoints","totalPoints.quarino");

			IxlaNex.QuarinoDocument lifeFig = scene.GetFigure("life");
			lifeFig.Calculator.AssignValue("life.Value",m_life);

			m_fishControl = new LinearMoveControl(m_upDownSpeed,0.0f,"fish");
			m_backgroundMove = new SpeedBehaviour("background",new System.Drawing.PointF(-m_speed,0));

			// Instances are named by prefix and index, food0 to food{n-1}, which is how DoNextStep
			// finds them.
			game.PutInstances("food",m_foodCount,"background","rootMatrix");
			game.PutInstances("foodPoint",m_foodCount,"background","rootMatrix");
			for (int i = 0;i<m_foodCount;i++)
			 {
				 IxlaNex.QuarinoDocument food = scene.GetFigure("food"+i);
				food.Placement.Scale = new System.Drawing.PointF(0.05f,0.05f);
				IxlaNex.QuarinoDocument foodPoint = scene.GetFigure("foodPoint"+i);
				foodPoint.Placement.Scale = new System.Drawing.PointF(0.1f,0.1f);
			}

			game.PutInstances("trap",m_trapCount,"background","rootMatrix");
			for (int i = 0;i<m_trapCount;i++)
			{
				IxlaNex.QuarinoDocument trap = scene.GetFigure("trap"+i);
				trap.Placement.Scale = new System.Drawing.PointF(0.1f,0.1f);
			}

			IxlaNex.QuarinoDocument fish = scene.GetFigure("fish");
			fish.RunExpressions = true;
			fish.Placement.Scale = new System.Drawing.PointF(0.3f,0.3f);
			fish.Placement.Offset = new System.Drawing.PointF(-150,0);

			game.LoadSound("eat",m_eatSoundFile);

			IxlaNex.QuarinoDocument fadeEffect = scene.GetFigure("fadeEffect");
			fadeEffect.RunExpressions = true;
			// The fade starts at 0 while swimming; the home sequence later sets it to 1 minus the
			// movement progress.
			fadeEffect.Calculator.Assign("fadeFactor.Value","0");

			game.LoadSound("music",m_musicSoundFile);
			game.PlaySound("music",true);
		}

		public void MouseDown(GameForm game,IxlaNex.StickmanDocument scene) 
		{
		
		}

		public void MouseUp(GameForm game,IxlaNex.StickmanDocument scene) 
		{
			
		}

		public void DoNextStep(GameForm game,IxlaNex.StickmanDocument scene) 
		{
			// Home is reached when the background's end point, in scene coordinates, drops below
			// half this value, 360.
			int fishPosLimit = 720;

			IxlaNex.QuarinoDocument fish = scene.GetFigure("fish");
			System.Drawing.PointF fishPos = fish.Placement.Offset;

			if (IsHome) 
			{
				System.Drawing.PointF homePos = game.PointToScene("background","homePoint.Pos");

				// The home target is read on every step but is used only when the movement is
				// first created.
				if (m_homeMove == null) 
				{
					m_homeMove = new LinearMovement(homePos,"fish",m_speed);
				} 
				
				m_homeMove.DoNextStep(scene);

				IxlaNex.QuarinoDocument fadeEffect = scene.GetFigure("fadeEffect");
				// The fade factor falls as the move progresses, e.g. progress 0.25 gives 0.75.
				fadeEffect.Calculator.Assign("fadeFactor.Value",(1-m_homeMove.Progress(scene)).ToString());
				fadeEffect.Compute();

				if (m_homeMove.IsDone) 
				{
					game.EndLevel();
				}
			}

			if (IsSwimming) 
			{
				m_fishControl.DoNextStep(scene);
				int upDown = m_fishControl.UpDown;
				// Tilt follows the vertical input, e.g. UpDown 10 gives a rotation of -5.
				fish.Placement.Rotate = (-upDown)*0.5f;
				m_fishLimits.DoNextStep(scene);
			}
			else 
			{
				fish.Placement.Rotate = 0;
			}

			// Re-read so the distance tests below use the position after this step's movement.
			fishPos = fish.Placement.Offset;

			if (IsSwimming) 
			{
				m_backgroundMove.DoNextStep(scene);

				IxlaNex.QuarinoDocument background = scene.GetFigure("background");
				System.Drawing.PointF backgroundPos = background.Placement.Offset;

				System.Drawing.PointF endPoint = game.PointToScene("background","endPoint.Pos");

				if (endPoint.X < fishPosLimit/2) 
				{
					Home();
				}
			}

			if (IsSwimming) 
			{
				for (int i = 0;i<m_foodCount;i++) 
				{
					string figName="food"+i;
					IxlaNex.QuarinoDocument fig = scene.GetFigure(figName);
					
					// ShowIndex 0 marks uneaten food; eaten food is switched to 1 and skipped from
					// then on.
					bool isVisible = ((int)fig.Calculator.Compute("visibilitySwitch.ShowIndex") == 0);

					if (isVisible) 
					{
						// The food position is taken from the offset of the transform the scene
						// graph computes for that figure.
						System.Drawing.Drawing2D.Matrix transform = scene.ParentGraph.ComputeMatrix(figName,scene,0.0f);
						System.Drawing.PointF figPosition = new System.Drawing.PointF(transform.OffsetX,transform.OffsetY);

						// Euclidean distance check: food at (30,40) and the fish at (0,0) are 50
						// apart, which is outside the default 40.
						if (Math.Sqrt(
							((figPosition.X-fishPos.X)*(figPosition.X-fishPos.X)+
							(figPosition.Y-fishPos.Y)*(figPosition.Y-fishPos.Y))) < m_foodDistance)
						{
							fig.Calculator.Assign("visibilitySwitch.ShowIndex","1");
							IxlaNex.QuarinoDocument foodPoint = scene.GetFigure("foodPoint"+i);
							foodPoint.Calculator.AssignValue("visibleTime.Value",0);
							game.PlaySound("eat",false);
							// Each piece of food is worth 100 points.
							m_totalPoints += 100;
							IxlaNex.QuarinoDocument total = scene.GetFigure("totalPoints");
							total.Calculator.AssignValue("totalPoints.Text",m_totalPoints.ToString());
						}
					}
				}
			}

			if (IsSwimming) 
			{
				// Every trap is tested; if several are in range, the last one in the loop sets the
				// trap movement.
				for (int i = 0;i<m_trapCount;i++) 
				{
					string figName="trap"+i;
					IxlaNex.QuarinoDocument fig = scene.GetFigure(figName);

					System.Drawing.Drawing2D.Matrix transform = scene.ParentGraph.ComputeMatrix(figName,scene,0.0f);
					System.Drawing.PointF figPosition = new System.Drawing.PointF(transform.OffsetX,transform.OffsetY);

					if (Math.Sqrt(
						((figPosition.X-fishPos.X)*(figPosition.X-fishPos.X)+
						(figPosition.Y-fishPos.Y)*(figPosition.Y-fishPos.Y))) < m_trapDistance)
					{
						m_trapMove = new LinearMovement(figPosition,"fish",m_speed);
						Trapped();
					}
				}
			}

			if (IsTrapped) 
			{
				m_trapMove.DoNextStep(scene);
				if (m_trapMove.IsDone) 
				{
					// With m_life 3 the level restarts with 2 lives; at 1 the game is over.
					if (m_life <= 1) 
					{
						game.GameOver();
					}
					else 
					{
						game.RestartLevel(m_life-1);
					}
				}
			}
		}
		#endregion
	}
}
