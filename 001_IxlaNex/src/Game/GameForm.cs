/*
 * Runs a game level in a window: a timer ticks the active IGameLogic against a shared
 * StickmanDocument, and every repaint renders that document at a frame taken from the time server.
 * Level logic calls back into the form to load figures, copy them, place them, play sounds and
 * convert points between figure and scene space. SwitchLevel is the one route between levels: it
 * halts the timer and sounds, replaces the document, lets the new logic load into it and restarts
 * the clock. Mouse and key input is forwarded to the logic or mapped to restart, close or
 * full-screen toggling.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using SoundLib;
using IxlaNex;
using static IxlaNex.Language;
using Game.Functions;

namespace Game
{
	public class GameForm : Form
	{
		private System.Windows.Forms.PictureBox box;
		private System.Windows.Forms.Timer gameTimer;
		private System.ComponentModel.IContainer components;

		IxlaNex.StickmanDocument m_doc;
		/// <summary>
		/// Colour target that box_Paint renders each frame into and then copies onto the picture
		/// box; m_mask is passed with it to the same render.
		/// </summary>
		Bitmap m_buffer;
		Bitmap m_mask;
		Color m_backColor;
		/// <summary>
		/// Scene camera; Init sets its offset to 360,288, half of the 720x576 size that box_Paint
		/// renders at.
		/// </summary>
		MatrixElement m_camera;
		string m_workingDirectory;
		
		QuarinoTimeServer m_timeServer;
		WaveFormat m_waveFormat;
		FilePlayer m_filePlayer;
		DirectMixStream m_mixStream;
		IGameLogic m_gameLogic;
		GameParser m_parser;
		/// <summary>
		/// Set by ShowMovie; while true, each tick checks whether the movie has reached its last
		/// frame.
		/// </summary>
		bool m_isShowingMovie;
		ErrorLog m_errorLog;
		bool m_isFullScreen;
		/// <summary>
		/// Window size saved on entering full screen so leaving it can restore the size.
		/// </summary>
		Size m_oldSize;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.box = new System.Windows.Forms.PictureBox();
			this.gameTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// box
			// 
			this.box.BackColor = System.Drawing.Color.Black;
			this.box.Dock = System.Windows.Forms.DockStyle.Fill;
			this.box.Location = new System.Drawing.Point(0, 0);
			this.box.Name = "box";
			this.box.Size = new System.Drawing.Size(520, 334);
			this.box.TabIndex = 0;
			this.box.TabStop = false;
			this.box.Paint += new System.Windows.Forms.PaintEventHandler(this.box_Paint);
			this.box.MouseUp += new System.Windows.Forms.MouseEventHandler(this.box_MouseUp);
			this.box.DoubleClick += new System.EventHandler(this.box_DoubleClick);
			this.box.MouseDown += new System.Windows.Forms.MouseEventHandler(this.box_MouseDown);
			// 
			// gameTimer
			// 
			this.gameTimer.Interval = 40;
			this.gameTimer.Tick += new System.EventHandler(this.gameTimer_Tick);
			// 
			// GameForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 334);
			this.Controls.Add(this.box);
			this.KeyPreview = true;
			this.Name = "GameForm";
			this.Text = "Game";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GameForm_KeyDown);
			this.Resize += new System.EventHandler(this.FishGameForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FishGameForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion
		
		public QuarinoTimeServer TimeServer
		{
			get
			{
				return m_timeServer;
			}
		}

		public WaveFormat WaveFormat
		{
			get
			{
				return m_waveFormat;
			}
		}

		public string WorkingDirectory
		{
			get
			{
				return m_workingDirectory;
			}
		}

		public void Init()
		{
			// The file player pulls from the mix stream, so sounds added later with PlaySound are
			// heard through it without more setup.
			m_filePlayer = new FilePlayer(m_waveFormat);
			m_mixStream = new DirectMixStream(m_waveFormat, 100);
			m_filePlayer.OpenStream(m_mixStream);
			m_filePlayer.Play();
			
			m_camera.Offset = new PointF(360, 288);
		}

		public void StartGame()
		{
			// Start, Current and Previous all get the same tick count, so the first tick starts
			// from a fresh clock.
			m_timeServer.Start = System.Environment.TickCount;
			m_timeServer.Current = m_timeServer.Start;
			m_timeServer.Previous = m_timeServer.Start;
			gameTimer.Enabled = true;
		}
		
		public void PauseGame()
		{
			gameTimer.Enabled = false;
		}

		public void EndLevel()
		{
			// Passing -1 as life leaves the choice of life to the new level's LoadLevel, as in
			// GameOver and the Enter key.
			SwitchLevel(m_parser.NextLevel(), -1);
		}

		public void GameOver()
		{
			m_parser.SelectFirstLevel();
			SwitchLevel(m_parser.StartGame(), -1);
		}

		public void RestartLevel(int life)
		{
			SwitchLevel(m_parser.StartGame(), life);
		}

		public void SwitchLevel(IGameLogic newLevel, int life)
		{
			m_mixStream.StopAllSounds();
			// The timer is stopped before the document is replaced so no tick runs DoNextStep
			// against a half-loaded level.
			gameTimer.Enabled = false;
			
			m_gameLogic = null;
			m_doc.CleanUp();
			m_doc = new StickmanDocument();
			m_gameLogic = newLevel;
			m_gameLogic.LoadLevel(this, m_doc, life);
			
			StartGame();
		}

		public void ShowMovie(string filename, int startFrame, int endFrame)
		{
			string fullName = m_workingDirectory + "\\" + filename;
			FileStream stream = new FileStream(fullName, FileMode.Open, FileAccess.Read);
			m_doc.CleanUp();
			m_doc.Read(stream, box);
			stream.Close();

			m_isShowingMovie = true;
			// -1 for either bound means use the animation's own start or end; e.g. start 10 and
			// end 20 play 11 frames of sound.
			if(startFrame == -1)
				startFrame = m_doc.AnimationInfo.Start;
			if(endFrame == -1)
				endFrame = m_doc.AnimationInfo.End;
			m_doc.SoundManager.Play(startFrame, endFrame - startFrame + 1);
		}

		public void LoadQuarino(string name, string filename)
		{
			string fullName = m_workingDirectory + "\\" + filename;
			QuarinoDocument doc = new QuarinoDocument(m_timeServer, box, null);
			// Each figure gets point-conversion functions bound to itself so its expressions can
			// reach scene space through this form.
			doc.Calculator.Functions.Add(new PointsToScene(this, doc));
			doc.Calculator.Functions.Add(new Functions.PointToScene(this, doc));
			doc.ReadFromFile(fullName);
			Utils.AddUtilsToFigure(doc);
			// A figure is registered in the list, the draw-order graph and the parent graph under
			// one name; expressions are enabled only after that.
			m_doc.AddStickmanListItem(new StickmanListItem(name, doc, fullName));
			m_doc.DrawOrderGraph.AddStickman(name, doc);
			m_doc.ParentGraph.AddStickman(name, doc);
			doc.RunExpressions = true;
		}

		public void LoadQuarinoInstances(string name, string filename, PointCollection positions)
		{
			string fullName = m_workingDirectory + "\\" + filename;
			QuarinoDocument doc = new QuarinoDocument(m_timeServer, box, null);
			doc.ReadFromFile(fullName);
			Utils.AddUtilsToFigure(doc);

			// The file is read once and copied per position; copies are named name plus index,
			// e.g. "tree0", "tree1", the same names PutInstances builds.
			int pointIndex = 0;
			foreach(PointF p in positions)
			{
				string itemName = name + pointIndex;
				QuarinoDocument newDoc = doc.Copy();
				newDoc.Calculator.Functions.Add(new PointsToScene(this, newDoc));
				newDoc.Calculator.Functions.Add(new Functions.PointToScene(this, newDoc));
				m_doc.AddStickmanListItem(new StickmanListItem(itemName, newDoc, fullName));
				m_doc.DrawOrderGraph.AddStickman(itemName, newDoc);
				m_doc.ParentGraph.AddStickman(itemName, newDoc);
				newDoc.RunExpressions = true;
			
				MatrixElement matrix = InstanceMatrix(itemName);
				// Setting the key-0 matrix offset places this copy at its position.
				matrix.Offset = p;
				pointIndex++;
			}
		}

		public void Copy(QuarinoDocument copyFrom, string newName, PointF pos)
		{
			QuarinoDocument newDoc = copyFrom.Copy();
			newDoc.Calculator.Functions.Add(new PointsToScene(this, newDoc));
			newDoc.Calculator.Functions.Add(new Functions.PointToScene(this, newDoc));
			m_doc.AddStickmanListItem(new StickmanListItem(newName, newDoc, ""));
			m_doc.DrawOrderGraph.AddStickman(newName, newDoc);
			m_doc.ParentGraph.AddStickman(newName, newDoc);
			newDoc.RunExpressions = true;

			MatrixElement matrix = InstanceMatrix(newName);
			matrix.Offset = pos;
		}

		public void LoadSound(string name, string file)
		{
			SoundListItem item = new SoundListItem();
			item.Filename = m_workingDirectory + "\\" + file;
			item.Name = name;
			
			m_doc.SoundListItems.Add(name, item);
		}

		public void PlaySound(string name, bool repeat)
		{
			SoundListItem item = (SoundListItem)m_doc.SoundListItems[name];
			// A sound already in the mix is not restarted or layered again.
			if(m_mixStream.IsPlaying(item.Stream)==false)
			{
				item.Stream.Position = 0;
				Stream addStream = item.Stream;
				// Streams whose format differs from the mixer's are wrapped for conversion; the
				// duration passed is length over average bytes per second, e.g. 88200 bytes at
				// 44100 per second gives 2.
				if(item.Stream.Format.Equals(m_waveFormat)==false)
					addStream = new ConvertFormatStream(item.Stream, m_waveFormat);
				m_mixStream.AddSound(addStream, (float)item.Stream.Length/(float)item.Stream.Format.nAvgBytesPerSec, repeat);
			}
		}

		public MatrixElement InstanceMatrix(string name)
		{
			MatrixFrameManager framemanager = (MatrixFrameManager)m_doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, name, true);
			// Key 0 is created on first use, so the returned matrix always belongs to frame 0 and
			// moves the whole figure.
			if(framemanager.KeyFrames[0] == null)
				framemanager.AddKey(0);
			KeyFrame key = framemanager.KeyFrames[0];
			return (MatrixElement)key.Tag;
		}

		public void PutInstances(string name, int count, string parent, string container)
		{
			// Connects name0 up to name(count-1) under parent; count should match the instances
			// made with the same base name.
			for(int i = 0; i < count; i++)
			{
				string itemName = name + i;
				m_doc.ParentGraph.AddConnection(itemName, parent, container, -1);
			}
		}

		public PointF PointToScene(string figure, string expression)
		{
			QuarinoDocument figureDoc = m_doc.GetFigure(figure);
			// The expression must yield a PointF, which is then mapped from figure space to the
			// parent space through the placement.
			PointF p = (PointF)figureDoc.Calculator.Compute(expression);
			p = figureDoc.Placement.PointToParent(p);
			return p;
		}

		public PointF PointToFigure(string figure, PointF p)
		{
			QuarinoDocument figureDoc = m_doc.GetFigure(figure);
			p = figureDoc.Placement.PointToChild(p);
			return p;
		}

		public PointF PointToScene(QuarinoDocument doc, PointF p)
		{
			p = doc.Placement.PointToParent(p);
			return p;
		}

		public PointCollection PointsToScene(string figure, string expression)
		{
			QuarinoDocument figureDoc = m_doc.GetFigure(figure);
			PointCollection points = (PointCollection)figureDoc.Calculator.Compute(expression);
			// Points are transformed as an array with the placement matrix and returned in a new
			// collection.
			PointF[] fPoints = points.GetPoints();
			figureDoc.Placement.Matrix.TransformPoints(fPoints);
			return new PointCollection(fPoints);
		}

		public PointCollection PointsToScene(QuarinoDocument doc, PointCollection points)
		{
			PointF[] fPoints = points.GetPoints();
			doc.Placement.Matrix.TransformPoints(fPoints);
			return new PointCollection(fPoints);
		}

		private void box_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			RenderAnimationHelper anim = new RenderAnimationHelper();
			anim.Step1_SetAnimation(m_doc);
			anim.Step2_SetLowQuality(false);
			anim.Step3_SetResolution(720, 576);
			anim.Step4_SetBitmaps(m_buffer, m_mask);
			anim.Step5_SetBackColor(m_backColor);
			anim.Step6_RenderAllFigures();
			// Time scaled by 25 gives the frame number, e.g. 2 gives frame 50.
			anim.Step7_SetFrame((float)m_timeServer.Time*25);
			anim.Step8_SetCameraTransform(m_camera.Matrix);
			anim.Step9_Render();
			
			// Second pass copies the rendered buffer onto the picture box through the paint
			// graphics.
			RenderPictureHelper pic = new RenderPictureHelper();
			pic.Step1_SetPicture(m_buffer);
			pic.Step2_SetControl(box);
			pic.Step3_SetOutput(e.Graphics, false);
			pic.Step4_SetUseCurrentBackColor();
			pic.Step5_Render();
		}
		
		private void gameTimer_Tick(object sender, System.EventArgs e)
		{
			// Previous keeps the last tick's time so the logic can work with the step since it.
			m_timeServer.Previous = m_timeServer.Current;
			m_timeServer.Current = System.Environment.TickCount;
			try
			{
				m_gameLogic.DoNextStep(this, m_doc);
			}
			catch(Exception ex)
			{
				m_errorLog.ReportError(ex.Message);
				Close();
				MessageBox.Show(ex.Message + "\r\n\r\nError saved to errors.txt", Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			box.Refresh();
			// The end check uses the animation's own End, not the endFrame passed to ShowMovie.
			if(m_isShowingMovie && m_doc.AnimationInfo.HasEnding && m_timeServer.Time*25 >= m_doc.AnimationInfo.End)
			{
				EndLevel();
				m_isShowingMovie = false;
			}
		}

		private void FishGameForm_Resize(object sender, System.EventArgs e)
		{
			box.Refresh();
		}

		private void FishGameForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_filePlayer.Stop();
			m_filePlayer.CleanUp();
		}

		private void GameForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Works while the picture box has focus because KeyPreview is set in
			// InitializeComponent.
			if(e.KeyCode == Keys.Escape)
			{
				Close();
				return;
			}
			if(e.KeyCode == Keys.Enter)
			{
				RestartLevel(-1);
				return;
			}
		}

		private void box_DoubleClick(object sender, System.EventArgs e)
		{
			m_isFullScreen = !m_isFullScreen;
			RefreshFullScreen();
		}

		private void RefreshFullScreen()
		{
			if(m_isFullScreen)
			{
				// Size is saved before maximizing; on the way back WindowState is set to Normal
				// first so the restored size takes effect.
				m_oldSize = this.Size;
				this.WindowState = FormWindowState.Maximized;
				this.FormBorderStyle = FormBorderStyle.None;
			}
			else
			{
				this.WindowState = FormWindowState.Normal;
				this.Size = m_oldSize;
				this.FormBorderStyle = FormBorderStyle.Sizable;
			}
		}

		private void RefreshTitle()
		{
			Text = "Cutout Pro Stickman Game Engine 0.0 - " + m_parser.CurrentLevelTitle();
		}

		private void box_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_gameLogic.MouseDown(this, m_doc);
		}

		private void box_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_gameLogic.MouseUp(this, m_doc);
		}
	}
}
