/*
 * Draws a palette as a row of pencils by drawing one shared pencil document once per color,
 * stepping 20 units right each time. Clicks are mapped back to a color by shifting the click point
 * left by the same 20 units per index and hit-testing the pencil again. A color wheel document
 * picks which palette array is shown: its selection point is moved and a computed number from 1 to
 * 6 names a hue, anything else meaning gray. Colors picked from a palette go into the shared
 * LastUsedColors, which DrawPencil reads to flip the pencil's korkSwitch.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
using ExpressionLib;
using Microsoft.CSharp;
using SvenLib;

public class Pencils {
    private string m_startupPath;
    private QuarinoDocument m_pencil;
    private PointF m_pencilsOffset;
    private QuarinoDocument m_colorWheel;
    private PointF m_colorWheelPos;
    private LastUsedColors m_lastUsedColors;

    public LastUsedColors LastUsedColors { get { return m_lastUsedColors; } }

    public PointF ColorWheelPos {
        get { return m_colorWheelPos; }
        set { m_colorWheelPos = value; }
    }

    /// <summary>
    /// The point is in wheel-local coordinates, because SelectColors subtracts m_colorWheelPos
    /// before storing it.
    /// </summary>
    public PointF SelectedWheelColorPos {
        get {
            PointElement pointEle = (PointElement)m_colorWheel.Calculator["selectionPoint"];
            return pointEle.Pos;
        }
        set {
            PointElement pointEle = (PointElement)m_colorWheel.Calculator["selectionPoint"];
            pointEle.Pos = value;
        }
    }

    private Color[] m_grayColors;
    private Color[] m_redColors;
    private Color[] m_yellowColors;
    private Color[] m_greenColors;
    private Color[] m_cyanColors;
    private Color[] m_blueColors;
    private Color[] m_purpleColors;

    public Color[] GrayColors { get { return m_grayColors; } }
    public Color[] RedColors { get { return m_redColors; } }
    public Color[] YellowColors { get { return m_yellowColors; } }
    public Color[] GreenColors { get { return m_greenColors; } }
    public Color[] CyanColors { get { return m_cyanColors; } }
    public Color[] BlueColors { get { return m_blueColors; } }
    public Color[] PurpleColors { get { return m_purpleColors; } }

    public PointF PencilsOffset {
        get { return m_pencilsOffset; }
        set { m_pencilsOffset = value; }
    }

    /// <summary>
    /// Sets the tip color, the label and the switch on the shared pencil document, then recomputes
    /// its references so dependent elements pick up the new values before drawing. Every pencil in
    /// a row reuses this one document.
    /// </summary>
    public void DrawPencil(IGraphics r, Color color) {
        BrushElement tipBrush = (BrushElement)m_pencil.Calculator.Variable("tipBrush");
        tipBrush.Color = color;

        TextElement descriptionText = (TextElement)m_pencil.Calculator.Variable("descriptionText");
        descriptionText.Text = ToWords( color.Name );

        SwitchElement korkSwitch = (SwitchElement)m_pencil.Calculator.Variable("korkSwitch");
        if ( m_lastUsedColors.IsLastUsed(color) )
            korkSwitch.ShowIndex = 1;
        else
            korkSwitch.ShowIndex = 0;

        m_pencil.ReferenceManager.ComputeAll();
        m_pencil.Draw(r);
    }

    /// <summary>
    /// Puts a space before each capital and trims the leading one, so "DarkSlateBlue" becomes "Dark
    /// Slate Blue". A name with no capitals, such as the hex name of an unnamed color, comes back
    /// unchanged.
    /// </summary>
    public string ToWords(string text) {
        string result = "";

        for ( int i=0; i<text.Length; i++ ) {
            char c = text[i];
            if ( char.IsUpper(c) )
                result += " ";
            result += c;
        }

        return result.Trim();
    }

    /// <summary>
    /// Saves a clone of the current transform and restores it at the end, so the offset and the
    /// per-pencil steps do not leak to later drawing.
    /// </summary>
    public void DrawPencils(IGraphics r, Color[] colors, Color selectedColor) {
        r.HighQuality = false;

        Matrix oldMatrix = r.GetTransform(this).Clone();

        float space = 20;
        r.TranslateTransform(this, m_pencilsOffset.X, m_pencilsOffset.Y);
        foreach ( Color color in colors ) {
            // The selected pencil is matched on RGB only, so a color that differs just in alpha
            // still counts as selected.
            if ( color.R == selectedColor.R && color.G == selectedColor.G && color.B == selectedColor.B ) {
                // The selected pencil is raised 30 units and then lowered again, so the next
                // 20-unit step starts from the row's baseline.
                r.TranslateTransform(this, 0, -30);
                DrawPencil(r, color);
                r.TranslateTransform(this, 0, 30);
            }
            else
                DrawPencil(r, color);
            r.TranslateTransform(this, space, 0);
        }

        r.SetTransform(this, oldMatrix);
    }

    /// <summary>
    /// Tests the same hit point against each pencil slot. With offset X 100 and a click at X 145,
    /// the pencil is tested at x 45, 25 and 5 for indexes 0, 1 and 2. A later hit overwrites an
    /// earlier one, so with overlapping pencils the highest index wins.
    /// </summary>
    public Color SelectColor(PointF selectPos, Color[] colors) {
        if ( colors == null )
            return Color.Transparent;

        float space = 20;
        Color selectedColor = Color.Transparent;
        float x = selectPos.X - m_pencilsOffset.X;
        float y = selectPos.Y - m_pencilsOffset.Y;
        for ( int i=0; i<colors.Length; i++ ) {
            if ( m_pencil.TestHit(x, y) != null )
                selectedColor = colors[i];
            x -= space;
        }

        // Transparent stands for no hit, so only a real pick is recorded as last used.
        if ( !Color.Transparent.Equals( selectedColor) )
            m_lastUsedColors.AddColor(selectedColor);

        return selectedColor;
    }

    /// <summary>
    /// Same hit test as SelectColor but without recording the color, so it can be used for hover or
    /// lookup without changing the last-used set.
    /// </summary>
    public Color ColorAt(PointF selectPos, Color[] colors) {
        if ( colors == null )
            return Color.Transparent;

        float space = 20;
        Color selectedColor = Color.Transparent;
        float x = selectPos.X - m_pencilsOffset.X;
        float y = selectPos.Y - m_pencilsOffset.Y;
        for ( int i=0; i<colors.Length; i++ ) {
            if ( m_pencil.TestHit(x, y) != null )
                selectedColor = colors[i];
            x -= space;
        }

        return selectedColor;
    }

    public void DrawColorWheel(IGraphics r) {
        // Translates in and back out instead of saving the transform, so drawing must leave the
        // transform as it found it.
        r.TranslateTransform(this, m_colorWheelPos.X, m_colorWheelPos.Y );
        m_colorWheel.Draw(r);
        r.TranslateTransform(this, -m_colorWheelPos.X, -m_colorWheelPos.Y );
    }

    /// <summary>
    /// Moves the wheel's selection point to the click, recomputes the wheel document and reads back
    /// a hue number. The value is truncated to int, and any value outside 1 to 6 falls back to the
    /// gray palette.
    /// </summary>
    public Color[] SelectColors(float x, float y) {
        PointElement pointEle = (PointElement)m_colorWheel.Calculator["selectionPoint"];
        pointEle.Pos = new PointF(x-m_colorWheelPos.X, y-m_colorWheelPos.Y);
        m_colorWheel.Compute();
        NumberElement val = (NumberElement)m_colorWheel.Calculator["colorValue"];
        switch ( (int)val.Value ) {
            case 1: return m_redColors;
            case 2: return m_yellowColors;
            case 3: return m_greenColors;
            case 4: return m_cyanColors;
            case 5: return m_blueColors;
            case 6: return m_purpleColors;
            default: return m_grayColors;
        }
    }

    public bool IsOnColorWheel(float x, float y) {
        return m_colorWheel.TestHit(x-m_colorWheelPos.X, y-m_colorWheelPos.Y ) != null;
    }

}
