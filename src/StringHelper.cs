/// <summary>
/// Wraps text in a rich-text color tag, e.g. &lt;color=red&gt;hi&lt;/color&gt;.
/// </summary>
public static class StringHelper
{
    public static string WrapInColor(string text, string color)
    {
        return "<color=" + color + ">" + text + "</color>";
    }
}
