namespace ImageLib
{
	public partial class ImageEffects
	{
		/// <summary>
		/// The window of group ids over the rows being scanned.
		/// </summary>
		private partial class GroupBuffer
		{
			/// <summary>
			/// Points every cell that holds the group id oldId at newId, when two groups merge, and
			/// moves ids above oldId down by one, as oldId leaves the list. newId must already use
			/// the numbering after the removal.
			/// </summary>
			public void Replace(int oldId, int newId)
			{
				for (int x = 0; x < w; x++)
				{
					for (int y = 0; y < h; y++)
					{
						if (mask[x, y] == oldId)
							mask[x, y] = newId;
						else if (mask[x, y] > oldId)
							mask[x, y]--;
					}
				}
			}
		}
	}
}
