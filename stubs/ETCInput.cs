// Stand-in for the touch-controls kit's input: the host's part presses a named button, and
// GetButtonDown answers true once for each press.
using System.Collections.Generic;

public static class ETCInput
{
    static readonly List<string> presses = new List<string>();

    public static void Press(string name) => presses.Add(name);

    public static bool GetButtonDown(string name) => presses.Remove(name);
}
