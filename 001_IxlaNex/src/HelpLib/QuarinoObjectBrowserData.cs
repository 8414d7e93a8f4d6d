namespace HelpLib
{
	/// <summary>
	/// The figure editor's reference: the elements, the layer nodes and the other node types, each
	/// with its actions nested under it.
	/// </summary>
	public class QuarinoObjectBrowserData : IObjectBrowserData
	{
		#region IObjectBrowserData Members

		public void ListTopics(ObjectBrowserForm form)
		{
			form.AddNode(new HelpTopic("Elements", "Elements\r\n" + HelpUtils.HEAD_LINE +
				"Elements draw shapes, borders, texts and images.\r\n"));
			form.StartAddSubNodes();
			ElementsHelpTopics.AddElementsTopics(form);
			form.EndAddSubNodes();

			form.AddNode(new HelpTopic("Layers", "Layers\r\n" + HelpUtils.HEAD_LINE +
				"Layer nodes change how the sub nodes attached to them are drawn.\r\n"));
			form.StartAddSubNodes();
			LayersHelpTopics.AddNodesTopics(form);
			form.EndAddSubNodes();

			form.AddNode(new HelpTopic("Misc", "Misc\r\n" + HelpUtils.HEAD_LINE +
				"Points, bones, pens, brushes, colors, numbers and the other nodes.\r\n"));
			form.StartAddSubNodes();
			MiscHelpTopics.AddMiscTopics(form);
			form.EndAddSubNodes();
		}

		#endregion
	}
}
