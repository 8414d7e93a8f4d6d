/*
 * Core editor contracts: curve and mode enums, the event delegate that carries undo actions, and
 * interfaces for drawable operations, clips, curves, frame managers and the host application.
 * Elements, key frames and draw operations are passed around as IVariable values, which ICurve
 * extends. The main application interface IQuarino extends IBaseApp with its controls, undo, the
 * tool manager and a back buffer.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace IxlaNex
{
	/// <summary>
	/// The explicit values pin each member to a fixed integer, so reordering the members does not
	/// change the numbers.
	/// </summary>
	public enum CURVE_TYPE
	{
		SMOOTH = 0,
		POLYGON = 1,
		OPEN_SMOOTH = 2,
	}

	/// <summary>
	/// Signature used to hand an undo action to listeners; PathTool raises its Changed event with
	/// it, wrapping a list of sub-undos built on mouse-up.
	/// </summary>
	public delegate void ChangedEventHandler(object sender, UndoActionEventArgs evt);

	public enum QUARINO_MODUS
	{
		DESIGN = 0,
		TEST = 1,
	}

	public interface I2DDraw
	{
		void Draw(IGraphics r, IDrawOperation op);
	}

	public interface IAbsolute
	{
		bool Absolute
		{
			get;
			set;
		}
	}

	public interface IBaseApp
	{
		QuarinoDocument QuarinoDocument
		{
			get;
		}
		void RefreshGraphics();
		Control RenderBox
		{
			get;
		}
		void RefreshSelectedTool();
	}

	public interface IBorder
	{
		Pen Pen
		{
			get;
			set;
		}
	}

	public interface IClip
	{
		float Length
		{
			get;
		}
		void Load(Control renderBox);
		void Unload();
		float CurrentTime
		{
			get;
			set;
		}
		void Draw(IGraphics graphics);
		string Name
		{
			get;
			set;
		}
		void SeekForward(float time);
		IClip Copy();
		void Save(XmlTextWriter w);
		void Read(XmlTextReader r);
	}

	public interface ICompability
	{
		int Version
		{
			get;
		}
	}

	/// <summary>
	/// A curve is itself a named, copyable variable, so it can be stored and copied wherever an
	/// IVariable is expected.
	/// </summary>
	public interface ICurve : IVariable
	{
		PointCollection Points
		{
			get;
			set;
		}
		CURVE_TYPE CurveType
		{
			get;
		}
	}

	/// <summary>
	/// Copy receives an ExpressionLib calculator to build the new operation with, and Tag links the
	/// operation to the variable it draws.
	/// </summary>
	public interface IDrawOperation
	{
		void Draw(IGraphics g);
		IVariable Tag
		{
			get;
			set;
		}
		IDrawOperation Copy(ExpressionLib.Calculator calc);
	}

	/// <summary>
	/// Besides returning whether (x, y) hits, the element can set exitTest through the ref argument
	/// to tell the caller to stop testing further elements.
	/// </summary>
	public interface IElementTestHit
	{
		bool TestHit(float x, float y, ref bool exitTest);
	}

	public interface IQuarino : IBaseApp
	{
		PointControl PointControl
		{
			get;
		}
		SwitchControl SwitchControl
		{
			get;
		}
		IxlaNex.Win32.ExceptionControl ExceptionControl
		{
			get;
		}
		QuarinoModeToolbar QuarinoModeToolbar
		{
			get;
		}
		DrawOrderControl DrawOrderControl
		{
			get;
		}
		QuarinoActionsControl QuarinoActionsControl
		{
			get;
		}
		VariableSetControl VariableSetControl
		{
			get;
		}
		void RefreshVariables();
		QuarinoActionsControl ActionsControl
		{
			get;
		}
		void RefreshTitle();
		/// <summary>
		/// SvgReader hands its whole import to this as one undo entry after adding all elements.
		/// </summary>
		void AddUndo(UndoHandling.IUndoAction undoAction);
		ToolManager ToolManager
		{
			get;
		}
		Bitmap BackBuffer
		{
			get;
		}
		void NewElement(IVariable var, string type);
	}

	public interface IQuarinoAction
	{
		QuarinoActionsControl QuarinoActionsControl
		{
			get;
			set;
		}
		string SelectedVariable
		{
			get;
			set;
		}
		void StartAction();
	}

	public interface IFileApp
	{
		string Filename
		{
			get;
			set;
		}
		bool SaveDocument(string filename);
		UndoHandling.UndoManager UndoManager
		{
			get;
		}
		string Filter
		{
			get;
		}
		void RefreshTitle();
	}

	public interface IFillShape
	{
		QuarinoBrush Brush
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Keys are added and updated at whole-number times, while VariableAt takes a float time.
	/// </summary>
	public interface IFrameManager
	{
		void StartTempKey(int time);
		void EndTempKey();
		void AddKey(int time);
		IFrameManager Copy();
		KeyFrameCollection KeyFrames
		{
			get;
		}
		void UpdateKeyFrame(int time, IVariable variable);
		KeyFrame CreateKeyFrame(IVariable variable, int time);
		IVariable VariableAt(float time);
		STICKMAN_TOOL_TYPE ToolType
		{
			get;
		}
		string PathKey
		{
			get;
			set;
		}
		int DefaultKeySpace
		{
			get;
		}
		bool LoopKeyFramesForever
		{
			get;
			set;
		}
	}
}
