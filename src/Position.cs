/// <summary>
/// Four corner names; the vehicle code uses them to place its debug text.
/// </summary>
public enum Position{ TopLeft, TopRight, BottomLeft, BottomRight };
