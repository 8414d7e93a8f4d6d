/*
 * Shows a figure draw order in two views and turns button clicks and drags into draw-order
 * changes. The list box lists the top-level chain of the graph's base state. The tree is built
 * from the state that results from running the graph's move operations up to the current time.
 * RefreshData must run before any handler, because it supplies m_app, the graph and the time those
 * handlers read. The list-box buttons only raise MoveStartItems with computed operations for a
 * listener to apply. The animate buttons add one timed operation to the graph themselves, record
 * an undo entry and ask the app to refresh.
 */
namespace IxlaNex
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing;
  using System.Runtime.CompilerServices;
  using System.Windows.Forms;

  public class DrawOrderGraphControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Graph passed to the last RefreshData call. It is null until then; AfterSelect checks for
    /// null, but the animate buttons dereference it directly.
    /// </summary>
    private DrawOrderGraph m_currentDrawOrderGraph = null;
    /// <summary>
    /// Set on a left press over the tree while a node is selected. The next MouseMove consumes it
    /// to start exactly one drag, and MouseUp clears it so a plain click never drags.
    /// </summary>
    private bool m_mouseDown = false;
    /// <summary>
    /// Cleared while RefreshData rebuilds the tree, so clearing and re-adding nodes skips the
    /// highlighting logic in drawOrderTreeView_AfterSelect.
    /// </summary>
    private bool m_raiseEvents = true;
    /// <summary>
    /// Time used both to replay move operations and to stamp the operations the animate buttons
    /// create.
    /// </summary>
    private int m_currentTime;
    private IStickman m_app;
    /// <summary>
    /// Maps each MenuItem in dragDropContextMenu to a "figure\container" string. It is cleared and
    /// refilled on every drop onto a figure node.
    /// </summary>
    private Hashtable m_dropContainers = new Hashtable();
    /// <summary>
    /// Name of the figure dragged in the pending context-menu drop, read later by
    /// containerMenuItem_Click.
    /// </summary>
    private string m_dropData = null;

    internal System.Windows.Forms.Label drawOrderLabel;
    internal System.Windows.Forms.Button moveLastButton;
    internal System.Windows.Forms.Button moveBackButton;
    internal System.Windows.Forms.Button moveFirstButton;
    internal System.Windows.Forms.TreeView drawOrderTreeView;
    internal System.Windows.Forms.Button moveForwardButton;
    internal System.Windows.Forms.ListBox drawOrderListBox;
    internal System.Windows.Forms.Label label1;
    private System.Windows.Forms.ToolTip tip;
    internal System.Windows.Forms.Button animateMoveBackButton;
    internal System.Windows.Forms.Button animateMoveForwardButton;
    private System.Windows.Forms.ContextMenu dragDropContextMenu;
    internal System.Windows.Forms.Button changeDrawOrderButton;
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Backing delegates for the three public events; each is null when nothing is subscribed, so
    /// every raise site tests for null first.
    /// </summary>
    private DrawOrderGraphControl.MoveStartItemsEventHandler m_moveStartItems;
    private DrawOrderGraphControl.ListTreeMouseDownEventHandler m_listTreeMouseDown;
    private DrawOrderGraphControl.ChangeDrawOrderClickedEventHandler m_changeDrawOrderClicked;

    /// <summary>
    /// InitializeComponent wires only some handlers; the constructor adds the rest. It also enables
    /// dropping on the tree, which DragOver and DragDrop need in order to fire.
    /// </summary>
    public DrawOrderGraphControl()
    {
      this.InitializeComponent();

      this.changeDrawOrderButton.Click += new EventHandler(this.changeDrawOrderButton_Click);
      this.drawOrderListBox.MouseDown += new MouseEventHandler(this.drawOrderListBox_MouseDown);
      this.drawOrderTreeView.AfterSelect += new TreeViewEventHandler(this.drawOrderTreeView_AfterSelect);
      this.drawOrderTreeView.MouseDown += new MouseEventHandler(this.drawOrderTreeView_MouseDown);
      this.moveBackButton.Click += new EventHandler(this.moveBackButton_Click);
      this.moveFirstButton.Click += new EventHandler(this.moveFirstButton_Click);
      this.moveForwardButton.Click += new EventHandler(this.moveForwardButton_Click);
      this.moveLastButton.Click += new EventHandler(this.moveLastButton_Click);

      this.tip.SetToolTip(this.moveForwardButton, Language.Quarino.MOVE_FORWARD);
      this.tip.SetToolTip(this.moveBackButton, Language.Quarino.MOVE_BACKWARD);
      this.tip.SetToolTip(this.moveFirstButton, Language.Stickman.MOVE_FIRST);
      this.tip.SetToolTip(this.moveLastButton, Language.Stickman.MOVE_LAST);

      tip.SetToolTip(this.animateMoveForwardButton, Language.Quarino.MOVE_FORWARD);
      tip.SetToolTip(this.animateMoveBackButton, Language.Quarino.MOVE_BACKWARD);

      this.drawOrderTreeView.AllowDrop = true;
    }

    #region Component Designer generated code
    /// <summary>
    /// The tooltip was created with this.components, so disposing the container also releases it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Layout stacks the "Display Order" label, the Change button, the tree (anchored on all sides)
    /// and the two animate buttons at the bottom. The list box, its four move buttons and
    /// drawOrderLabel start hidden, although RefreshData still fills the list box.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.drawOrderTreeView = new System.Windows.Forms.TreeView();
      this.drawOrderLabel = new System.Windows.Forms.Label();
      this.moveLastButton = new System.Windows.Forms.Button();
      this.moveBackButton = new System.Windows.Forms.Button();
      this.moveFirstButton = new System.Windows.Forms.Button();
      this.moveForwardButton = new System.Windows.Forms.Button();
      this.drawOrderListBox = new System.Windows.Forms.ListBox();
      this.changeDrawOrderButton = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.tip = new System.Windows.Forms.ToolTip(this.components);
      this.animateMoveBackButton = new System.Windows.Forms.Button();
      this.animateMoveForwardButton = new System.Windows.Forms.Button();
      this.dragDropContextMenu = new System.Windows.Forms.ContextMenu();
      this.SuspendLayout();
      // 
      // drawOrderTreeView
      // 
      this.drawOrderTreeView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.drawOrderTreeView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.drawOrderTreeView.ForeColor = System.Drawing.SystemColors.HotTrack;
      this.drawOrderTreeView.HideSelection = false;
      this.drawOrderTreeView.ImageIndex = -1;
      this.drawOrderTreeView.Indent = 14;
      this.drawOrderTreeView.ItemHeight = 14;
      this.drawOrderTreeView.Location = new System.Drawing.Point(0, 40);
      this.drawOrderTreeView.Name = "drawOrderTreeView";
      this.drawOrderTreeView.SelectedImageIndex = -1;
      this.drawOrderTreeView.ShowLines = false;
      this.drawOrderTreeView.Size = new System.Drawing.Size(160, 248);
      this.drawOrderTreeView.TabIndex = 0;
      this.drawOrderTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.drawOrderTreeView_MouseUp);
      this.drawOrderTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.drawOrderTreeView_DragOver);
      this.drawOrderTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.drawOrderTreeView_MouseMove);
      this.drawOrderTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.drawOrderTreeView_DragDrop);
      // 
      // drawOrderLabel
      // 
      this.drawOrderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.drawOrderLabel.BackColor = System.Drawing.Color.Black;
      this.drawOrderLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.drawOrderLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.drawOrderLabel.ForeColor = System.Drawing.Color.White;
      this.drawOrderLabel.Location = new System.Drawing.Point(0, 0);
      this.drawOrderLabel.Name = "drawOrderLabel";
      this.drawOrderLabel.Size = new System.Drawing.Size(160, 16);
      this.drawOrderLabel.TabIndex = 1;
      this.drawOrderLabel.Text = "Start Draw Order";
      this.drawOrderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.drawOrderLabel.Visible = false;
      // 
      // moveLastButton
      // 
      this.moveLastButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.moveLastButton.BackColor = System.Drawing.SystemColors.Control;
      this.moveLastButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.moveLastButton.Location = new System.Drawing.Point(128, 120);
      this.moveLastButton.Name = "moveLastButton";
      this.moveLastButton.Size = new System.Drawing.Size(32, 23);
      this.moveLastButton.TabIndex = 11;
      this.moveLastButton.Text = "--";
      this.moveLastButton.Visible = false;
      // 
      // moveBackButton
      // 
      this.moveBackButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.moveBackButton.BackColor = System.Drawing.SystemColors.Control;
      this.moveBackButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.moveBackButton.Location = new System.Drawing.Point(96, 120);
      this.moveBackButton.Name = "moveBackButton";
      this.moveBackButton.Size = new System.Drawing.Size(32, 23);
      this.moveBackButton.TabIndex = 10;
      this.moveBackButton.Text = "-";
      this.moveBackButton.Visible = false;
      // 
      // moveFirstButton
      // 
      this.moveFirstButton.BackColor = System.Drawing.SystemColors.Control;
      this.moveFirstButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.moveFirstButton.Location = new System.Drawing.Point(32, 120);
      this.moveFirstButton.Name = "moveFirstButton";
      this.moveFirstButton.Size = new System.Drawing.Size(32, 23);
      this.moveFirstButton.TabIndex = 9;
      this.moveFirstButton.Text = "++";
      this.moveFirstButton.Visible = false;
      // 
      // moveForwardButton
      // 
      this.moveForwardButton.BackColor = System.Drawing.SystemColors.Control;
      this.moveForwardButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.moveForwardButton.Location = new System.Drawing.Point(0, 120);
      this.moveForwardButton.Name = "moveForwardButton";
      this.moveForwardButton.Size = new System.Drawing.Size(32, 23);
      this.moveForwardButton.TabIndex = 8;
      this.moveForwardButton.Text = "+";
      this.moveForwardButton.Visible = false;
      // 
      // drawOrderListBox
      // 
      this.drawOrderListBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.drawOrderListBox.IntegralHeight = false;
      this.drawOrderListBox.Location = new System.Drawing.Point(0, 16);
      this.drawOrderListBox.Name = "drawOrderListBox";
      this.drawOrderListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.drawOrderListBox.Size = new System.Drawing.Size(160, 104);
      this.drawOrderListBox.TabIndex = 14;
      this.drawOrderListBox.Visible = false;
      // 
      // changeDrawOrderButton
      // 
      this.changeDrawOrderButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.changeDrawOrderButton.BackColor = System.Drawing.SystemColors.Control;
      this.changeDrawOrderButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.changeDrawOrderButton.Location = new System.Drawing.Point(0, 16);
      this.changeDrawOrderButton.Name = "changeDrawOrderButton";
      this.changeDrawOrderButton.Size = new System.Drawing.Size(160, 24);
      this.changeDrawOrderButton.TabIndex = 15;
      this.changeDrawOrderButton.Text = "Change";
      // 
      // label1
      // 
      this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.label1.BackColor = System.Drawing.Color.Black;
      this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label1.ForeColor = System.Drawing.Color.White;
      this.label1.Location = new System.Drawing.Point(0, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(160, 16);
      this.label1.TabIndex = 16;
      this.label1.Text = "Display Order";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // animateMoveBackButton
      // 
      this.animateMoveBackButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      this.animateMoveBackButton.BackColor = System.Drawing.SystemColors.Control;
      this.animateMoveBackButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.animateMoveBackButton.Location = new System.Drawing.Point(0, 288);
      this.animateMoveBackButton.Name = "animateMoveBackButton";
      this.animateMoveBackButton.Size = new System.Drawing.Size(80, 24);
      this.animateMoveBackButton.TabIndex = 19;
      this.animateMoveBackButton.Text = "Up";
      this.animateMoveBackButton.Click += new System.EventHandler(this.animateMoveBackButton_Click);
      // 
      // animateMoveForwardButton
      // 
      this.animateMoveForwardButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.animateMoveForwardButton.BackColor = System.Drawing.SystemColors.Control;
      this.animateMoveForwardButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.animateMoveForwardButton.Location = new System.Drawing.Point(80, 288);
      this.animateMoveForwardButton.Name = "animateMoveForwardButton";
      this.animateMoveForwardButton.Size = new System.Drawing.Size(80, 24);
      this.animateMoveForwardButton.TabIndex = 17;
      this.animateMoveForwardButton.Text = "Down";
      this.animateMoveForwardButton.Click += new System.EventHandler(this.animateMoveForwardButton_Click);
      // 
      // DrawOrderGraphControl
      // 
      this.Controls.Add(this.drawOrderTreeView);
      this.Controls.Add(this.animateMoveBackButton);
      this.Controls.Add(this.animateMoveForwardButton);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.changeDrawOrderButton);
      this.Controls.Add(this.drawOrderListBox);
      this.Controls.Add(this.moveLastButton);
      this.Controls.Add(this.moveBackButton);
      this.Controls.Add(this.moveFirstButton);
      this.Controls.Add(this.moveForwardButton);
      this.Controls.Add(this.drawOrderLabel);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Name = "DrawOrderGraphControl";
      this.Size = new System.Drawing.Size(160, 312);
      this.ResumeLayout(false);

    }
    #endregion

    #region Public Events 

    /// <summary>
    /// Synchronized accessors lock the control instance while a handler is added or removed.
    /// </summary>
    public event MoveStartItemsEventHandler MoveStartItems
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { m_moveStartItems += value; }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { m_moveStartItems -= value; }
    }
    
    public event ListTreeMouseDownEventHandler ListTreeMouseDown
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { m_listTreeMouseDown += value; }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { m_listTreeMouseDown -= value; }
    }

    public event ChangeDrawOrderClickedEventHandler ChangeDrawOrderClicked
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { m_changeDrawOrderClicked += value; }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { m_changeDrawOrderClicked -= value; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Rebuilds both views while keeping selections by name. List-box selections are restored by
    /// comparing item strings; the tree selection is restored by DrawItem Name, after the rebuild.
    /// </summary>
    public void RefreshData(IStickman app, DrawOrderGraph drawOrderGraph, int currentTime)
    {
      m_app = app;
      m_currentDrawOrderGraph = drawOrderGraph;
      drawOrderTreeView.BackColor = drawOrderListBox.BackColor;

      m_currentTime = currentTime;

      // The selected node's name must be saved before Nodes.Clear discards the node.
      string selectedNodeText = null;
      if (drawOrderTreeView.SelectedNode != null)
      {
        selectedNodeText = ((DrawOrderGraph.DrawItem) drawOrderTreeView.SelectedNode.Tag).Name;
      }

      // The selected items are copied to an array because Items.Clear empties SelectedItems.
      string[] selectedItems = new string[drawOrderListBox.SelectedItems.Count];
      drawOrderListBox.SelectedItems.CopyTo(selectedItems, 0);
      drawOrderListBox.BeginUpdate();
      drawOrderListBox.Items.Clear();
      int i = 0;
      // The walk starts at First.Next and follows only Next, so the entry at First and any
      // children never appear in the list box.
      for (DrawOrderGraph.DrawItem parent = drawOrderGraph.Base.First.Next; parent != null; parent = parent.Next)
      {
        drawOrderListBox.Items.Add(parent.Name);
        if (Array.IndexOf(selectedItems, parent.Name) != -1)
        {
          // i equals the index of the item just added, because items are appended in chain order.
          drawOrderListBox.SetSelected(i, true);
        }
        i++;
      }
      drawOrderListBox.EndUpdate();

      // The tree shows the state at currentTime. Copy is called on the base state and the graph's
      // operations are run on that result with the range 0 to currentTime.
      DrawOrderGraph.DrawOrderState quarinoDrawOrderCopy = drawOrderGraph.Base.Copy();
      quarinoDrawOrderCopy.PerformMoveOperations(drawOrderGraph.MoveOperations, 0, currentTime);

      drawOrderTreeView.BeginUpdate();
      m_raiseEvents = false;
      drawOrderTreeView.Nodes.Clear();
      for (DrawOrderGraph.DrawItem parent = quarinoDrawOrderCopy.First.Next; parent != null; parent = parent.Next)
      {
        this.AddDrawItem(parent, drawOrderTreeView.Nodes);
      }
      drawOrderTreeView.EndUpdate();
      m_raiseEvents = true;

      // m_raiseEvents is already true here, and setting SelectedNode to a newly built node raises
      // AfterSelect, so the highlights are recomputed for the restored selection.
      if (selectedNodeText != null)
      {
        TreeNode node = FindNode(selectedNodeText);
        if (node != null)
        {
          drawOrderTreeView.SelectedNode = node;
        }
      }
    }

    /// <summary>
    /// Adds a node for item, then recurses into its Child chain through Next. A name such as
    /// "Arm\Hand" is shown as "Arm\" followed by Utils.ToEasyName("Hand"). The Tag keeps the
    /// DrawItem, so lookups use Name rather than the display text.
    /// </summary>
    private void AddDrawItem(DrawOrderGraph.DrawItem item, TreeNodeCollection parent)
    {
      string text = item.Name;
      string easyName;
      if (text.IndexOf('\\') != -1)
      {
        easyName = text.Substring(text.IndexOf('\\') + 1);
        text = text.Substring(0, text.IndexOf('\\') + 1) + Utils.ToEasyName(easyName);
      }
      TreeNode node = new TreeNode(text);
      node.Tag = item;

      // A backslash-named item without children is built but never attached, so it and its subtree
      // are left out. Items without a backslash are always added, even when they have no children.
      if (item.Name.IndexOf('\\') != -1 && item.Child == null)
      {
        return;
      }
      parent.Add(node);
      if (item.Child != null)
      {
        for (DrawOrderGraph.DrawItem p = item.Child; p != null; p = p.Next)
        {
          this.AddDrawItem(p, node.Nodes);
        }
      }
    }

    /// <summary>
    /// Selects name in both views. Deselection runs from the last selected index down, because
    /// SelectedIndices shrinks with each deselect.
    /// </summary>
    public void SelectFigure(string name)
    {
      for (int i = drawOrderListBox.SelectedIndices.Count - 1; i >= 0; i--)
      {
        drawOrderListBox.SetSelected(drawOrderListBox.SelectedIndices[i], false);
      }
      drawOrderListBox.SelectedItem = name;
      // SelectNode matches display Text, which equals Name only for names without a backslash.
      SelectNode(name, drawOrderTreeView.Nodes);
    }

    /// <summary>
    /// Depth-first pre-order search; the first node whose Text equals name is selected and stops
    /// the search.
    /// </summary>
    private bool SelectNode(string name, TreeNodeCollection nodes)
    {
      foreach (TreeNode node in nodes)
      {
        if (node.Text.Equals(name))
        {
          drawOrderTreeView.SelectedNode = node;
          return true;
        }
        if (SelectNode(name, node.Nodes))
        {
          return true;
        }
      }
      return false;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Builds AFTER operations that move each selected item just past the next unselected item.
    /// Example with A B C D E selected at B and D: the backward scan finds E, so minIndex is 4. It
    /// yields AFTER(D,E) and then AFTER(B,C), raised with the range 0..4.
    /// </summary>
    private void moveForwardButton_Click(object sender, EventArgs e)
    {
      if (drawOrderListBox.SelectedItems != null && drawOrderListBox.SelectedItems.Count != 0)
      {
        ArrayList moveOperationList = new ArrayList();
        int minIndex = -1;
        // minIndex becomes the index of the last unselected item, or stays -1 when all items are
        // selected, in which case no operation is built.
        for (int i = drawOrderListBox.Items.Count - 1; i >= 0; i--)
        {
          bool isSelected = false;
          foreach (object o in drawOrderListBox.SelectedItems)
          {
            int index = drawOrderListBox.Items.IndexOf(o);
            if (index == i)
            {
              isSelected = true;
            }
          }
          if (!isSelected)
          {
            minIndex = i;
            break;
          }
        }
        // SelectedItems follows index order, so this loop visits the lowest selected items last.
        for (int k = drawOrderListBox.SelectedItems.Count - 1; k >= 0; k--)
        {
          string item = (string) drawOrderListBox.SelectedItems[k];
          int itemIndex = drawOrderListBox.Items.IndexOf(item);
          if (itemIndex != drawOrderListBox.Items.Count - 1)
          {
            string relationItem = null;
            for (int j = itemIndex + 1; j <= drawOrderListBox.Items.Count - 1; j++)
            {
              if (!drawOrderListBox.SelectedItems.Contains(drawOrderListBox.Items[j]))
              {
                relationItem = (string) drawOrderListBox.Items[j];
                break;
              }
            }
            // Items past minIndex are already inside the selected block at the end and are
            // skipped. Any item passing this test has an unselected item after it, so relationItem
            // is never null here.
            if (itemIndex <= minIndex)
            {
              // Time -1 marks these as untimed operations, unlike the animate buttons, which use
              // m_currentTime.
              moveOperationList.Add(new DrawOrderGraph.MoveOperation(-1, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, item, relationItem));
            }
          }
        }
        if (moveOperationList.Count > 0 && this.m_moveStartItems != null)
        {
          this.m_moveStartItems(this, new MoveOperationEventArgs(moveOperationList, 0, minIndex));
        }
      }

    }

    /// <summary>
    /// Moves every selected item at or before the last unselected item to sit AFTER that item.
    /// Example with A B C D E selected at A and C: relation E gives AFTER(A,E) and AFTER(C,E),
    /// which are reversed so the C operation comes first.
    /// </summary>
    private void moveFirstButton_Click(object sender, EventArgs e)
    {
      if (drawOrderListBox.SelectedItems != null && drawOrderListBox.SelectedItems.Count != 0)
      {
        ArrayList moveOperationList = new ArrayList();
        int minIndex = drawOrderListBox.Items.Count - 1;
        for (int i = drawOrderListBox.Items.Count - 1; i >= 0; i--)
        {
          bool isSelected = false;
          foreach (object o in drawOrderListBox.SelectedItems)
          {
            int index = drawOrderListBox.Items.IndexOf(o);
            if (index == i)
            {
              isSelected = true;
            }
          }
          if (!isSelected)
          {
            minIndex = i;
            break;
          }
        }
        
        string relationItem = (string) drawOrderListBox.Items[minIndex];
        foreach (string item in drawOrderListBox.SelectedItems)
        {
          int itemIndex = drawOrderListBox.Items.IndexOf(item);

          if (itemIndex <= minIndex)
          {
            moveOperationList.Add(new DrawOrderGraph.MoveOperation(-1, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, item, relationItem));
          }
        }
        if (moveOperationList.Count > 0)
        {
          moveOperationList.Reverse();
          if (this.m_moveStartItems != null)
          {
            this.m_moveStartItems(this, new MoveOperationEventArgs(moveOperationList, 0, minIndex));
          }
        }
      }
    }

    /// <summary>
    /// Mirror of moveForward: each selected item goes BEFORE the nearest unselected item above it.
    /// Example with A B C D E selected at A and D: the first unselected item is B, so minIndex is
    /// 1. A at index 0 is skipped and D yields BEFORE(D,C), raised with the range 1..4.
    /// </summary>
    private void moveBackButton_Click(object sender, EventArgs e)
    {
      if (drawOrderListBox.SelectedItems != null && drawOrderListBox.SelectedItems.Count != 0)
      {
        ArrayList moveOperationList = new ArrayList();
        int minIndex = drawOrderListBox.Items.Count;
        for (int i = 0; i <= drawOrderListBox.Items.Count - 1; i++)
        {
          bool isSelected = false;
          foreach (object o in drawOrderListBox.SelectedItems)
          {
            int index = drawOrderListBox.Items.IndexOf(o);
            if (index == i)
            {
              isSelected = true;
              break;
            }
          }
          if (!isSelected)
          {
            minIndex = i;
            break;
          }
        }

        foreach (string item in drawOrderListBox.SelectedItems)
        {
          int itemIndex = drawOrderListBox.Items.IndexOf(item);
          if (itemIndex != 0)
          {
            string relationItem = null;
            for (int j = itemIndex - 1; j >= 0; j--)
            {
              if (!drawOrderListBox.SelectedItems.Contains(drawOrderListBox.Items[j]))
              {
                relationItem = (string) drawOrderListBox.Items[j];
                break;
              }
            }
            // Selected items above minIndex are already in the leading block and stay put. Any
            // item at or below minIndex has an unselected item before it, so relationItem is set.
            if (itemIndex >= minIndex)
            {
              moveOperationList.Add(new DrawOrderGraph.MoveOperation(-1, DrawOrderGraph.MoveOperation.MOVE_TYPE.BEFORE, item, relationItem));
            }
          }
        }
        if (moveOperationList.Count > 0 && this.m_moveStartItems != null)
        {
          this.m_moveStartItems(this, new MoveOperationEventArgs(moveOperationList, minIndex, drawOrderListBox.Items.Count - 1));
        }
      }
    }

    /// <summary>
    /// Puts each selected item at or after the first unselected item BEFORE that item. Example with
    /// A B C D E selected at B and E: relation A gives BEFORE(E,A) and then BEFORE(B,A), and the
    /// reverse restores ascending order.
    /// </summary>
    private void moveLastButton_Click(object sender, EventArgs e)
    {
      if (drawOrderListBox.SelectedItems != null && drawOrderListBox.SelectedItems.Count != 0)
      {
        ArrayList moveOperationList = new ArrayList();
        int minIndex = 0;
        for (int i = 0; i <= drawOrderListBox.Items.Count - 1; i++)
        {
          bool isSelected = false;
          foreach (object o in drawOrderListBox.SelectedItems)
          {
            int index = drawOrderListBox.Items.IndexOf(o);
            if (index == i)
            {
              isSelected = true;
              break;
            }
          }
          if (!isSelected)
          {
            minIndex = i;
            break;
          }
        }

        string relationItem = (string) drawOrderListBox.Items[minIndex];

        for (int j = drawOrderListBox.SelectedItems.Count - 1; j >= 0; j--)
        {
          string item = (string) drawOrderListBox.SelectedItems[j];
          int itemIndex = drawOrderListBox.Items.IndexOf(item);

          if (itemIndex >= minIndex)
          {
            moveOperationList.Add(new DrawOrderGraph.MoveOperation(-1, DrawOrderGraph.MoveOperation.MOVE_TYPE.BEFORE, item, relationItem));
          }
        }
        if (moveOperationList.Count > 0)
        {
          moveOperationList.Reverse();
          if (this.m_moveStartItems != null)
          {
            this.m_moveStartItems(this, new MoveOperationEventArgs(moveOperationList, minIndex, drawOrderListBox.Items.Count - 1));
          }
        }
      }
    }

    /// <summary>
    /// Forwards the mouse press with this control, not the list box, as sender.
    /// </summary>
    private void drawOrderListBox_MouseDown(object sender, MouseEventArgs e)
    {
      if (this.m_listTreeMouseDown != null)
      {
        this.m_listTreeMouseDown(this, e);
      }
    }

    private void drawOrderTreeView_MouseDown(object sender, MouseEventArgs e)
    {
      if (this.m_listTreeMouseDown != null)
      {
        this.m_listTreeMouseDown(this, e);
      }

      // The drag later uses whatever node is selected at the first MouseMove, not necessarily the
      // node under the cursor.
      if (e.Button == MouseButtons.Left && drawOrderTreeView.SelectedNode != null)
      {
        m_mouseDown = true;
      }
    }

    /// <summary>
    /// Allows a copy drop only for text data over a node. With text data over empty space, Effect
    /// is left as it was.
    /// </summary>
    private void drawOrderTreeView_DragOver(object sender, DragEventArgs e)
    {
      string draggedFigureName = (string)e.Data.GetData(DataFormats.Text);
      if (draggedFigureName != null)
      {
        // e.X and e.Y are screen coordinates and must be converted before GetNodeAt.
        Point target = drawOrderTreeView.PointToClient(new Point(e.X, e.Y));
        TreeNode dropTarget = drawOrderTreeView.GetNodeAt(target.X, target.Y);
        if (dropTarget != null)
        {
          e.Effect = DragDropEffects.Copy;
        }
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    private void drawOrderTreeView_DragDrop(object sender, DragEventArgs e)
    {
      string draggedFigureName = (string)e.Data.GetData(DataFormats.Text);

      Point target = drawOrderTreeView.PointToClient(new Point(e.X, e.Y));
      TreeNode dropTarget = drawOrderTreeView.GetNodeAt(target.X, target.Y);

      // A drop on a plain figure node offers that figure's containers in a menu. A drop on a
      // "figure\container" node applies the change immediately with that node's name.
      if (dropTarget != null)
      {
        if (dropTarget.Text.IndexOf("\\") == -1)
        {
          m_dropData = draggedFigureName;
          dragDropContextMenu.MenuItems.Clear();
          m_dropContainers.Clear();
          DrawOrderGraph.DrawItem dropped = (DrawOrderGraph.DrawItem)dropTarget.Tag;
          QuarinoDocument dropDoc = m_app.StickmanDocument.GetFigure(dropped.Name);
          MatrixDrawOperation[] containers = dropDoc.GetContainers();
          foreach (MatrixDrawOperation container in containers)
          {
            MenuItem mi = new MenuItem(Utils.ToEasyName(container.Tag.Name));
            // The stored target joins figure and container with a backslash, the same form
            // AddDrawItem splits for display.
            m_dropContainers[mi] = dropped.Name + @"\" + container.Tag.Name;
            mi.Click += new EventHandler(this.containerMenuItem_Click);
            dragDropContextMenu.MenuItems.Add(mi);
          }
          // Show takes a point relative to the tree, which is why the client-converted target is
          // passed.
          dragDropContextMenu.Show(drawOrderTreeView, target);
        }
        else
        {
          DrawOrderGraph.DrawItem parent = (DrawOrderGraph.DrawItem)dropTarget.Tag;
          ChangeDrawOrderAction.ChangeDrawOrderActionInside(m_app, draggedFigureName, parent.Name);
        }
      }
    }

    /// <summary>
    /// sender is the clicked MenuItem, which is the key m_dropContainers was filled with.
    /// </summary>
    private void containerMenuItem_Click(object sender, EventArgs e)
    {
      string dropLocation = (string) m_dropContainers[sender];
      ChangeDrawOrderAction.ChangeDrawOrderActionInside(m_app, m_dropData, dropLocation);
    }

    /// <summary>
    /// m_mouseDown is cleared before DoDragDrop, because that call does not return until the drag
    /// ends. Container nodes are never dragged, and the payload is the item Name as text, as
    /// DragOver and DragDrop expect.
    /// </summary>
    private void drawOrderTreeView_MouseMove(object sender, MouseEventArgs e)
    {
      if (m_mouseDown)
      {
        this.m_mouseDown = false;
        TreeNode draggingData = this.drawOrderTreeView.SelectedNode;
        if (draggingData.Text.IndexOf("\\") == -1)
        {
          DrawOrderGraph.DrawItem itemData = (DrawOrderGraph.DrawItem) draggingData.Tag;
          this.drawOrderTreeView.DoDragDrop(itemData.Name, DragDropEffects.Copy);
        }
      }
    }

    private void drawOrderTreeView_MouseUp(object sender, MouseEventArgs e)
    {
      m_mouseDown = false;
    }

    /// <summary>
    /// Selecting a figure node updates the app's selected figure, then colours the tree from the
    /// operations at or before m_currentTime. The node the selection was last moved relative to
    /// turns orange. If that move happens exactly at the current time, the whole tree turns sky
    /// blue. Items last moved relative to the selection turn yellow.
    /// </summary>
    private void drawOrderTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      if (!this.m_raiseEvents)
      {
        return;
      }

      if (drawOrderTreeView.SelectedNode.Text.IndexOf("\\") == -1)
      {
        DrawOrderGraph.DrawItem drawItemInfo = (DrawOrderGraph.DrawItem) drawOrderTreeView.SelectedNode.Tag;
        m_app.SelectedFigure = drawItemInfo.Name;
      }

      // Every node is reset first so colours from the previous selection do not remain.
      drawOrderTreeView.BackColor = drawOrderListBox.BackColor;
      ResetBackgroundColors(drawOrderTreeView.BackColor);

      if (drawOrderTreeView.SelectedNode != null && m_currentDrawOrderGraph != null)
      {
        DrawOrderGraph.DrawItem drawItemInfo = (DrawOrderGraph.DrawItem) drawOrderTreeView.SelectedNode.Tag;

        int maxTime = -1;
        DrawOrderGraph.MoveOperation moveItem = null;
        SortedList moveRelationships = new SortedList();

        foreach (DrawOrderGraph.MoveOperation op in this.m_currentDrawOrderGraph.MoveOperations)
        {
          if (op.Time <= this.m_currentTime)
          {
            // The >= keeps the latest operation for the selected item, and on equal times the
            // later one in the list. Example: AFTER(Arm,Leg) at 5 and BEFORE(Arm,Head) at 10 with
            // time 8 pick the first, so Leg turns orange.
            if (op.Item == drawItemInfo.Name && op.Time >= maxTime)
            {
              maxTime = op.Time;
              moveItem = op;
            }
            else if (op.Relation == drawItemInfo.Name)
            {
              // Keyed by moving item, so each item keeps only its latest operation that refers to
              // the selection.
              if (!moveRelationships.Contains(op.Item))
              {
                moveRelationships.Add(op.Item, op);
              } 
              else
              {
                int mtime = ((DrawOrderGraph.MoveOperation) moveRelationships[op.Item]).Time;
                if (op.Time >= mtime)
                {
                  moveRelationships[op.Item] = op;
                }
              }
            }
          }
        }

        if (moveItem != null)
        {
          TreeNode moveNode = FindNode(moveItem.Relation);

          if (moveNode != null)
          {
            if (moveItem.Time == this.m_currentTime)
            {
              // The tree-wide sky blue is painted before the orange node so the orange is not
              // overwritten.
              drawOrderTreeView.BackColor = Color.SkyBlue;
              this.ResetBackgroundColors(Color.SkyBlue);
            }
            moveNode.BackColor = Color.Orange;
          }
        }

        if (moveRelationships.Count != 0)
        {
          foreach (DrawOrderGraph.MoveOperation op in moveRelationships.Values)
          {
            TreeNode opNode = FindNode(op.Item);
            if (opNode != null)
            {
              opNode.BackColor = Color.Yellow;
            }
          }
        }
      }
    }

    /// <summary>
    /// Iterative depth-first walk with an explicit stack, reaching nodes at every depth.
    /// </summary>
    private void ResetBackgroundColors(System.Drawing.Color color)
    {
      System.Collections.Stack stack = new Stack();
      stack.Push(this.drawOrderTreeView.Nodes);
      while (stack.Count > 0)
      {
        TreeNodeCollection objs = (TreeNodeCollection) stack.Pop();
        foreach (TreeNode node in objs)
        {
          node.BackColor = color;
          stack.Push(node.Nodes);
        }
      }
    }

    /// <summary>
    /// Matches on the Tag's Name rather than the display text. All nodes of one collection are
    /// checked before any child collection is popped, so an earlier top-level match wins over
    /// deeper ones.
    /// </summary>
    private TreeNode FindNode(string text)
    {
      Stack stack = new Stack();
      stack.Push(this.drawOrderTreeView.Nodes);
      while (stack.Count > 0)
      {
        TreeNodeCollection nodes = (TreeNodeCollection) stack.Pop();
        foreach (TreeNode node in nodes)
        {
          if (((DrawOrderGraph.DrawItem) node.Tag).Name == text)
          {
            return node;
          }
          stack.Push(node.Nodes);
        }
      }
      return null;
    }

    /// <summary>
    /// Only raises ChangeDrawOrderClicked with empty args; the subscriber decides what to do.
    /// </summary>
    private void changeDrawOrderButton_Click(object sender, EventArgs e)
    {
      if (this.m_changeDrawOrderClicked != null)
      {
        this.m_changeDrawOrderClicked(this, new EventArgs());
      }
    }

    #endregion

    #region Animate

    /// <summary>
    /// Moves the selected figure one step later at the current time. When it is the last sibling,
    /// the target becomes its parent's next sibling and the undo entry is labelled INSIDE, although
    /// the operation itself is AFTER. Example: under P with children X and Y and P followed by Q,
    /// selecting Y gives AFTER(Y,Q).
    /// </summary>
    private void animateMoveForwardButton_Click(object sender, EventArgs e)
    {
      if (this.drawOrderTreeView.SelectedNode == null)
      {
        return;
      }
      DrawOrderGraph.DrawItem drawItem = (DrawOrderGraph.DrawItem) this.drawOrderTreeView.SelectedNode.Tag;
      if (drawItem == null)
      {
        return;
      }
      bool conflict = drawItem.Name.IndexOf('\\') != -1;
      if (conflict)
      {
        return;
      }
      bool convertToInside = false;
      DrawOrderGraph.DrawItem drawItemNext = drawItem.Next;
      if (drawItemNext == null)
      {
        DrawOrderGraph.DrawItem parent = drawItem.GetParent();
        if (parent == null)
        {
          return;
        }
        if (parent.Next != null)
        {
          drawItemNext = parent.Next;
          convertToInside = true;
        }
        else
        {
          drawItemNext = parent.GetParent();
        }
      }
      int time = this.m_currentTime;
      string item = drawItem.Name;
      string relation = drawItemNext.Name;
      DrawOrderGraph.MoveOperation moveOperation = new DrawOrderGraph.MoveOperation(time, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, item, relation);
      DrawOrderGraph.DrawOrderState quarinoDrawOrderCopy = this.m_currentDrawOrderGraph.Base.Copy();
      quarinoDrawOrderCopy.PerformMoveOperations(this.m_currentDrawOrderGraph.MoveOperations, 0, time);
      // Nothing is recorded if the operation already holds, or conflicts, in the state replayed up
      // to time.
      if (moveOperation.IsTrue(quarinoDrawOrderCopy) || moveOperation.Conflicts(quarinoDrawOrderCopy))
      {
        return;
      }
      UndoAddDrawMoveOperationAction addDrawMoveOperationAction = new UndoAddDrawMoveOperationAction(this.m_app);
      addDrawMoveOperationAction.Item = moveOperation.Item;
      if (convertToInside)
      {
        addDrawMoveOperationAction.MoveType = Language.Common.INSIDE;
      }
      else
      {
        addDrawMoveOperationAction.MoveType = Language.Common.AFTER;
      }
      addDrawMoveOperationAction.Relation = moveOperation.Relation;
      addDrawMoveOperationAction.AddedMoveOperation = moveOperation;
      // The operation is added before GetUnecessaryMoveOperations runs so that it is taken into
      // account. Each removed operation is stored on the undo action before AddUndo, so undo can
      // restore it.
      this.m_currentDrawOrderGraph.AddOperation(moveOperation);
      DrawOrderGraph.MoveOperation[] unecessaryMoveOperations = this.m_currentDrawOrderGraph.GetUnecessaryMoveOperations();
      DrawOrderGraph.MoveOperation[] array = unecessaryMoveOperations;
      for (int i = 0; i < array.Length; i++)
      {
        DrawOrderGraph.MoveOperation drawMoveOperation = array[i];
        this.m_currentDrawOrderGraph.MoveOperations.Remove(drawMoveOperation);
        addDrawMoveOperationAction.RemoveMoveOperations.Add(drawMoveOperation);
      }
      this.m_app.UndoManager.AddUndo(addDrawMoveOperationAction);
      this.m_app.RefreshDrawOrder();
      this.m_app.RefreshSelectedKeyFrames();
    }

    /// <summary>
    /// Moves the selected figure one step earlier at the current time. A Previous whose Child is
    /// the selected item is treated as its parent. If that parent is not itself a first child, the
    /// move goes AFTER the parent's preceding sibling and is labelled INSIDE; otherwise it goes
    /// BEFORE the grandparent.
    /// </summary>
    private void animateMoveBackButton_Click(object sender, EventArgs e)
    {
      if (this.drawOrderTreeView.SelectedNode == null)
      {
        return;
      }
      DrawOrderGraph.DrawItem drawItem = (DrawOrderGraph.DrawItem) this.drawOrderTreeView.SelectedNode.Tag;
      if (drawItem == null)
      {
        return;
      }
      bool conflict = drawItem.Name.IndexOf('\\') != -1;
      if (conflict)
      {
        return;
      }
      DrawOrderGraph.DrawItem drawItemPrev = drawItem.Previous;
      // A missing predecessor, or one with a null Name, means there is nothing to move before, so
      // the click does nothing.
      if (drawItemPrev == null || drawItemPrev.Name == null)
      {
        return;
      }
      bool convertToInside = false;
      if (drawItemPrev.Child == drawItem)
      {
        if (drawItemPrev.Previous.Child != drawItemPrev)
        {
          drawItemPrev = drawItemPrev.Previous;
          convertToInside = true;
        }
        else
        {
          drawItemPrev = drawItemPrev.GetParent();
        }
      }
      int time = this.m_currentTime;
      string item = drawItem.Name;
      string relation = drawItemPrev.Name;
      DrawOrderGraph.MoveOperation moveOperation;
      if (convertToInside)
      {
        moveOperation = new DrawOrderGraph.MoveOperation(time, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, item, relation);
      }
      else
      {
        moveOperation = new DrawOrderGraph.MoveOperation(time, DrawOrderGraph.MoveOperation.MOVE_TYPE.BEFORE, item, relation);
      }
      DrawOrderGraph.DrawOrderState quarinoDrawOrderCopy = this.m_currentDrawOrderGraph.Base.Copy();
      quarinoDrawOrderCopy.PerformMoveOperations(this.m_currentDrawOrderGraph.MoveOperations, 0, time);
      if (moveOperation.IsTrue(quarinoDrawOrderCopy) || moveOperation.Conflicts(quarinoDrawOrderCopy))
      {
        return;
      }
      UndoAddDrawMoveOperationAction addDrawMoveOperationAction = new UndoAddDrawMoveOperationAction(this.m_app);
      addDrawMoveOperationAction.Item = moveOperation.Item;
      if (convertToInside)
      {
        addDrawMoveOperationAction.MoveType = Language.Common.INSIDE;
      }
      else
      {
        addDrawMoveOperationAction.MoveType = Language.Common.BEFORE;
      }
      addDrawMoveOperationAction.Relation = moveOperation.Relation;
      addDrawMoveOperationAction.AddedMoveOperation = moveOperation;
      // Same add, prune and undo sequence as animateMoveForwardButton_Click.
      this.m_currentDrawOrderGraph.AddOperation(moveOperation);
      DrawOrderGraph.MoveOperation[] unecessaryMoveOperations = this.m_currentDrawOrderGraph.GetUnecessaryMoveOperations();
      DrawOrderGraph.MoveOperation[] array = unecessaryMoveOperations;
      for (int i = 0; i < array.Length; i++)
      {
        DrawOrderGraph.MoveOperation drawMoveOperation = array[i];
        this.m_currentDrawOrderGraph.MoveOperations.Remove(drawMoveOperation);
        addDrawMoveOperationAction.RemoveMoveOperations.Add(drawMoveOperation);
      }
      this.m_app.UndoManager.AddUndo(addDrawMoveOperationAction);
      this.m_app.RefreshDrawOrder();
      this.m_app.RefreshSelectedKeyFrames();
    }

    #endregion

    /// <summary>
    /// Carries the operations built by a list-box button plus an index range in list-box order.
    /// Forward and first pass 0..minIndex; back and last pass minIndex..Count-1. The list is stored
    /// as given.
    /// </summary>
    public class MoveOperationEventArgs
    {
      private ArrayList m_moveOperations;
      private int m_startIndex;
      private int m_endIndex;

      public int StartIndex
      {
        get
        {
          return this.m_startIndex;
        }
      }

      public int EndIndex
      {
        get
        {
          return this.m_endIndex;
        }
      }

      public ArrayList MoveOperation
      {
        get
        {
          return this.m_moveOperations;
        }
      }
      
      public MoveOperationEventArgs(ArrayList moveOperations, int startIndex, int endIndex)
      {
        this.m_moveOperations = moveOperations;
        this.m_startIndex = startIndex;
        this.m_endIndex = endIndex;
      }
    }

    /// <summary>
    /// Handler signatures for the three public events; each passes this control as sender.
    /// </summary>
    public delegate void ChangeDrawOrderClickedEventHandler(object sender, EventArgs evt);
    public delegate void ListTreeMouseDownEventHandler(object sender, MouseEventArgs evt);
    public delegate void MoveStartItemsEventHandler(object sender, MoveOperationEventArgs evt);
  }
}
