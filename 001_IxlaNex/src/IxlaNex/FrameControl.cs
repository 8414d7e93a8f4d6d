/*
 * Shows the keyframes of the target that the host's current tool edits as a row of square cells.
 * Each cell has an optional thumbnail and a label with its time and the gap to the previous key,
 * and the user can scroll, select and drag keys to new times. The host sets App and calls
 * RefreshData when the tool, selection or document changes. The matching Refresh*Data method then
 * finds or creates a View for the target, clamps its offset, attaches the sorted keys and renders
 * or reuses thumbnails. Paint and the mouse handlers act only on m_selectedView, and events report
 * selection, moves and empty-cell double clicks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
  public partial class FrameControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Its value is the index of the first visible key in the selected view; every refresh resets
    /// its range and page size to match the key count and the cells that fit.
    /// </summary>
    private System.Windows.Forms.HScrollBar hScroll;
    /// <summary>
    /// Drawing surface for the cells; its height minus 5 is the side of each square cell (see
    /// RenderHeight), so resizing it changes how many keys fit.
    /// </summary>
    private System.Windows.Forms.PictureBox renderBox;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Host that supplies the tool type, document, selected targets and selected frame; every
    /// refresh reads it, so it must be set before RefreshData, RefreshImages or RefreshFrame run.
    /// </summary>
    private IStickman m_app = null;
    /// <summary>
    /// Each table maps a target name (control-point path, camera, switch path, figure, sound or
    /// drawing path) to its View, so every target keeps its own scroll offset and cached thumbnails
    /// while the user switches between targets or tools.
    /// </summary>
    private Hashtable m_controlPointViews = new Hashtable();
    private Hashtable m_cameraViews = new Hashtable();
    private Hashtable m_switchViews = new Hashtable();
    /// <summary>
    /// Keyed by figure name and shared by the MATRIX and PATH tools, since both go through
    /// RefreshMatrixData.
    /// </summary>
    private Hashtable m_matrixViews = new Hashtable();
    /// <summary>
    /// Volume and speaker views are both keyed by the selected sound name, but in separate tables,
    /// so one sound has two independent views.
    /// </summary>
    private Hashtable m_volumeViews = new Hashtable();
    private Hashtable m_speakerViews = new Hashtable();
    private Hashtable m_canvasViews = new Hashtable();
    /// <summary>
    /// The view chosen by the last refresh; Paint, scrolling, selection and dragging all use it,
    /// and it is null when the current tool has no target selected, which leaves only the empty
    /// cell grid painted.
    /// </summary>
    private View m_selectedView = null;
    /// <summary>
    /// True from a left press on a key until mouse up; while set, the selected cell's label shows
    /// m_currentFrame instead of the key's stored time.
    /// </summary>
    private bool m_dragFrame = false;

    /// <summary>
    /// Per-target display state: the listed keys, the selected key, the index of the first visible
    /// key and the thumbnails drawn for the visible cells.
    /// </summary>
    private class View
    {
      private KeyFrame m_selectedKeyFrame = null;
      /// <summary>
      /// Index into KeyFrames of the key drawn in the leftmost cell; refreshes clamp it and
      /// RefreshImages moves it.
      /// </summary>
      private int m_offset = 0;
      /// <summary>
      /// Count of cells that hold a key; Paint draws a label for exactly this many and reads
      /// KeyFrames at Offset plus each cell number.
      /// </summary>
      private int m_numberOfItems = 0;
      /// <summary>
      /// Thumbnails for the visible cells: entry k belongs to the key at index Offset + k. Paint
      /// tolerates a null array, a short one and null entries, drawing only the label in those
      /// cells.
      /// </summary>
      private Bitmap[] m_images = null;
      private KeyFrameCollection m_keyframes = null;
      /// <summary>
      /// Parallel to Images: Keys[k] is the time the key had when Images[k] was drawn. The image
      /// refreshes reuse a cached thumbnail only while this time still matches, so a moved key gets
      /// a new picture.
      /// </summary>
      private int[] m_keys = null;

      public int Offset
      {
        get
        {
          return m_offset;
        }

        set
        {
          m_offset = value;
        }
      }

      /// <summary>
      /// The key shown highlighted; Paint compares keys to it by Time, not by reference.
      /// </summary>
      public KeyFrame SelectedKeyFrame
      {
        get
        {
          return m_selectedKeyFrame;
        }

        set
        {
          m_selectedKeyFrame = value;
        }
      }

      public Bitmap[] Images
      {
        get
        {
          return m_images;
        }

        set
        {
          m_images = value;
        }
      }

      public KeyFrameCollection KeyFrames
      {
        get
        {
          return m_keyframes;
        }

        set
        {
          m_keyframes = value;
        }
      }

      public int NumberOfItems
      {
        get
        {
          return m_numberOfItems;
        }

        set
        {
          m_numberOfItems = value;
        }
      }

      public int[] Keys
      {
        get
        {
          return m_keys;
        }

        set
        {
          m_keys = value;
        }
      }
    }

    public FrameControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }	
		
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.hScroll = new System.Windows.Forms.HScrollBar();
      this.renderBox = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // hScroll
      // 
      this.hScroll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
      this.hScroll.Location = new System.Drawing.Point(0, 47);
      this.hScroll.Name = "hScroll";
      this.hScroll.Size = new System.Drawing.Size(448, 17);
      this.hScroll.TabIndex = 0;
      this.hScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScroll_Scroll);
      // 
      // renderBox
      // 
      this.renderBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.renderBox.BackColor = System.Drawing.SystemColors.Control;
      this.renderBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.renderBox.Location = new System.Drawing.Point(0, 0);
      this.renderBox.Name = "renderBox";
      this.renderBox.Size = new System.Drawing.Size(448, 46);
      this.renderBox.TabIndex = 1;
      this.renderBox.TabStop = false;
      this.renderBox.Paint += new System.Windows.Forms.PaintEventHandler(this.renderBox_Paint);
      this.renderBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseUp);
      this.renderBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseMove);
      this.renderBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.renderBox_MouseDown);
      // 
      // ControlPointsFrameControl
      // 
      this.Controls.Add(this.renderBox);
      this.Controls.Add(this.hScroll);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Name = "ControlPointsFrameControl";
      this.Size = new System.Drawing.Size(448, 64);
      this.Resize += new EventHandler(ControlPointsFrameControl_Resize);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Side in pixels of each square cell: the render box height less 5. With the designed 46-pixel
    /// box it is 41, and a 448-pixel-wide box fits 448 / 41 = 10 whole cells. Widths, counts,
    /// thumbnail sizes and mouse hit tests all derive from it.
    /// </summary>
    public int RenderHeight
    {
      get
      {
        return renderBox.Height - 5;
      }
    }
    
    public IStickman App
    {
      get
      {
        return m_app;
      }
      
      set
      {
        m_app = value;
      }
    }
    
    /// <summary>
    /// Time of the selected key, or 0 when there is no view or no selection. The setter looks the
    /// key up by time through the collection's indexer and stores whatever that returns. With no
    /// view it does nothing, and it neither repaints nor raises SelectedFrameChanged.
    /// </summary>
    public int SelectedFrame
    {
      get
      {
        if ((m_selectedView != null) && (m_selectedView.SelectedKeyFrame != null))
        {
          return m_selectedView.SelectedKeyFrame.Time;
        }
        return 0;
      }
      
      set
      {
        if (m_selectedView != null)
        {
          KeyFrame key = m_selectedView.KeyFrames[value];
          m_selectedView.SelectedKeyFrame = key;
        }
      }
    }
    
    /// <summary>
    /// Time of the key in the leftmost cell, or 0 when there is no view or the list is empty.
    /// </summary>
    public int ViewStartFrame
    {
      get
      {
        View currentView = m_selectedView;
        if ((currentView != null) && 
            (currentView.KeyFrames != null) &&
            (currentView.KeyFrames.Count > 0))
        {
          KeyFrame key = currentView.KeyFrames.ByIndex(currentView.Offset);
          return key.Time;
        }
        return 0;
      }
    }
    
    /// <summary>
    /// Time of the key in the last whole cell. Only whole cells count here (width / RenderHeight,
    /// without the extra partial cell the refreshes add). With 10 whole cells, 25 keys and Offset
    /// 4, the count is min(21, 10) = 10 and the index is 4 + 10 - 1 = 13. An index of 0 or less
    /// yields 0.
    /// </summary>
    public int ViewEndFrame
    {
      get
      {
        View currentView = m_selectedView;
        if ((currentView != null) && 
            (currentView.KeyFrames != null))
        {
          int width = renderBox.Width;
          int nItems = width / RenderHeight;
          nItems = Math.Min(currentView.KeyFrames.Count - currentView.Offset, nItems);
          int index = currentView.Offset + nItems - 1;
          if (index > 0)
          {
            KeyFrame key = currentView.KeyFrames.ByIndex(index);
            return key.Time;
          }
          return 0;
        }
        return 0;
      }
    }

    
    /// <summary>
    /// Empties the camera, control-point, switch and drawing tables and drops the selected view, so
    /// those targets next get a fresh View at offset 0 with no cached thumbnails. The matrix,
    /// volume and speaker tables are left as they are, and nothing is repainted here.
    /// </summary>
    public void Clear()
    {
      m_cameraViews = null;
      m_controlPointViews = null;
      m_switchViews = null;
      m_canvasViews = null;
      
      m_cameraViews = new Hashtable();
      m_controlPointViews = new Hashtable();
      m_switchViews = new Hashtable();
      m_canvasViews = new Hashtable();
      
      m_selectedView = null;
    }
    
    /// <summary>
    /// Rebuilds the selected view for the current tool. refreshImages matters only for control
    /// points, camera, switch and drawing, the four tools that show thumbnails; false makes them
    /// reuse cached ones. Any other tool leaves no view selected. The caller must repaint
    /// afterwards, since these refreshes do not invalidate the render box.
    /// </summary>
    public void RefreshData(bool refreshImages)
    {
      STICKMAN_TOOL_TYPE toolType = m_app.ToolType;
      
      if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
      {
        RefreshControlPointsData(refreshImages);
      }
      else if(toolType == STICKMAN_TOOL_TYPE.CAMERA)
      {
        RefreshCameraData(refreshImages);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
      {
        RefreshSwitchData(refreshImages);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.MATRIX || toolType == STICKMAN_TOOL_TYPE.PATH)
      {
        RefreshMatrixData();
      }
      else if (toolType == STICKMAN_TOOL_TYPE.VOLUME)
      {
        RefreshVolumeData();
      }
      else if (toolType == STICKMAN_TOOL_TYPE.SPEAKER)
      {
        RefreshSpeakerData();
      }
      else if (toolType == STICKMAN_TOOL_TYPE.DRAWING)
      {
        RefreshDrawingData(refreshImages);
      }
      else
      {
        m_selectedView = null;
      }
    }
    
    /// <summary>
    /// Selects the current figure's matrix keys with labels only: no thumbnail is ever drawn, so
    /// Images stays null for these views. With no document or figure, no view is selected.
    /// </summary>
    public void RefreshMatrixData()
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      
      if ((doc == null) || (fig == null))
      {
        m_selectedView = null;
        return;
      }
      
      IFrameManager framesObj = doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, fig, true);
      MatrixFrameManager matrixFrames = (MatrixFrameManager)framesObj;
      if (!m_matrixViews.Contains(fig))
      {
        m_matrixViews[fig] = new View();
      }
      View currentView = (View)m_matrixViews[fig];
      
      int oldOffset = currentView.Offset;
      int width = renderBox.Width;
      // Whole cells plus one for the partly visible cell at the right edge: a 448-pixel box with
      // 41-pixel cells gives 448 / 41 + 1 = 11.
      int nItems = width / RenderHeight + 1;

      m_selectedView = currentView;
      
      int keysCount = (matrixFrames == null) ? 0 : matrixFrames.KeyFrames.Count;
      
      // Near the end of the list the offset is pulled back to keysCount - nItems + 2. That is the
      // largest value the scroll bar set below can reach by user input (Maximum - LargeChange +
      // 1). With 20 keys, 11 cells and offset 15 it becomes 11, showing keys 11 to 19 in 9 cells;
      // with 5 keys it becomes 0.
      if (currentView.Offset + nItems >= keysCount)
      {
        currentView.Offset = Math.Max(keysCount - nItems + 2, 0);
      }
      
      int no = Math.Min(keysCount - m_selectedView.Offset, nItems);
      m_selectedView.NumberOfItems = no;
      View view = m_selectedView;
      KeyFrameCollection keyframes = null;
      
      if (matrixFrames != null)
      {
        keyframes = matrixFrames.KeyFrames;
        // Sorting first matters because cells read keys by index, and the single-frame refreshes
        // stop at the first later time, so they rely on ascending order.
        keyframes.Sort();
        view.KeyFrames = keyframes;
      }

      // Maximum is set before Value so the new offset is never checked against a smaller earlier
      // range; LargeChange equals the cell count, so a page click scrolls by one screen of keys.
      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = m_selectedView.Offset;
      hScroll.LargeChange = nItems;
    }

    /// <summary>
    /// Same flow as the matrix refresh, keyed by the selected sound and using the frame manager
    /// through IFrameManager without a cast; labels only.
    /// </summary>
    public void RefreshVolumeData()
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string sound = m_app.SelectedSound;
      
      if ((doc == null) || (sound == null))
      {
        m_selectedView = null;
        return;
      }
      
      IFrameManager framesObj = doc.FrameManager(STICKMAN_TOOL_TYPE.VOLUME, sound, true);

      if (!m_volumeViews.Contains(sound))
      {
        m_volumeViews[sound] = new View();
      }
      View currentView = (View)m_volumeViews[sound];
      
      int oldOffset = currentView.Offset;
      int width = renderBox.Width;
      int nItems = width / RenderHeight + 1;

      m_selectedView = currentView;
      
      int keysCount = (framesObj == null) ? 0 : framesObj.KeyFrames.Count;
      
      if (currentView.Offset + nItems >= keysCount)
      {
        currentView.Offset = Math.Max(keysCount - nItems + 2, 0);
      }
      
      int no = Math.Min(keysCount - m_selectedView.Offset, nItems);
      m_selectedView.NumberOfItems = no;
      
      View view = m_selectedView;
      KeyFrameCollection keyframes = null;
      if (framesObj != null)
      {
        keyframes = framesObj.KeyFrames;
        keyframes.Sort();
        view.KeyFrames = keyframes;
      }

      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = m_selectedView.Offset;
      hScroll.LargeChange = nItems;
    }

    /// <summary>
    /// Same as the volume refresh but with the SPEAKER manager and its own view table.
    /// </summary>
    public void RefreshSpeakerData()
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string sound = m_app.SelectedSound;
      
      if ((doc == null) || (sound == null))
      {
        m_selectedView = null;
        return;
      }
      
      IFrameManager framesObj = doc.FrameManager(STICKMAN_TOOL_TYPE.SPEAKER, sound, true);
      
      if (!m_speakerViews.Contains(sound))
      {
        m_speakerViews[sound] = new View();
      }
      View currentView = (View)m_speakerViews[sound];
      
      int oldOffset = currentView.Offset;
      int width = renderBox.Width;
      int nItems = width / RenderHeight + 1;

      m_selectedView = currentView;
      
      int keysCount = (framesObj == null) ? 0 : framesObj.KeyFrames.Count;
      
      if (currentView.Offset + nItems >= keysCount)
      {
        currentView.Offset = Math.Max(keysCount - nItems + 2, 0);
      }
      
      int no = Math.Min(keysCount - m_selectedView.Offset, nItems);
      m_selectedView.NumberOfItems = no;
      
      View view = m_selectedView;
      KeyFrameCollection keyframes = null;
      if (framesObj != null)
      {
        keyframes = framesObj.KeyFrames;
        keyframes.Sort();
        view.KeyFrames = keyframes;
      }

      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = m_selectedView.Offset;
      hScroll.LargeChange = nItems;
    }
    
    /// <summary>
    /// Selects the current camera's keys. When refreshImages is set, it renders a thumbnail for
    /// every visible key from one copy of the document; otherwise RefreshImages reuses cached
    /// thumbnails and renders only cells whose index or key time changed. The live document is not
    /// passed to any draw call on the full-render path.
    /// </summary>
    public void RefreshCameraData(bool refreshImages)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string camera = m_app.SelectedCamera;
      
      if ((doc == null) || (camera == null))
      {
        m_selectedView = null;
        return;
      }
      
      IFrameManager framesObj = doc.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, true);
      CameraFrameManager cameraFrames = (CameraFrameManager)framesObj;

      if (!m_cameraViews.Contains(camera))
      {
        m_cameraViews[camera] = new View();
      }
      View currentView = (View)m_cameraViews[camera];
      
      int oldOffset = currentView.Offset;
      int width = renderBox.Width;
      int nItems = width / RenderHeight + 1;

      m_selectedView = currentView;
      
      int keysCount = (cameraFrames == null) ? 0 : cameraFrames.KeyFrames.Count;
      
      if (currentView.Offset + nItems >= keysCount)
      {
        currentView.Offset = Math.Max(keysCount - nItems + 2, 0);
      }
      
      int no = Math.Min(keysCount - currentView.Offset, nItems);
      m_selectedView.NumberOfItems = no;
      View view = m_selectedView;
      bool computeImages = refreshImages;
      KeyFrameCollection keyframes = null;

      if (cameraFrames != null)
      {
        keyframes = cameraFrames.KeyFrames;
        keyframes.Sort();
        view.KeyFrames = keyframes;
      }
      if (computeImages && cameraFrames != null)
      {
        // One copy serves every key: DrawCameraPreview passes each key's time to Draw, so no
        // SetFrame is needed between keys.
        StickmanDocument docCopy = doc.Copy();
        Bitmap[] newImages = new Bitmap[no];
        int[] newKeys = new int[no];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        
        // Entry i - Offset of Images and Keys belongs to key i, which keeps the arrays aligned
        // with the cells Paint draws.
        for (int i = m_selectedView.Offset; i < m_selectedView.Offset + no; i++)
        {
          keyFrame = keyframes.ByIndex(i);
          newKeys[i - m_selectedView.Offset] = keyFrame.Time;
          newImages[i - m_selectedView.Offset] = DrawCameraPreview(docCopy, size, camera, keyFrame.Time, cameraFrames.ScreenWidth, cameraFrames.ScreenHeight);
        }
        
        m_selectedView.Images = newImages;
        m_selectedView.Keys = newKeys;
      }
      else
      {
        // oldOffset is the offset before clamping, so thumbnails cached for the previous position
        // are reused where their cell and key time still match.
        RefreshImages(m_selectedView.Offset, oldOffset);
      }

      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = m_selectedView.Offset;
      hScroll.LargeChange = nItems;
    }
    
    /// <summary>
    /// Renders the document through the camera at one time into a square bitmap on white. The
    /// Graphics is scaled by renderRect.Width / renderingWidth, the ratio of the rectangle
    /// Utils.ComputeRenderRect returns to the screen width. For example, a 720-wide screen with a
    /// 41-wide rect gives scale 17.56 and a transform of about 0.057. The wrapper receives that
    /// inverse scale and time / 25.
    /// </summary>
    private Bitmap DrawCameraPreview(StickmanDocument doc, Size size, string camera, float time, int renderingWidth, int renderingHeight)
    {
      Bitmap bmp = new Bitmap(size.Width, size.Height);
      Graphics g = Graphics.FromImage(bmp);
      RectangleF rect = new RectangleF(0, 0, size.Width, size.Height);
      RectangleF renderRect = Utils.ComputeRenderRect(renderingWidth, renderingHeight, size.Width, size.Height);
      float scale = renderingWidth / renderRect.Width;
      g.ScaleTransform(1 / scale, 1 / scale);
      IGraphics graphics = new GDIGraphics(g, bmp, null, 1 / scale, null, false, time / 25.0f, false, new Matrix());;
      g.Clear(Color.White);
      doc.Draw(graphics, new PointF(0, 0), camera, time);
      return bmp;
    }
    
    /// <summary>
    /// Selects the keys of the selected switch path; a figure must be selected too. With
    /// refreshImages, it draws each visible key's figure from one document copy. The layer name is
    /// the path after its first backslash, so "Figure\Arms" gives "Arms", and a path without one is
    /// used whole because IndexOf returns -1.
    /// </summary>
    public void RefreshSwitchData(bool refreshImages)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      string switchPath = m_app.SelectedSwitchPath;
      
      if ((doc == null) || (fig == null) || (switchPath == null))
      {
        m_selectedView = null;
        return;
      }
      
      string path = switchPath;
      
      IFrameManager framesObj = doc.FrameManager(STICKMAN_TOOL_TYPE.SWITCH, path, true);
      SwitchFrameManager switchFrames = (SwitchFrameManager)framesObj;

      if (!m_switchViews.Contains(path))
      {
        m_switchViews[path] = new View();
      }
      View currentView = (View)m_switchViews[path];
      
      int oldOffset = currentView.Offset;
      int width = renderBox.Width;
      
      int nItems = width / RenderHeight + 1;

      m_selectedView = currentView;
      
      int keysCount = (switchFrames == null) ? 0 : switchFrames.KeyFrames.Count;
      
      if (currentView.Offset + nItems >= keysCount)
      {
        currentView.Offset = Math.Max(keysCount - nItems + 2, 0);
      }
      
      int no = Math.Min(keysCount - currentView.Offset, nItems);
      m_selectedView.NumberOfItems = no;
      View view = m_selectedView;
      bool computeImages = refreshImages;
      KeyFrameCollection keyframes = null;

      if (switchFrames != null)
      {
        keyframes = switchFrames.KeyFrames;
        keyframes.Sort();
        view.KeyFrames = keyframes;
      }
      
      if (computeImages && switchFrames != null)
      {
        StickmanDocument docCopy = doc.Copy();
        QuarinoDocument stk = docCopy.GetFigure(fig);
        Bitmap[] newImages = new Bitmap[no];
        int[] newKeys = new int[no];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        string layer = path.Substring(path.IndexOf(@"\") + 1);
        SwitchCollection sa = SwitchCollection.FromDocument(stk);
        // When GetCollection yields null for the layer, the thumbnails stay null and Paint shows
        // labels only.
        sa = sa.GetCollection(layer);
        
        for (int i = m_selectedView.Offset; i < m_selectedView.Offset + no; i++)
        {
          keyFrame = keyframes.ByIndex(i);
          // stk is the figure inside the copy, so moving the copy to the key's time before drawing
          // shows the figure at that key while the live document is left at its own frame.
          docCopy.SetFrame(keyFrame.Time);
          newKeys[i - view.Offset] = keyFrame.Time;
          if (sa != null)
          {
            newImages[i - m_selectedView.Offset] = DrawSwitchPreview(stk, sa.View, size, keyFrame.Time, sa);
          }
        }
        
        m_selectedView.Images = newImages;
        m_selectedView.Keys = newKeys;
      }
      else
      {
        RefreshImages(m_selectedView.Offset, oldOffset);
      }
      
      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = m_selectedView.Offset;
      hScroll.LargeChange = nItems;
    }

    /// <summary>
    /// Draws a figure into a thumbnail framed on the switch collection's view. The bitmap origin
    /// moves to its center and is scaled by width / 720, about 0.057 for 41-pixel cells. The
    /// figure's placement is replaced by the framing transform only while drawing: the old
    /// placement is copied first and restored after. That restore matters because callers pass the
    /// live figure when the key is the selected frame.
    /// </summary>
    private Bitmap DrawSwitchPreview(QuarinoDocument doc, ViewElement view, Size size, float time, SwitchCollection switches)
    {
      Bitmap bmp = new Bitmap(size.Width, size.Height);
      Graphics g = Graphics.FromImage(bmp);
      
      float scale = size.Width / 720f;
      
      IGraphics graphics = new GDIGraphics(g, bmp, null, scale, doc, false, time / 25.0f, false, new Matrix());;
      g.Clear(Color.White);
      graphics.TranslateTransform(this, size.Width / 2f, size.Height / 2f);
      graphics.ScaleTransform(this, scale, scale);
      
      MatrixElement oldPlacement = (MatrixElement)doc.Placement.Copy();
      
      // update current placement based on current frame
      if (view != null)
      {
        MatrixElement matrixInfo = null;
        Matrix matrix = switches.ComputeViewMatrix();
        PointF center = new PointF(view.Rectangle.X + view.Rectangle.Width / 2f, view.Rectangle.Y + view.Rectangle.Height / 2f);
        // The larger ratio, so the whole view rectangle fits: a 360 by 432 rectangle gives
        // max(0.5, 0.75) = 0.75, and after inversion the content is shrunk by that factor.
        float viewScale = Math.Max(view.Rectangle.Width / 720f, view.Rectangle.Height / 576f);
        matrix.Translate(center.X, center.Y);
        matrix.Scale(viewScale, viewScale);
        // Translate and Scale prepend by default, so the inverse maps the view center, as placed
        // by the collection's view matrix, to the origin and then divides by viewScale.
        matrix.Invert();
        
        matrixInfo = MatrixElement.GetMatrixInfo(matrix);
        doc.Placement.Offset = matrixInfo.Offset;
        doc.Placement.Rotate = matrixInfo.Rotate;
        doc.Placement.Shear = matrixInfo.Shear;
        doc.Placement.Scale = matrixInfo.Scale;
      }
          
      doc.Draw(graphics, false);
      
      doc.Placement.CopyFrom(oldPlacement);
      
      return bmp;
    }
    
    /// <summary>
    /// Selects the keys of the selected drawing path; a figure must be selected too, though it is
    /// not used to draw. Each key carries its canvas in Tag, so thumbnails are drawn straight from
    /// those canvases without copying the document.
    /// </summary>
    public void RefreshDrawingData(bool refreshImages)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      string path = m_app.SelectedPath;
      
      if ((doc == null) || (fig == null) || (path == null))
      {
        m_selectedView = null;
        return;
      }
      
      IFrameManager framesObj = doc.FrameManager(STICKMAN_TOOL_TYPE.DRAWING, path, true);
      CanvasFrameManager frames = (CanvasFrameManager)framesObj;

      if (!m_canvasViews.Contains(path))
      {
        m_canvasViews[path] = new View();
      }
      View view = (View)m_canvasViews[path];
      
      int oldOffset = view.Offset;
      int width = renderBox.Width;
      
      int nItems = width / RenderHeight + 1;

      m_selectedView = view;
      
      int keysCount = (frames == null) ? 0 : frames.KeyFrames.Count;
      
      if (view.Offset + nItems >= keysCount)
      {
        view.Offset = Math.Max(keysCount - nItems + 2, 0);
      }
      
      int no = Math.Min(keysCount - view.Offset, nItems);
      m_selectedView.NumberOfItems = no;
      
      View current = m_selectedView;
      bool computeImages = refreshImages;
      KeyFrameCollection keyframes = null;

      if (frames != null)
      {
        keyframes = frames.KeyFrames;
        keyframes.Sort();
        current.KeyFrames = keyframes;
      }
      
      if (computeImages && frames != null)
      {
        Bitmap[] newImages = new Bitmap[no];
        int[] newKeys = new int[no];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        
        for (int i = m_selectedView.Offset; i < m_selectedView.Offset + no; i++)
        {
          keyFrame = keyframes.ByIndex(i);
          newKeys[i - current.Offset] = keyFrame.Time;
          InfinityCanvas can = keyFrame.Tag as InfinityCanvas;
          newImages[i - m_selectedView.Offset] = DrawCanvasPreview(size, can);
        }
        
        m_selectedView.Images = newImages;
        m_selectedView.Keys = newKeys;
      }
      else
      {
        RefreshImages(m_selectedView.Offset, oldOffset);
      }
      
      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = m_selectedView.Offset;
      hScroll.LargeChange = nItems;
    }
    
    /// <summary>
    /// Paints every tile of the canvas into a premultiplied-alpha bitmap on white. The canvas
    /// origin sits at the bitmap center and the scale is twice width / 720, so a 41-pixel cell
    /// shows canvas coordinates from about -180 to 180. Tiles are placed at their positions
    /// truncated to whole units.
    /// </summary>
    private Bitmap DrawCanvasPreview(Size size, InfinityCanvas canvas)
    {
      Bitmap bmp = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
      Graphics g = Graphics.FromImage(bmp);
      
      float scale = size.Width / 720f;
      
      g.TranslateTransform(size.Width / 2f, size.Height / 2f);
      g.ScaleTransform(scale * 2, scale * 2);
      g.Clear(Color.White);
      
      var tiles = canvas.All();
      foreach (InfinityCanvas.Tile tile in tiles)
      {
        g.DrawImage(tile.Img.Bitmap, (int)tile.Pos.X, (int)tile.Pos.Y);
      }
      g.Flush();
      return bmp;
    }
    
    /// <summary>
    /// Rebuilds the cell arrays for a new offset, keeping a cached thumbnail when the key now at
    /// index i sat at old cell i - oldOffset with the same time. With oldOffset 4 and newOffset 6,
    /// the key at index 6 reuses old cell 2, while index 15 falls past an 11-cell array and is
    /// drawn from its canvas. Keys without a canvas get no picture.
    /// </summary>
    private void RefreshDrawingImages(int newOffset, int oldOffset)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      
      View view = m_selectedView;
      if ((view != null) && (view.KeyFrames != null))
      {
        int width = renderBox.Width;
        int no = width / RenderHeight + 1;
        int count = view.KeyFrames.Count;
        int nItems = Math.Min(count - newOffset, no);
        Bitmap[] newImages = new Bitmap[nItems];
        int[] newKeys = new int[nItems];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        
        // With no cached images the loop is skipped, so the view ends with arrays of nulls and
        // zeros and Paint draws labels only until a refresh with images.
        if (view.Images != null)
        {
          for (int i = newOffset; i < newOffset + nItems; i++)
          {
            int index = i - oldOffset;

            keyFrame = view.KeyFrames.ByIndex(i);
            if (index >= 0 && index < view.Images.Length && view.Keys[index] == keyFrame.Time)
            {
              newImages[i - newOffset] = view.Images[index];
            }
            else
            {
              InfinityCanvas can = keyFrame.Tag as InfinityCanvas;
              if (can != null)
              {
                newImages[i - newOffset] = DrawCanvasPreview(size, can);
              }
            }
            
            newKeys[i - newOffset] = keyFrame.Time;
          }
        }
        
        // Offset and NumberOfItems are committed here, which is how scrolling moves the view for
        // the thumbnail tools.
        view.Offset = newOffset;
        view.NumberOfItems = nItems;
        view.Images = newImages;
        view.Keys = newKeys;
      }
    }

    /// <summary>
    /// Selects the keys of the selected control-point path. With refreshImages, it draws each
    /// visible key from one document copy set to that key's time, framed on the path's
    /// control-point collection.
    /// </summary>
    private void RefreshControlPointsData(bool refreshImages)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      string points = m_app.SelectedControlPointPath;
      
      if ((doc == null) || (fig == null) || (points == null))
      {
        m_selectedView = null;
        return;
      }
      
      IFrameManager framesObj = doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, points, true);
      ControlPointFrameManager cfMan = (ControlPointFrameManager)framesObj;

      if (!m_controlPointViews.Contains(points))
      {
        m_controlPointViews[points] = new View();
      }
      View currentView = (View)m_controlPointViews[points];
      
      int oldOffset = currentView.Offset;
      int width = renderBox.Width;
      int nItems = width / RenderHeight + 1;

      m_selectedView = currentView;
      
      int keysCount = (cfMan == null) ? 0 : cfMan.KeyFrames.Count;
      
      if (currentView.Offset + nItems >= keysCount)
      {
        currentView.Offset = Math.Max(keysCount - nItems + 2, 0);
      }
      
      int no = Math.Min(keysCount - m_selectedView.Offset, nItems);
      m_selectedView.NumberOfItems = no;
      View view = m_selectedView;
      bool computeImages = refreshImages;
      KeyFrameCollection keyframes = null;

      if (cfMan != null)
      {
        keyframes = cfMan.KeyFrames;
        keyframes.Sort();
        view.KeyFrames = keyframes;
      }
      
      if (computeImages && cfMan != null)
      {
        StickmanDocument docCopy = doc.Copy();
        QuarinoDocument stk = docCopy.GetFigure(fig);
        Bitmap[] newImages = new Bitmap[no];
        int[] newKeys = new int[no];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        // keys comes from GetKeyFrames, and the length check below leaves cells past its end empty
        // instead of indexing beyond it.
        KeyFrame[] keys = keyframes.GetKeyFrames();
        ControlPointCollection cp = ControlPointCollection.FromDocument(stk);
        // Layer name parsed as in the switch refresh: the text after the first backslash, or the
        // whole path without one.
        string layer = points.Substring(points.IndexOf(@"\") + 1);
        cp = cp.GetCollection(layer);
        
        for (int i = view.Offset; i < view.Offset + no; i++)
        {
          if (keys.Length > i)
          {
            keyFrame = keys[i];
            docCopy.SetFrame(keyFrame.Time);
            newKeys[i - view.Offset] = keyFrame.Time;
            if (cp != null)
            {
              newImages[i - view.Offset] = DrawControlPointsPreview(stk, cp.View, size, keyFrame.Time, cp);
            }
          }
        }
        
        view.Images = newImages;
        view.Keys = newKeys;
      }
      else
      {
        RefreshImages(m_selectedView.Offset, oldOffset);
      }
      
      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = m_selectedView.Offset;
      hScroll.LargeChange = nItems;
    }
    
    /// <summary>
    /// Same framing as DrawSwitchPreview, taking the view matrix from the control-point collection.
    /// The placement is swapped only while drawing and then restored, because the live figure can
    /// be passed in.
    /// </summary>
    private Bitmap DrawControlPointsPreview(QuarinoDocument doc, ViewElement view, Size size, float time, ControlPointCollection points)
    {
      Bitmap bmp = new Bitmap(size.Width, size.Height);
      Graphics g = Graphics.FromImage(bmp);
      
      float scale = size.Width / 720f;
      
      IGraphics graphics = new GDIGraphics(g, bmp, null, scale, doc, false, time / 25.0f, false, new Matrix());;
      g.Clear(Color.White);
      graphics.TranslateTransform(this, size.Width / 2f, size.Height / 2f);
      graphics.ScaleTransform(this, scale, scale);
      
      MatrixElement oldPlacement = (MatrixElement)doc.Placement.Copy();
      
      // update current placement based on current frame
      if (view != null)
      {
        MatrixElement matrixInfo = null;
        Matrix matrix = points.ComputeViewMatrix();
        PointF center = new PointF(view.Rectangle.X + view.Rectangle.Width / 2f, view.Rectangle.Y + view.Rectangle.Height / 2f);
        float viewScale = Math.Max(view.Rectangle.Width / 720f, view.Rectangle.Height / 576f);
        matrix.Translate(center.X, center.Y);
        matrix.Scale(viewScale, viewScale);
        matrix.Invert();
        
        matrixInfo = MatrixElement.GetMatrixInfo(matrix);
        doc.Placement.Offset = matrixInfo.Offset;
        doc.Placement.Rotate = matrixInfo.Rotate;
        doc.Placement.Shear = matrixInfo.Shear;
        doc.Placement.Scale = matrixInfo.Scale;
      }
          
      doc.Draw(graphics, false);

      doc.Placement.CopyFrom(oldPlacement);
      
      return bmp;
    }

    /// <summary>
    /// For each cell holding a key, draws its thumbnail, if present, at x = i * RenderHeight, then
    /// a 15-pixel label strip along the cell bottom. The selected key's strip is filled with its
    /// Color and white text; the others get 200-alpha white and black text. The grid is drawn last,
    /// with or without a view.
    /// </summary>
    private void renderBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      View current = m_selectedView;
      
      int renderHeight = RenderHeight;
      
      if (current != null)
      {
        Bitmap[] images = current.Images;
        Rectangle rect = new Rectangle(0, renderHeight - 15, renderHeight, 15);
        SolidBrush br = new SolidBrush(Color.FromArgb(200, Color.White));
        KeyFrame keyFrame = null;
        StringFormat format = new StringFormat();
        format.Alignment = StringAlignment.Center;
        int nItems = current.NumberOfItems;
        int selected = -1;
        if (current.SelectedKeyFrame != null)
        {
          selected = current.SelectedKeyFrame.Time;
        }
        for (int i = 0; i < nItems; i++)
        {
          int pos = i * renderHeight;
          if (images != null && images.Length > i && images[i] != null)
          {
            e.Graphics.DrawImage(images[i], pos, 0);
          }
          bool isCurrent = false;
          RectangleF r = new RectangleF(pos + rect.X, rect.Y, rect.Width, rect.Height);
          // The label is the time, then a slash and the gap to the previous key: key 48 after key
          // 40 gives "48/8". During a drag the selected cell uses the tentative time in both
          // parts.
          string text = "";
          keyFrame = current.KeyFrames.ByIndex(current.Offset + i);
          if (keyFrame.Time == selected)
          {
            isCurrent = true;
          }
          if (isCurrent && m_dragFrame)
          {
            text += m_currentFrame.ToString();
          }
          else
          {
            text += keyFrame.Time.ToString();
          }

          KeyFrame prevKeyFrame = current.KeyFrames.PrevFrameAt(keyFrame.Time);
          if (prevKeyFrame != null)
          {
            if (isCurrent && m_dragFrame)
            {
              int delta = m_currentFrame - prevKeyFrame.Time;
              text += "/" + delta;
            }
            else
            {
              int delta = keyFrame.Time - prevKeyFrame.Time;
              text += "/" + delta;
            }
          }
          // Long labels keep only their last six characters behind a dot: "1200/150" becomes
          // ".00/150".
          if (text.Length > 6)
          {
            text = "." + text.Substring(text.Length - 6);
          }
          if (isCurrent)
          {
            e.Graphics.FillRectangle(new SolidBrush(keyFrame.Color), r);
            e.Graphics.DrawString(text, this.Font, Brushes.White, r, format);
          }
          else
          {
            e.Graphics.FillRectangle(br, r);
            e.Graphics.DrawString(text, this.Font, Brushes.Black, r, format);
          }
        }
      }

      // draw rectangle
      Pen pen = new Pen(SystemColors.ControlDark, 1);
      // One more rectangle than whole cells fit, covering the partly visible cell at the right
      // edge.
      int n = (renderBox.Width / RenderHeight) + 1;
      for (int i = 0; i < n; i++)
      {
        int pos = i * renderHeight;
        e.Graphics.DrawRectangle(pen, pos, 0, renderHeight, renderHeight);
      }
    }

    /// <summary>
    /// Moves the selected view to newOffset. The four thumbnail tools reuse thumbnails cached at
    /// oldOffset where possible and render the rest; other tools only update Offset and the cell
    /// count. oldOffset must be the offset the cached arrays were built at, since cached entry k is
    /// matched against the key at oldOffset + k.
    /// </summary>
    private void RefreshImages(int newOffset, int oldOffset)
    {
      STICKMAN_TOOL_TYPE toolType = m_app.ToolType;
            
      if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
      {
        RefreshControlPointsImages(newOffset, oldOffset);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.CAMERA)
      {
        RefreshCameraImages(newOffset, oldOffset);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
      {
        RefreshSwitchImages(newOffset, oldOffset);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.DRAWING)
      {
        RefreshDrawingImages(newOffset, oldOffset);
      }
      else if ((m_selectedView != null) && (m_selectedView.KeyFrames != null))
      {
        m_selectedView.Offset = newOffset;
        // Same count as the refreshes: whole cells plus one, capped by the keys left after
        // newOffset.
        m_selectedView.NumberOfItems = Math.Min(m_selectedView.KeyFrames.Count - newOffset, renderBox.Width / RenderHeight + 1);
      }
    }
    
    /// <summary>
    /// Works like RefreshDrawingImages, but chooses where to draw a missing thumbnail from. When
    /// the key is the app's selected frame it uses the live figure; otherwise it uses one document
    /// copy made on first need and moved with SetFrame to each key's time. Because the copy and its
    /// switch collection are built lazily, scrolling over cached cells copies nothing.
    /// </summary>
    private void RefreshSwitchImages(int newOffset, int oldOffset)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      
      View current = m_selectedView;
      if ((current != null) && (current.KeyFrames != null))
      {
        int width = renderBox.Width;
        int no = width / RenderHeight + 1;
        int count = current.KeyFrames.Count;
        int nItems = Math.Min(count - newOffset, no);
        Bitmap[] newImages = new Bitmap[nItems];
        int[] newKeys = new int[nItems];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        string path = m_app.SelectedSwitchPath;
        SwitchFrameManager switchFrames = (SwitchFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.SWITCH, path, true);
        StickmanDocument docCopy = null;
        QuarinoDocument stk = null;
        QuarinoDocument copyStk = null;
        
        if (current.Images != null)
        {
          string layer = path.Substring(path.IndexOf(@"\") + 1);
          SwitchCollection sa = null;
          for (int i = newOffset; i < newOffset + nItems; i++)
          {
            int index = i - oldOffset;

            keyFrame = current.KeyFrames.ByIndex(i);
            if (index >= 0 && index < current.Images.Length && current.Keys[index] == keyFrame.Time)
            {
              newImages[i - newOffset] = current.Images[index];
            }
            else
            {
              SwitchCollection itemSwitches = null;
              // The live figure already stands at the selected frame, so it is drawn directly;
              // DrawSwitchPreview puts its placement back afterwards.
              if (m_app.SelectedFrame == keyFrame.Time)
              {
                stk = m_app.QuarinoDocument;
                itemSwitches = SwitchCollection.FromDocument(stk);
                itemSwitches = itemSwitches.GetCollection(layer);
              }
              else
              {
                if (docCopy == null)
                {
                  docCopy = doc.Copy();
                  copyStk = docCopy.GetFigure(fig);
                
                  sa = SwitchCollection.FromDocument(copyStk);
                  sa = sa.GetCollection(layer);
                }
                stk = copyStk;
                itemSwitches = sa;
              
                docCopy.SetFrame(keyFrame.Time);
              }
              if (itemSwitches != null)
              {
                newImages[i - newOffset] = DrawSwitchPreview(stk, itemSwitches.View, size, keyFrame.Time, itemSwitches);
              }
            }
            
            newKeys[i - newOffset] = keyFrame.Time;
          }
        }
        
        current.Offset = newOffset;
        current.NumberOfItems = nItems;
        current.Images = newImages;
        current.Keys = newKeys;
      }
    }
    
    /// <summary>
    /// Camera form of the cached-thumbnail refresh. A missing thumbnail uses the live document when
    /// the key is the selected frame, and otherwise a copy made once on first need. The screen size
    /// for every thumbnail comes from the camera's frame manager.
    /// </summary>
    private void RefreshCameraImages(int newOffset, int oldOffset)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string camera = m_app.SelectedCamera;
      
      View current = m_selectedView;
      if ((current != null) && (current.KeyFrames != null))
      {
        int width = renderBox.Width;
        int no = width / RenderHeight + 1;
        int count = current.KeyFrames.Count;
        int nItems = Math.Min(count - newOffset, no);
        Bitmap[] newImages = new Bitmap[nItems];
        int[] newKeys = new int[nItems];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        CameraFrameManager frameManager = (CameraFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, true);
        StickmanDocument docCopy = null;
        
        if (current.Images != null)
        {
          for (int i = newOffset; i < newOffset + nItems; i++)
          {
            int index = i - oldOffset;

            keyFrame = current.KeyFrames.ByIndex(i);
            if (index >= 0 && index < current.Images.Length && current.Keys[index] == keyFrame.Time)
            {
              newImages[i - newOffset] = current.Images[index];
            }
            else
            {
              StickmanDocument docToUse = null;
              if (m_app.SelectedFrame == keyFrame.Time)
              {
                docToUse = doc;
              }
              else
              {
                if (docCopy == null)
                {
                  docCopy = doc.Copy();
                }
                docToUse = docCopy;
              }
              keyFrame = current.KeyFrames.ByIndex(i);
              newImages[i - newOffset] = DrawCameraPreview(docToUse, size, camera, keyFrame.Time,
                                                           frameManager.ScreenWidth, frameManager.ScreenHeight);
            }
            
            newKeys[i - newOffset] = keyFrame.Time;
          }
        }
        
        current.Offset = newOffset;
        current.NumberOfItems = nItems;
        current.Images = newImages;
        current.Keys = newKeys;
      }
    }
    
    /// <summary>
    /// Control-point form of the cached-thumbnail refresh. It makes the same choice between the
    /// live figure at the selected frame and a lazily made copy moved to each key's time. The
    /// copy's layer collection is looked up once, when the copy is made.
    /// </summary>
    private void RefreshControlPointsImages(int newOffset, int oldOffset)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      
      View current = m_selectedView;
      if ((current != null) && (current.KeyFrames != null))
      {
        int width = renderBox.Width;
        int no = width / RenderHeight + 1;
        int count = current.KeyFrames.Count;
        int nItems = Math.Min(count - newOffset, no);
        Bitmap[] newImages = new Bitmap[nItems];
        int[] newKeys = new int[nItems];
        KeyFrame keyFrame = null;
        Size size = new Size(RenderHeight, RenderHeight);
        string points = m_app.SelectedControlPointPath;
        ControlPointFrameManager cpManager = (ControlPointFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, points, true);
        StickmanDocument docCopy = null;
        QuarinoDocument stk = null;
        QuarinoDocument copyStk = null;
        
        if (current.Images != null)
        {
          string layer = points.Substring(points.IndexOf(@"\") + 1);
          ControlPointCollection cp = null;
          for (int i = newOffset; i < newOffset + nItems; i++)
          {
            int index = i - oldOffset;

            keyFrame = current.KeyFrames.ByIndex(i);
            if (index >= 0 && index < current.Images.Length && current.Keys[index] == keyFrame.Time)
            {
              newImages[i - newOffset] = current.Images[index];
              newKeys[i - newOffset] = current.Keys[index];
            }
            else
            {
              ControlPointCollection itemPoints = null;
              if (m_app.SelectedFrame == keyFrame.Time)
              {
                stk = m_app.QuarinoDocument;
                itemPoints = ControlPointCollection.FromDocument(stk);
                itemPoints = itemPoints.GetCollection(layer);
              }
              else
              {
                if (docCopy == null)
                {
                  docCopy = doc.Copy();
                  copyStk = docCopy.GetFigure(fig);
                
                  cp = ControlPointCollection.FromDocument(copyStk);
                  cp = cp.GetCollection(layer);
                }
                stk = copyStk;
                itemPoints = cp;
              
                docCopy.SetFrame(keyFrame.Time);
              }
              
              newKeys[i - newOffset] = keyFrame.Time;
              if (itemPoints != null)
              {
                newImages[i - newOffset] = DrawControlPointsPreview(stk, itemPoints.View, size, keyFrame.Time, itemPoints);
              }
            }
            
            newKeys[i - newOffset] = keyFrame.Time;
          }
        }
        
        current.Offset = newOffset;
        current.NumberOfItems = nItems;
        current.Images = newImages;
        current.Keys = newKeys;
      }
    }
    
    /// <summary>
    /// Redraws the thumbnail of the key at the given time, if it is visible, for the four thumbnail
    /// tools and repaints; for other tools it does nothing.
    /// </summary>
    public void RefreshFrame(int frame)
    {
      STICKMAN_TOOL_TYPE toolType = m_app.ToolType;
            
      if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
      {
        RefreshControlPointsFrame(frame);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.CAMERA)
      {
        RefreshCameraFrame(frame);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
      {
        RefreshSwitchFrame(frame);
      }
      else if (toolType == STICKMAN_TOOL_TYPE.DRAWING)
      {
        RefreshDrawingFrame(frame);
      }
    }
    
    /// <summary>
    /// Scans the visible cells left to right; because keys are sorted, the first later time ends
    /// the search with nothing redrawn. On a match it draws from the live figure when frame is the
    /// app's selected frame, or else from a fresh copy moved to that key. It then writes the
    /// picture into the cell's Images slot and repaints at once.
    /// </summary>
    public void RefreshSwitchFrame(int frame)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      string fig = m_app.SelectedFigure;
      View current = m_selectedView;
      if (current != null)
      {
        for (int i = 0; i < current.NumberOfItems; i++)
        {
          int index = current.Offset + i;
          KeyFrame keyFrame = current.KeyFrames.ByIndex(index);
          if (keyFrame.Time == frame)
          {
            string points = m_app.SelectedSwitchPath;
            SwitchFrameManager cpManager = (SwitchFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.SWITCH, points, true);
            QuarinoDocument stk = null;
            if (frame == m_app.SelectedFrame)
            {
              stk = m_app.QuarinoDocument;
            }
            else
            {
              StickmanDocument docCopy = doc.Copy();
              stk = docCopy.GetFigure(fig);
              docCopy.SetFrame(keyFrame.Time);
            }
            string layer = points.Substring(points.IndexOf(@"\") + 1);
            SwitchCollection sa = SwitchCollection.FromDocument(stk);
            sa = sa.GetCollection(layer);
            if (sa != null)
            {
              Size size = new Size(RenderHeight, RenderHeight);
              current.Images[i] = DrawSwitchPreview(stk, sa.View, size, keyFrame.Time, sa);
            }
            renderBox.Refresh();
            return;
          }
          else if (keyFrame.Time > frame)
          {
            return;
          }
        }
      }
    }

    /// <summary>
    /// Redraws a visible drawing key's thumbnail straight from its canvas Tag, stopping at the
    /// first later time like the other single-frame refreshes.
    /// </summary>
    public void RefreshDrawingFrame(int frame)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      View current = m_selectedView;
      string path = m_app.SelectedPath;
      if ((path != null) && (current != null))
      {
        // Unlike the other single-frame refreshes, this one checks the path as well as the
        // selected view.
        for (int i = 0; i < current.NumberOfItems; i++)
        {
          int index = current.Offset + i;
          KeyFrame keyFrame = current.KeyFrames.ByIndex(index);
          if (keyFrame.Time == frame)
          {
            Size size = new Size(RenderHeight, RenderHeight);
            current.Images[i] = DrawCanvasPreview(size, keyFrame.Tag as InfinityCanvas);
            renderBox.Refresh();
            return;
          }
          else if (keyFrame.Time > frame)
          {
            return;
          }
        }
      }
    }

    /// <summary>
    /// Camera form: on a match the live document is used when frame is the selected frame and a
    /// copy otherwise, and the preview is drawn at frame, which equals the key's time.
    /// </summary>
    public void RefreshCameraFrame(int frame)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      View current = m_selectedView;
      string camera = m_app.SelectedCamera;
      if (current != null)
      {
        for (int i = 0; i < current.NumberOfItems; i++)
        {
          int index = current.Offset + i;
          KeyFrame keyFrame = current.KeyFrames.ByIndex(index);
          if (keyFrame.Time == frame)
          {
            CameraFrameManager cameraManager = (CameraFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, true);
            StickmanDocument docCopy = null;
            if (frame == m_app.SelectedFrame)
            {
              docCopy = doc;
            }
            else
            {
              docCopy = doc.Copy();
            }
            Size size = new Size(RenderHeight, RenderHeight);
            current.Images[i] = DrawCameraPreview(docCopy, size, camera, frame,
                                                  cameraManager.ScreenWidth, cameraManager.ScreenHeight);
            renderBox.Refresh();
            return;
          }
          else if (keyFrame.Time > frame)
          {
            return;
          }
        }
      }
    }
    
    /// <summary>
    /// Control-point form of the single-frame refresh; it stores the picture only when Images
    /// exists and has a slot for cell i, and repaints either way.
    /// </summary>
    private void RefreshControlPointsFrame(int frame)
    {
      StickmanDocument doc = m_app.StickmanDocument;
      View current = m_selectedView;
      string fig = m_app.SelectedFigure;
      if (current != null)
      {
        for (int i = 0; i < current.NumberOfItems; i++)
        {
          int index = current.Offset + i;
          KeyFrame keyFrame = current.KeyFrames.ByIndex(index);
          if (keyFrame.Time == frame)
          {
            string points = m_app.SelectedControlPointPath;
            ControlPointFrameManager cpManager = (ControlPointFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, points, true);
            QuarinoDocument stk = null;
            if (frame == m_app.SelectedFrame)
            {
              stk = m_app.QuarinoDocument;
            }
            else
            {
              StickmanDocument docCopy = doc.Copy();
              stk = docCopy.GetFigure(fig);
              docCopy.SetFrame(keyFrame.Time);
            }
            string layer = points.Substring(points.IndexOf(@"\") + 1);
            ControlPointCollection cp = ControlPointCollection.FromDocument(stk);
            cp = cp.GetCollection(layer);
            if (cp != null)
            {
              Size size = new Size(RenderHeight, RenderHeight);
              if (current.Images != null && i < current.Images.Length)
              {
                current.Images[i] = DrawControlPointsPreview(stk, cp.View, size, keyFrame.Time,
                                                             cp);
              }
            }
            renderBox.Refresh();
            return;
          }
          else if (keyFrame.Time > frame)
          {
            return;
          }
        }
      }
    }

    /// <summary>
    /// Passes the scroll bar's new value as the offset and the view's current offset as the old
    /// one, so thumbnails already drawn for shifted cells are reused; it then repaints even with no
    /// view.
    /// </summary>
    private void hScroll_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
    {
      View current = m_selectedView;
      if (current != null)
      {
        RefreshImages(e.NewValue, current.Offset);
      }
      renderBox.Refresh();
    }

    /// <summary>
    /// Mouse position at the press that started the drag; moves are measured from its X.
    /// </summary>
    private Point m_oldPos;
    /// <summary>
    /// Drag limits: one frame after the previous key and one before the next, so a moved key cannot
    /// reach or pass its neighbours; they are 0 and int.MaxValue when there is no neighbour on that
    /// side.
    /// </summary>
    private int m_minFrame;
    private int m_maxFrame;
    /// <summary>
    /// Tentative time of the dragged key, shown in its label and applied on mouse up.
    /// </summary>
    private int m_currentFrame;
    
    /// <summary>
    /// A press on a key's cell selects that key and starts dragging it; the drag may move it only
    /// between its neighbours, so the keys keep their order. A double click on an empty cell
    /// raises ClickedInEmptySpace.
    /// </summary>
    private void renderBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      View current = m_selectedView;
      if ((current == null) || (current.KeyFrames == null))
      {
        return;
      }
      // Cell hit test: x = 100 with 41-pixel cells and Offset 3 gives 100 / 41 + 3 = 5. Indexes
      // past the cells in use or past the key list count as empty space.
      int i = e.X / RenderHeight + current.Offset;
      if (i < current.Offset || i >= current.Offset + current.NumberOfItems || i >= current.KeyFrames.Count)
      {
        if (e.Clicks == 2 && ClickedInEmptySpace != null)
        {
          ClickedInEmptySpace(this, new EventArgs());
        }
        return;
      }
      KeyFrame keyFrame = current.KeyFrames.ByIndex(i);
      current.SelectedKeyFrame = keyFrame;
      // Selection is reported for any button before a drag starts; only the left button begins a
      // drag.
      if (SelectedFrameChanged != null)
      {
        SelectedFrameChanged(this, new EventArgs());
      }
      if (e.Button == MouseButtons.Left)
      {
        KeyFrame prevKeyFrame = current.KeyFrames.PrevFrameAt(keyFrame.Time);
        KeyFrame nextKeyFrame = current.KeyFrames.NextFrameAt(keyFrame.Time);
        m_minFrame = prevKeyFrame == null ? 0 : prevKeyFrame.Time + 1;
        m_maxFrame = nextKeyFrame == null ? int.MaxValue : nextKeyFrame.Time - 1;
        m_oldPos = new Point(e.X, e.Y);
        m_currentFrame = keyFrame.Time;
        m_dragFrame = true;
      }
      renderBox.Refresh();
    }

    private void renderBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (m_dragFrame)
      {
        View current = m_selectedView;
        // Every 15 pixels of horizontal travel move the key one frame, with integer division
        // truncating toward zero. A key at 50 between keys at 40 and 60 shows 53 when dragged 47
        // pixels right, and is clamped to 59 when dragged 200 pixels right.
        int newFrame = current.SelectedKeyFrame.Time + (e.X - m_oldPos.X) / 15;
        newFrame = Math.Max(Math.Min(newFrame, m_maxFrame), m_minFrame);
        m_currentFrame = newFrame;
        renderBox.Refresh();
      }
      else
      {
        // Without a drag, the cursor turns to a hand over a cell whose index exists in the key
        // list; it is reset to the default only when no view or key list is present.
        View current = m_selectedView;
        if ((current != null) &&
            (current.KeyFrames != null))
        {
          int i = e.X / RenderHeight + current.Offset;
          if (i >= 0 && i < current.KeyFrames.Count)
          {
            this.Cursor = Cursors.Hand;
          }
        }
        else
        {
          this.Cursor = Cursors.Default;
        }
      }
    }
    
    /// <summary>
    /// Commits a drag: the key leaves the collection with its old time, returns with
    /// m_currentFrame, and the collection is re-sorted so index reads follow the new order. A
    /// release without a move re-adds the key at its own time. The cached thumbnail still records
    /// the old time, so the next image refresh draws that cell again.
    /// </summary>
    private void renderBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (m_dragFrame)
      {
        View current = m_selectedView;
        KeyFrame keyFrame = current.SelectedKeyFrame;
        
        // remove it from collection
        current.KeyFrames.RemoveKeyFrame(keyFrame);
        
        // change time and re-add it
        int oldTime = keyFrame.Time;
        keyFrame.Time = m_currentFrame;
        
        int newTime = m_currentFrame;
        current.KeyFrames.AddKeyFrame(keyFrame);
        
        // re-sort collection
        current.KeyFrames.Sort();

        m_dragFrame = false;
        renderBox.Refresh();
        if (KeyFrameMoved != null)
        {
          KeyFrameMoved(this, new TimeSlider.KeyFrameMovedEventArgs(oldTime, newTime, keyFrame, oldTime, newTime));
        }
      }
    }

    /// <summary>
    /// Scrolls so the selected key is visible, then reuses or renders thumbnails without
    /// repainting. It counts whole cells minus one: with 10 whole cells nItems is 9, so index 12
    /// from offset 0 gives max(min(0, 12), 12 - 9 + 1) = 4, the last of 9 cells, and index 2 from
    /// offset 5 gives 2, the first. It does nothing without a view, keys or a listed selected key.
    /// </summary>
    public void NavigateToSelection()
    {
      if (m_selectedView == null)
      {
        return;
      }
      int renderHeight = RenderHeight;
      int nItems = renderBox.Width / renderHeight - 1;
      View current = m_selectedView;
      if (current.KeyFrames == null || current.KeyFrames.Count == 0)
      {
        return;
      }
      
      int keysCount = current.KeyFrames.Count;
      int index = current.KeyFrames.IndexOf(current.SelectedKeyFrame);
      if (index < 0)
      {
        return;
      }
      int oldOffset = current.Offset;
      
      current.Offset = Math.Max(Math.Min(current.Offset, index), index - nItems + 1);
      int no = Math.Min(keysCount - current.Offset, nItems);
      // RefreshImages below overwrites this with whole cells plus one, capped by the keys left
      // after the offset.
      current.NumberOfItems = no;
      hScroll.Minimum = 0;
      hScroll.Maximum = keysCount + 1;
      hScroll.Value = current.Offset;
      
      RefreshImages(current.Offset, oldOffset);
    }
    
    /// <summary>
    /// Raised after a press on a key selects it; handlers can read SelectedFrame.
    /// </summary>
    public event System.EventHandler SelectedFrameChanged;
    /// <summary>
    /// Raised on mouse up after a drag, once the collection holds the key at its new time, with the
    /// old and new times.
    /// </summary>
    public event TimeSlider.KeyFrameMovedEventHandler KeyFrameMoved;
    /// <summary>
    /// Raised on a double click outside the cells that hold keys.
    /// </summary>
    public event System.EventHandler ClickedInEmptySpace;

    /// <summary>
    /// Only the scroll bar's page size follows a resize; the cell count and thumbnails change at
    /// the next refresh.
    /// </summary>
    private void ControlPointsFrameControl_Resize(object sender, EventArgs e)
    {
      int width = renderBox.Width;
      int nItems = width / RenderHeight + 1;
      hScroll.LargeChange = nItems;
    }
  }
}
