/// <summary>
/// Rich-text colour tags for log lines.
/// </summary>
public static class StringLoggingExtensions
{
    public static string Colored(this string message, Colors color)
    {
        return string.Format("<color={0}>{1}</color>", color, message);
    }
}
