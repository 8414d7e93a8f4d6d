using System;
using System.Collections;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Used to create compound documents of various body parts.
	/// </summary>
	/// 
	/// <remarks>Throughout the comments in this file, in the various
	/// place in which the idea of left and right are talked about,
	/// the 'front' side of the character is considered to be being
	/// viewed, and not the 'back' side.  This is, the left side is
	/// left from the character's perspective, so looking at him, his
	/// left side would be on the right-hand side of the screen.</remarks>
	public class CharacterBuilder
	{
		/// <summary>
		/// Describes the angle from which a character is viewn.
		/// </summary>
		public enum FIGURE_ANGLE
		{
			/// <summary>The character is viewed from the left.</summary>
			LEFT,
			/// <summary>The character is viewed from the right.</summary>
			RIGHT,
			/// <summary>The character is viewed from the front.</summary>
			FRONT
		};
		
		QuarinoDocument m_body;
		QuarinoDocument m_arm;
		QuarinoDocument m_hand;
		QuarinoDocument m_head;
		QuarinoDocument m_leg;
		QuarinoDocument m_eyes;
		QuarinoDocument m_hat;
		QuarinoDocument m_mouth;
		QuarinoDocument m_nose;
		FIGURE_ANGLE m_angle = FIGURE_ANGLE.LEFT;
		
		/// <summary>
		/// Set the document that represents one body part.
		/// </summary>
		/// <param name="bodyPart">The body part with which to set to the
		/// supplied document.  This string can be 'Body', 'Head', 'Arms',
		/// 'Legs', 'Eyes', 'Hat', 'Mouth', 'Nose', or 'Hands'.</param>
		/// <param name="part">The document that contains the body part.</param>
		public void SetBodyPart(string bodyPart, QuarinoDocument part)
		{
			if (bodyPart == "Body")
			{
				m_body = part;
			}
			else if (bodyPart == "Head")
			{
				m_head = part;
			}
			else if (bodyPart == "Arms")
			{
				m_arm = part;
			}
			else if (bodyPart == "Legs")
			{
				m_leg = part;
			}
			else if (bodyPart == "Eyes")
			{
				m_eyes = part;
			}
			else if (bodyPart == "Hat")
			{
				m_hat = part;
			}
			else if (bodyPart == "Mouth")
			{
				m_mouth = part;
			}
			else if (bodyPart == "Nose")
			{
				m_nose = part;
			}
			else if (bodyPart == "Hands")
			{
				m_hand = part;
			}
		}
		
		/// <summary>
		/// The angle in which to create the full body image of the character.
		/// </summary>
		public FIGURE_ANGLE Angle
		{
			set
			{
				m_angle = value;
			}
			get
			{
				return m_angle;
			}
		}
		
		/// <summary>
		/// The body to set for the character.
		/// </summary>
		public QuarinoDocument Body
		{
			set
			{
				m_body = value;
			}
			get
			{
				return m_body;
			}
		}
		
		/// <summary>
		/// The head to set for the character.
		/// </summary>
		public QuarinoDocument Head
		{
			set
			{
				m_head = value;
			}
			get
			{
				return m_head;
			}
		}
		
		/// <summary>
		/// The left or right arm to set for the character.
		/// </summary>
		public QuarinoDocument Arm
		{
			set
			{
				m_arm = value;
			}
			get
			{
				return m_arm;
			}
		}
		
		/// <summary>
		/// The left or right hand to set for the character.
		/// </summary>
		public QuarinoDocument Hand
		{
			set
			{
				m_hand = value;
			}
			get
			{
				return m_hand;
			}
		}
		
		/// <summary>
		/// The left or right leg to set for the character.
		/// </summary>
		public QuarinoDocument Leg
		{
			set
			{
				m_leg = value;
			}
			get
			{
				return m_leg;
			}
		}
		
		/// <summary>
		/// The eyes to set for the character.
		/// </summary>
		public QuarinoDocument Eyes
		{
			set
			{
				m_eyes = value;
			}
			get
			{
				return m_eyes;
			}
		}
		
		/// <summary>
		/// The hat to set for the character.
		/// </summary>
		public QuarinoDocument Hat
		{
			set
			{
				m_hat = value;
			}
			get
			{
				return m_hat;
			}
		}
		
		/// <summary>
		/// The nose to set for the character.
		/// </summary>
		public QuarinoDocument Nose
		{
			set
			{
				m_nose = value;
			}
			get
			{
				return m_nose;
			}
		}
		
		/// <summary>
		/// The mouth to set for the character.
		/// </summary>
		public QuarinoDocument Mouth
		{
			set
			{
				m_mouth = value;
			}
			get
			{
				return m_mouth;
			}
		}

		/// <summary>
		/// Create the a compound document of the chosen body parts
		/// in the current angle.
		/// </summary>
		/// <returns>The new compound document, which the caller is
		/// responsible for.</returns>
		public QuarinoDocument Build()
		{
			// Without a torso there is nothing to attach to, so no document is built. Every other
			// part is copied unchecked and must be set before calling.
			if (m_body == null)
			{
				return null;
			}
			
			// Setup head
			QuarinoDocument head = m_head.Copy();
			// Points are read from the unflipped head. Only the neck point is used, and flipping
			// swaps only left and right names, so the name is the same either way.
			CharacterPoints headPoints = new CharacterPoints(m_head);
			if (m_angle == FIGURE_ANGLE.RIGHT)
			{
				FlipBodyPart(head, true, true);
			}
			
			// Setup left and right arms
			QuarinoDocument lArm = m_arm.Copy();
			// The left arm always has its names swapped so its points read as the right side, and
			// it is mirrored for every angle except LEFT.
			FlipBodyPart(lArm, true, m_angle != FIGURE_ANGLE.LEFT);
			QuarinoDocument rArm = m_arm.Copy();
			if (m_angle == FIGURE_ANGLE.RIGHT)
			{
				FlipBodyPart(rArm, false, true);
			}
			CharacterPoints lArmPoints = new CharacterPoints(lArm);
			CharacterPoints rArmPoints = new CharacterPoints(rArm);
			
			// Setup left and right hands
			QuarinoDocument lHand = m_hand.Copy();
			// For a LEFT view the hand ends up mirrored twice and back to its drawn orientation,
			// with only its names swapped.
			FlipBodyPart(lHand, true, true);
			if (m_angle == FIGURE_ANGLE.LEFT)
			{
				// Flip the other way so that the thumb is on the same side
				// as the inside of the hand.
				FlipBodyPart(lHand, false, true);
			}
			QuarinoDocument rHand = m_hand.Copy();
			if (m_angle == FIGURE_ANGLE.RIGHT)
			{
				FlipBodyPart(rHand, false, true);
			}
			CharacterPoints lHandPoints = new CharacterPoints(lHand);
			CharacterPoints rHandPoints = new CharacterPoints(rHand);
			
			// Attach hands to the arms
			AttachBodyPart(rArm, rHand, rArmPoints.LeftHandPoint, rHandPoints.LeftHandPoint, true);
			AttachBodyPart(lArm, lHand, lArmPoints.RightHandPoint, lHandPoints.RightHandPoint, true);
			
			// Setup legs
			QuarinoDocument rLeg = m_leg.Copy();
			FlipBodyPart(rLeg, true, m_angle != FIGURE_ANGLE.LEFT);
			QuarinoDocument lLeg = m_leg.Copy();
			if (m_angle == FIGURE_ANGLE.RIGHT)
			{
				FlipBodyPart(lLeg, false, true);
			}
			// Points come from the source leg, not the copy; lLeg only differs by a mirror in
			// RIGHT view, so the names still match.
			CharacterPoints legPoints = new CharacterPoints(m_leg);
			CharacterPoints rLegPoints = new CharacterPoints(rLeg);
			
			// Setup torso
			QuarinoDocument torso = m_body.Copy();
			if (m_angle == FIGURE_ANGLE.RIGHT)
			{
				FlipBodyPart(torso, true, true);
			}
			CharacterPoints torsoPoints = new CharacterPoints(torso);
			// The final flag sets draw order: false puts the part before everything drawn so far,
			// true after. In a side view the far limbs go behind the torso and the near ones in
			// front.
			if (m_angle == FIGURE_ANGLE.LEFT)
			{
				AttachBodyPart(torso, head, torsoPoints.NeckPoint, headPoints.NeckPoint, true);
				AttachBodyPart(torso, lLeg, torsoPoints.LeftBackPoint, legPoints.LeftBackPoint, false);
				AttachBodyPart(torso, rLeg, torsoPoints.RightBackPoint, rLegPoints.RightBackPoint, true);
				AttachBodyPart(torso, rArm, torsoPoints.LeftShoulderPoint, rArmPoints.LeftShoulderPoint, false);
				AttachBodyPart(torso, lArm, torsoPoints.RightShoulderPoint, lArmPoints.RightShoulderPoint, true);
			}
			else if (m_angle == FIGURE_ANGLE.FRONT)
			{
				AttachBodyPart(torso, head, torsoPoints.NeckPoint, headPoints.NeckPoint, true);
				AttachBodyPart(torso, lLeg, torsoPoints.LeftBackPoint, legPoints.LeftBackPoint, true);
				AttachBodyPart(torso, rLeg, torsoPoints.RightBackPoint, rLegPoints.RightBackPoint, true);
				AttachBodyPart(torso, rArm, torsoPoints.LeftShoulderPoint, rArmPoints.LeftShoulderPoint, true);
				AttachBodyPart(torso, lArm, torsoPoints.RightShoulderPoint, lArmPoints.RightShoulderPoint, true);
			}
			else if (m_angle == FIGURE_ANGLE.RIGHT)
			{
				AttachBodyPart(torso, head, torsoPoints.NeckPoint, headPoints.NeckPoint, true);
				AttachBodyPart(torso, rLeg, torsoPoints.RightBackPoint, rLegPoints.RightBackPoint, false);
				AttachBodyPart(torso, lLeg, torsoPoints.LeftBackPoint, legPoints.LeftBackPoint, true);
				AttachBodyPart(torso, lArm, torsoPoints.RightShoulderPoint, lArmPoints.RightShoulderPoint, false);
				AttachBodyPart(torso, rArm, torsoPoints.LeftShoulderPoint, rArmPoints.LeftShoulderPoint, true);
			}
			
			// Setup eyes, mouth, nose, and hat.
			ImportBodyPart(torso, m_eyes.Copy(), "eyes");
			ImportBodyPart(torso, m_mouth.Copy(), "mouth");
			ImportBodyPart(torso, m_nose.Copy(), "nose");
			ImportBodyPart(torso, m_hat.Copy(), "hat");
			
			return torso;
		}
		
		static bool ImportBodyPart(QuarinoDocument doc, QuarinoDocument bodyPart, string container)
		{
			// Grab the variables from the container
			IVariable varContainer = doc.Calculator[container];
			if (varContainer == null)
			{
				// Container does not exist
				return false;
			}
			
			// Find the draw operation that represents the container
			IDrawOperation[] containerDraw = doc.DrawOrderManager.FindDrawOperations(varContainer);
			// Only the first draw operation found for the container is used, and it must be a
			// collection or the cast throws.
			DrawOperationCollection collection = (DrawOperationCollection)containerDraw[0];
			
			ImportFigureAction.ImportFigure(doc, bodyPart, collection, 0,
				"skinBrush", "outBorderPen", "inBorderPen", "pantsBrush", "sleeveBrush");

			return true;
		}
		
		/// <summary>
		/// Flips the names and/or the geometry of a body part document.
		/// </summary>
		/// <param name="doc">The document to flip.</param>
		/// <param name="flipNames">Whether we should flip names from left to
		/// right and vice versa.</param>
		/// <param name="mirror">Whether to move the document over to the
		/// other side.</param>
		static void FlipBodyPart(QuarinoDocument doc, bool flipNames, bool mirror)
		{
			if (flipNames)
			{
				// Find all the variables in the document that start with Left or Right,
				// and swap them.
				IVariable[] vars = doc.Calculator.GetVariables();
				foreach (IVariable var in vars)
				{
					string name = var.Name;
					string newName = null;
					if (name.ToLower().StartsWith("left"))
					{
						// The prefix is matched without regard to case but replaced in lower case,
						// so "LeftArm" becomes "rightArm".
						newName = "right" + name.Substring("left".Length);
					}
					else if (name.ToLower().StartsWith("right"))
					{
						newName = "left" + name.Substring("right".Length);
					}
					
					if (newName != null)
					{
						// It's one we want to flip.
						if (doc.Calculator[newName] != null)
						{
							// The name already existings
							newName = doc.Calculator.GenerateNewName(newName);
						}
						// The variable is removed and added again so the calculator indexes it
						// under its new name.
						doc.Calculator.RemoveChild(var);
						var.Name = newName;
						doc.Calculator.AddNew(var);
						
						ReplaceVariable(doc, name, newName);
					}
				}
			}
			
			if (mirror)
			{
				// Mirror the document
				IDrawOperation[] ops = doc.DrawOrderManager.GetChildren();
				FlipDrawOperations(ops, doc);
				
				// Rigid and deform patterns are found again and updated after mirroring so that
				// shapes built on them follow the moved points.
				RigidPattern[] patterns = RigidPattern.AnalyzeAll(doc);
				foreach (RigidPattern rp in patterns)
				{
					rp.Update(doc);
				}
				
				DeformPattern[] deformPatterns = DeformPattern.AnalyzeAll(doc);
				foreach (DeformPattern dp in deformPatterns)
				{
					dp.Update(doc);
				}
			}
		}

		static void FlipDrawOperations(IDrawOperation[] ops, QuarinoDocument doc)
		{
			foreach (IDrawOperation op in ops)
			{
				if (op.Tag is PointElement)
				{
					PointElement point = (PointElement)op.Tag;
					// If it's a point that was not positioned by a transform,
					// just flip its X-properties.
					point.X = -point.X;
				}
				if (op.Tag is MatrixElement)
				{
					// If was position by a transform, flip its scale or rotation.
					MatrixElement me = (MatrixElement)op.Tag;
					string rotateProp = doc.Calculator.GetExpression(me.Name + ".Rotate");
					bool left = true;
					
					// Determine if the matrix rotates to a right parent
					// and transforms a left child
					if (rotateProp != null)
					{
						// A matrix that offsets from a point on one side and rotates toward the
						// other side only has its Y scale flipped; its rotation comes from its
						// expression.
						PointElement p1 = FigureAnalyze.ExtractMatrixOffsetControlPoint(me, doc);
						PointElement p2 = FigureAnalyze.ExtractMatrixRotateToControlPoint(me, doc);
						if ((p1.Name.ToLower().StartsWith("left") &&
								p2.Name.ToLower().StartsWith("right")) ||
								(p1.Name.ToLower().StartsWith("right") &&
								p2.Name.ToLower().StartsWith("left")))
						{
							me.Scale = new PointF(me.Scale.X, -me.Scale.Y);
							left = false;
						}
					}
					
					if (left)
					{
						// Below 45 degrees the X scale is flipped and the angle negated; at or
						// above it the Y scale is flipped and the angle becomes pi minus itself,
						// which gives the same mirror image.
						if (Math.Abs(me.Rotate) < Math.PI / 4.0f)
						{
							me.Scale = new PointF(-me.Scale.X, me.Scale.Y);
							me.Rotate = -me.Rotate;
						}
						else
						{
							me.Scale = new PointF(me.Scale.X, -me.Scale.Y);
							me.Rotate = (float)(Math.PI - me.Rotate);
						}
						
						if (rotateProp != null)
						{
							string str2 = InvertNumbers(rotateProp);
							doc.Calculator.RemoveExpression(me.Name + ".Rotate");
							doc.Calculator.AddExpression(me.Name + ".Rotate", str2);
						}
					}
				}
				else if (op is DrawOperationCollection)
				{
					FlipDrawOperations(((DrawOperationCollection)op).GetChildren(), doc);
				}
			}
		}
		
		/// <summary>
		/// Returns the sign to place before a number at searchIndex: "" right after an operand, "+"
		/// when a minus follows an operand (subtraction becomes addition), "r" when a minus stands
		/// alone (the minus is dropped), otherwise "-".
		/// </summary>
		static string InvOp(string exp, int searchIndex)
		{
			bool foundMinus = false;
			bool foundOperand = false;
			for (int i = searchIndex - 1; i >= 0; i--)
			{
				if (exp[i] == '-')
				{
					foundMinus = true;
				}
				else if ((exp[i] == ')') || char.IsLetter(exp[i]) || char.IsNumber(exp[i]))
				{
					if (i == (searchIndex - 1))
					{
						return "";
					}
					foundOperand = true;
					break;
				}
				else
				{
					foundOperand = false;
					break;
				}
			}
			if (foundMinus && foundOperand)
			{
				return "+";
			}
			if (foundMinus && !foundOperand)
			{
				return "r";
			}
			return "-";
		}
		
		/// <summary>
		/// Negates every number and swaps Min with Max, for example "Min(1,2)" becomes "Max(-1,-2)"
		/// and "a-3" becomes "a+3". A comma separates numbers.
		/// </summary>
		static string InvertNumbers(string expression)
		{
			string digits = "0123456789";
			bool inNumber = false;
			string result = "";
			for (int i = 0; i < expression.Length; i++)
			{
				if (digits.IndexOf(expression[i].ToString()) != -1)
				{
					if (!inNumber)
					{
						string op = InvOp(expression, i);
						if (op == "r")
						{
							// The previous character is the minus being removed, so it is dropped
							// from the output.
							result = result.Substring(0, result.Length - 1);
						}
						else if (op == "+")
						{
							result = result.Substring(0, result.Length - 1);
							result = result + "+";
						}
						else if (op == "-")
						{
							result = result + "-";
						}
					}
					inNumber = true;
				}
				else
				{
					inNumber = false;
					if (expression.Substring(i).StartsWith("Min("))
					{
						result = result + "Max";
						// The index skips the name, and the "(" is copied by the append below.
						i += "Min".Length;
					}
					else if (expression.Substring(i).StartsWith("Max("))
					{
						result = result + "Min";
						i += "Max".Length;
					}
				}
				result = result + expression[i];
			}
			return result;
		}
		
		static bool AttachBodyPart(QuarinoDocument doc, QuarinoDocument bodyPart,
			string docAttachPoint, string bodyPartAttachPoint, bool addToEnd)
		{
			if (docAttachPoint == null || bodyPartAttachPoint == null)
			{
				return false;
			}
			
			// Create a matrix so that we can offset the body part properly.
			MatrixElement matOffset = new MatrixElement();
			matOffset.Name = doc.Calculator.GenerateNewName("importMat");
			doc.Calculator.AddNew(matOffset);
			IDrawOperation matOffsetDraw = DrawOrderManager.GetStandardDrawOperation(matOffset);
			doc.DrawOrderManager.AddChild(matOffsetDraw);
			DrawOperationCollection collection = (DrawOperationCollection)matOffsetDraw;
			
			// Import the body part into the document
			Hashtable nameMapping = ImportFigureAction.ImportFigure(doc, bodyPart,
				collection, 0, docAttachPoint,
				"skinBrush", "outBorderPen", "inBorderPen", "pantsBrush", "sleeveBrush");
			
			// Calculate the offset that we need.
			PointElement docAttachPointElement = (PointElement)doc.Calculator[docAttachPoint];
			PointElement bodyPartAttachPointElement = (PointElement)bodyPart.Calculator[bodyPartAttachPoint];
			if (docAttachPointElement == null || bodyPartAttachPointElement == null)
			{
				return false;
			}
			// The offset moves the part's attach point onto the parent's, for example a parent
			// point at (10,5) and a part point at (2,1) give (8,4).
			PointF ptNewOffset = Vecmath.Subtract(docAttachPointElement.Pos, bodyPartAttachPointElement.Pos);
			matOffset.Offset = ptNewOffset;
			
			// Normally, we would merge the points, but if the pont that we're attaching with
			// is also the name for the attach point in the body part, we can't delete the point
			// that we're attaching to.  This is a special case.  (As opposed to not being able
			// to create a local point when a point of that name already exists, which is fine
			// for us later because we remove the mat that creates that point.)
			bool specialCase = (docAttachPoint == bodyPartAttachPoint);
			
			// However, if the body part's attach point's name is different than its parent's
			// attach point's name, we need to merge them.
			
			// Merge the body part point with the parent's attach point
			bodyPartAttachPoint = ((PointElement)nameMapping[bodyPartAttachPoint]).Name;
			IVariable bodyPartAttachPointVar = doc.Calculator[bodyPartAttachPoint];
			
			// First remove the draw operation that represents the attach point from the document.
			IDrawOperation[] attachPointDrawOps = collection.FindDrawOperations(bodyPartAttachPointVar);
			foreach (IDrawOperation attachPointDrawOp in attachPointDrawOps)
			{
				collection.RemoveChild(attachPointDrawOp);
			}
			if (!specialCase)
			{
				// Merge the local body part point that was named to be the same as the attach point of
				// the figure that we are attaching it to.
				ReplaceVariable(doc, bodyPartAttachPoint, docAttachPoint);
				// Once every reference points at the parent's point, the part's own copy is
				// removed so the two act as one point.
				doc.Calculator.RemoveChild(bodyPartAttachPointVar);
			}

			// Position the body part correctly by offsetting all of its points
			attachPointDrawOps = collection.GetChildren();
			foreach (IDrawOperation drawOp in attachPointDrawOps)
			{
				if (drawOp.Tag is PointElement)
				{
					PointElement pe = (PointElement)drawOp.Tag;
					pe.Pos = Vecmath.Add(pe.Pos, ptNewOffset);
				}
			}

			// Using the same draw ordering, remove the point element with which to offset the body part.
			doc.DrawOrderManager.RemoveChild(matOffsetDraw);
			
			// Move the stuff from the dependent document to this one
			int counter = 0;
			foreach (IDrawOperation drawOp in attachPointDrawOps)
			{
				if (addToEnd)
				{
					doc.DrawOrderManager.AddChild(drawOp);
				}
				else
				{
					// Counting up from zero keeps the part's internal order while placing it ahead
					// of what was already drawn.
					doc.DrawOrderManager.Insert(counter, drawOp);
				}
				++counter;
			}
			
			// Recalculate
			doc.ReferenceManager.ComputeAll();
			
			// Remove the offsetting point/matrix
			doc.Calculator.RemoveChild(matOffset);

			// Make sure that the body part is drawn correctly
			foreach (IDrawOperation drawOp in attachPointDrawOps)
			{
				if (drawOp.Tag is PointElement)
				{
					PointElement pe = (PointElement)drawOp.Tag;
					// We don't actually want to move the point, but we do want to update
					// rigid patterns that are attached to that point.
					MoveControlPointHelper help = new MoveControlPointHelper(pe, doc);
					help.StartDrag();
					help.Update();
				}
			}

			return true;
		}
		
		static void ReplaceVariable(QuarinoDocument doc, string variable, string newVariable)
		{
			// Fix any references that that this variable was in
			Reference[] references = doc.ReferenceManager.GetReferences();
			IVariable newVar = doc.Calculator[newVariable];
			foreach (Reference re in references)
			{
				// A reference is rebuilt rather than changed, so the reference manager sees the
				// new variable.
				if (re.ToElement.Name == variable)
				{
					doc.ReferenceManager.RemoveReference(re);
					Reference newRef = new Reference(newVar, re.ToProp, re.FromElement, re.FromProp);
					doc.ReferenceManager.AddReference(newRef);
				}
				else if (re.FromElement.Name == variable)
				{
					doc.ReferenceManager.RemoveReference(re);
					Reference newRef = new Reference(re.ToElement, re.ToProp, newVar, re.FromProp);
					doc.ReferenceManager.AddReference(newRef);
				}
			}
			
			// Fix the expressions to use the new variable name
			ExpressionLib.Expression[] exps = doc.Calculator.GetExpressions();
			foreach (ExpressionLib.Expression exp in exps)
			{
				ExpressionLib.Expression newExp = exp;
				// Expressions keyed by the old variable are moved to the new key, and then any
				// formula naming the old variable is renamed too.
				if (exp.Key.StartsWith(variable + "."))
				{
					doc.Calculator.RemoveExpression(exp.Key);
					doc.Calculator.AddExpression(
						newVariable + "." + exp.PropName, exp.Formula);
					newExp = doc.Calculator.GetExpressionObject(newVariable + "." + exp.PropName);
				}
				VariableSetControl.RenameExpression(doc.Calculator, newExp, variable, newVariable);
			}
		}
	}
}
