/*
 * Sends a line of text to the System.Diagnostics trace listeners.
 */
using System.Diagnostics;

namespace Common
{
    public class Logger
    {
        public static void Trace(string text)
        {
            System.Diagnostics.Trace.WriteLine(text);
        }
    }
}
