using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using SoundLib;
using UndoHandling;
using IxlaNex;
using System.IO;

namespace MovieEditor
{
	public partial class MovieStripControl : System.Windows.Forms.UserControl
	{
		private const int SPACE = 8;

		private System.Windows.Forms.HScrollBar hScroll;

		private ArrayList m_movies = new ArrayList();

		private bool m_isDoingSomething = false;
		private Clip m_selectedClip = null;
		private int m_oldIndex = 0;
		private System.Windows.Forms.ContextMenu clipMenu;
		private System.Windows.Forms.MenuItem removeMenuItem;
		private System.Windows.Forms.MenuItem refreshMenuItem;
		private System.Windows.Forms.MenuItem openMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem openInExplorerMenuItem;
		private System.ComponentModel.IContainer components = null;
		private Clip m_mouseOverClip = null;
		private Clip m_popupClip = null;
		private bool m_isPainting = false;
		private Bitmap m_buffer = null;
		private MovieEditorForm m_app;
		private Point m_startPos;
		private FilePlayer m_soundPlayer;

		public MovieStripControl()
		{
			InitializeComponent();

			m_soundPlayer = new FilePlayer(new WaveFormat(44100, 16, 2));
		}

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.hScroll = new System.Windows.Forms.HScrollBar();
            this.clipMenu = new System.Windows.Forms.ContextMenu();
            this.removeMenuItem = new System.Windows.Forms.MenuItem();
            this.refreshMenuItem = new System.Windows.Forms.MenuItem();
            this.openMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.openInExplorerMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // hScroll
            // 
            this.hScroll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.hScroll.LargeChange = 1;
            this.hScroll.Location = new System.Drawing.Point(1, 95);
            this.hScroll.Maximum = 0;
            this.hScroll.Name = "hScroll";
            this.hScroll.Size = new System.Drawing.Size(295, 17);
            this.hScroll.TabIndex = 0;
            this.hScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScroll_Scroll);
            // 
            // clipMenu
            // 
            this.clipMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.openMenuItem,
            this.openInExplorerMenuItem,
            this.menuItem2,
            this.removeMenuItem,
            this.refreshMenuItem});
            // 
            // removeMenuItem
            // 
            this.removeMenuItem.Index = 3;
            this.removeMenuItem.Text = "Remove";
            this.removeMenuItem.Click += new System.EventHandler(this.removeMenuItem_Click);
            // 
            // refreshMenuItem
            // 
            this.refreshMenuItem.Index = 4;
            this.refreshMenuItem.Text = "Refresh";
            this.refreshMenuItem.Click += new System.EventHandler(this.refreshMenuItem_Click);
            // 
            // openMenuItem
            // 
            this.openMenuItem.Index = 0;
            this.openMenuItem.Text = "Open...";
            this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "-";
            // 
            // openInExplorerMenuItem
            // 
            this.openInExplorerMenuItem.Index = 1;
            this.openInExplorerMenuItem.Text = "Open In Explorer...";
            this.openInExplorerMenuItem.Click += new System.EventHandler(this.openInExplorerMenuItem_Click);
            // 
            // MovieStripControl
            // 
            this.Controls.Add(this.hScroll);
            this.Name = "MovieStripControl";
            this.Size = new System.Drawing.Size(296, 112);
            this.Resize += new System.EventHandler(this.MovieStripControl_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MovieStripControl_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MovieStripControl_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MovieStripControl_MouseMove);
            this.MouseLeave += new System.EventHandler(this.MovieStripControl_MouseLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MovieStripControl_MouseDown);
            this.ResumeLayout(false);

		}
		#endregion

		public MovieEditorForm App { get { return m_app; } set { m_app = value; } }

		public bool IsDoingSomething { get { return m_isDoingSomething; } }

		/// <summary>
		/// Gets a list of the file names at the base of each clip.
		/// </summary>
		/// <returns></returns>
		public string[] GetFiles()
		{
			// Enumerate through the clips and compile a list of the filenames for
			// each.
			string[] strFiles = new string[m_movies.Count];
			int i = 0;
			foreach(Clip c in m_movies)
			{
				strFiles[i] = c.VideoFile;
				i++;
			}

			// Return the list
			return strFiles;
		}

		public void AddMovie(string file)
		{
			// Create the new clip
			Clip c = new Clip(file, this);

			// Set initial position for the clip
			c.X = m_movies.Count * 108 + SPACE;
			c.Y = SPACE;

			// Add the clip to the list
			m_movies.Add(c);

			// Refresh the scroll bar
			RefreshScrollbar();
		}

        public void InsertMovie(string file, int index)
        {
            // Create the new clip.
            Clip c = new Clip(file, this);

            // Set the initial position
            c.X = index * 108 + SPACE;
            c.Y = SPACE;

            // Add the clip at the specified index.
            m_movies.Insert(index, c);

            // Enumerate through the clips and fix the indexes
            int i = 0;
            foreach (Clip cc in m_movies)
            {
                // Refresh the position information
                cc.X = SPACE + i * 108;
                i++;
            }

            // Refresh the scroll bar
            RefreshScrollbar();
        }

		private void RefreshScrollbar()
		{
			// Determine how many clips will fit at a time in the control
			int maxClips = (this.Width - SPACE) / 108 - 1;

			// Determine the max for the scroll bar
			int max = Math.Max(m_movies.Count - 1 - maxClips, 0);
			hScroll.Maximum = max;
		}

		private void MovieStripControl_Resize(object sender, System.EventArgs e)
		{
			// Refresh the scroll bar
			RefreshScrollbar();
		}

		private void MovieStripControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int offset, mouseXPos;

			// Check to see if we are stopping an animation
			if(m_mouseOverClip != null)
			{
				// Scroll value counts whole 108-pixel slots. Adding the offset turns a client X
				// into strip X, the space that clip X values use.
				offset = hScroll.Value * 108;
				mouseXPos = e.X + offset;
				if( (mouseXPos < m_mouseOverClip.X) ||
					(e.Y < m_mouseOverClip.Y) ||
					(mouseXPos > (m_mouseOverClip.X + 100)) ||
					(e.Y > (m_mouseOverClip.Y + 100)))
				{
					//Stop the animation
					m_mouseOverClip.StopAnimate();
					m_soundPlayer.Stop();
					m_mouseOverClip = null;
				}
			}
			
			// Check to see if we are starting an animation
			if(m_selectedClip == null && m_mouseOverClip == null)
			{
				foreach(Clip c in m_movies)
				{
					offset = hScroll.Value * 108;
					mouseXPos = e.X + offset;
					if( (mouseXPos >= c.X) &&
						(e.Y >= c.Y) &&
						(mouseXPos <= (c.X + 100)) &&
						(e.Y <= (c.Y + 100)) )
					{
						// Clips without a bitmap never animate. Sound plays only if a file named
						// after the video plus ".wav" exists.
						if(c.Bmp != null)
						{
							//Start the animation
							c.StartAnimate();
							m_mouseOverClip = c;

							string filename = c.VideoFile + ".wav";
							if(File.Exists(filename))
							{
								m_soundPlayer.OpenFile(filename);
								m_soundPlayer.Play();
							}
						}

						break;
					}
				}
			}

			if(m_selectedClip != null)
			{
				// We are moving a clip around
				offset = hScroll.Value * 108;
				int visibleMovies = Math.Min((this.Width - SPACE) / 108 + 1, m_movies.Count);

				// Get the new position of the clip
				Point mouse = this.PointToClient(Cursor.Position);
				// Mouse position in strip coordinates minus the grab offset, so the clip keeps the
				// spot where it was picked up under the cursor.
				int newX = mouse.X + offset - m_startPos.X;
				int newY = mouse.Y - m_startPos.Y;

				// Clip it to the visible boundaries
				if(newX < offset)
					newX = offset;

				if(newY < 0)
					newY = 0;

				// The right limit lets the clip's 100-pixel thumbnail reach the last slot that is
				// at least partly visible, and no further.
				if(newX > offset + 8 + visibleMovies * 108 - 100)
					newX = offset + SPACE + visibleMovies * 108 - 100;

				// Vertical drag is limited to 0..16 so the clip can only lift slightly out of the
				// row.
				if(newY > 2*SPACE)
					newY = 2*SPACE;

				// Set the new X and Y for the clip
				m_selectedClip.X = newX;
				m_selectedClip.Y = newY;

				// Determine the index the clip is over
				int index = (m_selectedClip.X + m_startPos.X - SPACE)/108;
				if(index < 0)
					index = 0;

				if(index > (m_movies.Count - 1))
					index = m_movies.Count - 1;

				// Remove the clip from the list and reinsert it at the index it's under
				m_movies.Remove(m_selectedClip);

				// Recalculate the positions of the clips
				int i = 0;
				foreach(Clip c in m_movies)
				{
					// If this is the index we're inserting at, skip this index
					if(i == index)
						i++;
					
					// Refresh the position information
					c.X = SPACE + i * 108;
					i++;
				}

				m_movies.Insert(index, m_selectedClip);

				// Refresh the screen
				RefreshGraphics();
			}
		}

		private void MovieStripControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Check if we were moving a clip around
			if(m_selectedClip != null)
			{
				// Add a single undo action for the move
				if(m_movies.IndexOf(m_selectedClip) != m_oldIndex)
				{
					string fileName = Path.GetFileName(m_selectedClip.VideoFile);
					// Create the undo action
					UndoSubUndoListAction act = new UndoSubUndoListAction("Move '" + fileName + "'");
					act.AddSubUndo(new MoveClipSubUndo(m_oldIndex, m_movies.IndexOf(m_selectedClip), this));
					act.AddSubAction(new RefreshGraphicsSubAction(this));

					// Add the undo action
					m_app.UndoManager.AddUndo(act);
				}

				// Reset the clip
				m_selectedClip.X = m_movies.IndexOf(m_selectedClip) * 108 + SPACE;
				m_selectedClip.Y = SPACE;
				m_selectedClip = null;
				m_isDoingSomething = false;

				// Refresh the screen
				RefreshGraphics();
			}
		}

		/// <summary>
		/// The left button picks up the clip under the cursor for moving, the right one opens the
		/// clip menu for it.
		/// </summary>
		private void MovieStripControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int offset = hScroll.Value * 108;
			int mouseXPos = e.X + offset;
			foreach(Clip c in m_movies)
			{
				if(mouseXPos >= c.X && e.Y >= c.Y && mouseXPos <= c.X + 100 && e.Y <= c.Y + 100)
				{
					if(e.Button == MouseButtons.Left)
					{
						if(m_mouseOverClip != null)
						{
							m_mouseOverClip.StopAnimate();
							m_soundPlayer.Stop();
							m_mouseOverClip = null;
						}
						m_selectedClip = c;
						m_oldIndex = m_movies.IndexOf(c);
						m_startPos = new Point(mouseXPos - c.X, e.Y - c.Y);
						m_isDoingSomething = true;
						RefreshGraphics();
					}
					else if(e.Button == MouseButtons.Right)
					{
						m_popupClip = c;
						clipMenu.Show(this, new Point(e.X, e.Y));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Reorders the list and recomputes X for every clip. It does not repaint, so callers such
		/// as undo actions refresh afterwards.
		/// </summary>
		public void MoveClip(int index, int newIndex)
		{
			Clip c = (Clip)m_movies[index];
			m_movies.RemoveAt(index);
			m_movies.Insert(newIndex, c);

			// Re-Enumerate through the clips and fix the indexes
			int i = 0;
			foreach(Clip cc in m_movies)
			{
				// Refresh the position information
				cc.X = SPACE + i * 108;
				i++;
			}
		}

		public void RefreshGraphics()
		{
			// Make sure that we are not trying to refresh in the middle of a refresh.
			if(m_isPainting)
				return;

			// Check for resizing of the bitmap
			if(m_buffer == null || m_buffer.Width != this.Width || m_buffer.Height != this.Height)
				m_buffer = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// Draw the contents of the strip
			Graphics g = Graphics.FromImage(m_buffer);

			// Clear the area
			g.Clear(SystemColors.ControlDarkDark);

			// Set the flag that we are painting, so that events don't start
			// our paint method
			m_isPainting = true;

			// Get the offset for scrolling
			int offset = hScroll.Value * 108;

			// Enumerate through each clip and draw it
			int i = 0;
			foreach(Clip c in m_movies)
			{
				// The dragged clip is skipped here and drawn after the loop, so it appears above
				// the others.
				if(c != m_selectedClip)
				{
					// and draw it
					if(c.Bmp != null)
					{
						g.DrawImage(c.Bmp, c.X - offset, c.Y);
						g.DrawRectangle(Pens.Black, c.X - offset, c.Y, 100, 100);
					}
					else
					{
						g.FillRectangle(Brushes.White, c.X - offset, c.Y, 100, 100);
						Pen p1 = new Pen(Color.Red, 5);
						g.DrawLine(p1, c.X - offset + 10,
							c.Y + 10,
							c.X - offset + 100 - 10,
							c.Y + 100 - 10);

						g.DrawLine(p1, c.X - offset + 10,
							c.Y + 100 - 10,
							c.X - offset + 100 - 10,
							c.Y + 10);

						g.DrawRectangle(Pens.Black, c.X - offset, c.Y, 100, 100);
					}

					// Draw the text for the clip
					g.FillRectangle(Brushes.DarkBlue, c.X - offset, 108, 100, 20);
					StringFormat format = new StringFormat();
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;

					// Captions are numbered by list position, 1-based, so they change as clips are
					// reordered.
					g.DrawString((i + 1).ToString(), this.Font, Brushes.White, new RectangleF(c.X - offset, 108, 100, 20), format);
				}

				i++;
			}

			// See if one of the clips is selected. If so, 
			// we have to draw it above everything else.
			if(m_selectedClip != null)
			{
				Clip c = m_selectedClip;

				// Draw it now
				if(c.Bmp != null)
					g.DrawImage(m_selectedClip.Bmp, m_selectedClip.X - offset, m_selectedClip.Y);
				else
				{
					g.FillRectangle(Brushes.White, c.X - offset, c.Y, 100, 100);
					Pen p1 = new Pen(Color.Red, 5);
					g.DrawLine(p1, c.X - offset + 10,
						c.Y + 10,
						c.X - offset + 100 - 10,
						c.Y + 100 - 10);

					g.DrawLine(p1, c.X - offset + 10,
						c.Y + 100 - 10,
						c.X - offset + 100 - 10,
						c.Y + 10);
				}

				g.DrawRectangle(Pens.Black, m_selectedClip.X - offset, m_selectedClip.Y, 100, 100);
			}

			// Clear the flag
			m_isPainting = false;

			// Repaint the control
			Graphics gPaint = this.CreateGraphics();
			gPaint.DrawImage(m_buffer, 0, 0);
			gPaint.Flush();
		}

		private void MovieStripControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Refresh the graphics
			RefreshGraphics();
		}

		private void hScroll_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			// Repaint the control
			RefreshGraphics();
		}

		private void removeMenuItem_Click(object sender, System.EventArgs e)
		{
			m_soundPlayer.Stop();

			string fileName = Path.GetFileName(m_popupClip.VideoFile);

			// Create the undo action
			UndoSubUndoListAction act = new UndoSubUndoListAction("Remove '" + fileName + "'");
			// The index must be read before RemoveClip, because after removal the clip is no
			// longer in the list. Undo reinserts it at this index.
			int index = m_movies.IndexOf(m_popupClip);
			RemoveClip(m_popupClip.VideoFile);

			act.AddSubUndo(new RemoveClipSubUndo(m_popupClip.VideoFile, index, this));

			// Refresh the screen
			m_popupClip = null;
			RefreshGraphics();

			// Add the action
			act.AddSubAction(new RefreshGraphicsSubAction(this));
			m_app.UndoManager.AddUndo(act);
		}

		private void refreshMenuItem_Click(object sender, System.EventArgs e)
		{
			m_soundPlayer.Stop();
			m_popupClip.RefreshGIF();
		}

		public void RefreshGIFs()
		{
			// Enumerate throught the clips
			foreach(Clip c in m_movies)
				c.RefreshGIF();

			// Refresh
			RefreshGraphics();
		}

		public void Clear()
		{
			// Enumerate through the clips and dispose of the images
			foreach(Clip c in m_movies)
			{
				// Clips may have no bitmap, so only existing bitmaps are disposed.
				if(c.Bmp != null)
					c.Bmp.Dispose();
			}

			// Clear the list
			m_movies.Clear();

			// Refresh
			RefreshGraphics();
		}

		/// <summary>
		/// Removes only the first clip whose file matches. Positions are recomputed even when
		/// nothing matched.
		/// </summary>
		public void RemoveClip(string file)
		{
			// Enumerate through the clips
			int i = 0;
			Clip c = null;
			for(i = 0; i < m_movies.Count; i++)
			{
				c = (Clip)m_movies[i];
				if(c.VideoFile == file)
				{
					// Stop If animating
					c.StopAnimate();

					// Get rid of the image
					if(c.Bmp != null)
						c.Bmp.Dispose();

					// Remove it
					m_movies.RemoveAt(i);

					break;
				}
			}

			// Fix the X positions of the other clips
			int j = 0;
			foreach(Clip cc in m_movies)
			{
				cc.X = SPACE + j * 108;
				j++;
			}
		}

		private void MovieStripControl_MouseLeave(object sender, System.EventArgs e)
		{
			// Check for mouse leaving for movie animating
			foreach(Clip c in m_movies)
			{
				c.StopAnimate();
				m_soundPlayer.Stop();
			}
		}

		private void openMenuItem_Click(object sender, System.EventArgs e)
		{
			// Open the AVI file
			try
			{
				// Opens the file with the shell's associated program. Any failure is reported to
				// the user.
				System.Diagnostics.Process.Start(m_popupClip.VideoFile);
			}
			catch
			{
				MessageBox.Show(this, "Cannot open '" + m_popupClip.VideoFile + "'", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void openInExplorerMenuItem_Click(object sender, System.EventArgs e)
		{
			// Open the file's location in the explorer
			try
			{
				// "/select," makes the file browser highlight the file. Quotes keep paths with
				// spaces intact. Failures are ignored.
				System.Diagnostics.Process.Start("explorer", "/select,\"" + m_popupClip.VideoFile + "\"");
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Undo step that only repaints the strip after other sub-steps have changed it.
	/// </summary>
	public class RefreshGraphicsSubAction : ISubAction
	{
		private MovieStripControl m_strip;

		public RefreshGraphicsSubAction(MovieStripControl strip)
		{
			m_strip = strip;
		}
	
		public void DoAction()
		{
			// Refresh
			m_strip.RefreshGraphics();
		}
	}

	/// <summary>
	/// Undo reinserts the file at its old index. Redo removes by file name, so with duplicate names
	/// it removes the first match.
	/// </summary>
	public class RemoveClipSubUndo : ISubUndo
	{
		private string m_file;
		private int m_index;
		private MovieStripControl m_strip;

		public RemoveClipSubUndo(string file, int index, MovieStripControl strip)
		{
			m_file = file;
			m_index = index;
			m_strip = strip;
		}

		public void Undo()
		{
			m_strip.InsertMovie(m_file, m_index);
		}

		public void Redo()
		{
			m_strip.RemoveClip(m_file);
		}
	}
}
