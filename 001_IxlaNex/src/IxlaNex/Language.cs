/*
 * Keeps every user-interface text as public static string fields with English defaults, grouped
 * into nested classes that act as categories, and lets a UTF-8 language file overwrite them at run
 * time. DetectLanguageFile looks in a "languages" folder under Utils.StickmanFolder() for a file
 * whose name starts with the current culture's two-letter language code and a dash.
 * LanguageFile.Read then walks such a file line by line, switching category on each line without
 * '=' and assigning each "FIELD = value" line to the matching field through reflection. The fields
 * are shared across the whole process, so code that copies a text before Read runs keeps the
 * English default. TestAllFiles reads every file in the folder so that errors appear, and
 * RequiredFields checks that a translated text kept its percent-wrapped markers before unwrapping
 * them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Language is only a container: its nested classes are the categories a language file may
	/// name, and its static methods find, check and load those files. Nothing here needs an
	/// instance.
	/// </summary>
	public class Language
	{
		/// <summary>
		/// A nested class with public static String fields can be loaded once its simple name
		/// appears as a category line in a language file, because Read looks types up as
		/// "IxlaNex.Language+" plus that name. Renaming or moving a nested class therefore breaks
		/// every file that still uses the old name.
		/// </summary>
		public class Common
		{
			/// <summary>
			/// Fields are plain public static and not readonly, which is the form Read assigns
			/// through reflection. The field name, matched with exact case, is the key a language
			/// file writes, for example "OK = ..." under the category Common. The initializer is
			/// the English text that stays in place when no file sets it.
			/// </summary>
			public static String OK = "OK";
			public static String CANCEL = "Cancel";
			public static String ERROR = "Error";
			public static String DONE = "Done";
			public static String UNDONE = "Undone";
			public static String PREVIEW = "Preview";
			public static String PROCESS = "Process";
			public static String START = "Start";
			public static String CLOSE = "Close";
			public static String MATRIX = "Matrix";
			public static String SWITCH = "Switch";
			public static String CONTROL_POINTS = "Control Points";
			public static String PATH = "Path";
			public static String CAMERA = "Camera";
			public static String DESIGN_CAMERA = "Design Camera";
			public static String SELECT = "Select";
			public static String COLOR = "Color";
			public static String SHIFT = "Shift";
			public static String CTRL = "Ctrl";
			public static String NAME = "Name";
			public static String UNTITLED = "untitled";
			public static String DO_YOU_WANT_TO_SAVE = "Do you want to save";
			public static String SAVE = "Save";
			public static String DEMO = "Demo";
			public static String BEFORE = "Before";
			public static String AFTER = "After";
			public static String INSIDE = "Inside";
			public static String COPY = "Copy";
			public static String PASTE = "Paste";
			public static String PARENT = "Parent";
			public static String SOUND = "Sound";
			public static String INSERT = "Insert";
			public static String DELETE = "Delete";
			public static String CUT = "Cut";
		}
		public class Menu 
		{
			public static String FILE = "File";
			public static String NEW = "New";
			public static String OPEN = "Open";
			public static String IMPORT = "Import";
			public static String EXPORT = "Export";
			public static String SAVE = "Save";
			/// <summary>
			/// The '&amp;' marks the next letter as the access key when the text is used as a
			/// Windows Forms menu or control caption, and the '&amp;' itself is not drawn. A
			/// translation that wants an access key must supply its own '&amp;', and "&amp;&amp;"
			/// shows a literal ampersand.
			/// </summary>
			public static String SAVE_AS = "Save &As";
			public static String EXIT = "E&xit";
			public static String EDIT = "Edit";
			public static String UNDO = "Undo";
			public static String REPEAT = "Repeat";
			public static String REDO = "Redo";
			public static String VIEW = "View";
			public static String DRAW_EFFECTS = "Draw Effects";
			public static String DRAW_REFERENCE_POINTS = "Draw Reference Points";
			public static String DRAW_TRANSPARENT_BACKGROUND = "Draw Transparent Background";
			public static String TOOLS = "&Tools";
			public static String OPTIONS = "Options";
			public static String HELP = "Help";
			public static String DOCUMENTATION = "Documentation";
			public static String TUTORIALS = "Tutorials";
			/// <summary>
			/// The percent signs wrap a marker in the form RequiredFields looks for. Wherever this
			/// text is passed there with that marker's name, a translation that drops or alters the
			/// marker makes RequiredFields throw instead of unwrapping it.
			/// </summary>
			public static String CUTOUT_PRO_WEB = "%Brightframe Studio% Web";
			public static String FILE_INFO = "File Info";
		}

		public class About
		{
			/// <summary>
			/// Holds two markers. RequiredFields checks them one at a time in the order of its
			/// fields array, and its exception names the first one that is missing.
			/// </summary>
			public static String CREATED_BY = "Created by %Alex Example%, %Brightframe Studio%";
			public static String ABOUT_STICKMAN = "About %Stickman%";
		}

		public class AddStickman
		{
			public static String ADD_STICKMAN = "Add Stickman";
			public static String DOWNLOAD_OFFLINE_LIBRARY = "Download Offline Library";
			public static String ADD_MORE_FIGURES = "Download More Figures";
			public static String ONLINE_LIBRARY = "Online Library";
			public static String ADD_FIGURE = "Add Figure";
			public static String COULD_NOT_FIND_DIRECTORY = "Could not find the stickman directory in My Documents folder";
			/// <summary>
			/// Field names keep their spelling exactly as written here. A language file must use
			/// this exact name, because Read matches names by case and spelling and rejects any
			/// other as "Not a legal variable".
			/// </summary>
			public static String TO_OLD1 = "Your version of Stickman is to old for adding this figure";
			public static String TO_OLD2 = "Download a new version from";
		}

		public class EditStickman
		{
			public static String EDIT_FIGURE_SETTINGS = "Edit Figure Settings";
			public static String PENS = "Pens";
			public static String BRUSHES = "Brushes";
			public static String COLORS = "Colors";
			public static String VALUES = "Numbers";
			public static String TEXT = "Text";
			public static String EDIT_FONT = "Edit Font";
		}

		/// <summary>
		/// A category with a single field still needs its own "FlashHtml" line in a language file.
		/// Read's current category stays whatever the last line without '=' named, so without that
		/// line this field would be looked up in the previous category.
		/// </summary>
		public class FlashHtml
		{
			public static String TO_CLIPBOARD = "To Clipboard";
		}

		public class Rendering
		{
			public static String SMALL_PREVIEW = "Small Preview";
			public static String VIDEO_FOR_WINDOWS = "Video for Windows";
			public static String CINEMA_RENDERING = "Cinema Rendering";
			public static String FRAMES_PER_SECOND = "Frames Per Second";
			public static String MULTIMEDIA = "Multimedia";
			public static String WIDESCREEN = "Widescreen";
			public static String STANDARD = "Standard";
			public static String SQUARE = "Square";
			public static String CROPPED = "Cropped";
			public static String DESIGN = "Design";
			public static String INVALID_WIDTH = "Invalid Width";
			public static String INVALID_HEIGHT = "Invalid Height";
			/// <summary>
			/// The range appears only as words. Nothing in this class checks widths or heights, so
			/// translating or changing this text leaves any numeric limit unchanged.
			/// </summary>
			public static String VALID_RANGE = "Valid range is 1 to 3000";
			public static String VALID_RANGE_END_FRAME = "Valid range: 0 to end frame";
			public static String TYPE_END_FRAME = "Type end frame";
			public static String END_FRAME_MUST_BE_GREATER = "End frame must be greater than start frame";
			public static String RENDER_DIALOG = "Render Dialog";
			public static String FORMAT = "Format";
			public static String TYPE = "Type";
			public static String PRESET = "Preset";
			public static String CUSTOM = "Custom";
			public static String SET_DEFAULT = "Set Default";
			public static String FRAMES = "Frames";
			public static String CAMERA = "Camera";
			public static String START_FRAME = "Start Frame";
			public static String END_FRAME = "End Frame";
			public static String SAVE_CAMERA = "Save";
			public static String FOLDER = "Folder";
			public static String FLASH_HTML_CODE = "Flash Html Code";
			public static String SMALL_MOVIE_RENDERING = "Small Movie Rendering";
			public static String RESOLUTION = "Resolution";
			public static String RESOLUTION_WIDTH = "Resolution Width";
			public static String RESOLUTION_HEIGHT = "Resolution Height";
			public static String ADVANCED = "Advanced";
			public static String SMALL_MOVIE = "Small Movie";
			public static String CINEMA = "Cinema";
			public static String WEB_FLASH = "Web (Flash)";
			public static String OUTPUT_RESOLUTION = "Output Resolution";
			public static String FRAME_COUNT = "Frame Count";
			public static String SPRITE_SHEET = "Sprite Sheet";
		}

		public class StartupScreen
		{
			public static String CANT_CONNECT = "Can't connect to server";
			public static String WELCOME_SCREEN = "Welcome Screen";
			public static String LAST_NEWS = "Last News";
			public static String LOADING = "Loading";
			public static String READ_MORE = "Read More";
		}

		/// <summary>
		/// The largest category. Several of its names repeat ones in other categories, such as
		/// START and PREVIEW in Common and WELCOME_SCREEN in StartupScreen. They are separate
		/// fields, so a language file sets each one under its own category line, and setting one
		/// leaves the others in English.
		/// </summary>
		public class Stickman
		{
			public static String ANIMATION = "Animation";
			public static String CONTAINERS = "Containers";
			public static String THIS_IS_ONLY_A_DEMO = "This is only a demo. Click HERE to buy.";
			public static String STICKMAN_FILES = "Stickman Files";
			public static String RENDERING = "Rendering";
			public static String ADD_FIGURE = "Add figure";
			public static String SELECT_FIGURE = "Select figure";
			public static String DOUBLE_CLICK_TO_ADD_KEY = "Double click to add key";
			public static String ESTIMATED_POSE = "Estimated Pose";
			public static String ADD_CAMERA = "Add camera";
			public static String SELECT_CAMERA = "Select camera";
			public static String INVALID_NAME = "Invalid name. Cannot be empty and must be unique.";
			/// <summary>
			/// Like the other MUST_BE texts below, this is only the message. The bound it states is
			/// not enforced by anything in this class.
			/// </summary>
			public static String MUST_BE_EQUAL_OR_GREATER_THAN_0 = "Must be greater or equal 0";
			public static String MUST_BE_LESS_OR_EQUAL_999999 = "Must be less or equal 999999";
			public static String MUST_BE_A_NUMBER = "Must be a number";
			public static String MUST_BE_GREATER_OR_EQUAL_300 = "Must be greater or equal 300";
			public static String MUST_BE_LESS_OR_EQUAL_700 = "Must be less or equal 700";
			public static String FIGURES = "Figures";
			public static String YOU_NEED_TO_ADD_AT_LEAST_TWO_FIGURES = "You need to add at least two figures to animate draw order";
			public static String CANT_CHANGE_DRAW_ORDER = "Can't Change Draw Order";
			public static String COPY_POINT_POSITIONS = "Copy Point Positions";
			public static String PASTE_POINT_POSITIONS = "Paste Point Positions";
			public static String COPY_MATRIX = "Copy Matrix";
			public static String PASTE_MATRIX = "Paste Matrix";
			public static String THE_FILE_IS_NOT_ACCESSIBLE = "The file is not accessible";
			public static String ADD_MORE_FIGURES_FIRST = "Add more figures first";
			public static String CANT_CREATE_PARENT_CONNECTION = "Can't create parent connection";
			public static String THERE_IS_NO_OTHER_FIGURE_WITH_AVAILABLE_CONTAINERS = "There is no other figure with available containers";
			public static String CAMERA_NAME = "Camera Name";
			public static String NEW_CAMERA = "New Camera";
			public static String A_CAMERA_WITH_SAME_NAME_ALREADY_EXISTS = "A camera with same name already exists";
			public static String ERROR_READING_FILE = "Error reading file";
			public static String RESET_CAMERA_TOOL = "Reset Camera Tool";
			public static String RESET_MATRIX_TOOL = "Reset Matrix Tool";
			public static String THIS_FUNCTION_KEY_IS_TO_OLD_TO_INSTALL = "This function key is to old to install.";
			/// <summary>
			/// The marker sits inside a longer sentence. RequiredFields only checks that the marker
			/// is present, so a translation may move it anywhere in the sentence, as long as the
			/// percent signs and the name between them are unchanged.
			/// </summary>
			public static String SEND_A_REQUEST = "Send a request to %post@brightframe.example% for a new function key.";
			public static String CANT_INSTALL_FUNCTION_KEY = "Can't Install Function Key";
			public static String FUNCTION_KEY_FOLDER_COULD_NOT_BE_CREATED = "The folder for function keys could not be created.";
			public static String THIS_IS_A_UNKNOWN_FUNCTION_KEY = "This is a unknown key for this version of Stickman.";
			public static String UPGRADE_BY_DOWNLOADING = "Upgrade by download and install the latest version from %www.brightframe.example%";
			public static String UNKNOWN_FUNCTION_KEY = "Unknown Function Key";
			public static String THE_FUNCTION_KEY_IS_EITHER_TOO_OLD_OR_TO_NEW = "The key is either too old or to new for this version of Stickman.";
			public static String UPGRADE_AND_RETRY = "Upgrade by download and install the latest version from %www.brightframe.example% and retry installing the key.";
			public static String IF_YOU_ALREADY_HAVE_THE_LATEST_VERSION_SEND_A_REQUEST = "If you already have the latest version, send a request to %post@brightframe.example%";
			public static String THE_NEW_FUNCTION_KEY_IS_INSTALLED = "The new function key is installed";
			public static String ADDED_FUNCTION_KEY = "Added Function Key";
			public static String THIS_FUNCTION_WAS_NOT_PROPERTY_INSTALLED = "This function was not properly installed.";
			public static String SEND_A_REQUEST_FOR_A_NEW_FUNCTION_KEY_FILE = "Send a request to %post@brightframe.example% for a new function key file.";
			public static String NOT_A_VALID_FUNCTION_KEY = "Not a Valid Function Key";

			public static String ADD_PICTURE = "Add Picture";
			public static String ADD_DEFORMED_PICTURE = "Add Deformed Picture";

			public static String INSERT_KEY_SPACE = "Insert Key Space";
			public static String DELETE_KEY_SPACE = "Delete Key Space";
			public static String ALL_FIGURES = "All Figures";
			public static String SELECTED_FIGURE = "Selected Figure";
			public static String MOUSE = "Mouse";
			public static String PATH_TOOL = "Path Tool";
			public static String MATRIX_TOOL = "Matrix Tool";
			public static String CONTROL_POINTS = "Control Points";
			public static String SWITCH_TOOL = "Switch Tool";
			public static String EDIT_FONTS_AND_COLORS = "Edit Fonts and Colors";
			public static String RELOAD_FIGURE = "Reload Figure";
			public static String COLOR_TOOL = "Color Tool";
			public static String SELECT_TOOL = "Select Tool";
			public static String DESIGN_CAMERA_TOOL = "Design Camera Tool";
			public static String CAMERA_TOOL = "Camera Tool";
			public static String GOTO_SELECTED_FIGURE = "Goto Selected Figure";
			public static String LOCK_SELECTED_POINTS = "Lock Selected Points";
			public static String ACTIONS = "Actions";
			public static String NEXT_FRAME = "Next Frame";
			public static String ADD_KEY = "Add Key";
			public static String DELETE_KEY = "Delete Key";
			public static String PACKAGE = "Packages";
			public static String WELCOME_SCREEN = "Welcome Screen";
			public static String ABOUT = "About Stickman";
			public static String ADD = "Add";
			public static String START = "Start";
			public static String CHANGE = "Change";
			public static String END = "End";
			public static String PREVIEW = "Preview";
			public static String RENDER_TIME_LINE = "Render Time Line";
			public static String RENDER_FROM_BEGINNING = "Render From Beginning";
			public static String TIME_LINE = "Time &Line";
			public static String DRAW_ORDER = "Draw Order";
			public static String SWITCHES = "Switches";
			public static String CAMERAES = "Cameraes";
			public static String CAMERACONTROL_NEW = "New";
			public static String OFFSET = "Offset";
			public static String LENGTH = "Length";
			public static String CONTROL_POINTS_EDIT = "Edit Control Points";
			public static String KEYBOARD_CONTROL = "Keyboard Control";
			public static String EXPORT_AND_TIME_LINE = "Export and Time Line";
			public static String START_DRAW_ORDER = "Start Draw Order";
			public static String CURRENT_DRAW_ORDER = "Current Draw Order";
			public static String SOUNDS = "Sounds";
			public static String ADD_SOUND = "Add";
			public static String SPEAKER_TOOL = "Speaker Tool";
			public static String VOLUME_TOOL = "Volume Tool";
			public static String ADVANCED_RENDERING = "Advanced Rendering";
			public static String EASY_RENDERING = "Easy Rendering";
			public static String NEXT_KEY_FRAME = "Next Key Frame";
			public static String STOP_PREVIEW = "Stop Preview";
			public static String STOP_RENDERING = "Stop Rendering";

			public static String UNLOCK_POINTS = "Unlock Points";

			public static String FIGURE = "Figure";
			public static String KEY_FRAMES = "Key Frames";
			public static String WALK = "Walk";
			public static String ANIMATION_LIMITS = "Animation Limits";
			public static String OUTPUT_FORMAT = "Output Format";
			public static String SNAPSHOT = "Snapshot";
			public static String PACKAGE_FIGURE = "Package Figure";
			public static String LOCAL_FIGURE = "Local Figure";
			public static String PICTURE = "Picture";
			public static String DEFORMED_PICTURE = "Deformed Picture";

			public static String KEY_FRAME = "Key Frame";
			public static String KEY_SPACE = "Key Space";

			public static String SELECTED_CAMERA = "Selected Camera";
			public static String SELECTED_SOUND = "Selected Sound";

			public static String MOVE_FIRST = "Move First";
			public static String MOVE_LAST = "Move Last";
			public static String CHOOSE_PARENT_CONTAINER = "Choose Parent Container";
			public static String RELEASE_FROM_PARENT_CONTAINER = "Release From Parent Container";

			public static String CLEAR_CONTROL_POINTS = "Clear Control Points";

			public static String MAKE_TRANSPARENT = "Make Transparent";
			public static String BLUR_PICTURE = "Blur Picture";
			public static String RESET_PICTURE = "Reset Picture";

			public static String TYPE_FIGURE_PACKAGE_PASSWORD = "Type figure package password";
			public static String ADD_FIGURE_PACKAGE = "Add Figure Package";
			public static String THE_NEW_FIGURE_PACKAGE_IS_ADDED = "The new figure package is added";
			public static String ADDED_FIGURE_PACKAGE = "Added Figure Package";
			public static String CANT_ADD_FIGURE_PACKAGE = "Can't Add Figure Package";
			public static String WRONG_PASSWORD = "Wrong password";
			public static String THIS_FIGURE_PACKAGE_IS_TO_OLD_TO_BE_ADDED = "This figure package is to old to be added";
			public static String MAKE_SURE_THE_CLOCK_IS_CORRECT_ADJUSTED = "Make sure the clock is correct adjusted";
			/// <summary>
			/// Same marker rule as the texts above: if this text goes through RequiredFields, the
			/// wrapped part must survive translation character for character.
			/// </summary>
			public static String GOTO_WEBSITE_TO_GET_A_NEW_VALID_PACKAGE = "Goto %www.brightframe.example% to get a new valid package";

			/// <summary>
			/// This default holds a real line break. In a language file it is written as the two
			/// characters backslash and n, which Read turns into a line break. An actual newline
			/// cannot be used, because Read handles the file one line at a time.
			/// </summary>
			public static String CHANGE_SELECTION = "Change\nSelection";
			public static String ADD_AT_LEAST_TWO_KEYS = "Add at least two keys";
			public static String DESIGN_CAMERA = "Design Camera";
			public static String SWITCH_SHOW_INDEX = "Switch Show Index";
			public static String ADD_A_SOUND = "Add a sound";
			public static String SELECT_A_SOUND = "Select a sound";
			public static String TIP = "Tip";
			public static String ADD_A_KEY_FRAME_WITH_SPEAKER_TOOL_TO_START_SOUND = "Add a key frame with Speaker Tool to start sound";

			public static String START_RELATION = "Start Relation";
			public static String ANIMATED_RELATION = "Animated Relation";
			public static String CHILD_RELATIONS = "Child Relations";
			public static String FRAME = "Frame";
			public static String CHANGE_PATH = "Change Path";
			public static String CHANGE_COLOR = "Change Color";
			public static String CHANGE_DRAW_ORDER = "Change Draw Order";
			public static String CHANGE_SELECTED_FRAME = "Change Selected Frame";
			public static String COPY_KEY_FRAME = "Copy Key Frame";
			public static String MOVE_KEY_FRAME = "Move Key Frame";
			public static String IMPORT_PACKAGE = "Import Package";
			public static String FRAME_STEP = "Frame Step";
			public static String LIFT = "Lift";
			public static String KNEE_BEND = "Knee Bend";
			public static String LEG_SWING = "Leg Swing";
			public static String MOVE_ARMS = "Move Arms";
			public static String ARM_BEND = "Arm Bend";
			public static String ARM_LEAN = "Arm Lean";
			public static String GENERATE = "Generate";
			/// <summary>
			/// The single quotes inside this text pass through Read unchanged. Read removes only
			/// one double quote at each end of a value.
			/// </summary>
			public static String ADJUST_THE_OPTIONS_THEN_CLICK_GENERATE = "Adjust the options, then click 'Generate'";
			public static String UNSUPPORTED_SOUND_FORMAT = "Unsupported Sound Format. Supported: 16 bit or 8 bit wav, mono or stereo";
			public static String SET_POSE = "Set Pose";


			public static String SWITCH_TO_SLIDE_TIME_LINE = "Switch to Slide Time Line";
			public static String SWITCH_TO_FRAME_TIME_LINE = "Switch to Frame Time Line";
			public static String FRAME_TIME_LINE = "Frame Time Line";
			public static String SLIDE_TIME_LINE = "Slide Time Line";
			public static String COLUMNS = "Columns";

			public static String FLIP_HORIZONTAL = "Flip Horizontal";
			public static String FLIP_VERTICAL = "Flip Vertical";
			public static String SELECTED_CONTROL_POINTS = "Selected Control Points";
			public static String FIGURE_RELOADED = "Figure Reloaded";
			public static String FIGURE_REPLACED = "Figure Replaced";
			public static String REPLACE_FIGURE = "Replace Figure";
			public static String FOLLOWING_KEY_SPACES = "Following Key Spaces";
			public static String COMPUTER_LAB_PREFERENCES = "Computer Lab Preferences";
		}

		public class Update
		{
			public static String LATEST_VERSION_IS_ON_YOUR_DESKTOP = "Latest version is on your desktop";
			public static String UPDATE = "Update";
			public static String STICKMAN_UPDATE = "Stickman Update";
			public static String DOWNLOADING = "Downloading";
		}

		public class Quarino
		{
			public static String ABOUT_QUARINO = "About Quarino";
			public static String DEBUG = "Debug";
			public static String ATTRIBUTES = "Attributes";
			public static String RUN = "Run";
			public static String SHOW_REFERENCE = "Show Reference";
			public static String REFERENCE = "Reference";
			public static String SELECTION = "Selection";
			public static String BONES = "Bones";
			public static String PLACEMENT = "Placement";
			public static String EFFECTS = "Effects";
			public static String MISC = "Misc";
			public static String NODES = "Nodes";
			public static String ELEMENTS = "Elements";

			public static String MOVE_BACKWARD = "Move Backward";
			public static String MOVE_FORWARD = "Move Forward";

			public static String UNPARENT = "Unparent";
			public static String CLONE = "Clone";
			public static String AUTO_TRANSFORM = "Auto Transform";
			public static String HIDE = "Hide";

			public static String MOVE_CONTROL_POINTS = "Move Control Points";
			public static String ADD_CONTROL_POINT = "Add Control Point";

			public static String ADD_BONE = "Add Bone";
			public static String DELETE_BONE = "Delete Bone";

			public static String ADD_POINT_TO_END = "Add Point to End";
			public static String MOVE_POINTS = "Move Points";
			public static String DELETE_POINT = "Delete Point";
			public static String ADD_BETWEEN_POINTS = "Add Between Points";
			public static String FREEHAND_DRAWING = "Freehand Drawing";
			public static String MOVE = "Move";
			public static String SET_POINTS = "Set Points";

			public static String DRAG = "Drag";
			public static String CLICK = "Click";

			public static String TYPE_KEY = "Type Key";

			public static String DRAW = "Draw";
			public static String STOP_RUNNING = "Stop Running";
			public static String RECENT_SELECTED = "Recent Selected";

			public static String BORDER = "Border";
			public static String ATTACH = "Attach";
			public static String PUT_IN_MATRIX = "Put in Matrix";
			public static String RENAME = "Rename";
			public static String DUPLICATE = "Duplicate";
			public static String FLIP = "Flip";
			public static String CENTER = "Center";
			public static String OPEN_FILE = "Open File";
			public static String LOW_RESOLUTION = "Low Resolution";
			public static String SETUP = "Setup";
			public static String CONVERT_TO_FEEDBACK = "Convert to Feedback";
			public static String HIDE_INTERSECTION = "Hide Intersection";
			public static String RESET = "Reset";
			public static String CREATE_CONTROL_POINTS = "Create Control Points";
			public static String ATTACH_TYPE = "Attach Type";
			public static String BONE = "Bone";
			public static String POINTS = "Points";
			public static String NEXT = "Next";

			public static String SELECT_BONE = "Select Bone";
			public static String SELECT_POINT = "Select Point";
			public static String ONE_OF_THE_BONE_EXPRESSIONS_ARE_NOT_CORRECT = "One of the bone expressions are not correct";
			public static String ATTACHING_FAILED = "Attaching Failed";
			public static String SETUP_BONE_BEFORE_ATTACHING = "Setup bone before attaching";
			public static String USE_THE_SETUP_ACTION_BEFORE_CONVERTING_IT_TO_A_FEEDBACK = "Use the 'Setup' action before converting it to a feedback";

			public static String SELECT_MATRIX = "Select Matrix";
			public static String SELECT_RELATIVE_MATRIX = "Select Relative Matrix";
			public static String SET_LIMITS = "Set Limits";
			public static String FLIP_TYPE = "Flip Type";
			public static String HORIZONTAL = "Horizontal";
			public static String VERTICAL = "Vertical";
			public static String SELECT_REGION = "Select Region";
			public static String REGION = "Region";
			public static String INSERT_TYPE = "Insert Type";
			public static String AT_THE_END = "At the End";

			public static String USE_THE_ACTION_OPEN_FILE_BEFORE_CREATING_A_LOW_RESOLUTION_OF_THE_IMAGE = "Use the action 'Open File' before creating a low resolution of the image";

			public static String NEW_NAME = "New Name";
			public static String LEFT = "Left";
			public static String RIGHT = "Right";

			public static String MATRIX_NAME = "Matrix Name";
			public static String SELECT_FILE = "Select File";
			public static String SELECT_POINTS = "Select Points";
			public static String SELECT_VARIABLE = "Select Variable";
			public static String CLEAR = "Clear";
			public static String SKIP = "Skip";
			public static String SELECT_TRANSFORM = "Select Transform";
			public static String COMPATIBLE_WITH_QUARINO = "Compatible With Quarino";

			/// <summary>
			/// This text spans two lines. In a file it is one line with \n between the sentences,
			/// and wrapping it in double quotes is optional, because Read strips quotes only when
			/// they are present.
			/// </summary>
			public static String INVALID_NAME_USE_LETTERS_A_TO_Z_EXAMPLE = "Not a valid name. Use the letters a-z and numbers at the end.\nExample of a valid name: headFill1";
			public static String NAME_IS_ALREADY_TAKEN = "Name is already taken";
			public static String TYPE_A_NAME = "Type a name";
			public static String IMPORT_FIGURE = "Import Figure";

			public static String DRAW_CURVE = "Draw Curve";
			public static String MOVE_CURVE = "Move Curve";
			public static String MOVE_CURVE_POINT = "Move Curve Point";
			public static String ROTATE_CURVE_INDEX = "Rotate Curve Index";
			public static String ADD_CURVE_POINT = "Add Curve Point";
			public static String DELETE_CURVE_POINT = "Delete Curve Point";
			public static String EXPAND = "Expand";
			public static String CHANGE_SWITCH = "Change Switch";
			public static String MOVE_POINT = "Move Point";
			public static String MOVE_MATRIX = "Move Matrix";
			public static String ROTATE_MATRIX = "Rotate Matrix";
			public static String SCALE_MATRIX = "Scale Matrix";
			public static String MOVE_LINE = "Move Line";
			public static String DRAG_CONTROL_POINTS = "Drag Control Points";
			public static String DRAG_HELP_CONTROL_POINT = "Drag Help Control Point";
			public static String CHANGE_POSE = "Change Pose";
			public static String CREATE_BONE = "Create Bone";
			public static String MOVE_CONTROL_POINT = "Move Control Point";

			public static String ZOOM_CAMERA = "Zoom Camera";
			public static String ROTATE_CAMERA = "Rotate Camera";
			public static String MOVE_CAMERA = "Move Camera";

			public static String INSERT_AFTER_SELECTION = "Insert After Selection";
			public static String SELECT_LINE = "Select Line";
			public static String LOCK_TO_LINE = "Lock to Line";
			public static String RESET_PLACEMENT_TOOL = "Reset Placement Tool";

			public static String INSERT_AFTER = "Insert After";
			public static String INSERT_BEFORE = "Insert Before";
			public static String INSERT_INSIDE = "Insert Inside";
			public static String DUPLICATE_TYPE = "Duplicate Type";
			public static String DRAW_ELEMENTS = "Draw Elements";
			public static String VARIABLE = "Variable";

			public static String SELECT_THE_SWITCH_THAT_CONTROLS_HIGH_OR_LOW_RESOLUTION = "Select the switch that controls high or low resolution";
			public static String SELECT_SWITCH = "Select Switch";

			public static String ADD_REFERENCE = "Add Reference";
			public static String REMOVE_REFERENCE = "Remove Reference";
			public static String ADD_PEN_REFERENCE = "Add Pen Reference";
			public static String ADD_BRUSH_REFERENCE = "Add Brush Reference";
			public static String SET_EXPRESSION_LIKE_REFERENCE = "Set expression like reference";

			public static String SINGLE_POINT = "Single Point";
			public static String SET_TRANSPARENCY = "Set Transparency";
			public static String TRANSPARENCY = "Transparency";
			public static String SETS_TRANSPARENCY_TO_ALL_SUB_NODES = "Sets transparency to all sub nodes";
			public static String ABSOLUTE = "Absolute";
			public static String BORDER_WIDTH = "Border Width";
			public static String ABSOLUTE_BORDERS_HAVE_CONSTANT_THICKNESS_INDEPENDENT_OF_CAMERA_ZOOM = "Absolute borders have constant thickness independent of camera zoom";
			public static String CLIP = "Clip";

			public static String CLIP_TYPE = "Clip Type";
			public static String INTERSECT = "Intersect";
			public static String EXCLUDE = "Exclude";
			public static String UNION = "Union";
			public static String CLIP_SHAPE = "Clip Shape";
			public static String SELECT_CURVE = "Select Curve";
			public static String REVERSE = "Reverse";
			public static String DELETE_UNUSED_VARIABLES = "Delete Unused Variables";
			public static String SELECT_THE_VARIABLE_UNDER_DRAW_ELEMENTS = "Select the variable under 'Draw Elements'";
			public static String UNUSED_VARIABLES_DELETED = "Unused variables deleted";
			public static String CREATE_POLYGON = "Create Polygon";
			public static String DELETE_EXPRESSION = "Delete Expression";
			public static String SET_POSITION = "Set Position";
			public static String CLEAR_TYPE = "Clear Type";
			public static String SET_TRANSFORM = "Set Transform";
			public static String ADD_SHAPE = "Add Shape";
			public static String TRANSFORM = "Transform";
			public static String SHAPES = "Shapes";
			public static String REMOVE_SHAPE = "Remove Shape";

			public static String VARIABLES = "Variables";
			public static String TOOLBOX = "Toolbox";
			public static String CREATE_CURVE = "Create Curve";
			public static String DEFORM = "Deform";
			public static String OPTIMIZE_DRAWING = "Optimize Drawing";
			public static String ADD_EXPRESSION = "Add Expression";

			public static String SUCCESS = "Success";
			public static String SUCCEED = "Succeed";
			public static String SET_VALUE = "Set Value";
			public static String KEY = "Key";
			/// <summary>
			/// Long texts must fit on one file line. Read has no continuation syntax, so a
			/// translation of this text also stays on a single line and uses \n for any break.
			/// </summary>
			public static String TYPE_THE_KEYBOARD = "Type the keyboard to move the figure to a pose. Use the buttons above to edit the poses.";
			public static String SELECT_IN_DRAW_ORDER = "Select in Draw Order";
			public static String INSERT_IN_DRAW_ORDER = "Insert in Draw Order";
		}

		/// <summary>
		/// Names such as LEFT and RIGHT also exist in Quarino. Each one is set only under its own
		/// category line, so translating one does not touch the other.
		/// </summary>
		public class Figures
		{
			public static String HEAD = "Head";
			public static String ROOT = "Root";
			public static String HAND = "Hand";
			public static String LEG = "Leg";
			public static String RIGHT = "Right";
			public static String LEFT = "Left";
			public static String BODY = "Body";
			public static String VISIBILITY = "Visibility";
			public static String FRONT = "Front";
			public static String BACK = "Back";
			public static String FOOT = "Foot";
			public static String BEHIND = "Behind";
			public static String SHOULDER = "Shoulder";
			public static String ELBOW = "Elbow";
			public static String KNEE = "Knee";
			public static String HIP = "Hip";
			public static String NECK = "Neck";
			public static String MOUTH = "Mouth";
			public static String EYE = "Eye";
			public static String EYES = "Eyes";
			public static String SIDE = "Side";
			public static String DEPTH = "Depth";
			public static String EYEBROW = "Eyebrow";
			public static String EYEBROWS = "Eyebrows";
			public static String FACE = "Face";
			public static String CLOTH = "Cloth";
			public static String CLOTHES = "Clothes";
			public static String BLINK = "Blink";
			public static String BLINKING = "Blinking";
			public static String PANTS = "Pants";
			public static String NOSE = "Nose";
		}

		public class SoundRecorder
		{
			public static String PLAY = "Play";
			public static String STOP = "Stop";
			public static String PLUG_IN_YOUR_MICROPHONE = "Plug in your microphone and use R, S and P to control the recording";
		}

		/// <summary>
		/// Checks that each name in fields appears in formatText wrapped in percent signs, and
		/// returns the text with those markers unwrapped to the bare names. Example: "Visit %Site%
		/// now" with { "Site" } gives "Visit Site now". A missing marker throws an Exception whose
		/// message quotes both the marker and the text. An empty fields array returns formatText
		/// unchanged, and a null formatText or fields throws NullReferenceException.
		/// </summary>
		public static string RequiredFields(string formatText, string[] fields)
		{
			// Each name is checked and then unwrapped before the next name is handled. So listing
			// the same name twice fails on the second pass: "%A% and %A%" with { "A", "A" } first
			// becomes "A and A", then "%A%" is no longer found and the method throws.
			for (int i = 0, len = fields.Length; i < len; i++)
			{
				if (formatText.IndexOf("%" + fields[i] + "%") == -1)
					throw new Exception("Missing fieldname \"%" + fields[i] + "%\" in \"" + formatText + "\"\r\nCheck the language file.");
				// Replace changes every occurrence, so one entry in fields unwraps all copies of
				// that marker in the text.
				formatText = formatText.Replace("%" + fields[i] + "%", fields[i]);
			}
			return formatText;
		}

		/// <summary>
		/// Returns the path of a language file that matches the user's current culture. It returns
		/// null when the "languages" folder under Utils.StickmanFolder() does not exist or holds no
		/// matching file.
		/// </summary>
		public static string DetectLanguageFile()
		{
			string languageFolder = Utils.StickmanFolder() + "\\languages";
			if (!Directory.Exists(languageFolder)) return null;
			// This is the two-letter ISO 639 code of the current culture, for example "de" for
			// German cultures, and it ignores the region. So "de-DE" and "de-AT" pick the same
			// file.
			string shortLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			// The pattern needs the code followed by a dash, so a German culture matches a name
			// such as "de-Deutsch.txt". Any extension is accepted here, unlike TestAllFiles, which
			// reads only ".txt". If several files match, Directory.GetFiles does not promise an
			// order, so which one comes first is not fixed.
			string[] files = Directory.GetFiles(languageFolder, shortLanguage + "-*");
			if (files.Length > 0) return files[0];
			return null;
		}

		/// <summary>
		/// Reads every language file in the folder in turn, so that format or name errors show up
		/// as message boxes. Each successful Read assigns its values to the live static fields.
		/// Afterwards each text holds the value from the last file that set it, or its English
		/// default if no file did.
		/// </summary>
		public static void TestAllFiles()
		{
			string languageFolder = Utils.StickmanFolder() + "\\languages";
			if (!Directory.Exists(languageFolder)) return;
			string[] files = Directory.GetFiles(languageFolder, "??-*.txt");
			// One LanguageFile instance serves all files, since Read keeps no state in the
			// instance between calls.
			LanguageFile languageFile = new LanguageFile();
			foreach (string file in files)
			{
				// Read has already shown the error for the failing file. The loop stops there, so
				// files after it are not checked.
				if (!languageFile.Read(file)) return;
			}
		}

		public class LanguageFile
		{
			/// <summary>
			/// Parses one file and assigns each value to its field, returning true when the whole
			/// file was read. A category line without '=' names a nested class of Language, and
			/// lines of the form "FIELD = value" follow it. Lines that are blank or start with "//"
			/// after trimming are skipped. On the first error it shows a message box and returns
			/// false, and fields assigned by earlier lines of the same file stay changed.
			/// </summary>
			public bool Read(string file)
			{
				// Stays null until a category line is read. A field line before any category then
				// fails in InvokeMember and is reported as "Not a legal variable: ." plus the
				// field name, because the null category joins as empty text.
				System.Type languageType = null;
				// The reader is opened before the try block. A missing or unreadable file
				// therefore throws out of Read to the caller instead of reaching the message box
				// below.
				StreamReader sr = new StreamReader(file, Encoding.UTF8);
				bool succeed = true;
				try
				{
					string line = sr.ReadLine();

					string category = null;
					while (line != null && sr != null)
					{
						// Trimming lets entries be indented. A "//" comment is recognised only at
						// the start of a line, so "//" after a value stays part of that value.
						line = line.Trim();
						if (!line.StartsWith("//") && line != "")
						{
							// The line is split at the first '=', so a value may itself contain
							// '=': "TIP = a=b" gives field "TIP" and value "a=b". A field name can
							// never contain '='.
							int index = line.IndexOf("=");
							if (index == -1)
							{
								// Sets category, such as "Quarino" for read mode.
								category = line;
								// GetType needs the runtime name of a nested class, written with
								// '+', for example "IxlaNex.Language+Stickman". An unknown
								// category gives null here rather than an error. The error only
								// appears on the first field line that follows it.
								languageType = System.Type.GetType("IxlaNex.Language+" + category);
							}
							else
							{
								// Reads field and value.
								string field = line.Substring(0, index).Trim();
								string str = line.Substring(index + 1).Trim();
								// Trim quotes around the text.
								if (str.StartsWith("\"")) str = str.Substring(1);
								// Each end is stripped separately and only once, so quotes are
								// optional and inner quotes survive: a value written as "Say "hi""
								// becomes Say "hi". A value made of a single quote ends up empty.
								if (str.EndsWith("\"")) str = str.Substring(0, str.Length - 1);
								// Only the backslash-n pair becomes a line break. Other sequences
								// such as \t stay as typed.
								str = str.Replace("\\n", "\n");
								try
								{
									// SetField with Public | Static assigns the public static
									// field whose name is exactly field on the current category's
									// class. The target is null because the field is static, and
									// names are case-sensitive because IgnoreCase is not passed.
									// An unknown name, or a null languageType from an unknown
									// category, throws and lands in the catch below.
									languageType.InvokeMember(field, BindingFlags.Public | BindingFlags.Static | BindingFlags.SetField, null, null, new object[] { str });
								}
								catch
								{
									// Any failure of the assignment is replaced by this message,
									// which the outer catch then shows. The category and field are
									// quoted as they were read from the file.
									throw new Exception("Not a legal variable: " + category + "." + field + "\r\nCheck for spelling errors and that the category is correct.");
								}
							}
						}
						// The next line is read at the end of every pass, including skipped blank
						// and comment lines. The loop ends when ReadLine returns null at the end
						// of the file.
						line = sr.ReadLine();
					}
				}
				catch(Exception e)
				{
					// The caption uses Common.ERROR as it is at that moment. A file that set ERROR
					// earlier in this same read therefore shows its own translated caption.
					System.Windows.Forms.MessageBox.Show(file + ": " + e.Message, Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
					succeed = false;
				}
				finally
				{
					// Runs on both the success and the error path, so the file is released before
					// the result is returned.
					if (sr != null) sr.Close();
				}
				return succeed;
			}
		}
	}
}
