/*
 * Undoes and redoes inserting one empty frame into a key track. Redo moves every key at or after
 * InsertFrame one frame later, and Undo moves every key after it one frame earlier. Both find the
 * frame manager by tool type and path, copy its keys into an array, remove the affected keys,
 * re-add them with new times and then refresh the selected key frames. InsertFrame must be set
 * before either call.
 */
using System;

namespace IxlaNex
{
	/// <summary>
	/// キー挿入の undo/redo
	/// </summary>
	public class UndoInsertKeySpaceAction : UndoHandling.IUndoAction, ISubUndo
	{
		STICKMAN_TOOL_TYPE m_toolType;
		string m_path;
		int m_insertFrame;
		IStickman m_app;

		public int InsertFrame
		{
			get { return m_insertFrame; }
			set { m_insertFrame = value; }
		}

		public UndoInsertKeySpaceAction( IStickman app, STICKMAN_TOOL_TYPE toolType, string path )
		{
			m_app = app;
			m_toolType = toolType;
			m_path = path;
		}

		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		public void Undo()
		{
			IFrameManager manager = m_app.StickmanDocument.FrameManager( m_toolType, m_path, true );
			int		time = m_insertFrame;

			// Copying into an array lets the loops remove and re-add keys without iterating the
			// collection they change.
			KeyFrame[]	keys = new KeyFrame[ manager.KeyFrames.Count ];
			manager.KeyFrames.CopyTo( keys, 0 );

			for ( int i = 0; i < keys.Length; i++ )
			{
				// Undo matches with > where Redo uses >=. With InsertFrame 5, Redo moves keys at 5
				// and 6 to 6 and 7, and Undo then moves keys above 5, that is 6 and 7, back to 5
				// and 6.
				if ( keys[i].Time > time )
				{
					// Every affected key is removed before any is re-added, so no shifted key is
					// added at a time still held by a key that has not moved yet.
					manager.KeyFrames.RemoveKeyFrame( keys[i] );
				}
			}
			for ( int i = 0; i < keys.Length; i++ )
			{
				if ( keys[i].Time > time )
				{
					keys[i].Time = keys[i].Time - 1;
					manager.KeyFrames.AddKeyFrame( keys[i] );
				}
			}

			m_app.RefreshSelectedKeyFrames();
		}

		public bool Repeatable
		{
			get { return false; }
		}

		public string Description
		{
			get { return Language.Stickman.INSERT_KEY_SPACE; }
			set {}
		}

		public void Redo()
		{
			IFrameManager manager = m_app.StickmanDocument.FrameManager( m_toolType, m_path, true );
			int		time = m_insertFrame;

			KeyFrame[]	keys = new KeyFrame[ manager.KeyFrames.Count ];
			manager.KeyFrames.CopyTo( keys, 0 );
			
			// 一旦削除する
			for ( int i = keys.Length-1; i >= 0; i-- )
			{
				if ( keys[i].Time >= time )
				{
					manager.KeyFrames.RemoveKeyFrame( keys[i] );
				}
			}

			// セット
			for ( int i = keys.Length-1; i >= 0; i-- )
			{
				if ( keys[i].Time >= time )
				{
					keys[i].Time = keys[i].Time + 1;
					manager.KeyFrames.AddKeyFrame( keys[i] );
				}
			}

			m_app.RefreshSelectedKeyFrames();
		}
	}
}
