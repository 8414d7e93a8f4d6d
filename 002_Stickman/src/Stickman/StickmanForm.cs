/*
 * Declares the constants and fields of the main Stickman window, one partial part of a WinForms
 * Form that also implements IStickman, IBaseApp and IFileApp. It holds no executable code: menus,
 * custom controls, tool images, drawing buffers and editing state are declared here so that every
 * partial part of the same class can share them. Fields marked internal or public can be reached
 * from elsewhere in the assembly or from outside it, so renaming them changes the class's surface,
 * while private ones are reachable only inside this class.
 */
namespace Stickman
{
	using System.Drawing;
	using System.Windows.Forms ;
	using System.Resources ;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text ;

	using RefreshLib;
	using IxlaNex ;

	public partial class StickmanForm : System.Windows.Forms.Form, IStickman, IBaseApp, IFileApp
	{
		/// <summary>
		/// Private compile-time string, visible to every partial part of this class and to nothing
		/// outside it.
		/// </summary>
		private const string UPDATE_KEY_FRAME = "Update Key Frame";

		/// <summary>
		/// Public const, so C# copies the value 4 into any other assembly that reads it when that
		/// assembly is compiled; a new value here reaches it only after it is rebuilt.
		/// MINOR_VERSION below behaves the same way with 9.
		/// </summary>
		public const int PRIMOR_VERSION = 4;
		public const int MINOR_VERSION = 9;

		#region Document
		/// <summary>
		/// Sixteen private string constants follow, through ANIMATION_INFO, each with different
		/// text; being const, they cannot change at run time.
		/// </summary>
		private const string TITLE = "Title";
		private const string FIGURES = "Figures";
		private const string SELECTED_KEY_FRAMES = "Selected Key Frames";
		private const string DRAW_OPERATION = "Draw Operation";
		private const string SELECTED_FRAME = "Selected Frame";
		private const string SELECTED_FIGURE = "Selected Figure";
		private const string GRAPHICS = "Graphics";
		private const string SELECTED_TOOL = "Selected Tool";
		private const string SLIDER = "Slider";
		private const string RENDER_BUTTON_TEXT = "Render Button Text";
		private const string RELATION_INFO = "Relation Info";
		private const string PARENT_CONTROL = "Parent Control";
		private const string KEY_FRAME_ENABLE = "Key Frame Enable";
		private const string DRAW_ORDER = "Draw Order";
		private const string CONTROL_DATA = "Control Data";
		private const string ANIMATION_INFO = "Animation Info" ;

		#endregion

		#region Designer Members
		/// <summary>
		/// Designer container field; like every reference field here it is null until something
		/// assigns it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		internal System.Windows.Forms.PictureBox renderBox;
		#endregion

		/// <summary>
		/// These use the legacy MainMenu, MenuItem and ContextMenu types rather than MenuStrip; the
		/// internal ones are reachable from any code in this assembly.
		/// </summary>
		internal System.Windows.Forms.MainMenu MainMenu1;
		internal System.Windows.Forms.MenuItem fileMenuItem;
		internal System.Windows.Forms.MenuItem newMenuItem;
		internal System.Windows.Forms.MenuItem openMenuItem;
		internal System.Windows.Forms.MenuItem MenuItem1;
		internal System.Windows.Forms.MenuItem saveMenuItem;
		internal System.Windows.Forms.MenuItem MenuItem3;
		internal System.Windows.Forms.MenuItem exitMenuItem;
		internal System.Windows.Forms.MenuItem helpMenuItem;
		internal System.Windows.Forms.MenuItem aboutMenuItem;
		internal System.Windows.Forms.MenuItem saveAsMenuItem;
		internal System.Windows.Forms.MenuItem toolsMenuItem;
		internal System.Windows.Forms.MenuItem optionsMenuItem;
		internal System.Windows.Forms.ContextMenu stickmanMenu;
		/// <summary>
		/// matrixToolButton and controlPointsToolButton are MenuItem objects despite their names,
		/// so they act as menu entries, not buttons.
		/// </summary>
		internal System.Windows.Forms.MenuItem matrixToolButton;
		internal System.Windows.Forms.MenuItem controlPointsToolButton;
		internal IxlaNex.PointControl pointControl;
		internal System.Windows.Forms.MenuItem switchToolMenuItem;
		internal IxlaNex.SwitchControl switchControl;
		internal System.Windows.Forms.MenuItem editMenuItem;
		internal System.Windows.Forms.MenuItem undoMenuItem;
		internal System.Windows.Forms.MenuItem redoMenuItem;
		internal System.Windows.Forms.MenuItem addPictureMenuItem;
		internal System.Windows.Forms.MenuItem MenuItem9;
		internal IxlaNex.ParentControl parentControl;
		internal IxlaNex.DrawOrderGraphControl drawOrderGraphControl;
		internal System.Windows.Forms.ContextMenu drawOrderMenu;
		internal IxlaNex.CameraControl cameraControl;
		internal System.Windows.Forms.MenuItem packageMenuItem;
		internal System.Windows.Forms.MenuItem packageOnlineLibraryMenuItem;
		internal System.Windows.Forms.MenuItem MenuItem8;
		internal IxlaNex.ToolModeToolbar toolModeToolbar;
		internal System.Windows.Forms.MenuItem addDeformedPictureMenuItem;
		internal System.Windows.Forms.MenuItem pathToolMenuItem;
		internal System.Windows.Forms.MenuItem viewMenuItem;
		internal System.Windows.Forms.MenuItem viewAllMenuItem;
		internal System.Windows.Forms.MenuItem viewSelectionMenuItem;
		internal System.Windows.Forms.MenuItem MenuItem13;
		/// <summary>
		/// Private fields start here and are visible only within this class.
		/// </summary>
		private System.Windows.Forms.ToolTip helpToolTip;
		private System.Windows.Forms.ContextMenu parentMenu;
		private System.Windows.Forms.Button switchTimeLineButton;
		private System.Windows.Forms.MenuItem colorToolMenuItem;
		private System.Windows.Forms.MenuItem selectToolMenuItem;
		private System.Windows.Forms.MenuItem designCameraToolMenuItem;
		private System.Windows.Forms.MenuItem cameraToolMenuItem;

		private RefreshLib.RefreshGraph m_refreshGraph;

		private ToolManager m_toolManager;
		private System.Windows.Forms.PictureBox renderPririniaBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;

		/// <summary>
		/// Reads null until a value is assigned.
		/// </summary>
		private string m_filename;
		private SaveLogicManager m_saveLogicManager;
		private System.Windows.Forms.MenuItem menuItem15;

		private System.Windows.Forms.MenuItem drawEffectsMenuItem;
		private System.Windows.Forms.MenuItem speakerToolMenuItem;
		private System.Windows.Forms.MenuItem volumeToolMenuItem;
		private IxlaNex.StickmanToolbar stickmanToolbar;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem drawReferencePointsMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem copyMenuItem;
		private System.Windows.Forms.MenuItem pasteMenuItem;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem insertMenuItem;
		private System.Windows.Forms.MenuItem deleteMenuItem;
		private System.Windows.Forms.MenuItem copyShortcutMenuItem;
		private System.Windows.Forms.MenuItem pasteShortcutMenuItem;
		private System.Windows.Forms.MenuItem insertShortcutMenuItem;
		private System.Windows.Forms.MenuItem deleteShortcutMenuItem;
		private System.Windows.Forms.MenuItem editInsertKeySpaceMenuItem;
		private System.Windows.Forms.MenuItem editDeleteKeySpaceMenuItem;
		private System.Windows.Forms.MenuItem editInsertPackageFigure;
		private System.Windows.Forms.MenuItem editInsertLocalFigure;
		private System.Windows.Forms.MenuItem editInsertPictureMenuItem;
		private System.Windows.Forms.MenuItem editInsertDeformedPictureMenuItem;
		private System.Windows.Forms.MenuItem editInsertSoundMenuItem;
		private System.Windows.Forms.MenuItem editInsertCameraMenuItem;
		private System.Windows.Forms.MenuItem editDeleteFigureMenuItem;
		private System.Windows.Forms.MenuItem editDeleteSoundMenuItem;
		private System.Windows.Forms.MenuItem editDeleteKeyFrameMenuItem;
		private System.Windows.Forms.MenuItem editDeleteCameraMenuItem;
		private System.Windows.Forms.MenuItem editInsertKeyFrameMenuItem;
		private System.Windows.Forms.MenuItem editCopyControlPointsMenuItem;
		private System.Windows.Forms.MenuItem editCopyMatrixMenuItem;
		private System.Windows.Forms.MenuItem editPasteControlPointsMenuItem;
		private System.Windows.Forms.MenuItem editPasteMatrixMenuItem;
		private System.Windows.Forms.MenuItem nextFrameMenuItem;
		private System.Windows.Forms.MenuItem actionsAnimationMenuItem;
		private System.Windows.Forms.MenuItem actionsCameraMenuItem;
		private System.Windows.Forms.MenuItem actionsFigureMenuItem;
		private System.Windows.Forms.MenuItem actionsTimeLineMenuItem;
		private System.Windows.Forms.MenuItem editStickmanMenuItem;
		private System.Windows.Forms.MenuItem refreshStickmanMenuItem;
		private System.Windows.Forms.MenuItem viewFigureMenuItem;
		private System.Windows.Forms.MenuItem resetCameraMenuItem;
		private System.Windows.Forms.MenuItem helpHelpMenuItem;
		private System.Windows.Forms.MenuItem websiteMenuItem;
		private System.Windows.Forms.MenuItem walkMenuItem;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem lockPointsMenuItem;
		private System.Windows.Forms.MenuItem unlockSelectedPoints;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem resetMatrixToolMenuItem;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem insertKeySpaceMenuItem;
		private System.Windows.Forms.MenuItem deleteKeySpaceMenuItem;
		private System.Windows.Forms.MenuItem addKeyFrameMenuItem;
		private System.Windows.Forms.MenuItem deleteKeyFrameMenuItem;
		private System.Windows.Forms.MenuItem importPackageMenuItem;
		private System.Windows.Forms.MenuItem packageMenuSeperatorMenuItem;
		#region Tools
		/// <summary>
		/// Ten tool bitmaps, whose names pair with the tool menu items above: camera, design
		/// camera, matrix, switch, control points, select, path, color, speaker and volume. Bitmap
		/// implements IDisposable, so overwriting one of these fields without disposing the old
		/// image leaves its GDI+ resources held until finalization.
		/// </summary>
		private Bitmap m_camToolImage;
		private Bitmap m_designCamToolImage;
		private Bitmap m_matrixToolImage;
		private Bitmap m_switchToolImage;
		private Bitmap m_controlPointsToolImage;
		private Bitmap m_selectToolImage;
		private Bitmap m_pathToolImage;
		private Bitmap m_colorToolImage;
		private Bitmap m_speakerToolImage;
		private Bitmap m_volumeToolImage;
		#endregion

		/// <summary>
		/// Two more bitmaps under the same disposal rule; as fields, they outlive any single paint
		/// or event call.
		/// </summary>
		private Bitmap m_backBuffer;
		private Bitmap m_maskBuffer;

		/// <summary>
		/// Matrix is a class and implements IDisposable, so this field holds a reference: if a
		/// matrix is stored here without Clone, later changes to that object also show through this
		/// field.
		/// </summary>
		private System.Drawing.Drawing2D.Matrix m_copiedMatrix;

		private string m_selectedDrawOrderItem;
		/// <summary>
		/// Point is a struct, so this starts as (0, 0), not null.
		/// </summary>
		private Point m_popUpPoint;
		private MatrixElement m_designCamera;
		/// <summary>
		/// Static, so one value is shared by every StickmanForm instance and kept for the life of
		/// the process rather than per window.
		/// </summary>
		private static string s_lastAddLocalDirectory;

		/// <summary>
		/// Internal, so code anywhere in the assembly can reach the slider.
		/// </summary>
		internal IxlaNex.TimeSlider slider;

		/// <summary>
		/// Two separate QuarinoDocument fields, both null until assigned.
		/// </summary>
		private QuarinoDocument m_mouse;
		private QuarinoDocument m_snapshot;
		/// <summary>
		/// A TextBox, not a NumericUpDown, despite the name: its Text is a string, so any frame
		/// number must be parsed and may be invalid text. The same holds for endFrameNumeric.
		/// </summary>
		private System.Windows.Forms.TextBox startFrameNumeric;
		private System.Windows.Forms.TextBox endFrameNumeric;
		/// <summary>
		/// WinForms ErrorProvider, which shows an icon and message next to a control once it is
		/// given error text.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProvider;
		private IxlaNex.FiguresListControl figuresListControl;
		private IxlaNex.SoundListControl soundListControl;
		internal System.Windows.Forms.MenuItem viewMouseMenuItem;

		private string m_previewContainer;

		/// <summary>
		/// Types from the Pririnia namespace; the same name appears as both namespace and class,
		/// hence the qualified form.
		/// </summary>
		private Pririnia.Pririnia m_renderButtonsPririnia;
		private Pririnia.Button m_previewButton;
		private Pririnia.Button m_renderTimelineButton;
		private Pririnia.Button m_renderFromBeginningButton;
		private Pririnia.Button m_renderAdvancedButton;
		private Pririnia.Button m_renderEasyButton;
		private Pririnia.Label m_renderToolTipLabel;
		/// <summary>
		/// Public fields: any code holding the form can read or replace these three buttons, so
		/// renaming them changes the class's public surface.
		/// </summary>
		public Pririnia.Button m_nextFrameButton;
		public Pririnia.Button m_addKeyframeButton;
		public Pririnia.Button m_deleteKeyframeButton;
		/// <summary>
		/// Fully qualified with IxlaNex, although that namespace is already imported above.
		/// </summary>
		private IxlaNex.StickmanDocument m_stickmanDocument;
		/// <summary>
		/// CultureThread field from IxlaNex, null until assigned.
		/// </summary>
		private IxlaNex.CultureThread m_previewThread;
		/// <summary>
		/// Starts as null, like the other string fields here.
		/// </summary>
		private string m_selectedParent;
	}
}
