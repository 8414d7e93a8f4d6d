/*
 * Keeps the tree of tutorials in a Stickman documentation file held in an OdbLib object database.
 * Each tutorial's content lives in its own record, and the tree of ids and titles is serialized
 * into record 1. Load opens the database and rebuilds the tree through ReadStructure. The editing
 * methods change only the in-memory tree, while tutorial content is committed at once through its
 * own transaction. Close writes the tree back unless the file is read-only, and every member that
 * touches m_odb needs Load to have run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OdbLib;

namespace Documentation
{
    /// <summary>
    /// This class implements a document for Stickman documentation files.
    /// </summary>
    public class DocumentationDocument
    {
        /// <summary>
        /// Stored as the first int of the structure record; ReadStructure compares a file's value
        /// against it to detect newer files.
        /// </summary>
        public const int VERSION = 1;

        #region documentation node

        /// <summary>
        /// One entry of the tree; Id is the oid of the tutorial's record, and the root keeps -1
        /// because WriteStructure starts from its children.
        /// </summary>
        public class TutorialNode
        {
            private string m_title;
            private int m_id = -1;
            public int Id
            {
                get { return m_id; }
                set { m_id = value; }
            }
            public string Title
            {
                get { return m_title; }
                set { m_title = value; }
            }
            /// <summary>
            /// List order is the order the children are shown, written and moved in.
            /// </summary>
            private System.Collections.ArrayList m_subNodes = new System.Collections.ArrayList();

            public void AddNode(TutorialNode node)
            {
                m_subNodes.Add(node);
            }

            /// <summary>
            /// Returns a fresh array, so callers such as FindParent and WriteStructure can iterate
            /// it without touching the list itself.
            /// </summary>
            public TutorialNode[] GetNodes()
            {
                TutorialNode[] nodes = new TutorialNode[m_subNodes.Count];
                m_subNodes.CopyTo(nodes, 0);
                return nodes;
            }

            public void Clear()
            {
                m_subNodes.Clear();
            }

            /// <summary>
            /// Removes the first entry equal to the node, here by reference, and does nothing if
            /// the node is absent.
            /// </summary>
            public void RemoveNode(TutorialNode node)
            {
                m_subNodes.Remove(node);
            }

            public int IndexOf(TutorialNode node)
            {
                return m_subNodes.IndexOf(node);
            }

            public void Insert(int index, TutorialNode node)
            {
                m_subNodes.Insert(index, node);
            }

            public int NodeCount
            {
                get { return m_subNodes.Count; }
            }
        }

        #endregion

        /// <summary>
        /// Null until Load; IsConnectedToFile tests exactly this.
        /// </summary>
        OdbLib.ODB m_odb;
        private TutorialNode m_root = new TutorialNode();
        /// <summary>
        /// Set by ReadStructure when the file's version exceeds VERSION, and makes WriteStructure
        /// return without writing.
        /// </summary>
        private bool m_newerVersion = false;

        /// <summary>
        /// File-dialog filter in the "description|pattern" form.
        /// </summary>
        public static string FILTER = "Stickman Documentation (*.stdoc)|*.stdoc";


        public DocumentationDocument()
        {
        }

        public TutorialNode RootNode
        {
            get { return m_root; }
        }

        /// <summary>
        /// readOnly goes to the ODB and later decides whether Close writes the tree back.
        /// </summary>
        public void Load(string filename, bool readOnly)
        {
            OdbLib.ODB odb = new OdbLib.ODB(readOnly);
            odb.Open(filename);

            m_odb = odb;

            ReadStructure();

        }

        public void Close()
        {
            // Tree edits reach the file only through WriteStructure, so they are saved here before
            // the database closes.
            if (!m_odb.ReadOnly)
                WriteStructure();
            m_odb.Close();
        }

        // Oid 1 contails the documentation structure

        public void ReadStructure()
        {
            // A non-empty file is expected to hold the structure record at oid 1. An empty file
            // reserves oid 1 first, so GetNewOID never gives that id to a tutorial. A file whose
            // stored version is newer than VERSION loads with an empty tree and is not written back.
            m_newerVersion = false;
            if (!m_odb.IsEmpty)
            {
                m_root.Clear();

                const int docStructureOid = 1;

                byte[] data = m_odb.Read(docStructureOid);
                MemoryStream stream = new MemoryStream(data);
                BinaryReader r = new BinaryReader(stream);

                int version = r.ReadInt32();
                m_newerVersion = version > VERSION;

                // For a newer version nothing more is read, so the root stays empty after Clear.
                if (version <= VERSION)
                {
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++)
                        ReadTutorialNode(m_root, r);
                }

                r.Close();
            }
            else
                m_odb.Reserve(1);
        }


        /// <summary>
        /// Reads one node in preorder: int id, length-prefixed title, child count, then each child
        /// the same way. Root holding A (id 2) with child B (id 3) is stored as 1, 1, 2, "A", 1, 3,
        /// "B", 0.
        /// </summary>
        private void ReadTutorialNode(TutorialNode parent, BinaryReader r)
        {
            int id = r.ReadInt32();
            string title = r.ReadString();
            TutorialNode node = new TutorialNode();
            node.Id = id;
            node.Title = title;
            parent.AddNode(node);
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
                ReadTutorialNode(node, r);
        }

        /// <summary>
        /// Rewrites the whole tree into oid 1 on every call, in the same layout ReadStructure
        /// parses, unless the file holds a structure of a newer version. Zero top-level nodes are
        /// written as a count of 0.
        /// </summary>
        public void WriteStructure()
        {
            if (m_newerVersion)
                return;
            const int docStructureOid = 1;
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(VERSION);
            TutorialNode[] nodes = m_root.GetNodes();
            w.Write(nodes.Length);

            foreach (TutorialNode node in nodes)
                WriteTutorialNode(node, w);

            w.Flush();

            // ToArray copies the whole buffer whatever the stream position, so no rewind is
            // needed.
            byte[] debug = stream.ToArray();

            m_odb.Write(docStructureOid, debug);
            w.Close();
        }

        private void WriteTutorialNode(TutorialNode node, BinaryWriter w)
        {
            w.Write(node.Id);
            w.Write(node.Title);
            TutorialNode[] nodes = node.GetNodes();
            w.Write(nodes.Length);
            foreach (TutorialNode subnode in nodes)
                WriteTutorialNode(subnode, w);
        }


        /// <summary>
        /// The node is appended as the parent's last child under a new oid, and the tutorial is
        /// saved under that oid at once; the tree itself is saved only by WriteStructure.
        /// </summary>
        public void AddTutorial( Tutorial tutorial, TutorialNode parent )
        {
            TutorialNode node = new TutorialNode();
            node.Id = m_odb.GetNewOID();
            node.Title = tutorial.Title;
            parent.AddNode( node );

            Transaction t = CreateTransaction();
            tutorial.SaveToOdb(node.Id, t);
            t.Commit();
        }

        public void UpdateTutorial(Tutorial tutorial, TutorialNode node)
        {
            // The title is also kept in the node because the tree stores titles, so listing needs
            // no tutorial reads.
            node.Title = tutorial.Title;
            Transaction t = CreateTransaction();
            tutorial.SaveToOdb(node.Id, t);
            t.Commit();
        }

        public bool IsConnectedToFile
        {
            get { return (m_odb != null); }
        }

        public Tutorial GetTutorial(TutorialNode node)
        {
            // The title comes from the node and the rest from the tutorial's record.
            Tutorial tutorial = new Tutorial();
            tutorial.Title = node.Title;
            Transaction t = CreateTransaction();
            tutorial.ReadFromOdb( node.Id, t );
            t.Commit();
            return tutorial;
        }


        /// <summary>
        /// Depth-first search by reference; returns null when the node is not under parent,
        /// including when node is the root itself.
        /// </summary>
        private TutorialNode FindParent(TutorialNode node, TutorialNode parent)
        {
            TutorialNode[] nodes = parent.GetNodes();
            foreach (TutorialNode n in nodes)
            {
                if (n == node)
                    return parent;
                TutorialNode p = FindParent(node, n);
                if (p != null)
                    return p;
            }
            return null;
        }

        public void DeleteTutorial(TutorialNode node)
        {
            // Reads the tutorial first so its own DeleteFromOdb can act on it; the node is then
            // detached together with any children it has.
            Tutorial tutorial = GetTutorial(node);
            Transaction t = CreateTransaction();
            tutorial.DeleteFromOdb(node.Id, t);
            t.Commit();
            TutorialNode parent = FindParent(node, m_root);
            parent.RemoveNode(node);
        }

        public bool CanMoveUp(TutorialNode node)
        {
            TutorialNode parent = FindParent(node, m_root);
            int index = parent.IndexOf(node);
            // Index 0 means the node is already its parent's first child.
            if (index == 0)
                return false;
            return true;
        }

        public void MoveUp(TutorialNode node)
        {
            TutorialNode parent = FindParent(node, m_root);
            int index = parent.IndexOf(node);
            // Remove then insert one place earlier: [A,B,C] moving C (index 2) gives [A,B] then
            // [A,C,B].
            if (index > 0)
            {
                parent.RemoveNode(node);
                parent.Insert(index-1, node);
            }
        }

        public bool CanMoveDown(TutorialNode node)
        {
            TutorialNode parent = FindParent(node, m_root);
            int index = parent.IndexOf(node);
            if (index < parent.NodeCount - 1)
                return true;
            return false;
        }

        public void MoveDown(TutorialNode node)
        {
            TutorialNode parent = FindParent(node, m_root);
            int index = parent.IndexOf(node);
            // [A,B,C] moving B (index 1) gives [A,C] then inserting at 2 gives [A,C,B].
            if (index < parent.NodeCount - 1)
            {
                parent.RemoveNode(node);
                parent.Insert(index+1, node);
            }
        }

        public bool CanUnparent(TutorialNode node)
        {
            TutorialNode parent = FindParent(node, m_root);
            // Top-level nodes already sit under the root and have no grandparent to move into.
            if (parent == m_root)
                return false;
            return true;
        }

        /// <summary>
        /// Places the node directly after its former parent in the grandparent: root [P,Q] with P
        /// holding X becomes [P,X,Q].
        /// </summary>
        public void Unparent(TutorialNode node)
        {
            TutorialNode parent = FindParent(node, m_root);
            if (parent != m_root)
            {
                TutorialNode grandparent = FindParent(parent, m_root);
                parent.RemoveNode(node);
                int index = grandparent.IndexOf(parent);
                grandparent.Insert(index+1, node);
            }
        }

        /// <summary>
        /// insertIndex is counted before removal, so within the same parent a later target shifts
        /// down by one: [A,B,C,D] moving A to 3 removes it to [B,C,D], insertIndex becomes 2,
        /// giving [B,C,A,D].
        /// </summary>
        public void Move(TutorialNode node, TutorialNode oldParent, TutorialNode newParent, int insertIndex)
        {
            int index = oldParent.IndexOf(node);
            oldParent.RemoveNode(node);
            if (oldParent == newParent)
            {
                if (insertIndex > index)
                    insertIndex--;
            }
            newParent.Insert(insertIndex, node);

        }

        public Transaction CreateTransaction()
        {
            // Each call makes a new transaction on the open database; callers commit it
            // themselves.
            return new Transaction(m_odb);
        }

        public bool IsReadOnly
        {
            get { return m_odb.ReadOnly; }
        }
    }
}
