/*
 * Fills an object browser's help tree with topics for sixteen figure elements: containers, shared
 * values and simulation constraints. The form is driven like a builder, with no parent ever
 * passed. Each element topic is added with AddNode, and the StartAddSubNodes/EndAddSubNodes pair
 * right after it brackets that element's action topics. Nesting therefore depends only on call
 * order, so every Start must be closed by its End before the next element is added. Most actions
 * reuse shared action-topic classes keyed by the element name. Actions whose wording is specific
 * to one element are written inline as plain HelpTopic text.
 */
using System;

namespace HelpLib
{
	/// <summary>
	/// Holds no state; its only member is the static method below, which the help system calls with
	/// the browser form to register this group of topics.
	/// </summary>
	public class MiscHelpTopics
	{
		/// <summary>
		/// Runs straight through with no branches or loops, adding every topic once per call.
		/// Calling it twice adds every topic twice, since nothing checks for duplicates. Elements
		/// are added in alphabetical order: absolute, bone, brush, color, and so on up to view.
		/// Their action sub-topics are alphabetical too, so a new entry should go in sorted
		/// position to keep the tree predictable. A null form throws NullReferenceException at the
		/// first AddNode call.
		/// </summary>
		public static void AddMiscTopics(ObjectBrowserForm form) {
			// Every topic body follows one layout: the title repeated on its own line, the shared
			// HEAD_LINE separator, a description, then one "Name Property" section per property.
			// Each section gets its own HEAD_LINE and ends with a blank line, except the last.
			// Lines are joined with \r\n, and property sections are listed alphabetically.
			form.AddNode(new HelpTopic("absolute", 
				"absolute\r\n" + 
				HelpUtils.HEAD_LINE +
				"An absolute node draws the sub nodes attached to the camera.\r\n\r\n" +
				"Absolute Property\r\n" + 
				HelpUtils.HEAD_LINE +
				"If true, all sub nodes will be drawn relative to the camera.\r\n" +
				"If false, all sub nodes will be drawn as normal.\r\n"));
			// Opens the child level for "absolute". The action topics between here and the
			// matching EndAddSubNodes are the actions listed for this element.
			form.StartAddSubNodes();
				// Container elements (absolute, colorTransform, design, tag, tagFilter, view) all
				// get the same nine shared actions, each keyed by the element name. view also gets
				// a Reset action.
				form.AddNode(new ClearActionTopic("absolute"));
				form.AddNode(new DeleteActionTopic("absolute"));
				form.AddNode(new DuplicateActionTopic("absolute"));
				form.AddNode(new ExportActionTopic("absolute"));
				form.AddNode(new ImportFigureActionTopic("absolute"));
				form.AddNode(new InsertInDrawOrderActionTopic("absolute"));
				form.AddNode(new PutInMatrixActionTopic("absolute"));
				form.AddNode(new RenameActionTopic("absolute"));
				// Every SetTransparencyActionTopic call in this method passes true as its second
				// argument.
				form.AddNode(new SetTransparencyActionTopic("absolute", true));
			form.EndAddSubNodes();

			// The four simulation constraints are bone, feedback, rigid and rope. Their topics
			// give only the common Delete, Duplicate and Rename actions from shared classes, plus
			// element-specific actions written inline.
			form.AddNode(new HelpTopic("bone", 
				"bone\r\n" + 
				HelpUtils.HEAD_LINE + 
				"Keeps two control points in constant distance to each other.\r\n\r\n" +
				"BoneType Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"If EQUAL, the control points referred by P1 and P2 will hold constanct distance.\r\n" +
				"If LESS, the control points can move closer.\r\n" +
				"If MORE, the control points can have equal or more distance.\r\n\r\n" +
				"Distance Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A number describing the distance between the control points.\r\n\r\n" +
				"Division Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A factor between 0 and 1 that describes\r\n" +
				"how much to weight the feedback to each point.\r\n" +
				"For example a value of 0,3 will give more weight to P1.\r\n" +
				"A value of 0,7 will give more weight to P2.\r\n\r\n" +
				"P1 Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The first point to set bone.\r\n\r\n" +
				"P2 Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The second point to set bone.\r\n\r\n" +
				"Strong Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A factor between 0 and 1 that describes the strength of the bone.\r\n"));
			// The bone's children are kept alphabetical: the inline "Convert to Feedback Action"
			// sorts ahead of Delete, and "Setup Action" sorts after Rename.
			form.StartAddSubNodes();
				// Written inline rather than through a shared action class, because the text is
				// specific to bones. It walks through a sample draw order and the order in which
				// the two matrices must be selected. Its lines beginning with "|- " are text only
				// and add no tree nodes.
				form.AddNode(new HelpTopic("Convert to Feedback Action", 
					"Convert to Feedback Action\r\n" + 
					HelpUtils.HEAD_LINE +
					"Converts the bone to a feedback by constraining\r\n" +
					"the rotation of one matrix relative to another.\r\n" +
					"This is often used on feet to limit their rotation.\r\n\r\n" +
					"First select the matrix that you want to set rotation\r\n" +
					"limits and then the matrix you want to use as relative rotation.\r\n\r\n" +
					"Example:\r\n" +
					"Assuming you have the following draw order:\r\n" +
					"rightFootMatrix <- select this first.\r\n" +
					"|- rightFoot\r\n" +
					"rightLegMatrix <- then select this\r\n" +
					"|- rightLeg\r\n\r\n" +
					"For more information, see “Simulation and Attaching Graphics to Points” in the Stickman manual.\r\n"));
				form.AddNode(new DeleteActionTopic("bone"));
				form.AddNode(new DuplicateActionTopic("bone"));
				form.AddNode(new RenameActionTopic("bone"));
				// A "Setup Action" title also appears under feedback, rigid and rope with
				// different bodies. Each lives under a different parent, so the same title can
				// appear more than once in the tree.
				form.AddNode(new HelpTopic("Setup Action", 
					"Setup Action\r\n" + 
					HelpUtils.HEAD_LINE +
					"Sets P1 to the first selected point\r\n" +
					"and P2 to the second selected point.\r\n" +
					"Distance is set to the current distance between the points.\r\n"));
			form.EndAddSubNodes();

			// Value-holder elements (brush, color, number, pen) are not drawn as containers. They
			// get only the Delete, Duplicate and Rename shared actions.
			form.AddNode(new HelpTopic("brush", 
				"brush\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A brush contains a solid color brush that\r\n" +
				"can be shared via references or expressions.\r\n\r\n" +
				"Brush Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A solid color brush.\r\n\r\n" +
				"Color Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The brush color.\r\n"));
			// Same three-action bracket as the other value holders; keep it matched with its
			// EndAddSubNodes so later elements stay at the top level.
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("brush"));
				form.AddNode(new DuplicateActionTopic("brush"));
				form.AddNode(new RenameActionTopic("brush"));
			form.EndAddSubNodes();

			// The color topic documents two properties, Argb and Color, in alphabetical order like
			// every other property list here.
			form.AddNode(new HelpTopic("color", 
				"color\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A color element contains a color\r\n" +
				"that can be shared via references or expressions.\r\n\r\n" +
				"Argb Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A number that describes the color.\r\n\r\n" +
				"Color Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The color value of the color element.\r\n"));
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("color"));
				form.AddNode(new DuplicateActionTopic("color"));
				form.AddNode(new RenameActionTopic("color"));
			form.EndAddSubNodes();

			// colorTransform is a container, so it gets the full container action set below rather
			// than the short value-holder set.
			form.AddNode(new HelpTopic("colorTransform",
				"colorTransform\r\n" +
				HelpUtils.HEAD_LINE +
				"A colorTransform node turns all sub nodes\r\n" +
				"into a specified color.\r\n" +
				"Can be used to create silhouettes,\r\n" +
				"shadows or create daylight change effects.\r\n\r\n" +
				"Factor Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A value between 0 and 1 that tells how much\r\n" +
				"to turn all sub nodes into the target color.\r\n\r\n" +
				"TargetColor Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A color to transform the color of all sub nodes,\r\n" +
				"given strength by the Factor property.\r\n"));
			// Identical action list to absolute, differing only in the element name passed to each
			// constructor.
			form.StartAddSubNodes();
				form.AddNode(new ClearActionTopic("colorTransform"));
				form.AddNode(new DeleteActionTopic("colorTransform"));
				form.AddNode(new DuplicateActionTopic("colorTransform"));
				form.AddNode(new ExportActionTopic("colorTransform"));
				form.AddNode(new ImportFigureActionTopic("colorTransform"));
				form.AddNode(new InsertInDrawOrderActionTopic("colorTransform"));
				form.AddNode(new PutInMatrixActionTopic("colorTransform"));
				form.AddNode(new RenameActionTopic("colorTransform"));
				form.AddNode(new SetTransparencyActionTopic("colorTransform", true));
			form.EndAddSubNodes();
			
			// design has a single description paragraph and no property sections, so its body ends
			// right after the description text.
			form.AddNode(new HelpTopic("design",
				"design\r\n" +
				HelpUtils.HEAD_LINE +
				"A design node displayed only in control points tool.\r\n" +
				"This allows you to create tool graphics for a specific part of the figure.\r\n"));
			form.StartAddSubNodes();
				form.AddNode(new ClearActionTopic("design"));
				form.AddNode(new DeleteActionTopic("design"));
				form.AddNode(new DuplicateActionTopic("design"));
				form.AddNode(new ExportActionTopic("design"));
				form.AddNode(new ImportFigureActionTopic("design"));
				form.AddNode(new InsertInDrawOrderActionTopic("design"));
				form.AddNode(new PutInMatrixActionTopic("design"));
				form.AddNode(new RenameActionTopic("design"));
				form.AddNode(new SetTransparencyActionTopic("design", true));
			form.EndAddSubNodes();

			// The feedback text describes converting from a bone. It matches the "Convert to
			// Feedback Action" child registered under bone, so the two topics should be edited
			// together.
			form.AddNode(new HelpTopic("feedback", 
				"feedback\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A feedback limits the movement of control points.\r\n" +
				"Works basically the same way as a bone but a matrix\r\n" +
				"can be used to control rotation limits or scale limits.\r\n" +
				"The distance is transformed through the variable of Matrix\r\n" +
				"property as a Point(Distance;0) and the control points are\r\n" +
				"moved so they keep the transformed relative distance.\r\n" +
				"The limits is set through expressions on the variable of Matrix property.\r\n\r\n" +
				"Usually a feedback is set up by converting\r\n" +
				"from a bone using the action “Convert to Feedback”.\r\n\r\n" +
				"Distance Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A number describing the distance between the control points.\r\n\r\n" +
				"Division Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A factor between 0 and 1 that describes how much to weight\r\n" +
				"the feedback to each point.\r\n" +
				"For example a value of 0,3 will give more weight to P1.\r\n" +
				"A value of 0,7 will give more weight to P2.\r\n\r\n" +
				"Matrix Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A matrix that got control point P1 as offset\r\n" +
				"and is rotated toward control point P2.\r\n\r\n" +
				"P1 Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The first point to set feedback.\r\n\r\n" +
				"P2 Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The second point to set feedback.\r\n"));
			// Same pattern as bone: the shared Delete, Duplicate and Rename topics, then an inline
			// Setup topic sorted after Rename.
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("feedback"));
				form.AddNode(new DuplicateActionTopic("feedback"));
				form.AddNode(new RenameActionTopic("feedback"));
				// Unlike the bone's Setup, this text also refers to a selected matrix, matching
				// the extra Matrix property documented for feedback.
				form.AddNode(new HelpTopic("Setup Action",
					"Setup Action\r\n" +
					HelpUtils.HEAD_LINE +
					"Sets the feedback to the selected points and matrix.\r\n" +
					"The Distance property is set to the current\r\n" +
					"distance between the control points.\r\n"));
			form.EndAddSubNodes();
            
			// gradientBrush has its own action mix. It adds Flip, InsertInDrawOrder, PutInMatrix
			// and Reset to the Delete, Duplicate and Rename set, but has no Clear, Export,
			// ImportFigure or SetTransparency.
			form.AddNode(new HelpTopic("gradientBrush", 
				"gradientBrush\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A gradientBrush node is not visible but is\r\n" +
				"used to create gradient fill on other shapes.\r\n\r\n" +
				"For example:\r\n" +
				"You want to create a gradient fill on ellipse2.\r\n" +
				"Select ellipse2 and select the Brush property.\r\n" +
				"Then right-click and select “Add Reference...”\r\n" +
				"and then select gradientBrush.Brush.\r\n" +
				"Click OK and you have a gradient fill.\r\n\r\n" +
				"Brush Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The gradient brush that can be linked\r\n" +
				"to other elements by references.\r\n\r\n" +
				"FromColor Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The color of the FromPoint position.\r\n\r\n" +
				"FromPoint Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The coordinate of FromColor.\r\n" +
				"This is the center if SpreadMode is set to RADIAL.\r\n\r\n" +
				"SpreadMode Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The type of gradient.\r\n" +
				"Can be REFLECT, REPEAT or RADIAL.\r\n\r\n" +
				"ToColor Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The color at ToPoint position.\r\n\r\n" +
				"ToPoint Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The coordinate of ToColor.\r\n" +
				"This is the edge if SpreadMode is set to RADIAL.\r\n"));
			// The only element here that registers a FlipActionTopic; ResetActionTopic is shared
			// only with view.
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("gradientBrush"));
				form.AddNode(new DuplicateActionTopic("gradientBrush"));
				form.AddNode(new FlipActionTopic("gradientBrush"));
				form.AddNode(new InsertInDrawOrderActionTopic("gradientBrush"));
				form.AddNode(new PutInMatrixActionTopic("gradientBrush"));
				form.AddNode(new RenameActionTopic("gradientBrush"));
				form.AddNode(new ResetActionTopic("gradientBrush"));
			form.EndAddSubNodes();

			// Smallest topic in the file, with one property section; its children are the standard
			// value-holder trio.
			form.AddNode(new HelpTopic("number", 
				"number\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A number element contains the value of a single number.\r\n\r\n" +
				"Value Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A number that describes the value of the number element.\r\n"));
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("number"));
				form.AddNode(new DuplicateActionTopic("number"));
				form.AddNode(new RenameActionTopic("number"));
			form.EndAddSubNodes();

			// Property sections Color, Pen and Width follow the alphabetical rule used throughout.
			form.AddNode(new HelpTopic("pen", 
				"pen\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A pen element contains the properties of a\r\n" +
				"pen that can be shared via references or expressions.\r\n\r\n" +
				"Color Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The color of the pen.\r\n\r\n" +
				"Pen Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A Pen object describing the properties of the pen.\r\n\r\n" +
				"Width Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The pen width.\r\n"));
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("pen"));
				form.AddNode(new DuplicateActionTopic("pen"));
				form.AddNode(new RenameActionTopic("pen"));
			form.EndAddSubNodes();

			// point sits between the two groups. Alongside the value-holder actions it has
			// InsertInDrawOrder and PutInMatrix, but no Clear, Export, ImportFigure or
			// SetTransparency.
			form.AddNode(new HelpTopic("point", 
				"point\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A point node represents a control point.\r\n" +
				"Stickman use control points to set animation information.\r\n" +
				"The other variables can be programmed with expressions so\r\n" +
				"they react on the changes in the position of a control point.\r\n\r\n" +
				"Pos Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The position of the control point.\r\n\r\n" +
				"X Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The x coordinate of the position.\r\n\r\n" +
				"Y Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The y coordinate of the position.\r\n"));
			// The inline "Lock To Line Action" is placed between InsertInDrawOrder and PutInMatrix
			// so the child list stays alphabetical.
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("point"));
				form.AddNode(new DuplicateActionTopic("point"));
				form.AddNode(new InsertInDrawOrderActionTopic("point"));
				// Written inline because no shared action class covers it; it is the only point
				// action with point-specific wording.
				form.AddNode(new HelpTopic("Lock To Line Action", 
					"Lock To Line Action\r\n" + 
					HelpUtils.HEAD_LINE +
					"Sets an expression to the Pos property\r\n" +
		            "so the control point move along a line at run time.\r\n"));
				form.AddNode(new PutInMatrixActionTopic("point"));
				form.AddNode(new RenameActionTopic("point"));
			form.EndAddSubNodes();

			// rigid and rope share the ControlPoints/StartPositions property pair; rope adds
			// CalculatedPoints and MaxAngle.
			form.AddNode(new HelpTopic("rigid", 
				"rigid\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A rigid element keeps multiple control\r\n" +
				"points in a constant relative relationship.\r\n" +
				"This is useful when creating a rigid structure\r\n" +
				"like a body with four control points or more.\r\n" +
				"Using bones instead of a rigid can create undesired effects.\r\n\r\n" +
				"ControlPoints Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A PointVariables collection that lists the control\r\n" +
				"points to hold constant relative relationship.\r\n\r\n" +
				"StartPositions Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A PointCollection that contains the initial position of the control points.\r\n"));
			// Same child layout as bone and feedback without a convert action: three shared
			// topics, then the inline Setup.
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("rigid"));
				form.AddNode(new DuplicateActionTopic("rigid"));
				form.AddNode(new RenameActionTopic("rigid"));
				form.AddNode(new HelpTopic("Setup Action",
					"Setup Action\r\n" +
					HelpUtils.HEAD_LINE +
					"Sets up the rigid to use the selected control points.\r\n"));
			form.EndAddSubNodes();

			// The rope description says draw order should be synchronized before the Setup action
			// is used. That Setup action is the inline child registered below.
			form.AddNode(new HelpTopic("rope", 
				"rope\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A rope element simulates a rope behavior\r\n" +
				"between multiple control points.\r\n" +
				"The control points should have synchronized\r\n" +
				"draw order before setting up the rope.\r\n" +
				"Use the “Setup” action to select which control\r\n" +
				"points to simulate the rope.\r\n" +
				"The rope can be bended controlled by the MaxAngle property.\r\n\r\n" +
				"CalculatedPoints Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"Returns the calculated positions of the control points\r\n" +
				"that has same distance among themselves as the StartPositions property.\r\n" +
				"This property can only be read and not written to.\r\n\r\n" +
				"ControlPoints Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A PointVariables collection that lists the\r\n" +
				"control points to apply the rope simulation.\r\n\r\n" +
				"MaxAngle Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The maximum angle allowed for the rope to bend.\r\n" +
				"A large value will give much flexibility,\r\n" +
				"while a small value will make the rope more stiff.\r\n\r\n" +
				"StartPositions Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The initial positions of the control points.\r\n"));
			// Closing this bracket at EndAddSubNodes keeps the following tag topic at the top
			// level rather than under rope.
			form.StartAddSubNodes();
				form.AddNode(new DeleteActionTopic("rope"));
				form.AddNode(new DuplicateActionTopic("rope"));
				form.AddNode(new RenameActionTopic("rope"));
				form.AddNode(new HelpTopic("Setup Action",
					"Setup Action\r\n" +
					HelpUtils.HEAD_LINE +
					"Sets up the rope to use the selected control points.\r\n"));
			form.EndAddSubNodes();

			// The example tree in this text uses "\t" to indent the graphics lines under each tag.
			// Those lines are display text only and create no child nodes.
			form.AddNode(new HelpTopic("tag", 
				"tag\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A tag node is used to identify a body part.\r\n\r\n" +
				"For example:\r\n" +
				"armsTag (Text=”arms”)\r\n" +
				"|- leftArmTag (Text=”leftArm”)\r\n" +
				"\t|- (left arm graphics)\r\n" +
				"|- rightArmTag (Text=”rightArm”)\r\n" +
				"\t|- (right arm graphics)\r\n\r\n" +
				"Combined with a tag filter a specific part\r\n" +
				"of a body part can be displayed or hidden.\r\n\r\n" +
				"Text Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A text that “tags” the sub nodes.\r\n" +
				"A tagFilter node can draw only graphics tagged\r\n" +
				"with a text or all graphics except the text.\r\n"));
			// tag gets the full nine-action container set, matching tagFilter below, since both
			// wrap sub nodes.
			form.StartAddSubNodes();
				form.AddNode(new ClearActionTopic("tag"));
				form.AddNode(new DeleteActionTopic("tag"));
				form.AddNode(new DuplicateActionTopic("tag"));
				form.AddNode(new ExportActionTopic("tag"));
				form.AddNode(new ImportFigureActionTopic("tag"));
				form.AddNode(new InsertInDrawOrderActionTopic("tag"));
				form.AddNode(new PutInMatrixActionTopic("tag"));
				form.AddNode(new RenameActionTopic("tag"));
				form.AddNode(new SetTransparencyActionTopic("tag", true));
			form.EndAddSubNodes();

			// tagFilter's Inversed section describes the two drawing modes of the same filter,
			// true and false. The Text property is the value matched against tag nodes' Text.
			form.AddNode(new HelpTopic("tagFilter", 
				"tagFilter\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A tagFilter node displays or hides tag sub nodes.\r\n\r\n" +
				"Active Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"If true, the filter is active for all sub nodes.\r\n" +
				"If false, the filter is not active.\r\n\r\n" +
				"Inversed Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"If true, all sub nodes not inside a tag node with\r\n" +
				"Text value will be drawn.\r\n" +
				"If false, only sub nodes inside a tag node with\r\n" +
				"Text value will be drawn.\r\n\r\n" +
				"Text Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"The tag text to search for.\r\n"));
			// Identical container action list to tag, keyed by "tagFilter".
			form.StartAddSubNodes();
				form.AddNode(new ClearActionTopic("tagFilter"));
				form.AddNode(new DeleteActionTopic("tagFilter"));
				form.AddNode(new DuplicateActionTopic("tagFilter"));
				form.AddNode(new ExportActionTopic("tagFilter"));
				form.AddNode(new ImportFigureActionTopic("tagFilter"));
				form.AddNode(new InsertInDrawOrderActionTopic("tagFilter"));
				form.AddNode(new PutInMatrixActionTopic("tagFilter"));
				form.AddNode(new RenameActionTopic("tagFilter"));
				form.AddNode(new SetTransparencyActionTopic("tagFilter", true));
			form.EndAddSubNodes();

			// view is the last element alphabetically, so new elements sorting after "view" go
			// below its bracket.
			form.AddNode(new HelpTopic("view", 
				"view\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A view node tells Stickman where to move\r\n" +
				"the key frame preview camera.\r\n" +
				"To change the control points camera,\r\n" +
				"put the control points inside the view.\r\n\r\n" +
				"The view should follow the body part it is\r\n" +
				"focusing on, for example the head:\r\n\r\n" +
				"headMatrix\r\n" +
				"|- head\r\n" +
				"\t|- headView\r\n" +
				"\t\t|-  (head graphics)\r\n\r\n" +
				"This ensures the headView node is following\r\n" +
				"the head when the head moves.\r\n\r\n" +
				"Rectangle Property\r\n" + 
				HelpUtils.HEAD_LINE + 
				"A rectangle that describes the view area.\r\n"));
			// view is the only container that adds ResetActionTopic, placed between Rename and
			// SetTransparency to keep alphabetical order.
			form.StartAddSubNodes();
				form.AddNode(new ClearActionTopic("view"));
				form.AddNode(new DeleteActionTopic("view"));
				form.AddNode(new DuplicateActionTopic("view"));
				form.AddNode(new ExportActionTopic("view"));
				form.AddNode(new ImportFigureActionTopic("view"));
				form.AddNode(new InsertInDrawOrderActionTopic("view"));
				form.AddNode(new PutInMatrixActionTopic("view"));
				form.AddNode(new RenameActionTopic("view"));
				form.AddNode(new ResetActionTopic("view"));
				form.AddNode(new SetTransparencyActionTopic("view", true));
			// This closes the last open bracket, so the form leaves at the same nesting level it
			// entered with. Other topic groups added later on the same form are not nested under
			// view.
			form.EndAddSubNodes();
		}
	}
}
