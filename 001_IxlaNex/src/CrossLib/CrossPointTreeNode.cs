/*
 * A four-way search tree over CrossPoint integer keys: each node splits the plane around its point
 * into Left, Top, Right and Bottom regions whose edge rules put every other key in exactly one of
 * them. FindByPos follows the same rules and returns null when the key is absent.
 */
namespace CrossLib
{
	/// <summary>
	/// Summary description for CrossPointTreeNode.
	/// </summary>
	// Used in the postProcessing binary search 
	public class CrossPointTreeNode
	{
		public CrossPoint Point;
		public CrossPointTreeNode Left=null;
		public CrossPointTreeNode Right=null;
		public CrossPointTreeNode Top=null;
		public CrossPointTreeNode Bottom=null;

		public CrossPointTreeNode(CrossPoint point)
		{
			Point=point;
		}

		public void Insert(CrossPointTreeNode node)
		{
			// A key equal to this node's matches no branch and is dropped, so the first point
			// inserted for a key is the one found. Example: from (5,5), (3,5) goes Left and (5,2)
			// goes Top.
			if(node.Point.X<Point.X && node.Point.Y<=Point.Y) 
			{
				if(Left==null)
					Left=node;
				else 
					Left.Insert(node);
			}
			else if(node.Point.X>=Point.X && node.Point.Y<Point.Y) 
			{
				if(Top==null)
					Top=node;
				else 
					Top.Insert(node);
			}
			else if(node.Point.X>Point.X && node.Point.Y>=Point.Y) 
			{
				if(Right==null)
					Right=node;
				else 
					Right.Insert(node);
			}
			else if(node.Point.X<=Point.X && node.Point.Y>Point.Y) 
			{
				if(Bottom==null)
					Bottom=node;
				else 
					Bottom.Insert(node);
			}
		}

		public CrossPoint FindByPos(int x, int y)
		{
			if(Point.X==x && Point.Y==y)
			{
				return Point;
			}

			if(x<Point.X && y<=Point.Y) 
			{
				if(Left==null)
					return null;
				else 
					return Left.FindByPos(x, y);
			}
			else if(x>=Point.X && y<Point.Y) 
			{
				if(Top==null)
					return null;
				else 
					return Top.FindByPos(x, y);
			}
			else if(x>Point.X && y>=Point.Y) 
			{
				if(Right==null)
					return null;
				else 
					return Right.FindByPos(x, y);
			}
			else if(x<=Point.X && y>Point.Y) 
			{
				if(Bottom==null)
					return null;
				else 
					return Bottom.FindByPos(x, y);
			}

			return null;
		}
	}
}
