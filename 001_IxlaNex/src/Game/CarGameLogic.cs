/*
 * Runs a lap race on a track figure. LoadLevel loads the track, car and display figures, reads the
 * track, wall and three drive-zone polygons in scene coordinates, and parks the car, inactive, at
 * the start. DoNextStep then moves through three phases: a countdown timed by the finalLap
 * figure's clock, the race itself with bounce-back and lap counting, and finally either a finish
 * or a time-out. A finish ends the level three seconds after the last lap, and a time-out restarts
 * it three seconds after time runs out. LoadLevel must run before DoNextStep, since the polygons
 * it stores are used every step.
 */
using System;
using SvenLib;

namespace Game
{
	/// <summary>
	/// Summary description for CarGameLogic.
	/// </summary>
	public class CarGameLogic : IGameLogic
	{
		#region Key Members
		private IxlaNex.PointCollection m_trackPolygon;
		private IxlaNex.PointCollection m_wallPolygon;

		/// <summary>
		/// Three checkpoint zones; a lap counts only when the car enters them in the order 1, 2, 3
		/// and then 1 again.
		/// </summary>
		private IxlaNex.PointCollection m_driveArea1;
		private IxlaNex.PointCollection m_driveArea2;
		private IxlaNex.PointCollection m_driveArea3;

		/// <summary>
		/// Car position from the previous step, in scene coordinates, restored when the car leaves
		/// the track or hits a wall.
		/// </summary>
		private System.Drawing.PointF m_oldCarPos;
		#endregion

		string m_trackFile = null;
		string m_carFile = null;
		string m_lapsFile = null;
		string m_finalLapFile = null;
		string m_musicFile = null;
		string m_startFile = null;
		string m_timeFile = null;

		/// <summary>
		/// Running record of zone entries, one digit per entry, e.g. "1", "12", "123", "1231".
		/// </summary>
		string m_driveCode = "";
		bool m_wasDrive1 = false;
		bool m_wasDrive2 = false;
		bool m_wasDrive3 = false;

		/// <summary>
		/// Laps still to drive; it counts down to 0 for the finish.
		/// </summary>
		int m_laps = 3;

		/// <summary>
		/// Countdown stage 0 to 3; each stage shows the next of "3", "2", "1", "GO!".
		/// </summary>
		int m_readyState = 0;

		bool m_started = false;

		/// <summary>
		/// finalLap clock reading at the finish; 0 means the race is not finished yet.
		/// </summary>
		float m_finishedTime = 0.0f;

		int m_seconds = 120;
		bool m_timeOut = false;
		/// <summary>
		/// Reading of the time clock when the limit ran out, used to wait three more seconds before
		/// restarting.
		/// </summary>
		float m_timeOutTime = 0.0f;

		public CarGameLogic(string trackFile,string carFile,string lapsFile,string finalLapFile,string musicFile,string startMusicFile, string timeFile,int seconds)
		{
			m_trackFile = trackFile;
			m_carFile = carFile;
			m_lapsFile = lapsFile;
			m_finalLapFile = finalLapFile;
			m_musicFile = musicFile;
			m_startFile = startMusicFile;
			m_timeFile = timeFile;
			m_seconds = seconds;
		}

		#region IGameLogic Members

		public void LoadLevel(GameForm game,IxlaNex.StickmanDocument scene,int life) 
		{
			game.LoadQuarino("track",m_trackFile);
			game.LoadQuarino("car",m_carFile);
			game.LoadQuarino("finalLap",m_finalLapFile);
			game.LoadQuarino("laps",m_lapsFile);
			game.LoadQuarino("time",m_timeFile);

			// The time figure gets its start value from the level's seconds setting.
			IxlaNex.QuarinoDocument time = scene.GetFigure("time");
            time.Calculator.AssignValue("activeTime.Value", 4);
            time.Calculator.AssignValue("startTime.Value", m_seconds);

			m_trackPolygon = game.PointsToScene("track","trackPolygon.Points");
			m_wallPolygon = game.PointsToScene("track","wallPolygon.Points");

			m_driveArea1 = game.PointsToScene("track","drivePolygon1.Points");
			m_driveArea2 = game.PointsToScene("track","drivePolygon2.Points");
			m_driveArea3 = game.PointsToScene("track","drivePolygon3.Points");

			// Draws the car after the track's cInside part in the draw order.
			scene.DrawOrderGraph.AddOperation(new IxlaNex.DrawOrderGraph.MoveOperation(0,IxlaNex.DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER,"car","track\\cInside"));
			
			// Start position and heading both come from the track's startMatrix.
			System.Drawing.PointF carStart = game.PointToScene("track","startMatrix.Offset");
			IxlaNex.QuarinoDocument track = scene.GetFigure("track");
			float carRot = (float)track.Calculator.Compute("startMatrix.Rotate");

			IxlaNex.QuarinoDocument car = scene.GetFigure("car");
			car.Placement.Offset = carStart;
			car.Placement.Rotate = carRot;
			// The car stays inactive until the countdown reaches GO!.
			car.Calculator.AssignValue("active.Value",0);

            if (m_musicFile != null)
            {
                // Music is only loaded here; it starts looping when the countdown reaches GO!.
                game.LoadSound("music", m_musicFile);
            }

			if (m_startFile != null) 
			{
				game.LoadSound("start",m_startFile);
				game.PlaySound("start",false);
			}			
		}

		public void MouseDown(GameForm game,IxlaNex.StickmanDocument scene) 
		{
		
		}

		public void MouseUp(GameForm game,IxlaNex.StickmanDocument scene) 
		{
		
		}

		public void DoNextStep(GameForm game,IxlaNex.StickmanDocument scene) 
		{
			if (!m_timeOut) 
			{
				if (m_started)
				{

					IxlaNex.QuarinoDocument car = scene.GetFigure("car");
					System.Drawing.PointF carPos = game.PointToScene("car","carMatrix.Offset");
					
					// Leaving the track polygon or entering the wall polygon both move the car
					// back to its previous position, converted to figure coordinates, and reverse
					// its speed.
					if (!Vecmath.IsInside(carPos,m_trackPolygon.GetPoints())) 
					{
						System.Drawing.PointF figPos = game.PointToFigure("car",m_oldCarPos);
						car.Calculator.AssignValue("carMatrix.Offset",figPos);
						car.Calculator.Assign("speed.Value","-speed.Value");
					}

					if (Vecmath.IsInside(carPos,m_wallPolygon.GetPoints())) 
					{
						System.Drawing.PointF figPos = game.PointToFigure("car",m_oldCarPos);
						car.Calculator.AssignValue("carMatrix.Offset",figPos);
						car.Calculator.Assign("speed.Value","-speed.Value");
					}

					m_oldCarPos = carPos;

					bool drive1 = Vecmath.IsInside(carPos,m_driveArea1.GetPoints());
					bool drive2 = Vecmath.IsInside(carPos,m_driveArea2.GetPoints());
					bool drive3 = Vecmath.IsInside(carPos,m_driveArea3.GetPoints());

					// Only the step in which the car enters a zone appends its digit, so staying
					// inside a zone for many steps adds it once.
					if (!m_wasDrive1 && drive1 == true) 
					{
						m_driveCode += "1";
						m_wasDrive1 = true;
					}
					else 
						if (m_wasDrive1 && !drive1) 
					{
						m_wasDrive1 = false;
					}
					m_wasDrive1 = drive1;

					if (!m_wasDrive2 && drive2 == true) 
					{
						m_driveCode += "2";
						m_wasDrive2 = true;
					}
					else 
						if (m_wasDrive2 && !drive2) 
					{
						m_wasDrive2 = false;
					}

					if (!m_wasDrive3 && drive3 == true) 
					{
						m_driveCode += "3";
						m_wasDrive3 = true;
					}
					else 
						if (m_wasDrive3 && !drive3) 
					{
						m_wasDrive3 = false;
					}

					// Worked case: entering zones 1, 2, 3, 1 builds "1231" and counts one lap. The
					// code is reset to "1" because the car is already in zone 1, so the next lap
					// needs only 2, 3, 1.
					if (m_driveCode.EndsWith("1231")) 
					{
						m_driveCode = "1";
						m_laps--;
						IxlaNex.QuarinoDocument laps = scene.GetFigure("laps");
						laps.Calculator.AssignValue("laps.Value",m_laps);
						// With the default of 3 laps, this is the start of the third and last lap.
						if (m_laps == 1) 
						{
							IxlaNex.QuarinoDocument finalLap = scene.GetFigure("finalLap");
							finalLap.Calculator.AssignValue("finalLapText.Text","Final Lap");
	                        finalLap.Calculator.AssignValue("visibleTime.Value", 0);
						}

						if (m_laps == 0) 
						{
							IxlaNex.QuarinoDocument finalLap = scene.GetFigure("finalLap");
							// The finish time is taken from the finalLap clock, the same clock the
							// end-of-race check below reads.
							m_finishedTime = Convert.ToSingle(finalLap.Calculator.Compute("Time()"));
							car.Calculator.AssignValue("active.Value",0);
							finalLap.Calculator.AssignValue("finalLapText.Text","Finish");
	                        finalLap.Calculator.AssignValue("visibleTime.Value", 0);
	                        IxlaNex.QuarinoDocument timeValue = scene.GetFigure("time");
	                        timeValue.Calculator.AssignValue("visibilitySwitch.ShowIndex", 1);

							// Returning here skips the time-out check and the end check for this
							// step.
							return;
						}
					}

					// The time limit applies only while the race is unfinished.
					if (!m_timeOut && m_finishedTime == 0)
					{
						IxlaNex.QuarinoDocument time = scene.GetFigure("time");
						float currTime = Convert.ToSingle(time.Calculator.Compute("Time()"));

						// Three seconds are added to the limit, so with the default 120 seconds
						// the race times out once the time clock passes 123.
						if (currTime > m_seconds+3)
						{
							IxlaNex.QuarinoDocument finalLap = scene.GetFigure("finalLap");
							finalLap.Calculator.AssignValue("finalLapText.Text","Time Is Up");
	                        finalLap.Calculator.AssignValue("visibleTime.Value", 0);
							car.Calculator.AssignValue("active.Value",0);
							m_timeOut = true;
							m_timeOutTime = currTime;
						} 
					}
				}
				else
				{
					// counting down to start!
					IxlaNex.QuarinoDocument finalLap = scene.GetFigure("finalLap");
					float currTime = Convert.ToSingle(finalLap.Calculator.Compute("Time()"));
					// The else-if chain advances at most one stage per step, so each number is
					// shown for at least one step even if the clock has passed several thresholds.
					if (currTime > 0 && m_readyState == 0) 
					{
						finalLap.Calculator.AssignValue("finalLapText.Text","3");
	                    finalLap.Calculator.AssignValue("visibleTime.Value", 0);
						m_readyState++;
					}
					else if (currTime > 1 && m_readyState == 1)
					{
						finalLap.Calculator.AssignValue("finalLapText.Text","2");
	                    finalLap.Calculator.AssignValue("visibleTime.Value", 0);
						m_readyState++;
					}
					else if (currTime > 2 && m_readyState == 2)
					{
						finalLap.Calculator.AssignValue("finalLapText.Text","1");
	                    finalLap.Calculator.AssignValue("visibleTime.Value", 0);
						m_readyState++;
					}
					else if (currTime > 3 && m_readyState == 3)
					{
						finalLap.Calculator.AssignValue("finalLapText.Text","GO!");
	                    finalLap.Calculator.AssignValue("visibleTime.Value", 0);
						// With m_started now true, later steps go to the race branch, so this
						// stage never runs again.
						m_started = true;
						IxlaNex.QuarinoDocument car = scene.GetFigure("car");
						car.Calculator.AssignValue("active.Value",1);

						if (m_musicFile != null)
						{
							game.PlaySound("music",true);
						}
					}
				}
			
				// After the finish, the level ends once the finalLap clock is three seconds past
				// the finish time.
				if (m_laps == 0 && m_finishedTime != 0) 
				{
					// check race time end!
					IxlaNex.QuarinoDocument finalLap = scene.GetFigure("finalLap");
					float currTime = Convert.ToSingle(finalLap.Calculator.Compute("Time()"));
					if (currTime > m_finishedTime+3) 
					{
						game.EndLevel();
						return;
					}
				}
			}

			// After a time-out the level restarts three seconds later; -1 passes no new life
			// count, and LoadLevel here ignores that value anyway.
			if (m_timeOut) 
			{
				IxlaNex.QuarinoDocument time = scene.GetFigure("time");
				float currTime = Convert.ToSingle(time.Calculator.Compute("Time()"));

				if (currTime > m_timeOutTime+3)
				{
					game.RestartLevel(-1);
				}
			}
		}
		#endregion
	}
}
