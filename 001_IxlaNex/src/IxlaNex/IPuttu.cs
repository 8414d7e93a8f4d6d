/*
 * Host contract: document, current clip, preview button, undo registration and refresh calls.
 */
using Pririnia;

namespace IxlaNex
{
	public interface IPuttu
	{
		PuttuDocument PuttuDocument
		{
			get;
		}

		void RefreshClips();
		void AddUndo(UndoSubUndoListAction undoAction);
		void RefreshGraphics();
		IClip CurrentClip {get;}
		Button PreviewButton { get;}
		void RefreshPlayButtons();
	}
}
