using UnityEngine;

/// <summary>
/// Stores a header and an optional message, which defaults to empty.
/// </summary>
public class InspectorNoteAttribute : PropertyAttribute
{
    public readonly string header;
    public readonly string message;

    public InspectorNoteAttribute(string header, string message = "")
    {
        this.header = header;
        this.message = message;
    }
}

/// <summary>
/// Stores a single message that defaults to empty.
/// </summary>
public class InspectorCommentAttribute : PropertyAttribute
{
    public readonly string message;

    public InspectorCommentAttribute(string message = "")
    {
        this.message = message;
    }
}

/// <summary>
/// State shared across scripts and scenes: the score, pause and laser state, and the gun hand.
/// </summary>
public static class GlobalVariables
{
    public static int score;
    public static bool gamePaused;
    public static bool laserOverButton;
    public static bool gunRight;
}
