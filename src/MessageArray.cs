using System.Collections.Generic;

/// <summary>
/// Messages waiting to be shown on the screen.
/// </summary>
public static class MessageArray
{
    public static List<string> message = new List<string>();
}
