/// <summary>
/// Colour names that Unity's rich-text color tag understands.
/// </summary>
public enum Colors
{
    red
}
