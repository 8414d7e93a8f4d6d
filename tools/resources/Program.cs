// Writes the resource files the forms read, with blank placeholder art: for each class whose code
// makes a ResourceManager(typeof(X)) and reads resources.GetObject("name"), a file
// data/resources/Namespace.X.resources holding every name it reads, as a blank icon or picture by
// the type the code casts it to. Image lists are left out: Mono can't write an ImageListStreamer,
// and a list whose stream is missing (null) is an empty list.
// usage (from the project root): mcs -r:System.Drawing -r:System.Windows.Forms tools/resources/Program.cs -out:/tmp/resources.exe && mono /tmp/resources.exe
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;

class Program
{
	static void Main()
	{
		var files = new SortedDictionary<string, SortedDictionary<string, string>>();
		foreach (string dir in new[] { "001_IxlaNex/src", "002_Stickman/src" })
			foreach (string file in Directory.GetFiles(dir, "*.cs", SearchOption.AllDirectories))
			{
				string text = File.ReadAllText(file);
				Match manager = Regex.Match(text, @"ResourceManager\s*\(\s*typeof\s*\(\s*([\w.]+)\s*\)\s*\)");
				if (!manager.Success) continue;
				string name = manager.Groups[1].Value;
				if (!name.Contains("."))
				{
					Match ns = Regex.Match(text, @"namespace\s+([\w.]+)");
					if (ns.Success) name = ns.Groups[1].Value + "." + name;
				}
				foreach (Match get in Regex.Matches(text, @"\(\(([\w.]+)\)\s*\(resources\.GetObject\(""([^""]+)""\)"))
				{
					// A class that reads only image lists still needs its (empty) file.
					if (!files.ContainsKey(name)) files[name] = new SortedDictionary<string, string>();
					if (get.Groups[1].Value.EndsWith("ImageListStreamer")) continue;
					files[name][get.Groups[2].Value] = get.Groups[1].Value;
				}
			}
		Directory.CreateDirectory("data/resources");
		foreach (var pair in files)
		{
			using (ResourceWriter writer = new ResourceWriter("data/resources/" + pair.Key + ".resources"))
				foreach (var entry in pair.Value)
					writer.AddResource(entry.Key, Blank(entry.Value));
			Console.WriteLine(pair.Key + ": " + string.Join(", ", pair.Value.Keys));
		}
	}

	static object Blank(string type)
	{
		if (type.EndsWith("Icon")) return new Icon(new MemoryStream(BlankIcon()));
		return new Bitmap(16, 16);
	}

	/// <summary>A 16x16 icon file, 32 bits a pixel, every pixel transparent.</summary>
	static byte[] BlankIcon()
	{
		MemoryStream s = new MemoryStream();
		BinaryWriter w = new BinaryWriter(s);
		int image = 40 + 16 * 16 * 4 + 16 * 4;
		w.Write((short)0); w.Write((short)1); w.Write((short)1);
		w.Write((byte)16); w.Write((byte)16); w.Write((byte)0); w.Write((byte)0);
		w.Write((short)1); w.Write((short)32); w.Write(image); w.Write(22);
		w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)32);
		w.Write(0); w.Write(16 * 16 * 4); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		w.Write(new byte[16 * 16 * 4 + 16 * 4]);
		return s.ToArray();
	}
}
