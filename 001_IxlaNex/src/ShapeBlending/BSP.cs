using System.Collections;
using System.Windows.Forms;
using AntiGrain;

namespace ShapeBlending
{
	/// <summary>
	/// la class BSP est une binary space partition, c'est trié pour faciliter le rendu des plans selon des angles différents
	/// </summary>
	public class BSP
	{
		public delegate void BSPHandler(BSPTree t); //la fonction de traitement est donc appelée avec le noeud comme unique argument
		public const double EPS = 1e-4; //précision de calcul

		/// <summary>
		/// fonction de découpe des triangles
		/// </summary>
		/// <param name="tri"></param>
		/// <param name="plane"></param>
		/// <param name="front"></param>
		/// <param name="back"></param>
		public void SplitPoly(Triangle tri,Plane plane,ArrayList front,ArrayList back)
		{

			// Walks the edges V2→V0, V0→V1, V1→V2; start is the previous vertex, end the current
			// one.
			Vector3f start;	//point le plus à l'avant du triangle
			Vector3f end;		//deuxième point le plus à l'avant du triangle
			Vector3f dir;		//direction du dernier point qui n'est pas "start"
			// Parameter along dir where the edge meets the plane, from 0 at start to 1 at end.
			float t;			//lorsque l'on projette un vecteur unitaire sur le plan on obtiendra une longueur

			//listes de points obtenus par l'intersection avec le plan
			ArrayList pframe = new ArrayList();
			ArrayList nframe = new ArrayList();

			start = tri.V[2];
			float dist_s2e = plane.DistToPlane(start);

			//pour chaque point du triangle
			for( int i = 0; i <= 2; ++i ) 
			{
				end = tri.V[i];
				float dist_e2s = plane.DistToPlane(end);

				// Points within EPS of the plane count as on it and go to both sides, which avoids
				// slivers from near-zero crossings.
				if( dist_e2s > EPS )
				{
					if( dist_s2e < -EPS )
					{
                        dir = end - start;
                        // The denominator is non-zero here because start and end lie strictly on
                        // opposite sides beyond EPS.
                        t = -plane.DistToPlane(start) / plane.Normal.DotProduct(dir);

                        // The crossing point belongs to both halves so the two pieces share the
                        // cut edge.
                        pframe.Add(start + dir * t);
                        nframe.Add(start + dir * t);
					}
					pframe.Add( end );
				}
				else if( dist_e2s < -EPS )
				{
					if( dist_s2e > EPS )
					{
                        dir = end - start;
                        t = -plane.DistToPlane(start) / plane.Normal.DotProduct(dir);

                        pframe.Add(start + dir * t);
                        nframe.Add(start + dir * t);
                    }
					nframe.Add( end );
				}
				else
				{
					pframe.Add( end );
					nframe.Add( end );
				}

				start = end;
				dist_s2e = dist_e2s;
			}

			Triangle tri1,tri2;

			// A straddling triangle yields 3 points on one side and 4 on the other; the quad is
			// fanned into triangles (0,1,2) and (2,3,0). Vertex order follows the original
			// winding.
			if( pframe.Count == 4 )
			{
                tri1 = new Triangle();
                // Pieces keep the source material.
                tri1.M = tri.M;
                tri1.V = new Vector3f[3] {
                         (Vector3f) pframe[0],
                         (Vector3f) pframe[1],
                         (Vector3f) pframe[2]};
                
                front.Add( tri1 );

                tri2 = new Triangle();
                tri2.M = tri.M;
                tri2.V = new Vector3f[3] {
                         (Vector3f) pframe[2],
                         (Vector3f) pframe[3],
                         (Vector3f) pframe[0]};
                front.Add(tri2);
			}
			else if( pframe.Count == 3 )
			{
                 tri1 = new Triangle();
                 tri1.M = tri.M;
                 tri1.V = new Vector3f[3] {
                         (Vector3f) pframe[0],
                         (Vector3f) pframe[1],
                         (Vector3f) pframe[2]};
                front.Add(tri1);
			}

			if( nframe.Count == 4 )
			{
                tri1 = new Triangle();
                tri1.M = tri.M;
                tri1.V = new Vector3f[3] {
                         (Vector3f) nframe[0],
                         (Vector3f) nframe[1],
                         (Vector3f) nframe[2]};
                back.Add(tri1);
                tri2 = new Triangle();
                tri2.M = tri.M;
                tri2.V = new Vector3f[3] {
                         (Vector3f) nframe[2],
                         (Vector3f) nframe[3],
                         (Vector3f) nframe[0]};
                back.Add(tri2);
			}
			else if( nframe.Count == 3 )
			{
				tri1 = new Triangle();
                tri1.M = tri.M;
                tri1.V = new Vector3f[3] {
                         (Vector3f) nframe[0],
                         (Vector3f) nframe[1],
                         (Vector3f) nframe[2]};
				back.Add(tri1);
			}
		}

		/// <summary>
		/// renvoi un noeud à partir de deux noeud enfants et un plans
		/// </summary>
		/// <param name="front"></param>
		/// <param name="t"></param>
		/// <param name="back"></param>
		/// <returns></returns>
		public BSPTree CombineTree(BSPTree front, Triangle t, BSPTree back) 
		{
			BSPTree tree = new BSPTree();

			tree.Splitter = t;
			tree.LChild = front;
			tree.RChild = back;

			return tree;
		}

		/// <summary>
		/// reçoit deux triangles et les classes en fonction de leur position réciproque
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public int InFrontOf(Triangle p1,Triangle p2) 
		{
			int count1,count2;

			// Classification is against p2's plane; p1 is in front only if all three vertices have
			// distance ≥ 0.
			Plane plane = Plane.FromPoints(p2.V[0], p2.V[1], p2.V[2]);
			
			count1=0;
			count2=0;
			for( int i=0;i<=2;++i ) 
			{
				float dist=plane.DistToPlane(p1.V[i]);
				// No EPS here, so a vertex exactly on the plane counts as in front, while
				// SplitPoly uses a tolerance; a triangle returning 0 may still produce only one
				// piece.
				if( dist<0 )
					count2++;
				else
					count1++;
			}

			// 1 = wholly in front, -1 = wholly behind, 0 = straddles or mixes, which triggers a
			// split.
			if( count1 == 3 ) return 1;
			else if( count2 == 3 ) return -1;

			return 0;
		}

		/// <summary>
		/// génère un arbre depuis une liste de triangles
		/// </summary>
		/// <param name="trilist"></param>
		/// <returns></returns>
		public BSPTree BuildBSP(ArrayList trilist) 
		{		
			int tricnt = trilist.Count;

			//la liste est vide
			if (tricnt == 0)
				return null;

            //utilisées pour classer les triangles selon la position du premier
            ArrayList front = new ArrayList();
			ArrayList back = new ArrayList();

			// The first triangle is always the splitter; the input order therefore shapes the
			// tree.
			Triangle root = (Triangle) trilist[0];

			//si un seul c'est déjà un noeud terminal...
			if (tricnt == 1) 
				return CombineTree(null, root, null);
 
			//on classe chaque triangle par rapport au plan du premier
			for (int i = 1; i < tricnt; ++i) 
			{
				//position réciproque du plan 
				int result = InFrontOf(
					(Triangle) trilist[i],
					root);

				//devant
				if (result > 0)
					front.Add(trilist[i]);
				else if (result < 0) 
					back.Add(trilist[i]);
				else //découpe en deux
					SplitPoly(
						(Triangle) trilist[i],
						Plane.FromPoints(root.V[0],root.V[1],root.V[2]),
						front,
						back);
			}

			// Recursion depth grows with the number of triangles on the longest branch, and splits
			// can add triangles at each level.
			return CombineTree(
				BuildBSP(front), 
				root, 
				BuildBSP(back));
		}

		public void BSPTraverse(Vector3f p,BSPTree tree,BSPHandler handler)
		{
			if( tree != null)
			{	
				Vector3f point_pos = tree.Splitter.V[0];//on prend le premier point, peut importe
                // Order depends on the side of the splitter plane the viewpoint lies on; the far
                // subtree is visited first, then the node itself, then the near subtree.
                if (Plane.FromPoints(point_pos, tree.Splitter.V[1], tree.Splitter.V[2]).DistToPlane(p) < 0)
                {
                    BSPTraverse(p, tree.LChild, handler);
                    handler(tree);
                    BSPTraverse(p, tree.RChild, handler);
                }
                else
                {
                    BSPTraverse(p, tree.RChild, handler);
                    handler(tree);
                    BSPTraverse(p, tree.LChild, handler);
                }
			}
		}

        /// <summary>
        /// Pre-order: node, then front, then back.
        /// </summary>
        public void AddTrianglesToList(BSPTree tree, ArrayList list)
        {
            if (tree != null)
            {
                list.Add(tree.Splitter);
                AddTrianglesToList(tree.LChild, list);
                AddTrianglesToList(tree.RChild, list);
            }
        }

        public class BSPTree
		{
			public Triangle Splitter;
			public BSPTree LChild;
			public BSPTree RChild;
		}
	}
}
