// Writes the body part figures the character creator builds from (CreateCharacterControl, with
// CharacterBuilder): data/bodyparts/<Part>/Plain.quarino, one plain figure a part, through the
// program's own figure classes. Each holds the names CharacterBuilder joins it by: the points
// neckPoint, leftShoulderPoint/rightShoulderPoint, leftBackPoint/rightBackPoint and leftHandPoint
// (a part is drawn as the character's left one; the builder renames it for the right), the head's
// eyes, nose, mouth and hat containers, and the brushes and pens that the joined parts share:
// skinBrush, sleeveBrush, pantsBrush, outBorderPen, inBorderPen. A shape hangs under a matrix whose
// offset follows a point, so it moves with the point it is joined at.
// usage (from the project root, after building): mcs -r:bin/Debug/net48/IxlaNex.exe -r:System.Drawing -r:System.Windows.Forms tools/bodyparts/Program.cs -out:/tmp/bodyparts.exe && MONO_PATH=bin/Debug/net48 mono /tmp/bodyparts.exe
using System.Drawing;
using System.IO;
using IxlaNex;

class Program
{
	QuarinoDocument m_doc = new QuarinoDocument(new QuarinoTimeServer(), null, null);

	static void Main()
	{
		Program body = new Program();
		body.Point("neckPoint", 0, -50);
		body.Point("leftShoulderPoint", 24, -45);
		body.Point("rightShoulderPoint", -24, -45);
		body.Point("leftBackPoint", 10, 30);
		body.Point("rightBackPoint", -10, 30);
		body.Rectangle(body.Matrix("torso", "neckPoint", null, 0, 0), "shirt", -20, 0, 40, 80, "sleeveBrush", Color.SteelBlue);
		body.Save("Body");

		Program head = new Program();
		head.Point("neckPoint", 0, 0);
		MatrixDrawOperation face = head.Matrix("head", "neckPoint", null, 0, 0);
		head.Ellipse(face, "face", -20, -46, 40, 46, "skinBrush", Color.PeachPuff);
		// The containers the face parts go into, drawn over the face.
		head.Matrix("eyes", null, face, 0, -28);
		head.Matrix("nose", null, face, 0, -20);
		head.Matrix("mouth", null, face, 0, -10);
		head.Matrix("hat", null, face, 0, -40);
		head.Save("Head");

		Program arm = new Program();
		arm.Point("leftShoulderPoint", 0, 0);
		arm.Point("leftHandPoint", 0, 56);
		arm.Rectangle(arm.Matrix("arm", "leftShoulderPoint", null, 0, 0), "sleeve", -5, 0, 10, 56, "sleeveBrush", Color.SteelBlue);
		arm.Save("Arms");

		Program hand = new Program();
		hand.Point("leftHandPoint", 0, 0);
		hand.Ellipse(hand.Matrix("hand", "leftHandPoint", null, 0, 0), "palm", -6, -2, 12, 12, "skinBrush", Color.PeachPuff);
		hand.Save("Hands");

		Program leg = new Program();
		leg.Point("leftBackPoint", 0, 0);
		leg.Rectangle(leg.Matrix("leg", "leftBackPoint", null, 0, 0), "trouser", -7, 0, 14, 70, "pantsBrush", Color.DarkSlateGray);
		leg.Save("Legs");

		Program eyes = new Program();
		eyes.Ellipse(eyes.m_doc.DrawOrderManager, "leftEye", 4, -3, 6, 6, "eyeBrush", Color.Black);
		eyes.Ellipse(eyes.m_doc.DrawOrderManager, "rightEye", -10, -3, 6, 6, "eyeBrush", Color.Black);
		eyes.Save("Eyes");

		Program nose = new Program();
		nose.Ellipse(nose.m_doc.DrawOrderManager, "noseTip", -3, -3, 6, 6, "skinBrush", Color.PeachPuff);
		nose.Save("Nose");

		Program mouth = new Program();
		LineElement lips = mouth.Add("lips", new LineElement(), mouth.m_doc.DrawOrderManager);
		lips.FromPoint = new PointF(-7, 0);
		lips.ToPoint = new PointF(7, 0);
		mouth.Refer(lips, "Pen", mouth.Pen("inBorderPen", 1), "Pen");
		mouth.Save("Mouth");

		Program hat = new Program();
		hat.Rectangle(hat.m_doc.DrawOrderManager, "crown", -14, -22, 28, 20, "hatBrush", Color.SaddleBrown);
		hat.Rectangle(hat.m_doc.DrawOrderManager, "brim", -24, -4, 48, 6, "hatBrush", Color.SaddleBrown);
		hat.Save("Hat");
	}

	T Add<T>(string name, T element, DrawOperationCollection parent) where T : IVariable
	{
		element.Name = name;
		m_doc.Calculator.AddNew(element);
		if (parent != null)
			parent.AddChild(DrawOrderManager.GetStandardDrawOperation(element));
		return element;
	}

	void Refer(IVariable to, string toProp, IVariable from, string fromProp)
	{
		m_doc.ReferenceManager.AddReference(new Reference(to, toProp, from, fromProp));
	}

	void Point(string name, float x, float y)
	{
		Add(name, new PointElement(x, y), m_doc.DrawOrderManager);
	}

	/// <summary>A matrix at the given offset, or following the named point.</summary>
	MatrixDrawOperation Matrix(string name, string point, DrawOperationCollection parent, float x, float y)
	{
		MatrixElement matrix = Add(name, new MatrixElement(), null);
		matrix.Offset = new PointF(x, y);
		if (point != null)
			Refer(matrix, "Offset", m_doc.Calculator[point], "Pos");
		MatrixDrawOperation op = (MatrixDrawOperation)DrawOrderManager.GetStandardDrawOperation(matrix);
		(parent ?? m_doc.DrawOrderManager).AddChild(op);
		return op;
	}

	IVariable Brush(string name, Color color)
	{
		if (m_doc.Calculator[name] == null)
			Add(name, new BrushElement(), null).Color = color;
		return m_doc.Calculator[name];
	}

	IVariable Pen(string name, float width)
	{
		if (m_doc.Calculator[name] == null)
		{
			PenElement pen = Add(name, new PenElement(), null);
			pen.Color = Color.Black;
			pen.Width = width;
		}
		return m_doc.Calculator[name];
	}

	/// <summary>A filled shape with its brush and, over it, its outline with the outer pen.</summary>
	void Shape(DrawOperationCollection parent, RectangleShape fill, RectangleShape border, string name, float x, float y, float width, float height, string brush, Color color)
	{
		Add(name, fill, parent).Rectangle = new RectangleF(x, y, width, height);
		Refer(fill, "Brush", Brush(brush, color), "Brush");
		Add(name + "Border", border, parent);
		Refer(border, "Rectangle", fill, "Rectangle");
		Refer(border, "Pen", Pen("outBorderPen", 2), "Pen");
	}

	void Rectangle(DrawOperationCollection parent, string name, float x, float y, float width, float height, string brush, Color color)
	{
		Shape(parent, new RectangleElement(), new RectangleBorderElement(), name, x, y, width, height, brush, color);
	}

	void Ellipse(DrawOperationCollection parent, string name, float x, float y, float width, float height, string brush, Color color)
	{
		Shape(parent, new EllipseElement(), new EllipseBorderElement(), name, x, y, width, height, brush, color);
	}

	void Save(string part)
	{
		m_doc.ReferenceManager.ComputeAll();
		string folder = Path.Combine("data/bodyparts", part);
		Directory.CreateDirectory(folder);
		m_doc.SaveToFile(Path.Combine(folder, "Plain.quarino"));
		System.Console.WriteLine(part + ": " + m_doc.Calculator.GetVariables().Length + " elements");
	}
}
