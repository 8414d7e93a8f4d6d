using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Game;
using IxlaNex.GameLib;
using PhysicsLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>Game scripts read by the game parser, and the physics rules.</summary>
	public class GameTests
	{
		private static GameParser ParseGame(string text)
		{
			string fileName = Path.GetTempFileName();
			try
			{
				File.WriteAllText(fileName, text);
				return new GameParser(fileName);
			}
			finally
			{
				File.Delete(fileName);
			}
		}

		[Fact]
		public void ScriptLevelRunsItsStatementsEachStep()
		{
			GameParser parser = ParseGame(
				"# counts up by the level's step\n" +
				"script counter\n" +
				"\tnumber step 2\n" +
				"\tvariable count number 1\n" +
				"\tvariable big number 0\n" +
				"\tdoNextStep\n" +
				"\t\tcount = count + step\n" +
				"\t\tif count > 5\n" +
				"\t\t\tbig = 1\n" +
				"\t\tend\n" +
				"\tend\n" +
				"end\n" +
				"level counter \"Counting\"\n" +
				"\tstep 3\n" +
				"end\n");
			Assert.Equal("Counting", parser.CurrentLevelTitle());
			ScriptGameLogic logic = (ScriptGameLogic) parser.StartGame();
			logic.LoadLevel(null, null, -1);
			logic.DoNextStep(null, null);
			Assert.Equal(4f, Convert.ToSingle(logic.GetVariable("count")));
			Assert.Equal(0f, Convert.ToSingle(logic.GetVariable("big")));
			logic.DoNextStep(null, null);
			Assert.Equal(7f, Convert.ToSingle(logic.GetVariable("count")));
			Assert.Equal(1f, Convert.ToSingle(logic.GetVariable("big")));
		}

		[Fact]
		public void ParserRejectsBadScriptsWithTheLine()
		{
			// A statement using an undeclared variable fails validation.
			Exception e = Assert.ThrowsAny<Exception>(() => ParseGame(
				"script s\n\tdoNextStep\n\t\tif missing > 1\n\t\t\treturn\n\t\tend\n\tend\nend\nlevel s \"S\"\nend\n"));
			Assert.Contains("missing", e.Message);
			// A fish level without its required files is incomplete.
			e = Assert.ThrowsAny<Exception>(() => ParseGame("level fish \"Sea\"\n\tspeed 4\nend\n"));
			Assert.StartsWith("Line 3:", e.Message);
		}

		[Fact]
		public void NextLevelGoesOnAndStartsOverAfterTheLast()
		{
			GameParser parser = ParseGame(
				"script s\nend\nlevel s \"One\"\nend\nlevel s \"Two\"\nend\n");
			Assert.IsType<ScriptGameLogic>(parser.NextLevel());
			Assert.Equal("Two", parser.CurrentLevelTitle());
			parser.NextLevel();
			Assert.Equal("One", parser.CurrentLevelTitle());
		}

		[Fact]
		public void KeyActionsToFigureNamesWithSpacesLoadBackAsSaved()
		{
			SettingsForFigure settings = new SettingsForFigure(null, "Hero");
			settings.OnKey.Actions[Keys.A | Keys.Shift] = "Big jump";
			settings.OnKey.Actions[Keys.B] = "Run 50%";
			StringWriter text = new StringWriter();
			settings.Save(new XmlTextWriter(text));
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(text.ToString());
			SettingsForFigure read = new SettingsForFigure();
			read.Read(xml.DocumentElement);
			Assert.Equal("Big jump", read.OnKey.Actions[Keys.A | Keys.Shift]);
			Assert.Equal("Run 50%", read.OnKey.Actions[Keys.B]);

			// Figure-to-figure actions keep spaces in both names.
			Dictionary<string, string> figures = new Dictionary<string, string>();
			figures["Hero one"] = "Wall two";
			figures = (Dictionary<string, string>) EventBase.FromXml(EventBase.ToXml(figures), typeof(Dictionary<string, string>));
			Assert.Equal("Wall two", figures["Hero one"]);

			// Files written before read as they did.
			xml.LoadXml("<Figure Name=\"Hero\" OnKeyActions=\"A,Shift Jump B Run\" />");
			read = new SettingsForFigure();
			read.Read(xml.DocumentElement);
			Assert.Equal("Jump", read.OnKey.Actions[Keys.A | Keys.Shift]);
			Assert.Equal("Run", read.OnKey.Actions[Keys.B]);
		}

		private static ThingBase Thing(float x, float y, float mass)
		{
			ThingBase thing = new ThingBase();
			thing.PosX = x;
			thing.PosY = y;
			thing.Settings = new Settings();
			thing.Settings.Radius = 2;
			thing.Settings.Mass = mass;
			return thing;
		}

		[Fact]
		public void GravityPushesEachThingAndItMovesByItsVelocity()
		{
			ThingBase a = Thing(0, 0, 1);
			ThingBase b = Thing(10, 0, 3);
			Gravity gravity = new Gravity();
			gravity.Things = new object[] { a, b };
			gravity.Angle = (float) (Math.PI / 2);
			gravity.Magnitude = 1;
			gravity.MoveInternal();
			// Half the push (Elastic 0.5) moves the position, all of it goes to the velocity.
			Assert.Equal(0.5f, a.PosY, 3);
			Assert.Equal(1f, b.VelY, 3);
			a.MoveInternal();
			Assert.Equal(1.5f, a.PosY, 3);
		}

		[Fact]
		public void CollisionPushesOverlappingThingsApartByMass()
		{
			// Radii 2 and 2 at distance 3 overlap by 1; the lighter thing takes 3/4 of the push.
			ThingBase light = Thing(0, 0, 1);
			ThingBase heavy = Thing(3, 0, 3);
			CollideEachOther collide = new CollideEachOther();
			collide.Things = new object[] { light, heavy };
			collide.MoveInternal();
			Assert.Equal(-0.375f, light.PosX, 3);
			Assert.Equal(-0.75f, light.VelX, 3);
			Assert.Equal(3.125f, heavy.PosX, 3);
			Assert.Equal(0.25f, heavy.VelX, 3);
			// Things that share one Settings never collide.
			ThingBase other = Thing(3, 0, 1);
			other.Settings = light.Settings;
			collide.Things = new object[] { light, other };
			float before = other.PosX;
			collide.MoveInternal();
			Assert.Equal(before, other.PosX);
		}

		[Fact]
		public void ThingsAtOneSpotAreNotPushedToNaN()
		{
			// Two things spawned at one spot have no direction to be pushed apart along.
			ThingBase a = Thing(1, 1, 1);
			ThingBase b = Thing(1, 1, 2);
			CollideEachOther collide = new CollideEachOther();
			collide.Things = new object[] { a, b };
			collide.MoveInternal();
			Assert.Equal(1f, a.PosX);
			Assert.Equal(1f, b.PosY);
		}

		[Fact]
		public void MomentumSpaceKeepsACellTheSecondStepLeavesAlone()
		{
			// One unit beside a high border cell moves right in the first step; the second step
			// moves nothing, so the cell it left stays empty.
			MomentumSpace space = new MomentumSpace(4, 3);
			space.P = new float[4, 3];
			space.P[0, 1] = 3;
			space.P[1, 1] = 1;
			space.SP = (float[,])space.P.Clone();
			space.Move();
			Assert.Equal(1f, space.P[2, 1]);
			space.Move();
			Assert.Equal(0f, space.P[1, 1]);
			Assert.Equal(1f, space.P[2, 1]);
		}
	}
}
