// Stand-in for NGUI's UILabel: a widget that shows a text.
public class UILabel : UIWidget
{
    string mText = "";

    /// <summary>The text shown; null is kept as an empty string.</summary>
    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
