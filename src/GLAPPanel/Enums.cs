/*
 * Declares the int-backed option sets for axis placement, font weight, character set, pitch, key
 * modifiers, outline font drawing and font property selection, plus an event delegate.
 */
namespace GLAPPanel
{
    public enum DRAWAXISPOS : int
    {
        Center = 0,
        Corner = 1,
        /// <summary>
        /// Both is a value of its own, not Center and Corner combined.
        /// </summary>
        Both = 2,
    }

    public enum FONTBOLD : int
    {
        DONTCARE = 0,
        NORMAL = 1,
        BOLD = 2,
        BLACK = 3,
    }

    public enum FONTCHARSET : int
    {
        ANSI_SET = 0,
        CHINESEBIG5_SET = 1,
        GREEK_SET = 2,
        RUSSIAN_SET = 3,
        DEFAULT_SET = 4,
        SYMBOL_SET = 5,
    }

    public enum FONTPITCH : int
    {
        DEFAULT = 0,
        FIXED = 1,
        VARIABLE = 2,
    }

    public delegate void Font2DTypePropertyEventHandler(object sender, Font2DTypePropertyEventArgs e);

    /// <summary>
    /// Values count up from zero and are not bit flags, so modifiers cannot be OR-ed together.
    /// </summary>
    public enum KEYMODIFIERS : int
    {
        None = 0,
        Alt = 1,
        Ctrl = 2,
        Shift = 3,
    }

    public enum OUTLINEFONTDRAWMODE : int
    {
        FONT_LINES = 0,
        FONT_POLYGONS = 1,
    }

    public enum mcFont2DTypeProperty : int
    {
        Font = 0,
        Color = 1,
        Bold = 2,
        Charset = 3,
        Pitch = 4,
    }
}
