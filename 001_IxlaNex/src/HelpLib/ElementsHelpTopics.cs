/*
 * Fills an ObjectBrowserForm with help topics for thirteen drawable element types: curve,
 * curveBorder, ellipse, ellipseBorder, image, line, openCurve, polygon, polygonBorder, rect,
 * rectBorder, text and textBorder. For each element, the single static method first adds one
 * HelpTopic whose body describes the element and its properties. It then opens a block with
 * StartAddSubNodes, adds that element's action topics, and closes the block with EndAddSubNodes
 * before the next element begins. Action topics are either HelpTopic instances whose text is
 * written inline or shared topic classes such as DeleteActionTopic that receive the element name.
 * The form is the only state touched, and the order of the calls sets which actions are grouped
 * under which element.
 */
using System;

namespace HelpLib
{
    /// <summary>
    /// Has no fields or instance members; its one static method is the whole entry point, so
    /// callers never need an instance of the class.
    /// </summary>
    public class ElementsHelpTopics
    {
        /// <summary>
        /// Adds every element topic and its actions to form in a fixed sequence and returns
        /// nothing. Each StartAddSubNodes here is matched by an EndAddSubNodes before the next
        /// element topic is added. Removing either call of a pair would leave the following element
        /// topics inside the previous element's block. Nothing in the method checks whether the
        /// topics are already present on form.
        /// </summary>
        public static void AddElementsTopics(ObjectBrowserForm form)
        {
            // ********************
            // ***** CURVE
            // ********************

            form.AddNode(new HelpTopic("curve",
@"curve
" + HelpUtils.HEAD_LINE
+ @"A curve is used for drawing filled free form shapes.
It uses a specialized Catmull-B-Rom spline to determine the shape.
If two curve points get close to each other,
it draws a straight line between them.
To create a straight line use two couples of points in each end of the line.
This capability makes it possible to create a shape that is partly straight-edged.

Brush Property
" + HelpUtils.HEAD_LINE
+ @"The fill brush of the curve.

Points Property
" + HelpUtils.HEAD_LINE
+ @"The points describing the curve shape.
"
));
            // Opens the curve block, which runs to the matching EndAddSubNodes. Every topic added
            // in between is an action of the curve topic just added above. Curve has thirteen
            // action topics, the same count as ellipse and polygon, which is the most of any
            // element here.
            form.StartAddSubNodes();
            // Topic bodies are verbatim strings, so each source line break becomes a line break in
            // the help text, and any leading spaces would show as well. The title is repeated as
            // the first body line, above HelpUtils.HEAD_LINE. The "Border Action" title is reused
            // under curve, ellipse, polygon, rect and text with element-specific wording, so a
            // title alone does not identify a topic.
            form.AddNode(new HelpTopic("Border Action",
@"Border Action
" + HelpUtils.HEAD_LINE
+ @"Creates a curveBorder element that has a
reference to the curve's Points property.
The curveBorder is put inside a new clip node in
case you want to hide parts of the border.
That can be done by adding an expression to the
Region property of the clip element.

For more information see “Working With Clip and Regions”
in the Stickman manual.
"));
            // Only curve and polygon get a Clip topic. The curve text names only curve elements as
            // clip targets, while the polygon text lists five element kinds, so the two are kept
            // as separate inline texts.
            form.AddNode(new HelpTopic("Clip Action",
@"Clip Action
" + HelpUtils.HEAD_LINE
+ @"Clips the curve against another curve element.
You can choose between intersection,
exclude or union clip type.
"));
            // "Deform Action" is written inline for curve, curveBorder, openCurve, polygon and
            // polygonBorder, the elements with a Points property. Only the element name in the
            // body changes between the copies.
            form.AddNode(new HelpTopic("Deform Action",
@"Deform Action
" + HelpUtils.HEAD_LINE
+ @"Sets the curve to deform by control points.
"));
            // Each shared topic class is given the element name spelled as in the element topic's
            // title, for example "curve" here and "curveBorder" below. Delete, Duplicate,
            // InsertInDrawOrder, PutInMatrix, Rename and Reset are added in every one of the
            // thirteen blocks. Flip is added in every block except image and textBorder.
            form.AddNode(new DeleteActionTopic("curve"));
            form.AddNode(new DuplicateActionTopic("curve"));
            form.AddNode(new FlipActionTopic("curve"));
            form.AddNode(new InsertInDrawOrderActionTopic("curve"));
            form.AddNode(new PutInMatrixActionTopic("curve"));
            form.AddNode(new RenameActionTopic("curve"));
            form.AddNode(new ResetActionTopic("curve"));
            // Reverse is written out as a separate inline copy in five blocks: curve, curveBorder,
            // openCurve, polygon and polygonBorder. The copies differ slightly in wording, so a
            // change to this text has to be repeated in each one.
            form.AddNode(new HelpTopic("Reverse Action",
@"Reverse Action
" + HelpUtils.HEAD_LINE
+ @"Reverses the order of points.

For more information, see “Morphing and Deforming”
in the Stickman manual.
"));
            // Every SetTransparencyActionTopic call in this method passes false as its second
            // argument. It is added only for curve, ellipse, polygon, rect and text, the elements
            // whose topics document a Brush property, and never for the border variants, line or
            // image.
            form.AddNode(new SetTransparencyActionTopic("curve", false));
            // TexturePaintTopic is added for curve, ellipse, polygon and rect. The text block does
            // not get it.
            form.AddNode(new TexturePaintTopic("curve"));
            // Closes the curve block, so the curveBorder topic that follows is added at the same
            // level as curve rather than under it.
            form.EndAddSubNodes();

            // ********************
            // ***** CURVE BORDER
            // ********************

            form.AddNode(new HelpTopic("curveBorder",
@"curveBorder
" + HelpUtils.HEAD_LINE
+ @"A curveBorder is used for drawing bordered free form shapes.
It uses a specialized Catmull-B-Rom spline to determine the shape.
If two curve points get close to each other,
it draws a straight line between them.
To create a straight line use two couples of points in each end of the line.
This capability makes it possible to create a
shape that is partly straight-edged.

Pen Property
" + HelpUtils.HEAD_LINE
+ @"The border style of the curveBorder.

Points Property
The points describing the shape of curveBorder.
"
));
            // curveBorder gets no Border, Clip, transparency or texture topics. Its block holds
            // Deform, the shared topics including Flip, and Reverse, which is the same set used
            // for openCurve and polygonBorder.
            form.StartAddSubNodes();
            form.AddNode(new HelpTopic("Deform Action",
@"Deform Action
" + HelpUtils.HEAD_LINE
+ @"Sets the curveBorder to deform by control points.
"));
            form.AddNode(new DeleteActionTopic("curveBorder"));
            form.AddNode(new DuplicateActionTopic("curveBorder"));
            form.AddNode(new FlipActionTopic("curveBorder"));
            form.AddNode(new InsertInDrawOrderActionTopic("curveBorder"));
            form.AddNode(new PutInMatrixActionTopic("curveBorder"));
            form.AddNode(new RenameActionTopic("curveBorder"));
            form.AddNode(new ResetActionTopic("curveBorder"));
            form.AddNode(new HelpTopic("Reverse Action",
@"Reverse Action
" + HelpUtils.HEAD_LINE
+ @"Reverses the order of points.

For more information, see “Morphing and Deforming”
in the Stickman manual.
"));
            // Closes the curveBorder block before the ellipse topic is added.
            form.EndAddSubNodes();

            // ********************
            // ***** ELLIPSE 
            // ********************

            form.AddNode(new HelpTopic("ellipse",
@"ellipse
" + HelpUtils.HEAD_LINE
+ @"An ellipse draws a round, filled shape inside a rectangle.

Brush Property
" + HelpUtils.HEAD_LINE
+ @"The fill brush of the ellipse.

Height Property
" + HelpUtils.HEAD_LINE
+ @"The height of the ellipse.

Rectangle Property
" + HelpUtils.HEAD_LINE
+ @"A rectangle describing the bounds of the ellipse.

Width Property
" + HelpUtils.HEAD_LINE
+ @"The width of the ellipse.

X Property
" + HelpUtils.HEAD_LINE
+ @"The x coordinate of the upper
left corner of the ellipse.

Y Property
" + HelpUtils.HEAD_LINE
+ @"The y coordinate of the upper left corner of the ellipse.
"
));
            // Opens the ellipse block. Besides the shared topics, it holds Border, Center and two
            // conversion topics.
            form.StartAddSubNodes();
            form.AddNode(new HelpTopic("Border Action",
@"Border Action
" + HelpUtils.HEAD_LINE
+ @"Creates an ellipseBorder element that
has a reference to the ellipse's Rectangle property.
The ellipseBorder is put inside a new clip node in
case you want to hide parts of the border.
That can be done by adding an expression to the
Region property of the clip element.

For more information see
“Working With Clip and Regions” in the Stickman manual."));
            // CenterActionTopic is added only for elements whose topics document a Rectangle
            // property: ellipse, ellipseBorder, image, rect, rectBorder, text and textBorder. None
            // of the point-based elements or line get it.
            form.AddNode(new CenterActionTopic("ellipse"));
            // The point counts in these two conversion texts, 8 for the curve and 32 for the
            // polygon, exist only as words in the strings. Nothing in this method computes or
            // checks them.
            form.AddNode(new HelpTopic("Create Curve Action",
@"Create Curve Action
" + HelpUtils.HEAD_LINE
+ @"Creates a curve element with 8 points
that has equal shape and brush as the ellipse.
"));
            // Ellipse is the only element with both Create Curve and Create Polygon topics. Rect
            // has only Create Polygon.
            form.AddNode(new HelpTopic("Create Polygon Action",
@"Create Polygon Action
" + HelpUtils.HEAD_LINE
+ @"Creates a polygon with 32 points that
has equal shape and brush as the ellipse.
"));
            form.AddNode(new DeleteActionTopic("ellipse"));
            form.AddNode(new DuplicateActionTopic("ellipse"));
            form.AddNode(new FlipActionTopic("ellipse"));
            form.AddNode(new InsertInDrawOrderActionTopic("ellipse"));
            form.AddNode(new PutInMatrixActionTopic("ellipse"));
            form.AddNode(new RenameActionTopic("ellipse"));
            form.AddNode(new ResetActionTopic("ellipse"));
            form.AddNode(new SetTransparencyActionTopic("ellipse", false));
            form.AddNode(new TexturePaintTopic("ellipse"));
            // Closes the ellipse block.
            form.EndAddSubNodes();

            // ********************
            // ***** ELLIPSE BORDER 
            // ********************

            form.AddNode(new HelpTopic("ellipseBorder",
@"ellipseBorder
" + HelpUtils.HEAD_LINE
+ @"An ellipseBorder draws a round,
bordered shape inside a rectangle.

Height Property
" + HelpUtils.HEAD_LINE
+ @"The height of the ellipseBorder.

Pen Property
" + HelpUtils.HEAD_LINE
+ @"The border style of the ellipseBorder.

Rectangle Property
" + HelpUtils.HEAD_LINE
+ @"A rectangle describing the bounds of the ellipseBorder.

Width Property
" + HelpUtils.HEAD_LINE
+ @"The width of the ellipseBorder.

X Property
" + HelpUtils.HEAD_LINE
+ @"The x coordinate of the upper
left corner of the ellipseBorder.

Y Property
" + HelpUtils.HEAD_LINE
+ @"The y coordinate of the upper left corner of the ellipseBorder.
"
));
            // ellipseBorder gets Center and the shared topics including Flip, with no Border,
            // conversion, transparency or texture entries.
            form.StartAddSubNodes();
            form.AddNode(new CenterActionTopic("ellipseBorder"));
            form.AddNode(new DeleteActionTopic("ellipseBorder"));
            form.AddNode(new DuplicateActionTopic("ellipseBorder"));
            form.AddNode(new FlipActionTopic("ellipseBorder"));
            form.AddNode(new InsertInDrawOrderActionTopic("ellipseBorder"));
            form.AddNode(new PutInMatrixActionTopic("ellipseBorder"));
            form.AddNode(new RenameActionTopic("ellipseBorder"));
            form.AddNode(new ResetActionTopic("ellipseBorder"));
            // Closes the ellipseBorder block before the image topic is added.
            form.EndAddSubNodes();

            // ********************
            // ***** IMAGE 
            // ********************

            form.AddNode(new HelpTopic("image",
@"image
" + HelpUtils.HEAD_LINE
+ @"An image displays a picture.
To open a picture from file use the action “Open File”.

Height Property
" + HelpUtils.HEAD_LINE
+ @"The height of the image. This property is read only.

Image Property
" + HelpUtils.HEAD_LINE
+ @"The image data.

Rectangle
" + HelpUtils.HEAD_LINE
+ @"A rectangle describing the bounds of the image.

Width
" + HelpUtils.HEAD_LINE
+ @"The width of the image. This property is read only.

X
" + HelpUtils.HEAD_LINE
+ @"The x coordinate of the upper left corner of the image.

Y
" + HelpUtils.HEAD_LINE
+ @"The y coordinate of the upper left corner of the image.
"
));
            // The image block has Center, the shared topics except Flip, and two image-specific
            // inline topics.
            form.StartAddSubNodes();
            form.AddNode(new CenterActionTopic("image"));
            form.AddNode(new DeleteActionTopic("image"));
            form.AddNode(new DuplicateActionTopic("image"));
            // Low Resolution and Open File are the only image-only topics. They are added between
            // the Duplicate and InsertInDrawOrder shared topics.
            form.AddNode(new HelpTopic("Low Resolution Action",
@"Low Resolution Action
" + HelpUtils.HEAD_LINE
+ @"Creates a low resolution of the image
that the user can turn on or off by using a switch.
"));
            form.AddNode(new HelpTopic("Open File Action",
@"Open File Action
" + HelpUtils.HEAD_LINE
+ @"Loads image data from a file.
"));
            form.AddNode(new InsertInDrawOrderActionTopic("image"));
            form.AddNode(new PutInMatrixActionTopic("image"));
            form.AddNode(new RenameActionTopic("image"));
            form.AddNode(new ResetActionTopic("image"));
            // Closes the image block.
            form.EndAddSubNodes();

            // ********************
            // ***** LINE
            // ********************

            form.AddNode(new HelpTopic("line",
@"line
" + HelpUtils.HEAD_LINE
+ @"A line element is controlled by the property FromPoint and ToPoint.

FromPoint Property
" + HelpUtils.HEAD_LINE
+ @"The position to draw the line from.

Pen Property
" + HelpUtils.HEAD_LINE
+ @"The border style of the line.

ToPoint Property
" + HelpUtils.HEAD_LINE
+ @"The position to draw the line to.
"
));
            // line gets only the seven shared topics, Flip included, and no inline action text.
            form.StartAddSubNodes();
            form.AddNode(new DeleteActionTopic("line"));
            form.AddNode(new DuplicateActionTopic("line"));
            form.AddNode(new FlipActionTopic("line"));
            form.AddNode(new InsertInDrawOrderActionTopic("line"));
            form.AddNode(new PutInMatrixActionTopic("line"));
            form.AddNode(new RenameActionTopic("line"));
            form.AddNode(new ResetActionTopic("line"));
            // Closes the line block.
            form.EndAddSubNodes();

            // ********************
            // ***** OPEN CURVE 
            // ********************

            form.AddNode(new HelpTopic("openCurve",
@"openCurve
" + HelpUtils.HEAD_LINE
+ @"An openCurve element is shaped like a curveBorder
but displays only the edges between the indexes
specified by StartIndex and EndIndex.

EndIndex Property
" + HelpUtils.HEAD_LINE
+ @"The index on the curve shape to stop drawing.
A value of -2 means the next last point.
A value of -1 means the last point.

Pen Property
" + HelpUtils.HEAD_LINE
+ @"The border style of the openCurve.

Points
" + HelpUtils.HEAD_LINE
+ @"The points describing the shape of openCurve.

StartIndex
" + HelpUtils.HEAD_LINE
+ @"The index on the curve shape to start drawing.
"
));
            // The openCurve topic above documents negative EndIndex values as counting back from
            // the end. Per that text, on a ten-point shape -1 names the last point, index 9, and
            // -2 names index 8. That mapping is stated only in the help string, not computed here.
            form.StartAddSubNodes();
            form.AddNode(new HelpTopic("Deform Action",
@"Deform Action
" + HelpUtils.HEAD_LINE
+ @"Sets the openCurve to deform by control points.
"));
            form.AddNode(new DeleteActionTopic("openCurve"));
            form.AddNode(new DuplicateActionTopic("openCurve"));
            form.AddNode(new FlipActionTopic("openCurve"));
            form.AddNode(new InsertInDrawOrderActionTopic("openCurve"));
            form.AddNode(new PutInMatrixActionTopic("openCurve"));
            form.AddNode(new RenameActionTopic("openCurve"));
            form.AddNode(new ResetActionTopic("openCurve"));
            form.AddNode(new HelpTopic("Reverse Action",
@"Reverse Action
" + HelpUtils.HEAD_LINE
+ @"Reverses the order of points.

For more information, see
“Morphing and Deforming” in Stickman manual.
"));
            // Closes the openCurve block.
            form.EndAddSubNodes();

            // ********************
            // ***** POLYGON
            // ********************

            form.AddNode(new HelpTopic("polygon",
@"polygon
" + HelpUtils.HEAD_LINE
+ @"A polygon element is a filled area with straight edges.

Brush Property
" + HelpUtils.HEAD_LINE
+ @"The fill brush of the polygon.

Points Property
" + HelpUtils.HEAD_LINE
+ @"The points describing the shape of polygon.
"
));
            // Opens the polygon block. It holds the same kinds of topics as curve: Border, Clip,
            // Deform, the shared topics, Reverse, transparency and texture.
            form.StartAddSubNodes();
            // Unlike the curve, ellipse and text Border texts, this one and the rect one cite
            // "Working With Clip and Regions" without naming the manual.
            form.AddNode(new HelpTopic("Border Action",
@"Border Action
" + HelpUtils.HEAD_LINE
+ @"Creates a polygonBorder element that has a
reference to the polygon's Points property.
The polygonBorder is put inside a new clip node
in case you want to hide parts of the border.
That can be done by adding an expression to
the Region property of the clip element.

For more information see “Working With Clip and Regions”.
"));
            // This Clip text lists curve, polygon, rectangle, ellipse and text as possible clip
            // partners.
            form.AddNode(new HelpTopic("Clip Action",
@"Clip Action
" + HelpUtils.HEAD_LINE
+ @"Clips the polygon against another curve, polygon,
rectangle, ellipse or text element.
You can choose between intersection, exclude or union clip type.
"));
            form.AddNode(new HelpTopic("Deform Action",
@"Deform Action
" + HelpUtils.HEAD_LINE
+ @"Sets the polygon to deform by control points.
"));
            form.AddNode(new DeleteActionTopic("polygon"));
            form.AddNode(new DuplicateActionTopic("polygon"));
            form.AddNode(new FlipActionTopic("polygon"));
            form.AddNode(new InsertInDrawOrderActionTopic("polygon"));
            form.AddNode(new PutInMatrixActionTopic("polygon"));
            form.AddNode(new RenameActionTopic("polygon"));
            form.AddNode(new ResetActionTopic("polygon"));
            form.AddNode(new HelpTopic("Reverse Action",
@"Reverse Action
" + HelpUtils.HEAD_LINE
+ @"Reverses the order of points.

For more information, see “Morphing and Deforming” in the Stickman manual.
"));
            // Passes false, as every SetTransparencyActionTopic call in this method does.
            form.AddNode(new SetTransparencyActionTopic("polygon", false));
            form.AddNode(new TexturePaintTopic("polygon"));
            // Closes the polygon block.
            form.EndAddSubNodes();

            // ********************
            // ***** POLYGON  BORDER 
            // ********************

            form.AddNode(new HelpTopic("polygonBorder",
@"polygonBorder
" + HelpUtils.HEAD_LINE
+ @"A polygonBorder element draws a straight edged shape.

Pen
" + HelpUtils.HEAD_LINE
+ @"The border style of the polygonBorder.

Points
" + HelpUtils.HEAD_LINE
+ @"The points describing the shape of polygonBorder.
"
));
            // polygonBorder mirrors curveBorder: Deform, the shared topics with Flip, and Reverse.
            form.StartAddSubNodes();
            form.AddNode(new HelpTopic("Deform Action",
@"Deform Action
" + HelpUtils.HEAD_LINE
+ @"Sets the polygonBorder to deform by control points.
"));
            form.AddNode(new DeleteActionTopic("polygonBorder"));
            form.AddNode(new DuplicateActionTopic("polygonBorder"));
            form.AddNode(new FlipActionTopic("polygonBorder"));
            form.AddNode(new InsertInDrawOrderActionTopic("polygonBorder"));
            form.AddNode(new PutInMatrixActionTopic("polygonBorder"));
            form.AddNode(new RenameActionTopic("polygonBorder"));
            form.AddNode(new ResetActionTopic("polygonBorder"));
            form.AddNode(new HelpTopic("Reverse Action",
@"Reverse Action
" + HelpUtils.HEAD_LINE
+ @"Reverses the order of points.

For more information, see
“Morphing and Deforming” in the Stickman manual."));
            // Closes the polygonBorder block before the rect topic is added.
            form.EndAddSubNodes();

            // ********************
            // ***** RECT 
            // ********************

            form.AddNode(new HelpTopic("rect",
@"rect
" + HelpUtils.HEAD_LINE
+ @"A rect element displays a filled rectangle.

Brush Property
" + HelpUtils.HEAD_LINE
+ @"The fill brush of the rect.

Height Property
" + HelpUtils.HEAD_LINE
+ @"
Rectangle Property
" + HelpUtils.HEAD_LINE
+ @"A rectangle describing the bounds of the rect.

Width Property
" + HelpUtils.HEAD_LINE
+ @"The width of the rect.

X Property
" + HelpUtils.HEAD_LINE
+ @"The x coordinate of the upper left corner of the rect.

Y Property
" + HelpUtils.HEAD_LINE
+ @"The y coordinate of the upper left corner of the rect.
"
));
            // Opens the rect block: Border, Center, Create Polygon, the shared topics,
            // transparency and texture.
            form.StartAddSubNodes();
            form.AddNode(new HelpTopic("Border Action",
@"Border Action
" + HelpUtils.HEAD_LINE
+ @"Creates a rectBorder element that has a reference
to the rect's Rectangle property.
The rectBorder is put inside a new clip node
in case you want to hide parts of the border.
That can be done by adding an expression to the
Region property of the clip element.

For more information see
“Working With Clip and Regions”.
"));
            form.AddNode(new CenterActionTopic("rect"));
            // Rect offers only a polygon conversion, and unlike the ellipse version, its text
            // gives no point count.
            form.AddNode(new HelpTopic("Create Polygon Action",
@"Create Polygon Action
" + HelpUtils.HEAD_LINE
+ @"Creates a polygon with equal shape and brush as the rect.
"));
            form.AddNode(new DeleteActionTopic("rect"));
            form.AddNode(new DuplicateActionTopic("rect"));
            form.AddNode(new FlipActionTopic("rect"));
            form.AddNode(new InsertInDrawOrderActionTopic("rect"));
            form.AddNode(new PutInMatrixActionTopic("rect"));
            form.AddNode(new RenameActionTopic("rect"));
            form.AddNode(new ResetActionTopic("rect"));
            form.AddNode(new SetTransparencyActionTopic("rect", false));
            form.AddNode(new TexturePaintTopic("rect"));
            // Closes the rect block.
            form.EndAddSubNodes();

            // ********************
            // ***** RECT BORDER 
            // ********************

            form.AddNode(new HelpTopic("rectBorder",
@"rectBorder
" + HelpUtils.HEAD_LINE
+ @"A rectBorder element displays a rectangle border.

Height Property
" + HelpUtils.HEAD_LINE
+ @"The height of the rectBorder.

Pen Property
" + HelpUtils.HEAD_LINE
+ @"The border style of the rectBorder.

Rectangle Property
" + HelpUtils.HEAD_LINE
+ @"A rectangle describing the bounds of the rectBorder.

Width Property
" + HelpUtils.HEAD_LINE
+ @"The width of the rectBorder.

X Property
" + HelpUtils.HEAD_LINE
+ @"The x coordinate of the upper left corner of the rectBorder.

Y Property
" + HelpUtils.HEAD_LINE
+ @"The y coordinate of the upper left corner of the rectBorder.
"
));
            // rectBorder gets Center and the shared topics including Flip, the same set as
            // ellipseBorder.
            form.StartAddSubNodes();
            form.AddNode(new CenterActionTopic("rectBorder"));
            form.AddNode(new DeleteActionTopic("rectBorder"));
            form.AddNode(new DuplicateActionTopic("rectBorder"));
            form.AddNode(new FlipActionTopic("rectBorder"));
            form.AddNode(new InsertInDrawOrderActionTopic("rectBorder"));
            form.AddNode(new PutInMatrixActionTopic("rectBorder"));
            form.AddNode(new RenameActionTopic("rectBorder"));
            form.AddNode(new ResetActionTopic("rectBorder"));
            // Closes the rectBorder block.
            form.EndAddSubNodes();

            // ********************
            // ***** TEXT
            // ********************

            form.AddNode(new HelpTopic("text",
@"text
" + HelpUtils.HEAD_LINE
+ @"A text element displays a text inside a rectangle.

Alignment Property
" + HelpUtils.HEAD_LINE
+ @"Adjusts the text either left, right or
centered inside the bounds of the text.

Brush Property
" + HelpUtils.HEAD_LINE
+ @"The fill brush of the text element.

Font Property
" + HelpUtils.HEAD_LINE
+ @"The font of the text element.

Rectangle Property
" + HelpUtils.HEAD_LINE
+ @"A rectangle describing the bounds of the text.

Text Property
" + HelpUtils.HEAD_LINE
+ @"The text of the text element.

VerticalAlignment Property
" + HelpUtils.HEAD_LINE
+ @"Adjusts the text either at the top,
center or bottom inside the bounds of the text element.
"
));
            // Opens the text block: Border, Center, the shared topics with Flip, and transparency,
            // but no TexturePaintTopic.
            form.StartAddSubNodes();
            // This Border text names five properties shared with the new textBorder: Alignment,
            // Font, Text, VerticalAlignment and Rectangle. The other Border texts name only Points
            // or Rectangle.
            form.AddNode(new HelpTopic("Border Action",
@"Border Action
" + HelpUtils.HEAD_LINE
+ @"Creates a textBorder element that has a
reference to the text's Alignment, Font, Text,
VerticalAlignment and Rectangle property.
The textBorder is put inside a new clip node
in case you want to hide parts of the border.
That can be done by adding an expression to the
Region property of the clip element.

For more information see
“Working With Clip and Regions” in Stickman manual.
"));
            form.AddNode(new CenterActionTopic("text"));
            form.AddNode(new DeleteActionTopic("text"));
            form.AddNode(new DuplicateActionTopic("text"));
            form.AddNode(new FlipActionTopic("text"));
            form.AddNode(new InsertInDrawOrderActionTopic("text"));
            form.AddNode(new PutInMatrixActionTopic("text"));
            form.AddNode(new RenameActionTopic("text"));
            form.AddNode(new ResetActionTopic("text"));
            // The last SetTransparencyActionTopic call, again with false; the text block ends
            // without a texture topic.
            form.AddNode(new SetTransparencyActionTopic("text", false));
            form.EndAddSubNodes();

            // ********************
            // ***** TEXT BORDER 
            // ********************

            form.AddNode(new HelpTopic("textBorder",
@"textBorder
" + HelpUtils.HEAD_LINE
+ @"A textBorder element displays the
border of a text inside a rectangle.

Alignment Property
" + HelpUtils.HEAD_LINE
+ @"Adjusts the text either left, right or
centered inside the bounds of the textBorder.

Font Property
" + HelpUtils.HEAD_LINE
+ @"The font of the textBorder element.

Pen Property
" + HelpUtils.HEAD_LINE
+ @"The border style of the textBorder.

Rectangle Property
" + HelpUtils.HEAD_LINE
+ @"A rectangle describing the bounds of the textBorder.

Text Property
" + HelpUtils.HEAD_LINE
+ @"The text of the textBorder element.

VerticalAlignment Property
" + HelpUtils.HEAD_LINE
+ @"Adjusts the text either at the top, center
or bottom inside the bounds of the textBorder element.
"
));
            // textBorder gets Center and the shared topics but, unlike ellipseBorder and
            // rectBorder, no Flip.
            form.StartAddSubNodes();
            form.AddNode(new CenterActionTopic("textBorder"));
            form.AddNode(new DeleteActionTopic("textBorder"));
            form.AddNode(new DuplicateActionTopic("textBorder"));
            form.AddNode(new InsertInDrawOrderActionTopic("textBorder"));
            form.AddNode(new PutInMatrixActionTopic("textBorder"));
            form.AddNode(new RenameActionTopic("textBorder"));
            form.AddNode(new ResetActionTopic("textBorder"));
            // Closes the last block, so every StartAddSubNodes call in the method has been matched
            // by the time it returns.
            form.EndAddSubNodes();
        }
    }
}
