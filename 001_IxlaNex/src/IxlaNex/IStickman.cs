/*
 * STICKMAN_TOOL_TYPE names the active mouse tool. IStickman extends IBaseApp with what the rest of
 * the editor reads and drives: the open document and file name, the selection held mostly as
 * strings (figure, path, sound, camera, package), the selected frame, toolbars, time slider, tool
 * and undo managers, camera matrices, and many Refresh calls, each aimed at one part of the
 * window.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections;

using HelpLib;

namespace IxlaNex
{
	#region Enums

	/// <summary>
	/// NONE is not first, so its value is 10, and a zero-initialised field of this type reads as
	/// COLOR_TOOL.
	/// </summary>
	public enum STICKMAN_TOOL_TYPE 
	{
		COLOR_TOOL,
		SELECTING,
		PATH,
		MATRIX,
		CONTROL_POINTS,
		SWITCH,
		CAMERA_DESIGN,
		CAMERA,
		SPEAKER,
		VOLUME,
		NONE,
		DRAWING,
		QUARINO
	};
	#endregion

	/// <summary>
	/// The deisgn time camera operations are done are different canvas
	/// </summary>
	public interface IStickman : IBaseApp
	{

		void RefreshTitle();
		void RefreshFigures();
		void RefreshToolbar();
		void RefreshAnimationInfo();
		StickmanDocument StickmanDocument {get; set;}
		StickmanRenderInfo StickmanInfo {get;}
		// The preview start
		int PreviewStart {get;}
		int PreviewLength {get;}
		string Filename {get;set;}

		string SelectedFigure {get;set;}

		IFrameManager SelectedFrameManager{get;}
		void RefreshSelectedKeyFrames();
		void RefreshSelectedKeyFramesFast();
		void UpdateKeyFrame();
		void RefreshCameraControl();
		void RefreshDrawOperation();
		void RefreshParentControl();
		int SelectedFrame{get;set;}
		void RefreshSelectedFrame();
		void RefreshSelectedFigure();
		string SelectedPath{get;}
		bool DrawEffects {get;}
		string SelectedSound{ get; set;}
		string SelectedCamera { get; set;}

		void SelectFrame(bool frameControl);
		void RefreshSounds();
		UndoHandling.UndoManager UndoManager{get;}
		StickmanToolbar StickmanToolbar{get;}
		FiguresListControl FiguresListControl{get;}
		string SelectedPackage{get;}
		bool UseOnlineLibrary{get;}
		void RefreshDrawOrder();
		void RefreshKeyFrameEnable();
		string LastAddLocalDirectory {get;set;}
		TimeSlider TimeSlider{get;}
		STICKMAN_TOOL_TYPE ToolType{set;get;}


		string SelectedControlPointPath {get;}
		string SelectedSwitchPath {get;}
		FrameControl FrameControl{get;}
		ToolManager ToolManager{get;}
		/// <summary>
		/// CopiedPoints is a SortedList, so stored points stay ordered by their keys.
		/// </summary>
		System.Collections.SortedList CopiedPoints {get;set;}
		System.Drawing.Drawing2D.Matrix CopiedMatrix { get;set;}
		void SetSelectedPackage(string package);
		ToolModeToolbar ToolModeToolbar{get;}
		MatrixElement DesignCamera {get;}
		System.Drawing.Drawing2D.Matrix ComputeGraphicsScaleTransform();
		/// <summary>
		/// This returns a camera matrix for a given time. DesignCamera is a separate MatrixElement.
		/// </summary>
		Matrix CurrentCamera(float time);
		System.Windows.Forms.Cursor Cursor { get;set;}

	}
}
