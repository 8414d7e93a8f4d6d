/*
 * Registers the help manual's entries for eleven layer node types (clip, deform, matrix,
 * recursive, repeat, revolve, skew, stroke, switch, visibility and zorder) on an
 * ObjectBrowserForm. Each node type follows the same sequence of calls. First comes one AddNode
 * with a HelpTopic whose body repeats the title, underlines it with HelpUtils.HEAD_LINE, and then
 * gives a description and one underlined section per property. Next comes a StartAddSubNodes call,
 * a run of AddNode calls for that node's action topics, and a closing EndAddSubNodes. Adding a
 * node type means copying this whole block so the Start and End calls stay paired around its
 * actions.
 */
using System;

namespace HelpLib
{
	/// <summary>
	/// This class alone provides the automatic help manual for actions and nodes.
	/// Obviosly this class is specific for Quarino layers node objects.
	/// </summary>
	public class LayersHelpTopics
	{
		#region Public functions
		/// <summary>
		/// Makes every call straight on the form, in source order, and keeps no state of its own,
		/// so the form receives the topics in exactly the order written here. A null form throws on
		/// the first AddNode call. Calling this method twice adds every topic twice, because
		/// nothing here checks what the form already holds.
		/// </summary>
		public static void AddNodesTopics(ObjectBrowserForm form)
		{
			// clip
			form.AddNode(
				new HelpTopic(
					"clip",
					"clip\r\n" + HelpUtils.HEAD_LINE + 
					"A clip node draws the area specified by the Region property.\r\n\r\n" +
					"Region Property\r\n" + HelpUtils.HEAD_LINE +
					"Defines the area to draw sub nodes inside.\r\n\r\n" +
					"For more information, see\r\n“Working With Clip and Regions” in Stickman manual.\r\n"
				));
			// Opens the action list for clip. Each AddNode between here and the matching
			// EndAddSubNodes belongs to this bracket. The shared action topic classes are
			// constructed with the node name string, so every node type passes its own name, here
			// "clip".
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("clip"));
			form.AddNode(new DeleteActionTopic("clip"));
			form.AddNode(new DuplicateActionTopic("clip"));
			form.AddNode(new ExportActionTopic("clip"));
			// Actions that only one node type has are not separate classes. They are built inline
			// as a plain HelpTopic, with the same layout as the node topic: the title, a line
			// break, HEAD_LINE, then the description lines, each ending in "\r\n".
			form.AddNode(new HelpTopic(
				"Hide Intersection Action",
				"Hide Intersection Action\r\n" + HelpUtils.HEAD_LINE + 
				"Sets up an expression on the Region property\r\n" +
				"that draws everything except the intersection\r\n" +
				"between the selected shapes.\r\n"
				));
			form.AddNode(new ImportFigureActionTopic("clip"));
			form.AddNode(new InsertInDrawOrderActionTopic("clip"));
			form.AddNode(new PutInMatrixActionTopic("clip"));
			form.AddNode(new RenameActionTopic("clip"));
			// Every SetTransparencyActionTopic in this method is built with true as its second
			// argument. Passing a different value for one node type affects only that entry.
			form.AddNode(new SetTransparencyActionTopic("clip", true));
			// Closes the clip bracket before the next node topic is added. Each StartAddSubNodes
			// in this method is matched by exactly one EndAddSubNodes before the next top-level
			// AddNode, and that balance has to be kept whenever a block is added or moved.
			form.EndAddSubNodes();

			// deform
			form.AddNode(
				new HelpTopic(
					"deform",
					"deform\r\n" + HelpUtils.HEAD_LINE + 
					"A deform node draws a deformed image bended\r\n" +
					"by some control points. If it got sub nodes it\r\n" +
					"draws the sub nodes deformed instead.\r\n\r\n" + 
					"BasePoints Property\r\n" + HelpUtils.HEAD_LINE + 
					"The base positions of the points that deform the sub nodes.\r\n\r\n" +
					"ControlPoints Property\r\n" + HelpUtils.HEAD_LINE + 
					"The current positions of the points that deform the sub nodes.\r\n\r\n" +
					"Image Property\r\n" + HelpUtils.HEAD_LINE + 
					"Image data of an image to deform.\r\n" +
					"The image's upper left corner is drawed at Point(0;0).\r\n" +
					"If the deform node got sub nodes, the image will not be drawn.\r\n\r\n" +
					"Units Property\r\n" + HelpUtils.HEAD_LINE + 
					"The unit size of the grid to use when calculating.\r\n" +
					"A large value will make the drawing faster but will\r\n" +
					"reduce the deform quality. A small value will increase\r\n" +
					"the quality but makes the drawing slower.\r\n"
				));
			// Unlike clip, the deform list includes a ResetActionTopic. The node types that get
			// one here are deform, matrix, recursive, repeat, skew and stroke. Clip, revolve,
			// switch, visibility and zorder do not.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("deform"));
			form.AddNode(new DeleteActionTopic("deform"));
			form.AddNode(new DuplicateActionTopic("deform"));
			form.AddNode(new ExportActionTopic("deform"));
			form.AddNode(new ImportFigureActionTopic("deform"));
			// This node-specific topic is placed among the shared ones, after Import Figure and
			// before Insert In Draw Order, rather than at the end of the list. The form receives
			// it at exactly that position.
			form.AddNode(new HelpTopic(
				"Open File Action",
				"Open File Action\r\n" + HelpUtils.HEAD_LINE +
				"Opens an image file and sets the Image property.\r\n"
				));
			form.AddNode(new InsertInDrawOrderActionTopic("deform"));
			form.AddNode(new PutInMatrixActionTopic("deform"));
			form.AddNode(new RenameActionTopic("deform"));
			form.AddNode(new ResetActionTopic("deform"));
			form.AddNode(new SetTransparencyActionTopic("deform", true));
			// The title "Setup Action" is also used under recursive, with different text. Titles
			// therefore repeat across node types and are only kept distinct within a single
			// bracket.
			form.AddNode(new HelpTopic(
				"Setup Action", 
				"Setup Action\r\n" + HelpUtils.HEAD_LINE +
				"Sets up the deform node by the selected control points.\r\n"
				));
			// Ends the deform bracket, which holds twelve topics: ten shared action topics plus
			// the inline Open File and Setup topics.
			form.EndAddSubNodes();

			// matrix
			form.AddNode(
				new HelpTopic(
					"matrix",
					"matrix\r\n" + HelpUtils.HEAD_LINE +
					"A matrix node transforms the coordinate system\r\n" +
					"for the sub nodes. It can be moved, rotated, scaled,\r\n" +
					"flipped and shared.\r\n\r\n" +
					"This is probably the most used and most important node in Quarino,\r\n" +
					"because you can move everything by putting it inside a matrix node.\r\n" +
					"Stickman treats all sub nodes inside a matrix to be on the same level.\r\n" +
					"Other nodes that can contain sub nodes are ignored.\r\n" +
					"The names of matrix nodes are converted to more\r\n" +
					"understandable names in Stickman.\r\n" +
					"For example “leftArm” is translated to “Left Arm”.\r\n\r\n" +
					"Stickman searches through a figure looking for empty matrix nodes.\r\n" +
					"An empty matrix node is treated like a container,\r\n" +
					"so other figures can have a parent relation to it or be displayed inside it.\r\n\r\n" +
					"Offset Property\r\n" + HelpUtils.HEAD_LINE +
					"The position to use as center for sub nodes.\r\n\r\n" +
					"Rotate Property\r\n" + HelpUtils.HEAD_LINE +
					"The angle in radians to rotate\r\n" +
					"the coordinate system for sub nodes.\r\n\r\n" +
					"Scale Property\r\n" + HelpUtils.HEAD_LINE +
					"A vector to scale the coordinate system for sub nodes.\r\n\r\n" +
					"Shear Property\r\n" + HelpUtils.HEAD_LINE +
					"A vector to shear the coordinate system for sub nodes.\r\n"
				));
			// The matrix list opens with the inline Attach topic, ahead of the shared Clear topic,
			// so Attach is the first action the form receives for matrix.
			form.StartAddSubNodes();
			form.AddNode(new HelpTopic(
				"Attach Action",
				"Attach Action\r\n" + HelpUtils.HEAD_LINE +
				"Glues the matrix to control points using a bone,\r\n" +
				"two points or a single point.\r\n" +
				"A new matrix node is created where the Offset and Rotate\r\n" +
				"property is assigned expressions.\r\n" +
				"The matrix is put inside the new matrix and transformed\r\n" +
				"so the sub nodes are drawn in same place as before.\r\n"
				));
			form.AddNode(new ClearActionTopic("matrix"));
			form.AddNode(new DeleteActionTopic("matrix"));
			form.AddNode(new DuplicateActionTopic("matrix"));
			form.AddNode(new ExportActionTopic("matrix"));
			// FlipActionTopic is added only for matrix and stroke. No other node type in this
			// method gets a flip entry.
			form.AddNode(new FlipActionTopic("matrix"));
			form.AddNode(new ImportFigureActionTopic("matrix"));
			form.AddNode(new InsertInDrawOrderActionTopic("matrix"));
			form.AddNode(new PutInMatrixActionTopic("matrix"));
			form.AddNode(new RenameActionTopic("matrix"));
			form.AddNode(new ResetActionTopic("matrix"));
			form.AddNode(new SetTransparencyActionTopic("matrix", true));
			// Closes the matrix bracket after eleven shared action topics and the inline Attach
			// topic, twelve entries in all.
			form.EndAddSubNodes();

			// recursive
			form.AddNode(
				new HelpTopic(
					"recursive",
					"recursive\r\n" + HelpUtils.HEAD_LINE +
					"A recursive node is repeating itself by replacing\r\n" +
					"ReplaceVariable (property) with itself.\r\n" +
					"This is used to create patterns like trees and bushes.\r\n" +
					"Recursive node required use of matrix nodes to create the\r\n" +
					"branch effect.\r\n\r\n" +
					"Example\r\n" + HelpUtils.HEAD_LINE + 
					"\r\n" +
					"+ matrix1\r\n" +
					"    line1\r\n" +
					"+ matrix2\r\n" +
					"    line1\r\n" +
					"\r\n" +
					"Where ReplaceVariable is set to 'line1'\r\n" +
					"\r\n" +
					"Climb Property\r\n" + HelpUtils.HEAD_LINE +
					"The allowed number of iterations outside the region.\r\n" +
					"This is used to control the length of branches that end in leafs.\r\n" +
					"The higher number, the longer branches.\r\n\r\n" +
					"Iterations Property\r\n" + HelpUtils.HEAD_LINE +
					"The amount of repeating itself for each replacevariable.\r\n\r\n" +
					"Region Property\r\n" + HelpUtils.HEAD_LINE +
					"Defines the region where the origin (0;0) of ReplaceVariable is inside.\r\n" +
					"This is used to control the shape of a tree or bush.\r\n\r\n" +
					"ReplaceVariable Property\r\n" + HelpUtils.HEAD_LINE +
					"The variable to be replaced. This need to be a sub node of the recursive\r\n" +
					"node under 'Draw Order'. The sub nodes of the recursive is repeated for each\r\n" +
					"draw instance found of the replace variable.\r\n"
				));
			// The recursive list matches the matrix shared list without Flip, and it ends with its
			// own inline Setup topic after SetTransparency.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("recursive"));
			form.AddNode(new DeleteActionTopic("recursive"));
			form.AddNode(new DuplicateActionTopic("recursive"));
			form.AddNode(new ExportActionTopic("recursive"));
			form.AddNode(new ImportFigureActionTopic("recursive"));
			form.AddNode(new InsertInDrawOrderActionTopic("recursive"));
			form.AddNode(new PutInMatrixActionTopic("recursive"));
			form.AddNode(new RenameActionTopic("recursive"));
			form.AddNode(new ResetActionTopic("recursive"));
			form.AddNode(new SetTransparencyActionTopic("recursive", true));
			// This Setup text differs from the deform one even though the title is the same. Each
			// inline HelpTopic carries its own body string, and nothing links topics that share a
			// title.
			form.AddNode(new HelpTopic(
				"Setup Action", 
				"Setup Action\r\n" + HelpUtils.HEAD_LINE +
				"Creates an expression by a selected variable and assigns\r\n" +
				"it to the ReplaceVariable property.\r\n"
				));
			// Ends the recursive bracket. The next block, repeat, adds no inline action topics at
			// all.
			form.EndAddSubNodes();

			// repeat
			form.AddNode(
				new HelpTopic(
					"repeat",
					"repeat\r\n" + HelpUtils.HEAD_LINE +
					"A repeat node is repeating the\r\n" +
					"sub nodes vertically and horizontally.\r\n\r\n" +
					"DirectionX Property\r\n" + HelpUtils.HEAD_LINE +
					"If 1, the sub nodes are repeated from left to right.\r\n" +
					"If -1 the sub nodes are repeated from right to left.\r\n\r\n" +
					"DirectionY Property\r\n" + HelpUtils.HEAD_LINE +
					"If 1, the sub nodes are repeated from top to bottom.\r\n" +
					"If -1 the sub nodes are repeated from bottom to top.\r\n\r\n" +
					"FlipX Property\r\n" + HelpUtils.HEAD_LINE +
					"If true, the repeated sub nodes will flip at odd\r\n" +
					"number in the X direction.\r\n" +
					"If false, the sub nodes will not be flipped.\r\n\r\n" +
					"FlipY Property\r\n" + HelpUtils.HEAD_LINE +
					"If true, the repeated sub nodes will flip at\r\n" +
					"odd number in the Y direction.\r\n" +
					"If false, the sub nodes will not be flipped.\r\n" + 
					"RepeatX Property\r\n" + HelpUtils.HEAD_LINE +
					"The number of repeating sub nodes in X direction.\r\n\r\n" +
					"RepeatY Property\r\n" + HelpUtils.HEAD_LINE +
					"The number of repeating sub nodes in Y direction.\r\n\r\n" +
					"Size Property\r\n" + HelpUtils.HEAD_LINE +
					"The units between each drawing.\r\n"
				));
			// The repeat bracket holds only shared topics: the nine common ones (Clear, Delete,
			// Duplicate, Export, Import Figure, Insert In Draw Order, Put In Matrix, Rename, Set
			// Transparency) plus Reset, so ten entries.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("repeat"));
			form.AddNode(new DeleteActionTopic("repeat"));
			form.AddNode(new DuplicateActionTopic("repeat"));
			form.AddNode(new ExportActionTopic("repeat"));
			form.AddNode(new ImportFigureActionTopic("repeat"));
			form.AddNode(new InsertInDrawOrderActionTopic("repeat"));
			form.AddNode(new PutInMatrixActionTopic("repeat"));
			form.AddNode(new RenameActionTopic("repeat"));
			form.AddNode(new ResetActionTopic("repeat"));
			form.AddNode(new SetTransparencyActionTopic("repeat", true));
			// Closes repeat. The revolve block that follows is the first after clip to leave out
			// Reset.
			form.EndAddSubNodes();

			// revolve
			form.AddNode(
				new HelpTopic(
					"revolve",
					"revolve\r\n" + HelpUtils.HEAD_LINE +
					"A revolve node repeats the sub nodes rotated around a center.\r\n\r\n" +
					"Direction Property\r\n" + HelpUtils.HEAD_LINE +
					"If 1, the sub nodes are drawn clockwise.\r\n" +
					"If -1, the sub nodes are drawn counter-clockwise.\r\n\r\n" +
					"Items Property\r\n" + HelpUtils.HEAD_LINE +
					"The number of drawing sub nodes rotated around Point(0;0).\r\n"
				));
			// Revolve receives exactly the nine common topics. Switch, visibility and zorder
			// receive the same list, in the same order, below.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("revolve"));
			form.AddNode(new DeleteActionTopic("revolve"));
			form.AddNode(new DuplicateActionTopic("revolve"));
			form.AddNode(new ExportActionTopic("revolve"));
			form.AddNode(new ImportFigureActionTopic("revolve"));
			form.AddNode(new InsertInDrawOrderActionTopic("revolve"));
			form.AddNode(new PutInMatrixActionTopic("revolve"));
			form.AddNode(new RenameActionTopic("revolve"));
			form.AddNode(new SetTransparencyActionTopic("revolve", true));
			// Ends the revolve bracket after nine topics.
			form.EndAddSubNodes();

			// skew
			form.AddNode(
				new HelpTopic(
					"skew",
					"skew\r\n" + HelpUtils.HEAD_LINE +
					"A skew node transforms the sub nodes so it looks like a 3D plane.\r\n" +
					"Each corner of the plane is controlled\r\n" +
					"by Pos1, Pos2, Pos3 and Pos4 respectively.\r\n\r\n" +
					"DrawMode Property\r\n" + HelpUtils.HEAD_LINE +
					"Can be set to NORMAL or SQUEEZE.\r\n" +
					"NORMAL will draw sub nodes like transformed\r\n" +
					"on a 3D plane where each corner is controlled\r\n" +
					"by the Pos properties. SQUEEZE will draw the sub\r\n" +
					"nodes where each corner is controlled by the Pos properties.\r\n\r\n" +
					"Pos1 Property\r\n" + HelpUtils.HEAD_LINE +
					"The transformed coordinate of the upper left corner.\r\n\r\n" +
					"Pos2 Property\r\n" + HelpUtils.HEAD_LINE +
					"The transformed coordinate of the upper right corner.\r\n\r\n" +
					"Pos3 Property\r\n" + HelpUtils.HEAD_LINE +
					"The transformed coordinate of the bottom left corner.\r\n\r\n" +
					"Pos4 Property\r\n" + HelpUtils.HEAD_LINE +
					"The transformed coordinate of the bottom right corner.\r\n\r\n" +
					"ShadowBrush\r\n" + HelpUtils.HEAD_LINE +
					"A fill brush to use as shadow. This field is reserved.\r\n\r\n" +
					"SourceRectangle\r\n" + HelpUtils.HEAD_LINE +
					"A rectangle that describes the corner of the transformed coordinates.\r\n"
				));
			// The skew list places its inline topic second, directly after Clear. Moving it
			// changes only its position among skew's actions, not which node it belongs to.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("skew"));
			// This text describes the action making one control point per source-rectangle corner,
			// which ties it to the Pos1 to Pos4 sections of the skew node topic above.
			form.AddNode(new HelpTopic(
				"Create Control Points Action",
				"Create Control Points Action\r\n" + HelpUtils.HEAD_LINE +
				"Creates a control point for each\r\n" +
				"corner in the source rectangle and creates\r\n" +
				"a reference for each control point to the Pos properties.\r\n" +
				"Use the control points tool to move the transformed corners.\r\n"
				));
			form.AddNode(new DeleteActionTopic("skew"));
			form.AddNode(new DuplicateActionTopic("skew"));
			form.AddNode(new ExportActionTopic("skew"));
			form.AddNode(new ImportFigureActionTopic("skew"));
			form.AddNode(new InsertInDrawOrderActionTopic("skew"));
			form.AddNode(new PutInMatrixActionTopic("skew"));
			form.AddNode(new RenameActionTopic("skew"));
			form.AddNode(new ResetActionTopic("skew"));
			form.AddNode(new SetTransparencyActionTopic("skew", true));
			// Closes the skew bracket: ten shared topics plus the inline Create Control Points
			// topic, eleven in all.
			form.EndAddSubNodes();

			// stroke
			form.AddNode(
				new HelpTopic(
					"stroke",
					"stroke\r\n" + HelpUtils.HEAD_LINE +
					"A stroke node repeats the sub nodes along a path.\r\n" +
					"If it got no sub nodes a border is displayed instead.\r\n\r\n" +
					"EndParam Property\r\n" + HelpUtils.HEAD_LINE +
					"A number which tells where to stop drawing the stroke.\r\n" +
					"Can be a decimal number like 5,3.\r\n\r\n" +
					"Pen Property\r\n" + HelpUtils.HEAD_LINE +
					"The border style of the stroke.\r\n\r\n" +
					"Points Property\r\n" + HelpUtils.HEAD_LINE +
					"The curve shape path to stroke along.\r\n\r\n" +
					"Resolution Property\r\n" + HelpUtils.HEAD_LINE +
					"The number of straight lines or repeat of sub\r\n" +
					"nodes to draw between StartParam and EndParam on the curve shape.\r\n\r\n" +
					"RotateChildren\r\n" + HelpUtils.HEAD_LINE +
					"Whether to rotate the sub nodes making the x-axis follow the stroke.\r\n\r\n" +
					"StartParam\r\n" + HelpUtils.HEAD_LINE +
					"A number which tells where to start drawing the stroke.\r\n" +
					"Can be a decimal number like 1,2.\r\n"
				));
			// Stroke has the longest list in this method: eleven shared topics including Flip and
			// Reset, plus two inline topics, Deform and Reverse, giving thirteen entries.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("stroke"));
			form.AddNode(new HelpTopic(
				"Deform Action",
				"Deform Action\r\n" + HelpUtils.HEAD_LINE +
				"Sets the stroke to deform by control points.\r\n"
				));
			form.AddNode(new DeleteActionTopic("stroke"));
			form.AddNode(new DuplicateActionTopic("stroke"));
			form.AddNode(new ExportActionTopic("stroke"));
			form.AddNode(new FlipActionTopic("stroke"));
			form.AddNode(new ImportFigureActionTopic("stroke"));
			form.AddNode(new InsertInDrawOrderActionTopic("stroke"));
			form.AddNode(new PutInMatrixActionTopic("stroke"));
			form.AddNode(new RenameActionTopic("stroke"));
			form.AddNode(new ResetActionTopic("stroke"));
			// Reverse sits between Reset and SetTransparency, so the inline topics are interleaved
			// with the shared ones rather than grouped at either end.
			form.AddNode(new HelpTopic(
				"Reverse Action",
				"Reverse Action\r\n" + HelpUtils.HEAD_LINE +
				"Reverses the order of points.\r\n"
				));
			form.AddNode(new SetTransparencyActionTopic("stroke", true));
			// Ends the stroke bracket. The three remaining node types each use only the nine
			// common shared topics.
			form.EndAddSubNodes();

			// switch
			form.AddNode(
				new HelpTopic(
					"switch",
					"switch\r\n" + HelpUtils.HEAD_LINE +
					"A switch node that draws one of the sub nodes.\r\n" +
					"Which sub node to draw is controlled by the ShowIndex property.\r\n" +
					"In Quarino, the ShowIndex property is set\r\n" +
					"automatically to the selected sub node.\r\n\r\n" +
					"ShowIndex Property\r\n" + HelpUtils.HEAD_LINE +
					"A value that controls which sub node to draw.\r\n" +
					"The first sub node is 0, the second 1 and so on.\r\n" +
					"Negative values are converted to positive.\r\n"
				));
			// Switch opens a nine-entry bracket with no Reset, no Flip and no inline topics,
			// identical in content and order to the revolve list.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("switch"));
			form.AddNode(new DeleteActionTopic("switch"));
			form.AddNode(new DuplicateActionTopic("switch"));
			form.AddNode(new ExportActionTopic("switch"));
			form.AddNode(new ImportFigureActionTopic("switch"));
			form.AddNode(new InsertInDrawOrderActionTopic("switch"));
			form.AddNode(new PutInMatrixActionTopic("switch"));
			form.AddNode(new RenameActionTopic("switch"));
			form.AddNode(new SetTransparencyActionTopic("switch", true));
			form.EndAddSubNodes();

			// visibility
			form.AddNode(
				new HelpTopic(
					"visibility",
					"visibility\r\n" + HelpUtils.HEAD_LINE +
					"A visibility node can be hidden with a true or false value.\r\n" +
					"This is useful when you want to program the condition of\r\n" +
					"visibility instead of just using a switch.\r\n\r\n" +
					"For example a switch for changing clothes on figure:\r\n\r\n" +
					"clothSwitch (contains no sub nodes)\r\n" +
					"headMatrix\r\n" +
					"|- head\r\n" +
					"\t|- (head graphics)\r\n" +
					"\t\t|- hatVisibility (visible when clothSwitch has the value 0)\r\n" +
					"\t\t|- hatVisibility2 (visible when clothSwitch has the value 1)\r\n\r\n" +
					"You can use the “SwitchSelect” function to program a visibility\r\n" +
					"node as it was a sub node of the switch.\r\n" +
					"For example: SwitchSelect(clothSwitch.ShowIndex;0;1)\r\n\r\n" +
					"Visible Property\r\n" + HelpUtils.HEAD_LINE +
					"If true, all sub nodes will be displayed.\r\n" +
					"If false, the sub nodes will not be displayed.\r\n"
				));
			// Visibility's action list is the same nine common topics. Only the node name passed
			// to each constructor differs from the switch block.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("visibility"));
			form.AddNode(new DeleteActionTopic("visibility"));
			form.AddNode(new DuplicateActionTopic("visibility"));
			form.AddNode(new ExportActionTopic("visibility"));
			form.AddNode(new ImportFigureActionTopic("visibility"));
			form.AddNode(new InsertInDrawOrderActionTopic("visibility"));
			form.AddNode(new PutInMatrixActionTopic("visibility"));
			form.AddNode(new RenameActionTopic("visibility"));
			form.AddNode(new SetTransparencyActionTopic("visibility", true));
			form.EndAddSubNodes();

			// zorder
			form.AddNode(
				new HelpTopic(
					"zorder",
					"zorder\r\n" + HelpUtils.HEAD_LINE +
					"A zorder node is used to control the order of the sub nodes at run time.\r\n\r\n" +
					"ZValues Property\r\n" + HelpUtils.HEAD_LINE +
					"A number collection list that describes the order to draw the sub nodes.\r\n" +
					"If the size of the number collection is less than the number of sub nodes,\r\n" +
					"the remaining sub nodes will keep their order.\r\n"
				));
			// Zorder is the last node type registered. Its bracket repeats the nine common topics
			// with "zorder" as the node name.
			form.StartAddSubNodes();
			form.AddNode(new ClearActionTopic("zorder"));
			form.AddNode(new DeleteActionTopic("zorder"));
			form.AddNode(new DuplicateActionTopic("zorder"));
			form.AddNode(new ExportActionTopic("zorder"));
			form.AddNode(new ImportFigureActionTopic("zorder"));
			form.AddNode(new InsertInDrawOrderActionTopic("zorder"));
			form.AddNode(new PutInMatrixActionTopic("zorder"));
			form.AddNode(new RenameActionTopic("zorder"));
			form.AddNode(new SetTransparencyActionTopic("zorder", true));
			// Closes the final bracket, leaving every StartAddSubNodes in this method matched by
			// an EndAddSubNodes when the method returns.
			form.EndAddSubNodes();
		}
		#endregion
	}
}
