/*
 * Undoes and redoes replacing one figure's document with the one found under another file name.
 * Redo removes the recorded control-point and switch frame managers, clears the document, sets
 * Filename to the new name and loads it from a local file, a package or the web. It then applies
 * the recorded control-point value changes, removes the listed control-point managers, refreshes
 * draw-order membership and turns expressions on. If loading throws, the old name comes back and
 * RestoreOriginal reads Data without touching values. Undo calls RestoreOriginal with values, and
 * that call ends by setting the old file name again.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// 人物差し替えを undo
	/// </summary>
	public class UndoReplaceStickman : UndoHandling.IUndoAction, ISubUndo
	{
		StickmanListItem m_item;
		/// <summary>
		/// Managers keyed by name. A duplicate name makes SortedList.Add throw ArgumentException.
		/// </summary>
		SortedList m_controlFrameManagers = new SortedList();
		SortedList m_switchFrameManagers = new SortedList();
		/// <summary>
		/// Serialized document from before the replacement. RestoreOriginal reads it back.
		/// </summary>
		byte[] m_data;
		IStickman m_app;
		/// <summary>
		/// Control-point managers keyed by path. Redo removes them, and only Undo adds them back.
		/// </summary>
		SortedList m_controlPointFrameManagersRemoved;
		ArrayList m_removedPointValues;
		ArrayList m_addedPointValues;
		/// <summary>
		/// Both names are fixed at construction. Filename moves to the new name in Redo and back to
		/// the old name on failure and in RestoreOriginal.
		/// </summary>
		string m_oldFileName = null;
		string m_newFileName = null;

		public StickmanListItem Item
		{
			get { return m_item; }
			set { m_item = value; }
		}

		public byte[] Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		public SortedList ControlPointFrameManagersRemoved
		{
			get { return m_controlPointFrameManagersRemoved; }
			set { m_controlPointFrameManagersRemoved = value; }
		}

		public ArrayList RemovedControlPointValues
		{
			get { return m_removedPointValues; }
			set { m_removedPointValues = value; }
		}

		public ArrayList AddedControlPointValues
		{
			get { return m_addedPointValues; }
			set { m_addedPointValues = value; }
		}

		public void AddControlPointsFrameManagerDeleted( ControlPointFrameManager manager, string name )
		{
			// Registers a manager that Redo removes and RestoreOriginal puts back under the same
			// name.
			m_controlFrameManagers.Add( name, manager );
		}

		public void AddSwitchFrameManagerDeleted( SwitchFrameManager manager, string name )
		{
			m_switchFrameManagers.Add( name, manager );
		}

		public UndoReplaceStickman( IStickman app, string oldFileName, string newFileName )
		{
			m_app = app;
			m_oldFileName = oldFileName;
			m_newFileName = newFileName;
		}

		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		public string Description
		{
			get { return Language.Stickman.REPLACE_FIGURE + " '" + m_item.Name + "'"; }
			set {}
		}

		public void Redo()
		{
			StickmanDocument doc = m_app.StickmanDocument;

			// コントロールポイント フレームマネージャ クリア
			foreach ( DictionaryEntry entry in m_controlFrameManagers )
			{
				doc.RemoveFrameManager( STICKMAN_TOOL_TYPE.CONTROL_POINTS, (string)entry.Key );
			}
			// スイッチ フレームマネージャ クリア
			foreach ( DictionaryEntry entry in m_switchFrameManagers )
			{
				doc.RemoveFrameManager( STICKMAN_TOOL_TYPE.SWITCH, (string)entry.Key );
			}

			// Clearing first means a failed load leaves an empty document until RestoreOriginal
			// reads Data.
			m_item.Doc.Clear();

			try
			{
				// Filename is set before loading because all three load branches read it.
				m_item.Filename = m_newFileName;
				if ( File.Exists( m_item.Filename ) )
				{
					m_item.Doc.ReadFromFile( m_item.Filename );
				}
				else if ( m_item.Filename.IndexOf( ":\\" ) != -1 )
				{
					// 包んだファイルから読み込む
					string packageName = m_item.Filename.Substring( 0, m_item.Filename.IndexOf( ":\\" ) );
					// The text before the first ":\" names the package, and the rest after those
					// two characters names the document inside it. For example, "abc:\x\y" gives
					// "abc" and "x\y".
					PackageReader reader = new PackageReader( PackageManager.PackageFileName(packageName) );
					string innerName = m_item.Filename.Substring( packageName.Length + 2 );
					MemoryStream file = new MemoryStream( reader.DocBytes(innerName) );
					BinaryReader r = new BinaryReader( file );
					try
					{
						m_item.Doc.Read( r );
					}
					finally
					{
						// Both readers close even if Read throws.
						r.Close();
						reader.Close();
					}
				}
				else
				{
					// Backslashes become slashes and spaces become %20 to form the web address.
					m_item.Doc.ReadFromWeb( "http://www.figure-library.example/lib4/" + m_item.Filename.Replace( '\\', '/' ).Replace( " ", "%20" ) );
				}
			}
			catch ( Exception ex )
			{
				// On failure the old name is restored, the error is shown, and the saved bytes and
				// the removed managers are put back.
				m_item.Filename = m_oldFileName;
				MessageBox.Show( ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error );
				// false leaves values and listed managers alone, because Redo stopped before
				// changing them.
				RestoreOriginal( false );
				return;
			}

			// 値を初期化する
			foreach ( ControlPointValue v in m_removedPointValues )
			{
				// Each value is applied to the key at its recorded time on the control-point track
				// at its path. The key's Tag holds the state collection.
				ControlPointFrameManager manager = (ControlPointFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, v.Path, true );
				KeyFrame key = manager.KeyFrames.KeyFrameAt( v.Time );
				ControlPointStateCollection collection = (ControlPointStateCollection)key.Tag;
				collection.Remove( v.Name );
			}

			foreach ( ControlPointValue v in m_addedPointValues )
			{
				ControlPointFrameManager manager = (ControlPointFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, v.Path, true );
				KeyFrame key = manager.KeyFrames.KeyFrameAt( v.Time );
				ControlPointStateCollection collection = (ControlPointStateCollection)key.Tag;
				collection.Add( v.Name, v.Value );
			}

			// 削除するコントロールポイント-マネージャにあったコントロールポイント-マネージャを削除
			foreach ( DictionaryEntry entry in m_controlPointFrameManagersRemoved )
			{
				string path = (string)entry.Key;
				// These managers stay out until Undo adds them back.
				doc.RemoveFrameManager( STICKMAN_TOOL_TYPE.CONTROL_POINTS, path );
			}

			// Membership is refreshed after the new content is in place and before the figure is
			// redrawn.
			doc.DrawOrderGraph.RefreshContainerBelongs( m_item.Name, m_item.Doc );

			m_item.Doc.RunExpressions = true;
			m_app.RefreshSelectedFigure();
		}

		public bool Repeatable
		{
			get { return false; }
		}

		public void Undo()
		{
			// true also reverses the value edits and restores the removed managers.
			RestoreOriginal( true );
		}

		private void RestoreOriginal( bool restoreValues )
		{
			StickmanDocument doc = m_app.StickmanDocument;

			// 復元
			foreach ( DictionaryEntry entry in m_controlFrameManagers )
			{
				// The current manager under this name is removed before the saved one is added, so
				// the saved one replaces it.
				ControlPointFrameManager manager = (ControlPointFrameManager)entry.Value;
				doc.RemoveFrameManager( STICKMAN_TOOL_TYPE.CONTROL_POINTS, (string)entry.Key );
				doc.AddFrameManager( manager );
			}
			// スイッチ復元
			foreach ( DictionaryEntry entry in m_switchFrameManagers )
			{
				SwitchFrameManager manager = (SwitchFrameManager)entry.Value;
				doc.RemoveFrameManager( STICKMAN_TOOL_TYPE.SWITCH, (string)entry.Key );
				doc.AddFrameManager( manager );
			}

			// 制御点-フレームマネージャーのうち、削除されたものを復元する
			if ( restoreValues && null != m_controlPointFrameManagersRemoved )
			{
				foreach ( DictionaryEntry entry in m_controlPointFrameManagersRemoved )
				{
					// Added without a prior removal, since Redo took them out.
					doc.AddFrameManager( (IFrameManager)entry.Value );
				}
			}

			// 値を復元
			if ( restoreValues && null != m_removedPointValues )
			{
				foreach ( ControlPointValue v in m_removedPointValues )
				{
					// Reverses Redo: values it removed are added back, and values it added are
					// removed below.
					ControlPointFrameManager manager = (ControlPointFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, v.Path, true );
					KeyFrame key = manager.KeyFrames.KeyFrameAt( v.Time );
					ControlPointStateCollection collection = (ControlPointStateCollection)key.Tag;
					collection.Add( v.Name, v.Value );
				}
			}
			if ( restoreValues && null != m_addedPointValues )
			{
				foreach ( ControlPointValue v in m_addedPointValues )
				{
					ControlPointFrameManager manager = (ControlPointFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, v.Path, true );
					KeyFrame key = manager.KeyFrames.KeyFrameAt( v.Time );
					ControlPointStateCollection collection = (ControlPointStateCollection)key.Tag;
					collection.Remove( v.Name );
				}
			}

			// 元に戻す
			m_item.Doc.Clear();

			// The old document comes from the saved bytes, not from the old file.
			MemoryStream st = new MemoryStream( m_data );
			BinaryReader r = new BinaryReader( st );
			m_item.Doc.Read( r );
			st.Close();

			doc.DrawOrderGraph.RefreshContainerBelongs( m_item.Name, m_item.Doc );

			m_item.Doc.RunExpressions = true;
			// Filename is reset only after the read, so the item names the file its restored
			// content came from.
			m_item.Filename = m_oldFileName;
			m_app.RefreshSelectedFigure();
		}
	}
}
