/*
 * Checks the documentation store end to end: tutorials are added under tree nodes of a
 * DocumentationDocument, closed, then reopened from the same file, while the lower tests write raw
 * byte records by object id through ODB and Transaction. Each test makes its own randomly named
 * temporary file and deletes it at the end, so the tests share no state.
 */
using System.IO;
using Documentation;
using OdbLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>The documentation file (.stdoc): tutorials stored in the object database.</summary>
	public class DocumentationTests
	{
		[Fact]
		public void TutorialsSaveAndOpenBackInTheirTree()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".stdoc");
			DocumentationDocument doc = new DocumentationDocument();
			// The false flag opens the file writable; the reopen below passes true and expects
			// IsReadOnly.
			doc.Load(file, false);
			Tutorial first = new Tutorial();
			first.Title = "Drawing";
			Tutorial.Slide slide = new Tutorial.Slide();
			slide.Text = "Draw a line.";
			first.AddSlide(slide);
			doc.AddTutorial(first, doc.RootNode);
			Tutorial second = new Tutorial();
			second.Title = "Lines";
			// Node 0 under the root is the one just made for first, so Lines is stored as its
			// child, giving the two-level tree checked after reopening.
			doc.AddTutorial(second, doc.RootNode.GetNodes()[0]);
			doc.Close();

			DocumentationDocument reopened = new DocumentationDocument();
			reopened.Load(file, true);
			DocumentationDocument.TutorialNode node = reopened.RootNode.GetNodes()[0];
			Assert.Equal("Drawing", node.Title);
			Assert.Equal("Lines", node.GetNodes()[0].Title);
			Tutorial read = reopened.GetTutorial(node);
			Assert.Equal("Draw a line.", read.SlideAt(0).Text);
			Assert.True(reopened.IsReadOnly);
			reopened.Close();
			File.Delete(file);
		}

		[Fact]
		public void ASlideWithoutTextKeepsItsAnimation()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".stdoc");
			DocumentationDocument doc = new DocumentationDocument();
			doc.Load(file, false);
			Tutorial tutorial = new Tutorial();
			Tutorial.Slide slide = new Tutorial.Slide();
			// A text of one space reads back as an empty string, yet the AnimationOID of 7 is
			// kept.
			slide.Text = " ";
			slide.AnimationOID = 7;
			tutorial.AddSlide(slide);
			doc.AddTutorial(tutorial, doc.RootNode);

			Tutorial read = doc.GetTutorial(doc.RootNode.GetNodes()[0]);
			Assert.Equal("", read.SlideAt(0).Text);
			Assert.Equal(7, read.SlideAt(0).AnimationOID);
			doc.Close();
			File.Delete(file);
		}

		[Fact]
		public void AStructureOfANewerVersionIsNotOverwritten()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".stdoc");
			// Record 1 gets a leading byte one above DocumentationDocument.VERSION, then filler
			// bytes.
			byte[] newer = new byte[] { DocumentationDocument.VERSION + 1, 0, 0, 0, 7, 7 };
			ODB odb = new ODB(false);
			odb.Open(file);
			odb.Write(1, newer);
			odb.Close();

			DocumentationDocument doc = new DocumentationDocument();
			doc.Load(file, false);
			// The record is not read as a tree, and the raw read below shows its bytes were not
			// replaced.
			Assert.Empty(doc.RootNode.GetNodes());
			doc.Close();

			ODB reopened = new ODB(true);
			reopened.Open(file);
			Assert.Equal(newer, reopened.Read(1));
			reopened.Close();
			File.Delete(file);
		}

		[Fact]
		public void RolledBackChangesNeverReachTheFile()
		{
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".stdoc");
			ODB odb = new ODB(false);
			odb.Open(file);
			Transaction kept = new Transaction(odb);
			kept.Write(2, new byte[] { 1, 2 });
			kept.Commit();
			Transaction dropped = new Transaction(odb);
			// These changes are visible to this transaction's own Read, but the rollback keeps
			// none of them.
			dropped.Write(2, new byte[] { 9 });
			dropped.Delete(3);
			Assert.Equal(new byte[] { 9 }, dropped.Read(2));
			dropped.Rollback();
			Transaction deleting = new Transaction(odb);
			deleting.Delete(2);
			Assert.Throws<IOException>(() => deleting.Read(2));
			odb.Close();

			ODB reopened = new ODB(true);
			reopened.Open(file);
			Assert.Equal(new byte[] { 1, 2 }, reopened.Read(2));
			Assert.Equal(3, reopened.GetNewOID());
			// Only the committed bytes survive, and an ODB built with true refuses writes.
			Assert.Throws<IOException>(() => reopened.Write(4, new byte[0]));
			reopened.Close();
			File.Delete(file);
		}
	}
}
