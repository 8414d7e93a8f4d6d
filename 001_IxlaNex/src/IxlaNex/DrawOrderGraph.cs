/*
 * Keeps the order in which stickman figures are drawn and picked, as a base order plus operations
 * stamped with a time. The base DrawOrderState is a tree of DrawItems headed by an unnamed
 * sentinel. Figures form the top-level chain, each figure's containers are its children, and a
 * figure moved into a container becomes that container's child. Each Draw, SelectDoc or
 * PrepareDrawing call copies the base, replays each operation whose time is at or before the
 * current frame, and walks the result, raising DrawStickman or SelectStickman in order. Containers
 * call back into DrawEmpty and SelectEmpty, which use the state, camera and frame stored by that
 * last call to handle the figures nested in them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
    /**
     * DrawOrderGraph <p>
     * 이 그래프를 여러번 copy해서 사용한다.
     * @see IxlaNex.DrawOrderGraph.DrawOrderState <br>
     *   DrawOrderState를 Copy해서 사용.
     * @see IxlaNex.DrawOrderGraph.MoveOperation <br>
     *   MoveOperation들을 순서대로 DrawOrderState에 수행.
     * @see IxlaNex.DrawOrderGraph.DrawItem <br>
     *   draw시에는 DrawOrderState의 First에 위치한 DrawItem을 기준으로 triversal하며 그림.
     */
    public class DrawOrderGraph
    {
        /**현재 DrawOrderGraph에 사용중인 Base DrawOrderState */
        private DrawOrderState m_base = new DrawOrderState();

        /**DrawOrderGraph의 Copy를 생성한다.
          * @return  DrawOrderGraph
          */
        public DrawOrderGraph Copy(StickmanDocument newDoc)
        {
            // The copy gets its own DrawOrderState, but the MoveOperation objects are shared by
            // reference with this graph, so changing an operation's properties affects both
            // graphs.
            DrawOrderGraph graph = new DrawOrderGraph();

            graph.m_base = m_base.Copy();
            graph.m_moveOperations.AddRange(m_moveOperations);

            /**새 문서의 figure들로 복사본의 containerbelongs 정보를 갱신 */
            String[] figNames = newDoc.GetFigures();
            // The copy starts with an empty container table and no subscriptions. Refreshing each
            // figure of the new document subscribes that document's containers to the copy and
            // rebuilds the figure's subtree in the copied base.
            for (int i = 0; i < figNames.Length; i++)
            {
                StickmanListItem item = newDoc.GetStickmanListItem(figNames[i]);
                graph.RefreshContainerBelongs(item.Name, item.Doc);
            }
            return graph;
        }
        /**DrawOrder를 그리기 위한 event */
        public event DrawStickmanEventHandler           DrawStickman;
        /**DrawOrder와 picking하기 위한 event */
        public event SelectStickmanEventHandler         SelectStickman;
        /**인피니티 캔버스 그리기 위한 event */
        public event DrawInfinityCanvasEventHandler     DrawInfinityCanvas;

        /**형제끼리의 draw순서를 결정하는 delegate*/
        public delegate void DrawStickmanEventHandler(object sender, DrawItemEventArgs evt);
        /**형제끼리의 picking순서를 결정하는 delegate*/
        public delegate void SelectStickmanEventHandler(object sender, SelectItemEventArgs evt);
        /**인피니티 캔버스를 그릴 때의 delegate*/
        public delegate void DrawInfinityCanvasEventHandler(String pathKey, IGraphics graphics);

        /**형제끼리의 draw순서를 결정하는 EventArgs*/
        public class DrawItemEventArgs
        {
            private String m_name;
            private IGraphics m_graphics;
            private float m_frame;

            public String Name      { get { return m_name; } }
            public IGraphics Graphics  { get { return m_graphics; } }
            public float Frame        { get { return m_frame; } }

            public DrawItemEventArgs(String name, float frame, IGraphics graphics)
            {
                m_name = name;
                m_graphics = graphics;
                m_frame = frame;
            }
        }
        /**형제끼리의 picking순서를 결정하는 EventArgs*/
        public class SelectItemEventArgs
        {
            private String m_name;
            private float m_frame;
            private PointF m_selectPosition;

            public String Name { get { return m_name; } }
            public float Frame { get { return m_frame; } }
            /// <summary>
            /// Starts false. A SelectStickman handler sets it when the point hits the named figure,
            /// and the code that raised the event reads it back after the handler returns.
            /// </summary>
            public bool IsHitted { get { return m_isHitted; } set { m_isHitted = value; } }
            public PointF SelectPosition { get { return m_selectPosition; } }

            private bool m_isHitted = false;
            public SelectItemEventArgs(String name, float frame, PointF selectPosition)
            {
                m_name = name;
                m_frame = frame;
                m_selectPosition = selectPosition;
            }
        }

        /**순서를 바꾸기 위한 Operation class
          * 이를 이용해서 DrawOrderState를 변경시킨다.
         */
        public class MoveOperation
        {
            /**앞으로, 뒤로 */
            public enum MOVE_TYPE
            {
                BEFORE,
                AFTER
            }

            /// <summary>
            /// Frame at which the operation takes effect. Each operation whose Time is at or before
            /// the requested frame is replayed, in list order.
            /// </summary>
            private int m_time;
            private MOVE_TYPE m_moveType;
            /// <summary>
            /// Item names the node being moved. Relation names either a figure or a container path
            /// of the form figure\\tag, and the presence of a backslash decides whether AFTER
            /// inserts as a sibling or as a first child.
            /// </summary>
            private String m_item;
            private String m_relation;

            public MOVE_TYPE MoveType { get { return m_moveType; } set { m_moveType = value; } }
            public int Time { get { return m_time; } set { m_time = value; } }
            public String Item { get { return m_item; } set { m_item = value; } }
            public String Relation { get { return m_relation; } set { m_relation = value; } }

            /**특정 상태 state에서 수행될 필요가 있는지 확인한다.
             * @param   state   수행여부를 체크할 DrawOrderState.
             * @return  수행이 필요없으면 true, 필요하면 false.
             */
            public bool Conflicts(DrawOrderState state)
            {
                // The item name must be a key of state.Items, because the result is read from that
                // item's subtree.
                DrawItem item = (DrawItem)state.Items[m_item];
                DrawItem relation = (DrawItem)state.Items[m_relation];

                // True when Relation lies anywhere below Item, for example when Relation is one of
                // Item's own containers or a figure nested inside one of them.
                if (item.Contains(m_relation))
                    return true;
                return false;
            }

            /**m_time에서의 Operation과 state가 모순되지 않는지 확인
             */
            public bool IsTrue(DrawOrderState state)
            {
                bool result = false;

                DrawItem item = (DrawItem)state.Items[m_item];
                DrawItem relation = (DrawItem)state.Items[m_relation];

                // When the relation name is not in the state the operation cannot hold, so the
                // result is false. result itself is returned only for a move type other than
                // BEFORE or AFTER.
                if (relation != null)
                {
                    if(m_moveType == MOVE_TYPE.BEFORE)
                    {
                        // BEFORE holds when item is the node linked directly in front of relation.
                        // That covers a preceding sibling and also, when relation is a first
                        // child, its parent.
                        if ((DrawItem)relation.Previous == item)
                            return true;
                        else
                            return false;
                    }
                    else if(m_moveType == MOVE_TYPE.AFTER)
                    {
                        // A relation without a backslash is a figure, so AFTER holds only when
                        // item is its very next sibling.
                        if (m_relation.IndexOf('\\') == -1)
                            if ((DrawItem)item.Previous == relation)
                                return true;
                            else
                                return false;
                        else
                        {
                            // For a container relation, walk back through item's siblings to the
                            // first node of the chain, the one its Previous holds as Child. That
                            // node's Previous owns the chain, and AFTER holds when the owner is
                            // the container, so item may sit anywhere in the container's child
                            // list.
                            DrawItem parent = item;
                            while(!Object.ReferenceEquals(parent.Previous.Child, parent))
                            {
                                parent = parent.Previous;
                                // Reaching the sentinel, whose Previous is null, means item is in
                                // the top-level chain and inside no container.
                                if (parent.Previous == null)
                                    return false;
                            }

                            if (Object.ReferenceEquals(parent.Previous, relation))
                                return true;
                            else
                                return false;
                        }
                    }
                }
                else
                    return false;

                return result;
            }

            /**생성자*/
            public MoveOperation(int time, MOVE_TYPE moveType, String item, String relation)
            {
                m_time = time;
                m_moveType = moveType;
                m_item = item;
                m_relation = relation;
            }
        }

        /**모션에 따라 변경되는 order graph자료
         *
         *  @see   DrawOrderGraph.DrawItem과 연계해서 쓰인다.
         */
        public class DrawOrderState
        {
            /** DrawOrderState안을 traverse하려면 first의 next로 시작한다. */
            public DrawItem First { get { return m_first; } set { m_first = value; } }
            /// <summary>
            /// Maps names (figures and figure\\tag container paths) to nodes. Move operations and
            /// the container callbacks find nodes only through this table.
            /// </summary>
            public Hashtable Items { get { return m_items; } set { m_items = value; } }

            /**MoveOperation에 따라 DrawOrderState를 변경시킨다.
             *
             *  object에 대한 움직임을 수행해서 DrawOrderState를 변경한다.
             *
             *  @param            operation   소모할 움직임 정보.
             *  @exception        m_relation에 대한 붙어있는 객체가 없을때는 excpetion.
             *
             *  @see   DrawOrderGraph.DrawItem과 연계해서 쓰인다.
             */
            public void PerformMoveOperation(MoveOperation operation)
            {
                // Item must be present. A missing relation is reported with an exception before
                // any link changes, so the state is left as it was.
                DrawItem item = (DrawItem)m_items[operation.Item];
                DrawItem relation = (DrawItem)m_items[operation.Relation];

                if (relation == null)
                    throw new Exception("Missing Container: " + operation.Relation);

                // 외각선을 찾기 위해서 한번 상태를 바꿔준다.
                if (item.Child != null && item.Child.Contains(relation.Name))
                {
                    // Moving an item next to something nested inside it would link a node under
                    // itself, so the nested part is first lifted out and put in item's place. A
                    // relation without a backslash is a figure nested in one of item's containers:
                    // it is unlinked from its chain and spliced into the slot item occupies.
                    if (relation.Name.IndexOf("\\") == -1)
                    {
                        // Previous is a parent when this node is that parent's first child, and a
                        // sibling otherwise. The incoming link that pointed here is redirected to
                        // match.
                        if (Object.ReferenceEquals(relation.Previous.Child, relation))
                            relation.Previous.Child = relation.Next;
                        else
                            relation.Previous.Next = relation.Next;
                        if (relation.Next != null)
                            relation.Next.Previous = relation.Previous;

                        // relation takes over item's incoming link and item's Next. item's own
                        // links are rewritten by the insertion below.
                        if (Object.ReferenceEquals(item.Previous.Child, item))
                            item.Previous.Child = relation;
                        else
                            item.Previous.Next = relation;

                        relation.Previous = item.Previous;
                        relation.Next = item.Next;
                        if (item.Next != null)
                            item.Next.Previous = relation;
                    }
                    else
                    {
                        // For a container relation the node to lift out is the figure that owns
                        // it. For example, with relation bob\\hand inside item, bob is unlinked
                        // and put in item's place.
                        DrawItem node0 = relation;
                        while (Object.ReferenceEquals(node0.Previous.Child, node0) == false)
                            node0 = node0.Previous;
                        // This steps from the first child found by the walk above to the node
                        // that owns its sibling chain, which is the node spliced here.
                        node0 = node0.Previous;

                        if (Object.ReferenceEquals(node0.Previous.Child, node0))
                            node0.Previous.Child = node0.Next;
                        else
                            node0.Previous.Next = node0.Next;
                        if (node0.Next != null)
                            node0.Next.Previous = node0.Previous;
                        // node0 takes over the item's incoming link, whether that link is a
                        // parent's Child or a sibling's Next.
                        if (Object.ReferenceEquals(item.Previous.Child, item))
                            item.Previous.Child = node0;
                        else
                            item.Previous.Next = node0;

                        node0.Previous = item.Previous;
                        node0.Next = item.Next;
                        if (item.Next != null)
                            item.Next.Previous = node0;
                    }
                }
                else
                {
                    // Plain detach: item is unlinked from its chain, with the sentinel or a parent
                    // at the head of each chain. Its own Previous and Next keep their old values
                    // until the insertion below overwrites them.
                    if (item.Previous != null)
                    {
                        // as child
                        if (Object.ReferenceEquals(item.Previous.Child, item))
                            item.Previous.Child = item.Next;
                        // as sibling
                        else
                            item.Previous.Next = item.Next;
                    }
                    if (item.Next != null)
                        item.Next.Previous = item.Previous;
                }


                // after 옵션일때
                if (operation.MoveType == MoveOperation.MOVE_TYPE.AFTER)
                {
                    // sibling
                    if (relation.Name.IndexOf('\\') == -1)
                    {
                        // AFTER a figure inserts item right behind relation in the same chain. For
                        // example, moving A after B in first→A→B→C first detaches A to give
                        // first→B→C, then gives first→B→A→C.
                        if (relation.Next != null)
                            relation.Next.Previous = item;

                        item.Next = relation.Next;
                        item.Previous = relation;
                        relation.Next = item;
                    }
                    // child
                    else
                    {
                        // AFTER a container makes item its first child and pushes the existing
                        // children back. IsTrue accepts any position in that child list.
                        if (relation.Child != null)
                            relation.Child.Previous = item;

                        item.Next = relation.Child;
                        relation.Child = item;
                        item.Previous = relation;
                    }
                    return;
                }
                // before 옵션일때
                else if (operation.MoveType == MoveOperation.MOVE_TYPE.BEFORE)
                {
                    // BEFORE takes over relation's incoming link from its parent or preceding
                    // sibling, and it does not distinguish figures from containers.
                    if (relation.Previous != null)
                    {
                        // as child
                        if (Object.ReferenceEquals(relation.Previous.Child, relation))
                            relation.Previous.Child = item;
                        // as sibling
                        else
                            relation.Previous.Next = item;
                    }

                    item.Previous = relation.Previous;
                    item.Next = relation;
                    relation.Previous = item;
                }
            }

            /**MoveOperation들에 따라 DrawOrderState를 변경시킨다.
             *
             *  @param  moveOperations  수행할 MoveOperation들.
             *  @param  startTime       이 시간부터 endTime까지의 MoveOperation만 수행한다.
             */
            public void PerformMoveOperations(ArrayList moveOperations, int startTime, int endTime)
            {
                // Applies operations in list order, which AddOperation keeps sorted by Time. Both
                // bounds are inclusive, so (0, 12) replays each operation at times 0 through 12.
                foreach (MoveOperation op in moveOperations)
                    if (op.Time >= startTime && op.Time <= endTime)
                        PerformMoveOperation(op);
            }

            /**특정 item을 추가한다.
             *
             * @param item 추가할 DrawItem
             */
            public void AddDrawItem(DrawItem item)
            {
                // Hashtable.Add throws ArgumentException when the figure's name is already a key.
                // Descendant names that already exist are skipped instead.
                m_items.Add(item.Name, item);
                AddDrawItemChild(item.Child);
                // FindLast returns the sentinel when the state is empty, so the first figure added
                // hangs directly off First. item.Next is left as given.
                DrawItem first = FindLast();
                first.Next = item;
                item.Previous = first;
            }

            /**특정 item의 자신과 모든 child들을 추가한다.
             *
             * @param item 추가할 DrawItem
             */
            private void AddDrawItemChild(DrawItem child)
            {
                // Registers the whole sibling chain that starts at child and recurses into each
                // node's children.
                while (child != null)
                {
                    if (!m_items.Contains(child.Name))
                        m_items.Add(child.Name, child);
                    DrawItem childOfChild = child.Child;
                    if (childOfChild != null)
                        AddDrawItemChild(childOfChild);

                    child = child.Next;
                }
            }
            /**특정 이름을 가진 item의 index를 찾는다.
             *  실제 draw되는 index
             * @param name 찾을 DrawItem의 Name
             * @return  해당 아이템의 실제 draw index.
             */
            public int IndexOf(String name)
            {
                // Depth-first walk from the sentinel, which takes index 0. Next is pushed before
                // Child, so a node's children are counted before its later siblings. For
                // first→A(A\\c)→B, A is 1, A\\c is 2 and B is 3. An unknown name returns the
                // number of nodes visited, sentinel included.
                Stack stack = new Stack();
                stack.Push(m_first);
                int index = 0;
                while (stack.Count > 0)
                {
                    DrawItem item = (DrawItem)stack.Pop();
                    if (item.Name == name)
                        return index;

                    if (item.Next != null)
                        stack.Push(item.Next);
                    if (item.Child != null)
                        stack.Push(item.Child);
                    index++;
                }
                return index;
            }
            /**맨 뒤의 아이템을 찾는다.
             * @return DrawItem
             */
            public DrawItem FindLast()
            {
                // Follows only the top-level Next chain. With no figures it returns the sentinel.
                DrawItem last = m_first;
                for (; last.Next != null; last = last.Next)
                    ;
                return last;
            }

            /**DrawOrderState를 복사한다
             *  각 MoveOperation의 속성이 바뀔때마다 gui에 반영해야 되고
             *  pickup도 해야하므로 RenewOrder함수에서 Current state를 쓰지 않는다.
             * @return DrawOrderState
             */
            public DrawOrderState Copy()
            {
                // Only nodes reachable from First are copied, and Items is rebuilt from them, so
                // entries of m_items that are not linked into the tree do not carry over.
                DrawOrderState copy = new DrawOrderState();
                copy.m_items = new Hashtable(m_items.Count);

                // The sentinel is not copied. The copy's own sentinel heads the rebuilt top-level
                // chain.
                DrawItem curSrc = m_first.Next;
                DrawItem prev = copy.m_first;
                while (curSrc != null)
                {
                    DrawItem curDest = CopyDrawItem(curSrc, copy);
                    curDest.Previous = prev;
                    prev.Next = curDest;
                    prev = curDest;

                    curSrc = curSrc.Next;
                }
                return copy;
            }

            /**DrawItem의 모든 하위 struct를 포함한 copy를 생성한다.
             * @return DrawItem.
             */
            private DrawItem CopyDrawItem(DrawItem item, DrawOrderState newDrawOrderState)
            {
                // When a name occurs more than once in the tree, Items keeps the first copy met in
                // this walk.
                DrawItem itemCopy = new DrawItem(item.Name, null);

                if (!newDrawOrderState.m_items.Contains(item.Name))
                    newDrawOrderState.m_items.Add(item.Name, itemCopy);

                // child
                if (item.Child != null)
                {
                    DrawItem child = item.Child, prev = null;
                    while (child != null)
                    {
                        DrawItem childCopy = CopyDrawItem(child, newDrawOrderState);

                        // The first child links back to the copy as its parent, and later children
                        // link to the previous sibling, which matches how Previous is read
                        // everywhere else.
                        if (itemCopy.Child == null)
                        {
                            itemCopy.Child = childCopy;
                            childCopy.Previous = itemCopy;
                        }
                        else
                        {
                            childCopy.Previous = prev;
                            prev.Next = childCopy;
                        }

                        prev = childCopy;
                        child = child.Next;
                    }
                }
                return itemCopy; // item copy
            }

            /// <summary>
            /// Unnamed sentinel. It is never drawn or picked, and top-level traversal starts at its
            /// Next.
            /// </summary>
            private DrawItem m_first = new DrawItem(null, null);
            private Hashtable m_items = new Hashtable();
        }

        /// <summary>
        /// A node of the order tree. Child is the first child, Next is the following sibling, and
        /// Previous is either the preceding sibling or, for a first child, the parent.
        /// </summary>
        public class DrawItem
        {
            private String m_name;
            private DrawItem m_child, m_previous, m_next;

            public String Name { get { return m_name; } set { m_name = value; } }
            public DrawItem Child { get { return m_child; } set { m_child = value; } }
            public DrawItem Previous { get { return m_previous; } set { m_previous = value; } }
            public DrawItem Next { get { return m_next; } set { m_next = value; } }

            /// <summary>
            /// This overload needs a non-null child, because it sets the child's back link without
            /// checking for null.
            /// </summary>
            public DrawItem(String name, DrawItem child, DrawItem previous, DrawItem next)
            {
                m_name = name;
                m_child = child;
                m_child.m_previous = this;
                m_previous = previous;
                m_next = next;
            }
            /// <summary>
            /// Searches all descendants recursively, but not this node itself.
            /// </summary>
            public bool Contains(String name)
            {
                for (DrawItem child = m_child; child != null; child = child.Next)
                {
                    if (child.Name == name)
                        return true;
                    if (child.Contains(name))
                        return true;
                }
                return false;
            }
            /// <summary>
            /// Looks only at direct children and matches exact names such as figure\\tag.
            /// </summary>
            public DrawItem GetChild(String name)
            {
                for (DrawItem child = m_child; child != null; child = child.Next)
                    if (child.Name == name)
                        return child;
                return null;
            }
            /** child노드의 항목들을 반환한다.
             * @return DrawItem[]
             */
            public DrawItem[] GetChildren()
            {
                DrawItem child = m_child;
                ArrayList res = new ArrayList();
                while (child != null)
                {
                    res.Add(child);
                    child = child.Next;
                }
                DrawItem[] array = new DrawItem[res.Count];
                res.CopyTo(array, 0);
                return array;
            }
            /** Parent노드를 반환한다.
             * @return DrawItem
             */
            public DrawItem GetParent()
            {
                // Steps back over preceding siblings until reaching a node that its Previous holds
                // as Child, and that Previous is the parent. A top-level figure walks back to the
                // sentinel, whose Previous is null, so it gets null.
                DrawItem parent = this;
                while (parent.m_previous != null && Object.ReferenceEquals(parent.m_previous.m_child, parent) == false)
                    parent = parent.m_previous;
                return parent.m_previous;
            }
            /** 맨 뒤에 있는 형제 노드를 반환한다.
             * @return DrawItem
             */
            public DrawItem GetLast()
            {
                DrawItem last = this;
                while (last.m_next != null)
                    last = last.m_next;
                return last;
            }

            public DrawItem(String name, DrawItem child)
            {
                m_name = name;
                m_child = child;
                if (child != null)
                    m_child.m_previous = this;
            }
        }

        /// <summary>
        /// Camera, state and frame stored by the last Draw, SelectDoc or PrepareDrawing call.
        /// DrawEmpty and SelectEmpty read them, so those callbacks depend on such a call having
        /// run.
        /// </summary>
        private System.Drawing.Drawing2D.Matrix         m_currentCamera;
        private DrawOrderState      m_currentState;
        private DrawItem            m_currentDrawItem;
        private float                 m_currentFrame;

        /**먼저 그려지도록 리스트에서 위치한 MoveOperation들 */
        private ArrayList           m_moveOperations = new ArrayList();
        /** SelectItem()을 위해 쓰이는 변수 */
        private String              m_selectItem;
        /// <summary>
        /// Stored by SelectDoc so that SelectEmpty can pass the same point to nested figures.
        /// </summary>
        private PointF              m_selectPosition;

        // key : MatrixDrawOperation, value : Parent+ChildName
        private Hashtable           m_containerBelongs = new Hashtable();

        /**현재 DrawOrderGraph에 사용중인 Base DrawOrderState */
        public DrawOrderState Base { get { return m_base; } set { m_base = value; } }

        /**m_moveOperations을 소팅해서 얻는 데이타 */
        public ArrayList MoveOperations { get { return m_moveOperations; } set { m_moveOperations = value; } }

        /** 필요없는 MoveOperations을 m_base의 state를 가지고 판단해서 vector로 반환. */
        public IxlaNex.DrawOrderGraph.MoveOperation[] GetUnecessaryMoveOperations()
        {
            // m_base를 수정하지 않기 위해 여기에 현재 그래프를 복사.
            DrawOrderState checkState = m_base.Copy();
            // Works on a copy so m_base is not changed, and replays the operations in list order
            // whatever their time.
            ArrayList uOpList = m_moveOperations;
            ArrayList unecessaryOp = new ArrayList();

            for (int i = 0; i < uOpList.Count; i++)
            {
                MoveOperation op = (MoveOperation)uOpList[i];
                // An operation that already holds in the state would change nothing, so it is
                // listed as unnecessary.
                if (op.IsTrue(checkState))
                {
                    unecessaryOp.Add(op);
                }
                else
                {
                    // Applying the operation and comparing draw indices finds a move that changes
                    // nothing visible. In that case, earlier operations with the same time that no
                    // longer hold after the move are listed too, and the same operation can be
                    // listed more than once across iterations.
                    int originalIndex = checkState.IndexOf(op.Item);
                    checkState.PerformMoveOperation(op);
                    int newIndex = checkState.IndexOf(op.Item);

                    if (originalIndex == newIndex)
                    {
                        // op 이전에 있던 같은 시간의 MoveOperations 중 맞지 않는 것을 리스트에 넣는다.
                        for (int j = 0; j < i; j++)
                        {
                            MoveOperation eachOp = (MoveOperation)uOpList[j];
                            if (eachOp.Time == op.Time && !eachOp.IsTrue(checkState))
                                unecessaryOp.Add(eachOp);
                        }
                    }
                }
            }
            MoveOperation[] resultArray = new MoveOperation[unecessaryOp.Count];
            unecessaryOp.CopyTo(resultArray, 0);
            return resultArray;
        }

        /**containers를 가지고 DrawItem graph를 만든다
         * @param name  doc의 이름
         * @param containers  overlay를 포함한 모든 containers.
         */
        public DrawItem CreateDrawItemByContainers(String name, MatrixDrawOperation[] containers)
        {
            // Builds a flat sibling chain of container nodes named name\\tag in array order,
            // keeping only the first of repeated paths. For example, name bob with tags arm, leg,
            // arm gives bob\\arm→bob\\leg. An empty array returns null.
            DrawItem first = null, prev = null;
            String containerName = null;
            Hashtable pervAppearItem = new Hashtable();
            for (int i = 0; i < containers.Length; i++)
            {
                DrawItem prevToSend = null;
                if (prev != null)
                    prevToSend = prev;

                containerName = name + "\\" + containers[i].Tag.Name;
                if (pervAppearItem.Contains(containerName) == false)
                {
                    pervAppearItem.Add(containerName, containerName);
                    prev = new DrawItem(containerName, null);
                    prev.Previous = prevToSend;
                    if (prevToSend != null)
                        prevToSend.Next = prev;

                    if (first == null)
                        first = prev;
                }
            }
            return first;
        }

        /** doc 에 대해 현재 그래프의 containerBelongs정보를 갱신
         * The program must refresh container information whenever QuarinoDocument was changed
         * @param name stickman name.
         * @param doc  stickman doc.
         */
        public void RefreshContainerBelongs(String name, QuarinoDocument doc)
        {
            // Before anything changes, each registered container of this figure that is absent
            // from the document is checked. If a move operation still uses its path as Relation,
            // the method throws and leaves the graph and subscriptions as they were.
            MatrixDrawOperation[] containers = doc.GetContainers();

            // 컨테이너를 삭제했을 경우 예외처리
            foreach (DictionaryEntry de in m_containerBelongs)
            {
                String path = (String)de.Value;
                MatrixDrawOperation container = (MatrixDrawOperation)de.Key;
                if (path.StartsWith(name + "\\"))
                {
                    bool check = false;
                    for (int i = 0; i < containers.Length; i++)
                    {
                        if (path.Equals(name + "\\" + containers[i].Tag.Name))
                        {
                            check = true;
                            break;
                        }
                    }
                    if (!check)
                    {
                        // search old containers for checking.
                        foreach (MoveOperation op in m_moveOperations)
                            if (op.Relation.Equals(path))
                                throw new Exception("Missing container: " + path);
                    }
                }
            }

            // The new subtree holds only container nodes, whatever hung below the old ones.
            DrawItem newGraph = CreateDrawItemByContainers(name, containers);
            DrawItem stickmanGraph = new DrawItem(name, newGraph);

            m_base.Items[stickmanGraph.Name] = stickmanGraph;

            // Only the top-level chain is searched, and the new node takes over the old node's
            // neighbours. If no top-level node has this name, only the Items entry changes.
            for (DrawItem child = m_base.First.Next; child != null; child = child.Next)
                if (child.Name == name)
                {
                    child.Previous.Next = stickmanGraph;
                    if (child.Next != null)
                        child.Next.Previous = stickmanGraph;
                    stickmanGraph.Previous = child.Previous;
                    stickmanGraph.Next = child.Next;
                    break;
                }

            // clear drawempty event & link container & parentchild.
            ArrayList deleteList = new ArrayList();
            // Entries are collected first and removed in a second loop, because a Hashtable cannot
            // be modified while it is being enumerated.
            foreach (DictionaryEntry de in m_containerBelongs)
            {
                String path = (String)de.Value;
                if (path.StartsWith(name + "\\"))
                    deleteList.Add(de.Key);
            }
            foreach (MatrixDrawOperation matDrawOp in deleteList)
            {
                // Removing a newly created delegate works because delegates for the same method
                // and target compare equal.
                matDrawOp.DrawEmpty -= new MatrixDrawOperation.DrawEmptyEventHandler(DrawEmpty);
                matDrawOp.SelectEmpty -= new MatrixDrawOperation.SelectEmptyEventHandler(SelectEmpty);
                m_containerBelongs.Remove(matDrawOp);
            }
            foreach (MatrixDrawOperation matDrawOp in containers)
            {
                String path = name + "\\" + matDrawOp.Tag.Name;
                m_containerBelongs.Add(matDrawOp, path);
                // Current containers are registered and subscribed again after the old entries and
                // handlers were dropped.
                matDrawOp.DrawEmpty += DrawEmpty;
                matDrawOp.SelectEmpty += SelectEmpty;

                // 컨테이너가 기존의 그래프에 있었을 경우. 만약 이렇게 하지 않으면 하위그래프들의 연결이 끊기기 때문에
                if (m_base.Items.Contains(path))
                {
                    // Items entries for container paths that already existed are pointed at the
                    // new child nodes, so lookups reach the rebuilt subtree. Paths new to this
                    // figure are not added to Items here.
                    DrawOrderGraph.DrawItem newKeyInfo = stickmanGraph.GetChild(path);
                    m_base.Items[path] = newKeyInfo;
                }
            }
        }

        /** Add stickman into current graph
         * @param name stickman name.
         * @param doc  stickman doc.
         */
        public void AddStickman(String name, QuarinoDocument doc)
        {
            /** Containers of stickman doc for adding container infomation into hash table */
            MatrixDrawOperation[] containers = doc.GetContainers();

            for (int i = 0; i < containers.Length; i++)
            {
                // A container that is already registered keeps its path and is not subscribed a
                // second time.
                if (!this.m_containerBelongs.Contains(containers[i]))
                {
                    this.m_containerBelongs.Add(containers[i], name + "\\" + containers[i].Tag.Name);

                    containers[i].DrawEmpty += new MatrixDrawOperation.DrawEmptyEventHandler(DrawEmpty);
                    containers[i].SelectEmpty += new MatrixDrawOperation.SelectEmptyEventHandler(SelectEmpty);

                }
            }
            // Builds the figure node with its containers as children and appends it to the end of
            // the top-level chain, so a new figure is drawn after the existing ones.
            DrawItem newGraph = CreateDrawItemByContainers(name, containers);
            DrawItem stickmanGraph = new DrawItem(name, newGraph);
            m_base.AddDrawItem(stickmanGraph);
        }

        /** Remove stickman from current graph
         * @param name stickman name.
         */
        public void RemoveStickman(String name)
        {
            // Unsubscribes this figure's containers and drops their Items entries. The container
            // table itself is pruned afterwards, because a Hashtable cannot change while it is
            // being enumerated.
            ArrayList deletedContainerDrawOp = new ArrayList();
            foreach (DictionaryEntry de in m_containerBelongs)
            {
                String path = (String)de.Value;
                MatrixDrawOperation container = (MatrixDrawOperation)de.Key;
                if (path.StartsWith(name + "\\"))
                {
                    container.DrawEmpty -= new MatrixDrawOperation.DrawEmptyEventHandler(DrawEmpty);
                    container.SelectEmpty -= new MatrixDrawOperation.SelectEmptyEventHandler(SelectEmpty);
                    deletedContainerDrawOp.Add(container);
                    m_base.Items.Remove(path);
                }
            }
            foreach (MatrixDrawOperation matDrawOp in deletedContainerDrawOp)
                m_containerBelongs.Remove(matDrawOp);

            // Unlinks the figure from the top-level chain only. The node's own links are left
            // unchanged.
            for (DrawItem child = m_base.First.Next; child != null; child = child.Next)
            {
                if (child.Name == name)
                {
                    child.Previous.Next = child.Next;
                    if (child.Next != null)
                        child.Next.Previous = child.Previous;
                    child = null;
                    break;
                }
            }
            m_base.Items.Remove(name);

            /** 지운 stickman과 관련된 상대적인 연결을 시간 트랙에서 청소해 준다 */
            {
                // Walks backwards so RemoveAt does not shift entries still to be checked.
                // Operations that move this figure, or that place something relative to it or to
                // one of its containers, are dropped; with name bob, Relation bob\\arm is removed.
                for (int i = m_moveOperations.Count - 1; i >= 0; i--)
                {
                    MoveOperation op = (MoveOperation)m_moveOperations[i];
                    if (op.Item == name || op.Relation == name || op.Relation.StartsWith(name + "\\"))
                        m_moveOperations.RemoveAt(i);
                }
            }
        }


        /** 객체를 그림. */
        public void DrawEmpty(Object sender, IxlaNex.MatrixDrawOperation.DrawEmptyEventArgs evt)
        {
            // Nothing is drawn until Draw or PrepareDrawing has built a current state.
            if (m_currentState == null)
                return;

            // Draw 순서를 결정한다.
            String parent = (String)m_containerBelongs[sender];
            // sender is the container raising the event. Its path locates the container node,
            // whose children are the figures placed in it by move operations.
            DrawItem graph = (DrawItem)m_currentState.Items[parent];

            // The canvas callback gets the container path before any nested figure is drawn.
            if (DrawInfinityCanvas != null)
                DrawInfinityCanvas.Invoke(parent, evt.Graphics);

            for (DrawItem type = graph.Child; type != null; type = type.Next)
            {
                // Each nested figure starts from a fresh copy of the stored camera, so a transform
                // changed by one handler does not carry into the next, and the stored matrix is
                // never handed out.
                evt.Graphics.SetTransform(this, m_currentCamera.Clone());
                if (DrawStickman != null)
                    DrawStickman(this, new DrawItemEventArgs(type.Name, m_currentFrame, evt.Graphics));

            }
        }

        public void SelectEmpty(Object sender, IxlaNex.MatrixDrawOperation.SelectEmptyEventArgs evt)
        {
            String parent = (String)m_containerBelongs[sender];
            // There is no null check on the current state here, so SelectDoc or a drawing call
            // must have run first.
            DrawItem graph = (DrawItem)m_currentState.Items[parent];

            // Select 순서를 결정한다.
            for (DrawItem type = graph.Child; type != null; type = type.Next)
            {
                SelectItemEventArgs selectItemEvt = new SelectItemEventArgs(type.Name, m_currentFrame, m_selectPosition);
                if (SelectStickman != null)
                    SelectStickman(this, selectItemEvt);
                // Every child is tested. The last hit in child order, which is the child drawn
                // last, becomes the selected name, and the container reports the hit to its
                // caller.
                if (selectItemEvt.IsHitted)
                {
                    m_selectItem = type.Name;
                    evt.IsHitted = true;
                }
            }
        }

        /** viewport에 그림을 그리기전에 전처리함.
         *  continue를 누르기 위해 모든 container에 event가 걸렸는지 체크해야 함.
         */
        public void PrepareDrawing(IGraphics renderInfo, int currentTime)
        {
            // Stores the camera, frame and replayed state without drawing, for container callbacks
            // that run outside Draw.
            m_currentCamera = renderInfo.GetTransform(this);
            m_currentFrame  = currentTime;
            m_currentState  = m_base.Copy();
            m_currentState.PerformMoveOperations(m_moveOperations, 0, currentTime);
        }

        /** viewport에 연결된 그래프를 그림 */
        public void Draw(IGraphics renderInfo, float currentTime)
        {
            // lock(this) serialises Draw and SelectDoc on this graph, because both overwrite the
            // shared current state.
            lock(this)
            {
                m_currentCamera = renderInfo.GetTransform(this);
                m_currentFrame  = currentTime;

                // 객체를 그리기 전에 MoveOperation을 적용해서 그림 순서를 바꾼다.
                m_currentState = m_base.Copy();
                // The float frame is truncated to an int, so at 12.7 only operations with Time of
                // 12 or less are replayed. The state is rebuilt from the base on every call.
                m_currentState.PerformMoveOperations(m_moveOperations, 0, (int)currentTime);

                // Top-level figures are raised in chain order, so a figure later in the chain is
                // drawn after those before it. The camera is reset before each figure.
                for (DrawItem type = m_currentState.First.Next; type != null; type = type.Next)
                {
                    m_currentDrawItem = type;

                    renderInfo.SetTransform(this, m_currentCamera.Clone());
                    if (DrawStickman != null)
                        DrawStickman(this, new DrawItemEventArgs(type.Name, currentTime, renderInfo));
                }
                // Restore camera transform.
                renderInfo.SetTransform(this, m_currentCamera.Clone());
            }
        }

        /** selectPosition의 선택된 항목을 구함.
         *
         * @param selectPosition 선택된 곳의 포인트.
         * @return 선택된 listview의 name
         */
        public String SelectDoc(int currentTime, PointF selectPosition)
        {
            m_selectItem = null;
            // The point is kept in a field so that SelectEmpty, called by containers during the
            // walk, can test nested figures against it.
            m_selectPosition = selectPosition;

            lock (this)
            {
                m_currentFrame = currentTime;

                // 객체를 그리기 전에 MoveOperation을 적용해서 그림 순서를 바꾼다.
                m_currentState = m_base.Copy();
                m_currentState.PerformMoveOperations(m_moveOperations, 0, currentTime);

                // Each top-level figure is tested in draw order and the later assignment wins, so
                // a figure drawn later takes precedence. SelectEmpty may also set m_selectItem to
                // a nested figure while a handler runs.
                for (DrawItem type = m_currentState.First.Next; type != null; type = type.Next)
                {
                    m_currentDrawItem = type;

                    if (SelectStickman != null)
                    {
                        SelectItemEventArgs evt =
                            new SelectItemEventArgs(type.Name, currentTime, selectPosition);

                        SelectStickman(this, evt);
                        if (evt.IsHitted)
                            m_selectItem = evt.Name;
                    }
                }
            }

            // Null when nothing was hit.
            return m_selectItem;
        }

        /**MoveOperation을 time 순서에 맞게 추가함.
         * @param operation 추가할 MoveOperation.
         */
        public void AddOperation(MoveOperation operation)
        {
            // Inserts before the first operation with a strictly greater Time, so operations with
            // equal times keep the order they were added in. For example, times 0,5,5,10 plus a
            // new 5 give 0,5,5,5 (the new one),10.
            int size = m_moveOperations.Count;
            for (int i = 0; i < size; i++)
            {
                DrawOrderGraph.MoveOperation e = (DrawOrderGraph.MoveOperation)m_moveOperations[i];
                if (e.Time > operation.Time)
                {
                    m_moveOperations.Insert(i, operation);
                    return;
                }
            }
            m_moveOperations.Add(operation);
        }
    }
}
