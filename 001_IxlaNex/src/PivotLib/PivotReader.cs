/*
 * Builds a QuarinoDocument from a binary figure file made of a 2-byte header (version, bone count)
 * followed by one 24-byte record per bone. FromStream turns each record into a point, a transform
 * matrix, an optional line or circle, a bone constraint and, for static bones, a rigid group,
 * linking them through Calculator expressions, ReferenceManager references and DrawOrderManager
 * operations. CleanUpMess then rewrites that result: static end points held by a single rigid are
 * dropped and their bone's drawing is re-parented under a new matrix. Test and the Read* helpers
 * dump the same fields from several files side by side to the console for inspecting the layout.
 */
using System;
using System.IO;
using System.Collections;
using IxlaNex;
using ExpressionLib;

namespace PivotLib
{
	public class PivotReader
	{
		public static QuarinoDocument FromFile(string file)
		{
			QuarinoDocument doc = null;
			FileStream f = null;
			try
			{
				// Returns null only if construction fails before FromStream runs; any exception
				// from reading propagates after the finally block closes the stream.
				f = new FileStream(file, FileMode.Open, FileAccess.Read);
                doc = PivotReader.FromStream(f);
			}
			finally
			{
				if (f != null) f.Close();
			}
			return doc;
		}
		public static QuarinoDocument FromStream(Stream stream)
		{
			// Points are named "point" + index, and matrices, lines and bones reuse the end
			// point's index; CleanUpMess relies on that naming to find them.
			QuarinoDocument doc = new QuarinoDocument(null, null, null);
			BinaryReader r = new BinaryReader(stream);
			// Only format version 1 is accepted; every other first byte throws.
			int version = r.ReadByte();
			if (version != 1)
			{
				throw new Exception("This version is not supported.\r\nVersion 2.2.5 is recommended");
			}
			// The count is a single byte, so a file holds at most 255 bones.
			int nBones = (int)r.ReadByte();
			
			// add initial point

			int terminalPointIndex = 0;
			// Point 0 is the root at the origin; every record's p1 must name point 0 or the p2 of
			// an earlier record, otherwise the lookup below yields null.
			PointElement initialPoint = new PointElement(0, 0);
			initialPoint.Name = "point" + terminalPointIndex;
			doc.Calculator.AddNew(initialPoint);
			doc.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(initialPoint));

			// pointIndexToTerminal maps a point index to its parent's index; terminalToIsStatic
			// maps a point name to whether the bone ending there is static.
			Hashtable pointIndexToTerminal = new Hashtable();
			Hashtable terminalToIsStatic = new Hashtable();


			for (int i = 0; i < nBones; i++)
			{
				int p1 = (int)r.ReadByte();
				int p2 = (int)r.ReadByte();
				// Record layout, 24 bytes: two point indices, two reserved bytes, float length,
				// double angle, float thickness, circle flag, static flag, two reserved bytes.
				byte reserved1 = r.ReadByte();
				byte reserved2 = r.ReadByte();
				float boneLength = r.ReadSingle();
				double angle = r.ReadDouble();
				float thick = r.ReadSingle();
				int circle = (int)r.ReadByte();
				int isStatic = (int)r.ReadByte();
				byte reserved3 = r.ReadByte();
				byte reserved4 = r.ReadByte();

				PointElement p1Point = doc.Calculator["point" + p1] as PointElement;
				
				// The end point is placed by polar offset with the angle in radians, e.g. p1 at
				// (5,5), length 10, angle 0 gives (15,5).
				float x = p1Point.X + (float)(Math.Cos(angle) * boneLength);
				float y = p1Point.Y + (float)(Math.Sin(angle) * boneLength);
				PointElement p2Point = new PointElement(x, y);
				p2Point.Name = "point" + p2;
				doc.Calculator.AddNew(p2Point);
				doc.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(p2Point));

				// The matrix sits at p1 and is rotated toward p2; the expressions keep it
				// following both points when they move.
				MatrixElement m = new MatrixElement();
				m.Name = "matrix" + p2;
				m.Offset = p1Point.Pos;
				m.Rotate = RotateFunction.Rotate(p2Point.Pos, p1Point.Pos, 0);
				doc.Calculator.AddNew(m);
				doc.Calculator.AddExpression(m.Name + ".Offset", p1Point.Name + ".Pos");
				doc.ReferenceManager.AddReference(new Reference(m, "Offset", p1Point, "Pos"));
				doc.Calculator.AddExpression(m.Name + ".Rotate", "Rotate(" + p2Point.Name + ".Pos;" + p1Point.Name + ".Pos;.Rotate)");

				MatrixDrawOperation opM = DrawOrderManager.GetStandardDrawOperation(m) as MatrixDrawOperation;
				doc.DrawOrderManager.AddChild(opM);

				// A thickness of zero or less draws nothing, but the point, matrix and bone are
				// still created.
				if (thick > 0)
				{
					if (circle == 0)	// line
					{
						LineElement line = new LineElement();
						System.Drawing.Pen pen = line.Pen;
						pen.Color = System.Drawing.Color.Black;
						pen.Width = thick;
						line.Pen = pen;
						// Lines are named by the end point's index so CleanUpMess can find them
						// from the point name; ellipses are named by record index instead.
						line.Name = "line" + p2;
						line.FromPoint = p1Point.Pos;
						line.ToPoint = new System.Drawing.PointF(x, y);
						doc.Calculator.AddNew(line);
						doc.ReferenceManager.AddReference(new Reference(line, "FromPoint", p1Point, "Pos"));
						doc.ReferenceManager.AddReference(new Reference(line, "ToPoint", p2Point, "Pos"));
						doc.Calculator.AddExpression(line.Name + ".FromPoint", p1Point.Name + ".Pos");
						doc.Calculator.AddExpression(line.Name + ".ToPoint", p2Point.Name + ".Pos");
						doc.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(line));
					}
					else
					{
						// The ellipse is a child of the bone's matrix operation, so its rectangle
						// is in the matrix's local frame: length 10 gives (0,-5,10,10), starting
						// at the origin and centred on the x axis.
						EllipseElement ellipse = new EllipseElement();
						ellipse.Name = "ellipse" + i;
						ellipse.Brush = new QuarinoSolidBrush(System.Drawing.Color.White);
						ellipse.Rectangle = new System.Drawing.RectangleF(0, -boneLength / 2, boneLength, boneLength);
						doc.Calculator.AddNew(ellipse);
						opM.AddChild(DrawOrderManager.GetStandardDrawOperation(ellipse));

						EllipseBorderElement ellipse2 = new EllipseBorderElement();
						ellipse2.Name = "ellipseBorder" + i;
						System.Drawing.Pen pen2 = ellipse2.Pen;
						pen2.Color = System.Drawing.Color.Black;
						pen2.Width = thick;
						ellipse2.Pen = pen2;
						ellipse2.Rectangle = new System.Drawing.RectangleF(0, -boneLength / 2, boneLength, boneLength);
						doc.Calculator.AddNew(ellipse2);
						opM.AddChild(DrawOrderManager.GetStandardDrawOperation(ellipse2));
					}
				}

				// The bone keeps the two points at the record's length apart.
				BoneElement bone = new BoneElement();
				bone.Distance = (float)boneLength;
				bone.Name = "bone" + p2;
				doc.Calculator.AddNew(bone);
				doc.Calculator.AddExpression(bone.Name + ".P1", p1Point.Name);
				doc.Calculator.AddExpression(bone.Name + ".P2", p2Point.Name);


				// A static bone joins p2 rigidly to p1; if p1 already belongs to a rigid, p2 is
				// appended to the first one found.
				if (isStatic == 1)
				{
					RigidPattern[] rigids = RigidPattern.AnalyzeByControlPoint(p1Point, doc);
					if (rigids.Length > 0)
					{
						RigidElement rigid = rigids[0].Rigid;
						string cs = doc.Calculator.GetExpression(rigid.Name + ".ControlPoints");
						// The closing parenthesis is stripped and the new name appended, e.g.
						// "PointVariables(point0;point1)" becomes
						// "PointVariables(point0;point1;point2)".
						cs = cs.Substring(0, cs.Length - 1) + ";" + p2Point.Name + ")";
						doc.Calculator.RemoveExpression(rigid.Name + ".ControlPoints");
						doc.Calculator.AddExpression(rigid.Name + ".ControlPoints", cs);

						cs = doc.Calculator.GetExpression(rigid.Name + ".StartPositions");
						// The start position list gets p2's current position, written as
						// expression code, in the same slot as its name.
						cs = cs.Substring(0, cs.Length - 1) + ";" + IxlaNex.ExpressionCodeForm.GetResultAsCode(p2Point.Pos) + ")";
						doc.Calculator.RemoveExpression(rigid.Name + ".StartPositions");
						doc.Calculator.AddExpression(rigid.Name + ".StartPositions", cs);
					}
					else
					{
						// j is p1's parent index, or -1 when p1 is the root or has no recorded
						// parent yet.
						int j = pointIndexToTerminal.Contains(p1) ? (int)pointIndexToTerminal[p1] : -1;
						if (j == -1)
						{
							// Without a parent the new rigid holds just p1 and p2.
							RigidElement rig = new RigidElement();
							rig.Name = "rigid" + i;
							doc.Calculator.AddNew(rig);
							doc.Calculator.AddExpression(rig.Name + ".ControlPoints", "PointVariables(" + p1Point.Name + ";" + p2Point.Name + ")");
							doc.Calculator.AddExpression(rig.Name + ".StartPositions", "PointCollection(" + IxlaNex.ExpressionCodeForm.GetResultAsCode(p1Point.Pos) + ";" + IxlaNex.ExpressionCodeForm.GetResultAsCode(p2Point.Pos) + ")");
						}
						else
						{
							RigidElement rig = new RigidElement();
							if (rigids.Length == 0)
							{
								rig.Name = "rigid" + i;
								doc.Calculator.AddNew(rig);

								// With a parent, the parent point is included too, so the rigid
								// holds three points.
								PointElement basePoint = doc.Calculator["point" + j] as PointElement;
								doc.Calculator.AddExpression(rig.Name + ".ControlPoints", "PointVariables(" + basePoint.Name + ";" + p1Point.Name + ";" + p2Point.Name + ")");
								doc.Calculator.AddExpression(rig.Name + ".StartPositions", "PointCollection(" + IxlaNex.ExpressionCodeForm.GetResultAsCode(basePoint.Pos) + ";" + IxlaNex.ExpressionCodeForm.GetResultAsCode(p1Point.Pos) + ";" + IxlaNex.ExpressionCodeForm.GetResultAsCode(p2Point.Pos) + ")");
							}
						}

					}
				}

				// Recorded after the record is processed so later records see this point's parent;
				// a repeated p2 overwrites the earlier entry.
				pointIndexToTerminal[p2] = p1;
				terminalToIsStatic[p2Point.Name] = (isStatic == 1);
			}

			CleanUpMess(doc, terminalToIsStatic);

			return doc;
		}


		/// <summary>
		/// Each point is visited once, in the order GetVariables returns them; changes here affect
		/// later checks, since rigids are re-analysed per point.
		/// </summary>
		private static void CleanUpMess(QuarinoDocument doc, Hashtable isStatic)
		{
			ArrayList terminalsToRemove = new ArrayList();
			
			IVariable[] vars = doc.Calculator.GetVariables();
			foreach (IVariable var in vars)
			{
				if (var is PointElement)
				{
					PointElement p = var as PointElement;

					// check for static point
					RigidPattern[] rigids = RigidPattern.AnalyzeByControlPoint(p, doc);

					// The root point never appears in the table, so it is never static.
					bool pIsStatic = isStatic.Contains(p.Name) && (bool)isStatic[p.Name];

					bool pIsAncestor = false;
					// A point that starts a bone ending in a non-static point must stay as a real
					// point, so it is not removed.
					BonePattern[] bones = BonePattern.AnalyzeByControlPoint(p, doc);
					foreach (BonePattern bone in bones)
					{
						if (bone.P1 == p)
						{
							bool isTerminalPivotal = isStatic.Contains(bone.P2.Name) && (bool)isStatic[bone.P2.Name];
							if (isTerminalPivotal == false)
							{
								pIsAncestor = true;
								break;
							}
						}
					}

					// Only a static point held by exactly one rigid is rewritten.
					if (!pIsAncestor && rigids.Length == 1)
					{
						if (pIsStatic)
						{
							// remove
							RigidPattern rigid = rigids[0];
							PointElement p1 = null;
							PointElement p2 = null;
							// p1 and p2 become the first two non-static points of the rigid, in
							// list order; both are needed to anchor the replacement frame.
							for (int j = 0; j < rigid.Points.Length; j++)
							{
								if (!(isStatic.Contains(rigid.Points[j].Name) && (bool)isStatic[rigid.Points[j].Name]))
								{
									if (p1 == null)
									{
										p1 = rigid.Points[j];
									}
									else
									{
										if (p2 != null)
										{
											break;
										}
										else
										{
											p2 = rigid.Points[j];
										}
									}
								}
							}
							if (p1 != null && p2 != null)
							{
								string c1 = "PointVariables(";
								string c2 = "PointCollection(";
								// Both lists are rebuilt without p; a separator is written before
								// each kept point whose list position is not the first.
								for (int j = 0; j < rigid.Points.Length; j++)
								{
									if (rigid.Points[j] != p)
									{
										if (j > 0)
										{
											c1 += ";";
											c2 += ";";
										}
										c1 += rigid.Points[j].Name;
										c2 += IxlaNex.ExpressionCodeForm.GetResultAsCode(rigid.Points[j].Pos);
									}
								}
								c1 += ")";
								c2 += ")";
								doc.Calculator.RemoveExpression(rigid.Rigid.Name + ".ControlPoints");
								doc.Calculator.AddExpression(rigid.Rigid.Name + ".ControlPoints", c1);
								doc.Calculator.RemoveExpression(rigid.Rigid.Name + ".StartPositions");
								doc.Calculator.AddExpression(rigid.Rigid.Name + ".StartPositions", c2);

								IDrawOperation[] ops = doc.DrawOrderManager.FindDrawOperations(p);
								doc.DrawOrderManager.RemoveChild(ops[0]);
								
								// The bone constraint ending at p is removed with its point
								// expressions.
								BoneElement bone = doc.Calculator["bone" + IxlaNex.Utils.GetIndex(p.Name)] as BoneElement;
								doc.Calculator.RemoveExpression(bone.Name + ".P1");
								doc.Calculator.RemoveExpression(bone.Name + ".P2");
								doc.Calculator.RemoveChild(bone);
								
								terminalsToRemove.Add(p);

								// parentMatrix
								MatrixElement m1 = new MatrixElement();
								// Substring(1) keeps the name minus its first letter, so "point3"
								// gives "matPoint3".
								m1.Name = "matP" + p.Name.Substring(1);
								doc.Calculator.AddNew(m1);
								m1.Offset = p1.Pos;
								m1.Rotate = RotateFunction.Rotate(p2.Pos, p1.Pos, 0);
								doc.Calculator.AddExpression(m1.Name + ".Offset", p1.Name + ".Pos");
								doc.ReferenceManager.AddReference(new Reference(m1, "Offset", p1, "Pos"));
								doc.Calculator.AddExpression(m1.Name + ".Rotate", "Rotate(" + p2.Name + ".Pos;" + p1.Name + ".Pos;.Rotate)");

								// The bone's own matrix loses its expressions and Offset
								// reference, so it no longer follows the points and is given a
								// fixed transform below.
								MatrixElement m = doc.Calculator["matrix" + IxlaNex.Utils.GetIndex(p.Name)] as MatrixElement;
								doc.Calculator.RemoveExpression(m.Name + ".Offset");
								doc.Calculator.RemoveExpression(m.Name + ".Rotate");
								doc.ReferenceManager.RemoveReference(doc.ReferenceManager.GetReference(m, "Offset"));

								// operations
								IDrawOperation[] ops2 = doc.DrawOrderManager.FindDrawOperations(m);

								
								// set new transformation matrix
								System.Drawing.Drawing2D.Matrix before = m1.Matrix.Clone();
								before.Invert();
								System.Drawing.Drawing2D.Matrix after = m.Matrix;
								// Multiply prepends by default, so the product applies m then m1's
								// inverse: m expressed in m1's frame, which keeps its current
								// placement once drawn inside m1.
								before.Multiply(after);

								MatrixElement info = MatrixElement.GetMatrixInfo(before);
								m.CopyFrom(info);
								
								// The new matrix operation takes the old one's slot to keep draw
								// order, and the old operation becomes its child.
								int index = doc.DrawOrderManager.IndexOf(ops2[0]);
								doc.DrawOrderManager.RemoveChild(ops2[0]);
								MatrixDrawOperation newOp = DrawOrderManager.GetStandardDrawOperation(m1) as MatrixDrawOperation;
								doc.DrawOrderManager.Insert(index, newOp);
								newOp.AddChild(ops2[0]);


								// line

								LineElement line = doc.Calculator["line" + IxlaNex.Utils.GetIndex(p.Name)] as LineElement;
								if (line != null)
								{
									doc.Calculator.RemoveExpression(line.Name + ".FromPoint");
									doc.Calculator.RemoveExpression(line.Name + ".ToPoint");
									doc.ReferenceManager.RemoveReference(doc.ReferenceManager.GetReference(line, "FromPoint"));
									doc.ReferenceManager.RemoveReference(doc.ReferenceManager.GetReference(line, "ToPoint"));
									
									IDrawOperation[] op = doc.DrawOrderManager.FindDrawOperations(line);
									doc.DrawOrderManager.RemoveChild(op[0]);

									// Without expressions the line's ends are fixed, so they are
									// converted into m1's local coordinates to stay in place under
									// newOp.
									line.FromPoint = m1.PointToChild(line.FromPoint);
									line.ToPoint = m1.PointToChild(line.ToPoint);
									newOp.AddChild(op[0]);
								}
							}
						}
					}
				}
			}

			// find garbage

			foreach (PointElement p in terminalsToRemove)
			{
				// reference
				Reference[] refs = doc.ReferenceManager.GetToReferences(p);
				foreach (Reference r in refs)
				{
					doc.ReferenceManager.RemoveReference(r);
				}

				IDrawOperation[] garbage = doc.DrawOrderManager.FindDrawOperations(p);
				foreach (IDrawOperation op in garbage)
				{
					doc.DrawOrderManager.RemoveChild(op);
				}
			}
			
			// Optimisation and removal of unused variables run last, after all rewiring.
			IxlaNex.OptimizeDrawingAction.OptimizeDrawing(doc);
			IxlaNex.DeleteUnusedVariablesAction.DeleteUnusedVariables(doc);
			
		}
		
		public static void Test()
		{
			// Every file in the fixed folder is opened and read in lockstep; the loop is bounded
			// by the first file's length.
			string dir = @"C:\Programmering\Test\Pivot\";
			string[] files = Directory.GetFiles(dir);
			
			for (int j = 0; j < files.Length; j++) Console.WriteLine(files[j]);
			
			bool head = true;
			
			FileStream[] f = new FileStream[files.Length];
			BinaryReader[] r = new BinaryReader[files.Length];
			for (int i = 0; i < files.Length; i++)
			{
				f[i] = new FileStream(files[i], FileMode.Open);
				r[i] = new BinaryReader(f[i]);
			}
			// b holds the bytes read in the previous iteration, so each printed line shows the
			// offset followed by the preceding byte of each file, zeros on the first pass.
			byte[] b = new byte[files.Length];
	
			while (r[0].BaseStream.Position < r[0].BaseStream.Length)
			{
				string show = r[0].BaseStream.Position.ToString();
				for (int j = 0; j < b.Length; j++) show = show + " " + b[j].ToString();
				Console.WriteLine(show);
				
				// Offsets 2, 26, 50 and so on are record starts; 22 bytes are read as labelled
				// fields, and the two trailing reserved bytes pass through the per-byte loop.
				if (head && (r[0].BaseStream.Position - 2) % 24 == 0)
				{
					ReadByte(r, "point 1");
					ReadByte(r, "point 2");
					ReadByte(r, "reserved");
					ReadByte(r, "reserved");
					ReadFloat(r, "bone length", false);
					ReadDouble(r, "angle");
					ReadFloat(r, "thickness", false);
					ReadByte(r, "circle");
					ReadByte(r, "static");
				}
				if (head == false && r[0].BaseStream.Position == 1)
				{
					ReadInt(r, "bone length", false);
				}
				
				for (int j = 0; j < b.Length; j++) b[j] = r[j].ReadByte();
			}
			
			for (int j = 0; j < files.Length; j++) r[j].Close();
		}
		
		/// <summary>
		/// Reads four bytes from each reader in turn and prints them as floats on one line;
		/// BitConverter uses the machine's byte order, and bigEndian reverses the bytes first.
		/// </summary>
		private static void ReadFloat(BinaryReader[] r, string description, bool bigEndian)
		{
			long begin = r[0].BaseStream.Position;
			string show = description + " (float)";
			byte[] b = new byte[4];
			for (int i = 0; i < r.Length; i++)
			{
				r[i].Read(b, 0, 4);
				
				if (bigEndian)
				{
					byte[] b2 = new byte[4];
					b2[0] = b[3];
					b2[1] = b[2];
					b2[2] = b[1];
					b2[3] = b[0];
					b = b2;
				}
				
				show = show + " " + BitConverter.ToSingle(b, 0).ToString();
			}
			Console.WriteLine(show);
		}
		
		/// <summary>
		/// Reads eight bytes from each reader and prints them as doubles in the machine's byte
		/// order.
		/// </summary>
		private static void ReadDouble(BinaryReader[] r, string description)
		{
			long begin = r[0].BaseStream.Position;
			string show = description + " (double)";
			byte[] b = new byte[8];
			for (int i = 0; i < r.Length; i++)
			{
				r[i].Read(b, 0, 8);
				show = show + " " + BitConverter.ToDouble(b, 0).ToString();
			}
			Console.WriteLine(show);
		}
		
		/// <summary>
		/// Reads one byte from each reader and prints the values on one line.
		/// </summary>
		private static void ReadByte(BinaryReader[] r, string description)
		{
			long begin = r[0].BaseStream.Position;
			string show = description + " (byte)";
			byte[] b = new byte[8];
			for (int i = 0; i < r.Length; i++)
			{
				show = show + " " + r[i].ReadByte().ToString();
			}
			Console.WriteLine(show);
		}
		
		/// <summary>
		/// Same as ReadFloat but interprets the four bytes as a 32-bit integer.
		/// </summary>
		private static void ReadInt(BinaryReader[] r, string description, bool bigEndian)
		{
			long begin = r[0].BaseStream.Position;
			string show = description + " (int)";
			byte[] b = new byte[4];
			for (int i = 0; i < r.Length; i++)
			{
				r[i].Read(b, 0, 4);
				
				if (bigEndian)
				{
					byte[] b2 = new byte[4];
					b2[0] = b[3];
					b2[1] = b[2];
					b2[2] = b[1];
					b2[3] = b[0];
					b = b2;
				}
				
				show = show + " " + BitConverter.ToInt32(b, 0).ToString();
			}
			Console.WriteLine(show);
		}
	}
}
