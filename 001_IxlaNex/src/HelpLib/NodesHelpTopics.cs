/*
 * Fills an object browser form with one help topic per scene node type, and groups that type's
 * action topics beneath it. Each type follows the same three steps: AddNode with a HelpTopic
 * holding the node's description and property notes, StartAddSubNodes, the action topics, then
 * EndAddSubNodes. Actions that many types share come from reusable topic classes built with the
 * node type name. Actions that belong to a single type are written inline as plain HelpTopic
 * objects. The method keeps no state of its own; since StartAddSubNodes and EndAddSubNodes take no
 * arguments, the form itself must track which group is open.
 */
using System;

namespace HelpLib
{
    /// <summary>
    /// Has only a static method, so callers use it without creating an instance.
    /// </summary>
    public class NodesHelpTopics
    {
        /// <summary>
        /// Does not check what the form already holds; every call makes the same sequence of
        /// AddNode calls in the same order. A null form fails with a NullReferenceException at the
        /// first AddNode, before anything is added.
        /// </summary>
        public static void AddNodesTopics(ObjectBrowserForm form)
        {
            // The first constructor argument is the topic name, and it repeats the first line of
            // the text. The text is a verbatim string, so its line breaks appear exactly as typed.
            // HelpUtils.HEAD_LINE is joined in right after each heading line, so a new property
            // section should repeat the same pattern of closing the string, adding HEAD_LINE and
            // opening a new verbatim string.
            form.AddNode(new HelpTopic("absolute", @"absolute
" + HelpUtils.HEAD_LINE + @"An absolute node draws the sub nodes attached to the camera.

Absolute Property
" + HelpUtils.HEAD_LINE + @"If true, all sub nodes will be drawn relative to the camera.
If false, all sub nodes will be drawn as normal.
"));
            //Action Nodes
            form.StartAddSubNodes();
            // Action topics go only between StartAddSubNodes and EndAddSubNodes, forming the group
            // that follows the topic added just before. Each shared action class gets the same
            // node type name as that topic, here "absolute".
            form.AddNode(new ClearActionTopic("absolute"));
            form.AddNode(new DeleteActionTopic("absolute"));
            form.AddNode(new DrawActionTopic("absolute"));
            form.AddNode(new DuplicateActionTopic("absolute"));
            form.AddNode(new ExportActionTopic("absolute"));
            form.AddNode(new ImportFigureActionTopic("absolute"));
            form.AddNode(new PutInMatrixActionTopic("absolute"));
            form.AddNode(new RenameActionTopic("absolute"));
            form.AddNode(new SetTransparencyActionTopic("absolute"));
            // In this method each StartAddSubNodes is closed before the next node type's AddNode,
            // and no groups are nested, so every group holds only actions.
            form.EndAddSubNodes();

            // Names a section of an external manual but links nothing; the reference exists only
            // as text.
            form.AddNode(new HelpTopic("clip", @"clip
" + HelpUtils.HEAD_LINE + @"A clip node draws the area specified by the Region property.

Region Property
" + HelpUtils.HEAD_LINE + @"Defines the area to draw sub nodes inside.

For more information, see
“Working With Clip and Regions” in Stickman manual.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("clip"));
            form.AddNode(new DeleteActionTopic("clip"));
            form.AddNode(new DrawActionTopic("clip"));
            form.AddNode(new DuplicateActionTopic("clip"));
            form.AddNode(new ExportActionTopic("clip"));
            // Hide Intersection has no shared class, so it is an inline HelpTopic whose name
            // matches its first text line. It sits between Export and Import Figure, which keeps
            // the group sorted by action name, as every group in this method is.
            form.AddNode(new HelpTopic("Hide Intersection Action", @"Hide Intersection Action
" + HelpUtils.HEAD_LINE + @"Sets up an expression on the Region property
that draws everything except the intersection
between the selected shapes.
"));
            form.AddNode(new ImportFigureActionTopic("clip"));
            form.AddNode(new PutInMatrixActionTopic("clip"));
            form.AddNode(new RenameActionTopic("clip"));
            form.AddNode(new SetTransparencyActionTopic("clip"));
            form.EndAddSubNodes();

            // Gives the 0 to 1 range of Factor only as help text; this method enforces no range.
            form.AddNode(new HelpTopic("colorTransform", @"colorTransform
" + HelpUtils.HEAD_LINE + @"A colorTransform node turns all sub nodes
into a specified color.
Can be used to create silhouettes,
shadows or create daylight change effects.

Factor Property
" + HelpUtils.HEAD_LINE + @"A value between 0 and 1 that tells how much
to turn all sub nodes into the target color.

TargetColor Property
" + HelpUtils.HEAD_LINE + @"A color to transform the color of all sub nodes,
given strength by the Factor property.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("colorTransform"));
            form.AddNode(new DeleteActionTopic("colorTransform"));
            form.AddNode(new DrawActionTopic("colorTransform"));
            form.AddNode(new DuplicateActionTopic("colorTransform"));
            form.AddNode(new ExportActionTopic("colorTransform"));
            form.AddNode(new ImportFigureActionTopic("colorTransform"));
            form.AddNode(new PutInMatrixActionTopic("colorTransform"));
            form.AddNode(new RenameActionTopic("colorTransform"));
            form.AddNode(new SetTransparencyActionTopic("colorTransform"));
            form.EndAddSubNodes();

            // Longest property list so far; each property is its own heading line plus HEAD_LINE,
            // separated from the next by a blank line inside the verbatim string.
            form.AddNode(new HelpTopic("deform", @"deform
" + HelpUtils.HEAD_LINE + @"A deform node draws a deformed image bended
by some control points. If it got sub nodes it
draws the sub nodes deformed instead.

BasePoints Property
" + HelpUtils.HEAD_LINE + @"The base positions of the points that deform the sub nodes.

ControlPoints Property
" + HelpUtils.HEAD_LINE + @"The current positions of the points that deform the sub nodes.

Image Property
" + HelpUtils.HEAD_LINE + @"Image data of an image to deform.
The image's upper left corner is drawed at Point(0;0).
If the deform node got sub nodes, the image will not be drawn.

Units Property
" + HelpUtils.HEAD_LINE + @"The unit size of the grid to use when calculating.
A large value will make the drawing faster but will
reduce the deform quality. A small value will increase
the quality but makes the drawing slower.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("deform"));
            form.AddNode(new DeleteActionTopic("deform"));
            form.AddNode(new DrawActionTopic("deform"));
            form.AddNode(new DuplicateActionTopic("deform"));
            form.AddNode(new ExportActionTopic("deform"));
            form.AddNode(new ImportFigureActionTopic("deform"));
            // Open File comes after Import Figure and before Put In Matrix, keeping the group in
            // alphabetical order by action name.
            form.AddNode(new HelpTopic("Open File Action", @"Open File Action
" + HelpUtils.HEAD_LINE + @"Opens an image file and sets the Image property.
"));
            form.AddNode(new PutInMatrixActionTopic("deform"));
            form.AddNode(new RenameActionTopic("deform"));
            // Reset is listed only for deform, gradientBrush, matrix, repeat, skew, stroke and
            // view, so adding it elsewhere is a per-type choice and not part of the common list.
            form.AddNode(new ResetActionTopic("deform"));
            form.AddNode(new SetTransparencyActionTopic("deform"));
            // Setup sorts after Set Transparency because "Setu" comes after "SetT" when compared
            // letter by letter, ignoring case, so it closes the deform group.
            form.AddNode(new HelpTopic("Setup Action", @"Setup Action
" + HelpUtils.HEAD_LINE + @"Sets up the deform node by the selected control points.
"));
            form.EndAddSubNodes();

            // The design topic describes no properties, so its text has only the heading line,
            // HEAD_LINE and the description.
            form.AddNode(new HelpTopic("design", @"design
" + HelpUtils.HEAD_LINE + @"A design node displayed only in control points tool.
This allows you to create tool graphics for a specific part of the figure.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("design"));
            form.AddNode(new DeleteActionTopic("design"));
            form.AddNode(new DrawActionTopic("design"));
            form.AddNode(new DuplicateActionTopic("design"));
            form.AddNode(new ExportActionTopic("design"));
            form.AddNode(new ImportFigureActionTopic("design"));
            form.AddNode(new PutInMatrixActionTopic("design"));
            form.AddNode(new RenameActionTopic("design"));
            form.AddNode(new SetTransparencyActionTopic("design"));
            form.EndAddSubNodes();

            // The example steps use curly quotation marks typed as literal characters. In a
            // verbatim string a straight double quote would have to be doubled, or it would end
            // the string.
            form.AddNode(new HelpTopic("gradientBrush", @"gradientBrush
" + HelpUtils.HEAD_LINE + @"A gradientBrush node is not visible but is
used to create gradient fill on other shapes.

For example:
You want to create a gradient fill on ellipse2.
Select ellipse2 and select the Brush property.
Then right-click and select “Add Reference...”
and then select gradientBrush.Brush.
Click OK and you have a gradient fill.

Brush Property
" + HelpUtils.HEAD_LINE + @"The gradient brush that can be linked
to other elements by references.

FromColor Property
" + HelpUtils.HEAD_LINE + @"The color of the FromPoint position.

FromPoint Property
" + HelpUtils.HEAD_LINE + @"The coordinate of FromColor.
This is the center if SpreadMode is set to RADIAL.

SpreadMode Property
" + HelpUtils.HEAD_LINE + @"The type of gradient.
Can be REFLECT, REPEAT or RADIAL.

ToColor Property
" + HelpUtils.HEAD_LINE + @"The color at ToPoint position.

ToPoint Property
" + HelpUtils.HEAD_LINE + @"The coordinate of ToColor.
This is the edge if SpreadMode is set to RADIAL.
"));
            //Action Nodes
            form.StartAddSubNodes();
            // gradientBrush gets a shorter group than most types: no Clear, Export, Import Figure
            // or Set Transparency, but it does get Flip and Reset.
            form.AddNode(new DeleteActionTopic("gradientBrush"));
            form.AddNode(new DrawActionTopic("gradientBrush"));
            form.AddNode(new DuplicateActionTopic("gradientBrush"));
            // Flip is listed only for gradientBrush, matrix and stroke.
            form.AddNode(new FlipActionTopic("gradientBrush"));
            form.AddNode(new PutInMatrixActionTopic("gradientBrush"));
            form.AddNode(new RenameActionTopic("gradientBrush"));
            form.AddNode(new ResetActionTopic("gradientBrush"));
            form.EndAddSubNodes();

            // Carries the longest description in the method, including an example of how a node
            // name is shown in readable form; the text is only displayed, and nothing here renames
            // anything.
            form.AddNode(new HelpTopic("matrix", @"matrix
" + HelpUtils.HEAD_LINE + @"A matrix node transforms the coordinate system
for the sub nodes. It can be moved, rotated, scaled,
flipped and shared.

This is probably the most used and most important node in Quarino,
because you can move everything by putting it inside a matrix node.
Stickman treats all sub nodes inside a matrix to be on the same level.
Other nodes that can contain sub nodes are ignored.
The names of matrix nodes are converted to more
understandable names in Stickman.
For example “leftArm” is translated to “Left Arm”.

Stickman searches through a figure looking for empty matrix nodes.
An empty matrix node is treated like a container,
so other figures can have a parent relation to it or be displayed inside it.

Offset Property
" + HelpUtils.HEAD_LINE + @"The position to use as center for sub nodes.

Rotate Property
" + HelpUtils.HEAD_LINE + @"The angle in radians to rotate
the coordinate system for sub nodes.

Scale Property
" + HelpUtils.HEAD_LINE + @"A vector to scale the coordinate system for sub nodes.

Shear Property
" + HelpUtils.HEAD_LINE + @"A vector to shear the coordinate system for sub nodes.
"));
            //Action Nodes
            form.StartAddSubNodes();
            // Attach is the one matrix action with no shared class. It is listed first because
            // "Attach" sorts before "Clear".
            form.AddNode(new HelpTopic("Attach Action", @"Attach Action
" + HelpUtils.HEAD_LINE + @"Glues the matrix to control points using a bone,
two points or a single point.
A new matrix node is created where the Offset and Rotate
property is assigned expressions.
The matrix is put inside the new matrix and transformed
so the sub nodes are drawn in same place as before.
"));
            form.AddNode(new ClearActionTopic("matrix"));
            form.AddNode(new DeleteActionTopic("matrix"));
            form.AddNode(new DrawActionTopic("matrix"));
            form.AddNode(new DuplicateActionTopic("matrix"));
            form.AddNode(new ExportActionTopic("matrix"));
            form.AddNode(new FlipActionTopic("matrix"));
            form.AddNode(new ImportFigureActionTopic("matrix"));
            form.AddNode(new PutInMatrixActionTopic("matrix"));
            form.AddNode(new RenameActionTopic("matrix"));
            form.AddNode(new ResetActionTopic("matrix"));
            form.AddNode(new SetTransparencyActionTopic("matrix"));
            form.EndAddSubNodes();

            // The point topic describes control points, which later topics such as skew, deform
            // and Lock To Line refer to.
            form.AddNode(new HelpTopic("point", @"point
" + HelpUtils.HEAD_LINE + @"A point node represents a control point.
Stickman use control points to set animation information.
The other variables can be programmed with expressions so
they react on the changes in the position of a control point.

Pos Property
" + HelpUtils.HEAD_LINE + @"The position of the control point.

X Property
" + HelpUtils.HEAD_LINE + @"The x coordinate of the position.

Y Property
" + HelpUtils.HEAD_LINE + @"The y coordinate of the position.
"));
            //Action Nodes
            form.StartAddSubNodes();
            // The point group leaves out Clear, Export, Import Figure, Reset and Set Transparency,
            // and adds the inline Lock To Line action.
            form.AddNode(new DeleteActionTopic("point"));
            form.AddNode(new DrawActionTopic("point"));
            form.AddNode(new DuplicateActionTopic("point"));
            // Lock To Line falls between Duplicate and Put In Matrix alphabetically, which is why
            // it sits in the middle of the shared entries.
            form.AddNode(new HelpTopic("Lock To Line Action", @"Lock To Line Action
" + HelpUtils.HEAD_LINE + @"Sets an expression to the Pos property
so the control point move along a line at run time.
"));
            form.AddNode(new PutInMatrixActionTopic("point"));
            form.AddNode(new RenameActionTopic("point"));
            form.EndAddSubNodes();

            // The FlipY and RepeatX sections have no blank line between them, unlike the other
            // sections, so they will look run together wherever the text is shown as written.
            form.AddNode(new HelpTopic("repeat", @"repeat
" + HelpUtils.HEAD_LINE + @"A repeat node is repeating the
sub nodes vertically and horizontally.

DirectionX Property
" + HelpUtils.HEAD_LINE + @"If 1, the sub nodes are repeated from left to right.
If -1 the sub nodes are repeated from right to left.

DirectionY Property
" + HelpUtils.HEAD_LINE + @"If 1, the sub nodes are repeated from top to bottom.
If -1 the sub nodes are repeated from bottom to top.

FlipX Property
" + HelpUtils.HEAD_LINE + @"If true, the repeated sub nodes will flip at odd
number in the X direction.
If false, the sub nodes will not be flipped.

FlipY Property
" + HelpUtils.HEAD_LINE + @"If true, the repeated sub nodes will flip at
odd number in the Y direction.
If false, the sub nodes will not be flipped.
RepeatX Property
" + HelpUtils.HEAD_LINE + @"The number of repeating sub nodes in X direction.

RepeatY Property
" + HelpUtils.HEAD_LINE + @"The number of repeating sub nodes in Y direction.

Size Property
" + HelpUtils.HEAD_LINE + @"The units between each drawing.
"));
            //Action Nodes
            form.StartAddSubNodes();
            // Repeat uses the common list plus Reset, with no inline actions.
            form.AddNode(new ClearActionTopic("repeat"));
            form.AddNode(new DeleteActionTopic("repeat"));
            form.AddNode(new DrawActionTopic("repeat"));
            form.AddNode(new DuplicateActionTopic("repeat"));
            form.AddNode(new ExportActionTopic("repeat"));
            form.AddNode(new ImportFigureActionTopic("repeat"));
            form.AddNode(new PutInMatrixActionTopic("repeat"));
            form.AddNode(new RenameActionTopic("repeat"));
            form.AddNode(new ResetActionTopic("repeat"));
            form.AddNode(new SetTransparencyActionTopic("repeat"));
            form.EndAddSubNodes();

            // The Items property is described as rotating around Point(0;0); the semicolon is part
            // of the help wording, not code.
            form.AddNode(new HelpTopic("revolve", @"revolve
" + HelpUtils.HEAD_LINE + @"A revolve node repeats the sub nodes rotated around a center.

Direction Property
" + HelpUtils.HEAD_LINE + @"If 1, the sub nodes are drawn clockwise.
If -1, the sub nodes are drawn counter-clockwise.

Items Property
" + HelpUtils.HEAD_LINE + @"The number of drawing sub nodes rotated around Point(0;0).
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("revolve"));
            form.AddNode(new DeleteActionTopic("revolve"));
            form.AddNode(new DrawActionTopic("revolve"));
            form.AddNode(new DuplicateActionTopic("revolve"));
            form.AddNode(new ExportActionTopic("revolve"));
            form.AddNode(new ImportFigureActionTopic("revolve"));
            form.AddNode(new PutInMatrixActionTopic("revolve"));
            form.AddNode(new RenameActionTopic("revolve"));
            form.AddNode(new SetTransparencyActionTopic("revolve"));
            form.EndAddSubNodes();

            // The ShadowBrush and SourceRectangle headings leave out the word "Property" that most
            // other headings have; the text is shown as written.
            form.AddNode(new HelpTopic("skew", @"skew
" + HelpUtils.HEAD_LINE + @"A skew node transforms the sub nodes so it looks like a 3D plane.
Each corner of the plane is controlled
by Pos1, Pos2, Pos3 and Pos4 respectively.

DrawMode Property
" + HelpUtils.HEAD_LINE + @"Can be set to NORMAL or SQUEEZE.
NORMAL will draw sub nodes like transformed
on a 3D plane where each corner is controlled
by the Pos properties. SQUEEZE will draw the sub
nodes where each corner is controlled by the Pos properties.

Pos1 Property
" + HelpUtils.HEAD_LINE + @"The transformed coordinate of the upper left corner.

Pos2 Property
" + HelpUtils.HEAD_LINE + @"The transformed coordinate of the upper right corner.

Pos3 Property
" + HelpUtils.HEAD_LINE + @"The transformed coordinate of the bottom left corner.

Pos4 Property
" + HelpUtils.HEAD_LINE + @"The transformed coordinate of the bottom right corner.

ShadowBrush
" + HelpUtils.HEAD_LINE + @"A fill brush to use as shadow. This field is reserved.

SourceRectangle
" + HelpUtils.HEAD_LINE + @"A rectangle that describes the corner of the transformed coordinates.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("skew"));
            // Create Control Points sorts between Clear and Delete, so it is second in the skew
            // group.
            form.AddNode(new HelpTopic("Create Control Points Action", @"Create Control Points Action
" + HelpUtils.HEAD_LINE + @"Creates a control point for each
corner in the source rectangle and creates
a reference for each control point to the Pos properties.
Use the control points tool to move the transformed corners.
"));
            form.AddNode(new DeleteActionTopic("skew"));
            form.AddNode(new DrawActionTopic("skew"));
            form.AddNode(new DuplicateActionTopic("skew"));
            form.AddNode(new ExportActionTopic("skew"));
            form.AddNode(new ImportFigureActionTopic("skew"));
            form.AddNode(new PutInMatrixActionTopic("skew"));
            form.AddNode(new RenameActionTopic("skew"));
            form.AddNode(new ResetActionTopic("skew"));
            form.AddNode(new SetTransparencyActionTopic("skew"));
            form.EndAddSubNodes();

            // The examples 5,3 and 1,2 use a decimal comma; they are plain text and are not parsed
            // here.
            form.AddNode(new HelpTopic("stroke", @"stroke
" + HelpUtils.HEAD_LINE + @"A stroke node repeats the sub nodes along a path.
If it got no sub nodes a border is displayed instead.

EndParam Property
" + HelpUtils.HEAD_LINE + @"A number which tells where to stop drawing the stroke.
Can be a decimal number like 5,3.

Pen Property
" + HelpUtils.HEAD_LINE + @"The border style of the stroke.

Points Property
" + HelpUtils.HEAD_LINE + @"The curve shape path to stroke along.

Resolution Property
" + HelpUtils.HEAD_LINE + @"The number of straight lines or repeat of sub
nodes to draw between StartParam and EndParam on the curve shape.

RotateChildren
" + HelpUtils.HEAD_LINE + @"Whether to rotate the sub nodes making the x-axis follow the stroke.

StartParam
" + HelpUtils.HEAD_LINE + @"A number which tells where to start drawing the stroke.
Can be a decimal number like 1,2.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("stroke"));
            // "Deform" sorts before "Delete" because "f" comes before "l", so this inline action
            // comes ahead of DeleteActionTopic.
            form.AddNode(new HelpTopic("Deform Action", @"Deform Action
" + HelpUtils.HEAD_LINE + @"Sets the stroke to deform by control points.
"));
            form.AddNode(new DeleteActionTopic("stroke"));
            form.AddNode(new DrawActionTopic("stroke"));
            form.AddNode(new DuplicateActionTopic("stroke"));
            form.AddNode(new ExportActionTopic("stroke"));
            form.AddNode(new FlipActionTopic("stroke"));
            form.AddNode(new ImportFigureActionTopic("stroke"));
            form.AddNode(new PutInMatrixActionTopic("stroke"));
            form.AddNode(new RenameActionTopic("stroke"));
            form.AddNode(new ResetActionTopic("stroke"));
            // Reverse sits between Reset and Set Transparency. The stroke group is the largest
            // here, combining Flip, Reset and two inline actions with the common list.
            form.AddNode(new HelpTopic("Reverse Action", @"Reverse Action
" + HelpUtils.HEAD_LINE + @"Reverses the order of points.
"));
            form.AddNode(new SetTransparencyActionTopic("stroke"));
            form.EndAddSubNodes();

            // Says negative ShowIndex values become positive; that rule is only described in this
            // text, and nothing in this method applies it.
            form.AddNode(new HelpTopic("switch", @"switch
" + HelpUtils.HEAD_LINE + @"A switch node that draws one of the sub nodes.
Which sub node to draw is controlled by the ShowIndex property.
In Quarino, the ShowIndex property is set
automatically to the selected sub node.

ShowIndex Property
" + HelpUtils.HEAD_LINE + @"A value that controls which sub node to draw.
The first sub node is 0, the second 1 and so on.
Negative values are converted to positive.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("switch"));
            form.AddNode(new DeleteActionTopic("switch"));
            form.AddNode(new DrawActionTopic("switch"));
            form.AddNode(new DuplicateActionTopic("switch"));
            form.AddNode(new ExportActionTopic("switch"));
            form.AddNode(new ImportFigureActionTopic("switch"));
            form.AddNode(new PutInMatrixActionTopic("switch"));
            form.AddNode(new RenameActionTopic("switch"));
            form.AddNode(new SetTransparencyActionTopic("switch"));
            form.EndAddSubNodes();

            // The example tree is indented with tab characters inside the verbatim string, so the
            // tabs are kept and shape how the hierarchy appears.
            form.AddNode(new HelpTopic("tag", @"tag
" + HelpUtils.HEAD_LINE + @"A tag node is used to identify a body part.

For example:
armsTag (Text=”arms”)
|- leftArmTag (Text=”leftArm”)
	|- (left arm graphics)
|- rightArmTag (Text=”rightArm”)
	|- (right arm graphics)

Combined with a tag filter a specific part
of a body part can be displayed or hidden.

Text Property
" + HelpUtils.HEAD_LINE + @"A text that “tags” the sub nodes.
A tagFilter node can draw only graphics tagged
with a text or all graphics except the text.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("tag"));
            form.AddNode(new DeleteActionTopic("tag"));
            form.AddNode(new DrawActionTopic("tag"));
            form.AddNode(new DuplicateActionTopic("tag"));
            form.AddNode(new ExportActionTopic("tag"));
            form.AddNode(new ImportFigureActionTopic("tag"));
            form.AddNode(new PutInMatrixActionTopic("tag"));
            form.AddNode(new RenameActionTopic("tag"));
            form.AddNode(new SetTransparencyActionTopic("tag"));
            form.EndAddSubNodes();

            // Describes how Active, Inversed and Text work together as a filter over tag sub
            // nodes; it is documentation only.
            form.AddNode(new HelpTopic("tagFilter", @"tagFilter
" + HelpUtils.HEAD_LINE + @"A tagFilter node displays or hides tag sub nodes.

Active Property
" + HelpUtils.HEAD_LINE + @"If true, the filter is active for all sub nodes.
If false, the filter is not active.

Inversed Property
" + HelpUtils.HEAD_LINE + @"If true, all sub nodes not inside a tag node with
Text value will be drawn.
If false, only sub nodes inside a tag node with
Text value will be drawn.

Text Property
" + HelpUtils.HEAD_LINE + @"The tag text to search for.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("tagFilter"));
            form.AddNode(new DeleteActionTopic("tagFilter"));
            form.AddNode(new DrawActionTopic("tagFilter"));
            form.AddNode(new DuplicateActionTopic("tagFilter"));
            form.AddNode(new ExportActionTopic("tagFilter"));
            form.AddNode(new ImportFigureActionTopic("tagFilter"));
            form.AddNode(new PutInMatrixActionTopic("tagFilter"));
            form.AddNode(new RenameActionTopic("tagFilter"));
            form.AddNode(new SetTransparencyActionTopic("tagFilter"));
            form.EndAddSubNodes();

            // The view topic uses the same tab-indented tree layout as the tag topic, so its
            // verbatim string holds tab characters as well.
            form.AddNode(new HelpTopic("view", @"view
" + HelpUtils.HEAD_LINE + @"A view node tells Stickman where to move
the key frame preview camera.
To change the control points camera,
put the control points inside the view.

The view should follow the body part it is
focusing on, for example the head:

headMatrix
|- head
	|- headView
		|-  (head graphics)

This ensures the headView node is following
the head when the head moves.

Rectangle Property
" + HelpUtils.HEAD_LINE + @"A rectangle that describes the view area.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("view"));
            form.AddNode(new DeleteActionTopic("view"));
            form.AddNode(new DrawActionTopic("view"));
            form.AddNode(new DuplicateActionTopic("view"));
            form.AddNode(new ExportActionTopic("view"));
            form.AddNode(new ImportFigureActionTopic("view"));
            form.AddNode(new PutInMatrixActionTopic("view"));
            form.AddNode(new RenameActionTopic("view"));
            form.AddNode(new ResetActionTopic("view"));
            form.AddNode(new SetTransparencyActionTopic("view"));
            form.EndAddSubNodes();

            // The SwitchSelect example uses semicolons between arguments, like the Point(0;0)
            // wording in other topics.
            form.AddNode(new HelpTopic("visibility", @"visibility
" + HelpUtils.HEAD_LINE + @"A visibility node can be hidden with a true or false value.
This is useful when you want to program the condition of
visibility instead of just using a switch.

For example a switch for changing clothes on figure:

clothSwitch (contains no sub nodes)
headMatrix
|- head
	|- (head graphics)
		|- hatVisibility (visible when clothSwitch has the value 0)
		|- hatVisibility2 (visible when clothSwitch has the value 1)

You can use the “SwitchSelect” function to program a visibility
node as it was a sub node of the switch.
For example: SwitchSelect(clothSwitch.ShowIndex;0;1)

Visible Property
" + HelpUtils.HEAD_LINE + @"If true, all sub nodes will be displayed.
If false, the sub nodes will not be displayed.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("visibility"));
            form.AddNode(new DeleteActionTopic("visibility"));
            form.AddNode(new DrawActionTopic("visibility"));
            form.AddNode(new DuplicateActionTopic("visibility"));
            form.AddNode(new ExportActionTopic("visibility"));
            form.AddNode(new ImportFigureActionTopic("visibility"));
            form.AddNode(new PutInMatrixActionTopic("visibility"));
            form.AddNode(new RenameActionTopic("visibility"));
            form.AddNode(new SetTransparencyActionTopic("visibility"));
            form.EndAddSubNodes();

            // zorder is the last node type; once its group closes, the method returns with no
            // further calls on the form.
            form.AddNode(new HelpTopic("zorder", @"zorder
" + HelpUtils.HEAD_LINE + @"A zorder node is used to control the order of the sub nodes at run time.

ZValues Property
" + HelpUtils.HEAD_LINE + @"A number collection list that describes the order to draw the sub nodes.
If the size of the number collection is less than the number of sub nodes,
the remaining sub nodes will keep their order.
"));
            //Action Nodes
            form.StartAddSubNodes();
            form.AddNode(new ClearActionTopic("zorder"));
            form.AddNode(new DeleteActionTopic("zorder"));
            form.AddNode(new DrawActionTopic("zorder"));
            form.AddNode(new DuplicateActionTopic("zorder"));
            form.AddNode(new ExportActionTopic("zorder"));
            form.AddNode(new ImportFigureActionTopic("zorder"));
            form.AddNode(new PutInMatrixActionTopic("zorder"));
            form.AddNode(new RenameActionTopic("zorder"));
            form.AddNode(new SetTransparencyActionTopic("zorder"));
            // Closes the final group, so the form has no open StartAddSubNodes when this method
            // returns.
            form.EndAddSubNodes();
        }
    }
}
