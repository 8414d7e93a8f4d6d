/*
 * Declares the fields of a Windows Forms window that implements the IStickman, IBaseApp and
 * IFileApp interfaces. It holds two public version numbers, sixteen private string constants, and
 * the window's menus, picture boxes, labels and custom controls. It also holds private working
 * state: file name, tool manager, tool images, back and mask bitmaps, a copied matrix, a snapshot
 * document, preview times and the selected parent. No methods appear here, so this part of the
 * partial class sets no call order of its own.
 */
#region Using

using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Xml.Xsl;
using AntiGrain;



#endregion

namespace IxlaNex.Win32
{
	public partial class StickmanForm : System.Windows.Forms.Form, IxlaNex.IStickman, IxlaNex.IBaseApp, IxlaNex.IFileApp
	{
		#region Public Constants
		/// <summary>
		/// Public const values are compiled into every assembly that reads them, so changing either
		/// number only reaches other assemblies once they are rebuilt against this one.
		/// </summary>
		public const int PRIMOR_VERSION = 5;
		public const int MINOR_VERSION = 6;
		#endregion

		#region Private Constants

		/// <summary>
		/// The sixteen private constants from here to the end of the region each hold a different
		/// string of plain words. Being private, they can be read only from this class's own parts.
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
		private const string RELATION_INFO  = "Relation Info";
		private const string PARENT_CONTROL = "Parent Control";
		private const string KEY_FRAME_ENABLE = "Key Frame Enable";
		private const string DRAW_ORDER = "Draw Order";
		private const string CONTROL_DATA = "Control Data";
		private const string ANIMATION_INFO = "Animation Info";
		#endregion

		#region Controls 
		/// <summary>
		/// Only this toolbox field and the components container are private at the head of the
		/// region. The controls from renderBox through viewMenuItem are internal, so other classes
		/// in the same assembly can reach them.
		/// </summary>
		private IxlaNex.WorkAreaToolBox workAreaToolBox1;
		/// <summary>
		/// Declared as the general IContainer interface rather than a concrete container type.
		/// </summary>
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.PictureBox renderBox;
		internal System.Windows.Forms.MainMenu MainMenu1;
		internal System.Windows.Forms.MenuItem fileMenuItem;
		internal System.Windows.Forms.MenuItem newMenuItem;
		internal System.Windows.Forms.MenuItem openMenuItem;
		/// <summary>
		/// Fields such as MenuItem1, MenuItem3, MenuItem8 and MenuItem9 are ordinary MenuItem
		/// references like the named ones around them.
		/// </summary>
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
		internal System.Windows.Forms.MenuItem matrixToolButton;
		internal System.Windows.Forms.MenuItem controlPointsToolButton;
		internal IxlaNex.PointControl pointControl;
		internal System.Windows.Forms.MenuItem switchToolMenuItem;
		internal IxlaNex.SwitchControl switchControl;
		internal System.Windows.Forms.MenuItem editMenuItem;
		internal System.Windows.Forms.MenuItem undoMenuItem;
		internal System.Windows.Forms.MenuItem redoMenuItem;
		internal System.Windows.Forms.MenuItem MenuItem9;
		internal IxlaNex.ParentControl parentControl;
		internal IxlaNex.DrawOrderGraphControl drawOrderGraphControl;
		internal System.Windows.Forms.ContextMenu drawOrderMenu;
		internal IxlaNex.CameraControl cameraControl;
		internal System.Windows.Forms.MenuItem packageMenuItem;
		internal System.Windows.Forms.MenuItem packageOnlineLibraryMenuItem;
		internal System.Windows.Forms.MenuItem MenuItem8;
		internal IxlaNex.ToolModeToolbar toolModeToolbar;
		internal System.Windows.Forms.MenuItem pathToolMenuItem;
		internal System.Windows.Forms.MenuItem viewMenuItem;
		/// <summary>
		/// From this field down to the end of the region every control is private, so only this
		/// class's parts can touch them.
		/// </summary>
		private System.Windows.Forms.ToolTip helpToolTip;
		private System.Windows.Forms.ContextMenu parentMenu;
		private System.Windows.Forms.MenuItem colorToolMenuItem;
		private System.Windows.Forms.MenuItem selectToolMenuItem;
		private System.Windows.Forms.MenuItem designCameraToolMenuItem;
		private System.Windows.Forms.MenuItem cameraToolMenuItem;
		/// <summary>
		/// A second PictureBox, separate from the internal renderBox declared above.
		/// </summary>
		private System.Windows.Forms.PictureBox renderPririniaBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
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
		private System.Windows.Forms.MenuItem importMenuItem;
		private System.Windows.Forms.MenuItem exportMenuItem;
		private System.Windows.Forms.MenuItem addPictureMenuItem;
		private System.Windows.Forms.MenuItem addDeformedPictureMenuItem;
		private System.Windows.Forms.MenuItem easyRenderingMenuItem;
		private System.Windows.Forms.MenuItem advancedRenderingMenuItem;
		private System.Windows.Forms.MenuItem importPackageFigureMenuItem;
		private System.Windows.Forms.MenuItem importLocalFigureMenuItem;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem previewTimeLineMenuItem;
		private System.Windows.Forms.MenuItem previewAnimationMenuItem;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem spriteSheetMenuItem;
		private System.Windows.Forms.MenuItem flipHorizontalMenuItem;
		private System.Windows.Forms.MenuItem flipVerticalMenuItem;
		/// <summary>
		/// The only Button in the region; the other clickable entries declared here are MenuItem
		/// instances.
		/// </summary>
		private System.Windows.Forms.Button switchTimeLineButton;
		private System.Windows.Forms.MenuItem keyboardControlMenuItem;
		private System.Windows.Forms.MenuItem replaceFigureMenuItem;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem preferencesMenuItem;
		private System.Windows.Forms.MenuItem deleteKeySpacesMenuItem;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem figureMixerMenuItem;
		private System.Windows.Forms.MenuItem exportSingleFramesMenuItem;
		private System.Windows.Forms.MenuItem addPackageFigureMenuItem;
		private System.Windows.Forms.MenuItem addLocalFigureMenuItem;
		private System.Windows.Forms.MenuItem deleteSelectedFigureMenuItem;
		private System.Windows.Forms.MenuItem menuItem21;
		private System.Windows.Forms.MenuItem menuItem22;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem newFigureMenuItem;
		private System.Windows.Forms.MenuItem exportAnimationDataMenuItem;
		private System.Windows.Forms.MenuItem speechBubbleMenuItem;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem gdiMenuItem;
		private System.Windows.Forms.MenuItem antigrainMenuItem;
		private System.Windows.Forms.MenuItem drawingToolMenuItem;
		private System.Windows.Forms.MenuItem drawingMenuItem;
		private System.Windows.Forms.MenuItem clearDrawingMenuItem;
		private System.Windows.Forms.MenuItem createCanvasMenuItem;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem slideMenuItem;
		private System.Windows.Forms.MenuItem duplicateMenuItem;
		private System.Windows.Forms.MenuItem linkPhotoshopMenuItem;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem lightboardMenuItem;
		private System.Windows.Forms.MenuItem gotoFrameMenuItem;

		#endregion

		#region Private Fields
		/// <summary>
		/// Set by no initializer, so it stays null until the class assigns it.
		/// </summary>
		private ToolManager m_toolManager;
		/// <summary>
		/// Starts explicitly as null, so a freshly created form has no file name until one is
		/// stored here.
		/// </summary>
		private string m_filename = null;
		/// <summary>
		/// Has no initializer and starts as null.
		/// </summary>
		private SaveLogicManager m_saveLogicManager;
		private string m_selectedDrawOrderItem;
		/// <summary>
		/// Point is a value type, so before any assignment this field is the point (0, 0), not
		/// null.
		/// </summary>
		private Point m_popUpPoint;
		private MatrixElement m_designCamera;
		/// <summary>
		/// Static, so one value is shared by every instance of this form in the process. It starts
		/// as null, and a value stored by one window is what the next window sees.
		/// </summary>
		private static string s_lastAddLocalDirectory = null;
		/// <summary>
		/// The same Bitmap type as the fully qualified System.Drawing.Bitmap fields that follow;
		/// only the spelling differs.
		/// </summary>
		private Bitmap m_camToolImage;
		private System.Drawing.Bitmap m_designCamToolImage;
		private System.Drawing.Bitmap m_matrixToolImage;
		private System.Drawing.Bitmap m_switchToolImage;
		private System.Drawing.Bitmap m_controlPointsToolImage;
		private System.Drawing.Bitmap m_selectToolImage;
		private System.Drawing.Bitmap m_pathToolImage;
		private System.Drawing.Bitmap m_colorToolImage;
		private System.Drawing.Bitmap m_speakerToolImage;
		private System.Drawing.Bitmap m_volumeToolImage;
		private System.Drawing.Bitmap m_drawingToolImage;
		/// <summary>
		/// A bitmap field with no initializer, null until the class creates or assigns an image.
		/// </summary>
		private Bitmap m_backBuffer;
		/// <summary>
		/// Kept next to the back buffer and, like it, null until assigned.
		/// </summary>
		private Bitmap m_maskBuffer;
		/// <summary>
		/// Typed with Agg from the AntiGrain namespace imported at the top of the file.
		/// </summary>
		private Agg m_agg;
		/// <summary>
		/// Starts explicitly as null, so until a matrix is stored here there is nothing copied.
		/// </summary>
		private Matrix m_copiedMatrix = null;
        /// <summary>
        /// Internal, like the control fields above, so other classes in the assembly can reach the
        /// slider directly.
        /// </summary>
        internal TimeSlider slider;
		private MouseCommands m_mouseCommands;
		/// <summary>
		/// A QuarinoDocument reference held apart from the StickmanDocument field below; both start
		/// as null.
		/// </summary>
		private QuarinoDocument m_snapshot;
		/// <summary>
		/// Declared as TextBox, so any value read from it arrives as text rather than as a number.
		/// </summary>
		private TextBox startFrameNumeric;
		private TextBox endFrameNumeric;
		/// <summary>
		/// An ErrorProvider field, declared here among the private state rather than in the control
		/// region.
		/// </summary>
		private ErrorProvider errorProvider;
		private FiguresListControl figuresListControl;
		private SoundListControl soundListControl;
		/// <summary>
		/// A string with no initializer, so it is null until assigned.
		/// </summary>
		private string m_previewContainer;
		/// <summary>
		/// The Pririnia fields are declared with the Pririnia namespace written out rather than
		/// imported.
		/// </summary>
		private Pririnia.Pririnia m_renderButtonsPririnia;
		private Pririnia.Button m_previewButton;
		private Pririnia.Button m_renderAdvancedButton;
		private Pririnia.Button m_renderEasyButton;
		private Pririnia.Label m_renderToolTipLabel;
		/// <summary>
		/// Public fields, unlike the private preview and render buttons above. Code outside the
		/// class and outside the assembly can read or replace these three references.
		/// </summary>
		public Pririnia.Button m_nextFrameButton;
		public Pririnia.Button m_addKeyframeButton;
		public Pririnia.Button m_deleteKeyframeButton;
		private StickmanDocument m_stickmanDocument;
		/// <summary>
		/// A CultureThread reference, null until the class assigns one.
		/// </summary>
		private CultureThread m_previewThread;
		/// <summary>
		/// Both preview times are floats with no initializer, so each starts at 0.
		/// </summary>
		private float m_startPreviewTime;
		private float m_endPreviewTime;
		/// <summary>
		/// A string field with no initializer, null until assigned.
		/// </summary>
		private string m_selectedParent;
		/// <summary>
		/// Written without an access modifier, so as a class member it is private like the fields
		/// around it.
		/// </summary>
		LinkPhotoshopForm m_linkPhotoshopForm;
		#endregion

	}
}
