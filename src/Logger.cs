/*
 * Writes console log lines shaped as "[LEVEL] -> message". Log picks a color for the level, and
 * WriteLine prints the level tag in that color and the arrow in dark magenta.
 */
using System;

namespace BT_Bootstrapper
{
    public static class Logger
    {
        /// <summary>
        /// A Type value outside the three enum members matches no case, so nothing is written.
        /// </summary>
        public static void Log(string Message, LogType Type = LogType.Info)
        {
            switch (Type)
            {
                case LogType.Info:
                    {
                        WriteLine(Message, Type, ConsoleColor.DarkBlue);
                    } break;
                case LogType.Warning:
                    {
                        WriteLine(Message, Type, ConsoleColor.DarkYellow);
                    } break;
                case LogType.Error:
                    {
                        WriteLine(Message, LogType.Error, ConsoleColor.DarkRed);
                    } break;
            }
        }

        private static void WriteLine(string Text, LogType Type, ConsoleColor Color)
        {
            Console.Write("[");
            Console.ForegroundColor = Color;
            // Prints the enum name upper-cased, e.g. Warning becomes WARNING.
            Console.Write($"{Type.ToString().ToUpper()}");
            // Color is reset after each colored piece so the brackets and message text stay in the
            // console's default color.
            Console.ResetColor();
            Console.Write("]");
            Console.ForegroundColor = ConsoleColor.DarkMagenta;
            Console.Write($" -> ");
            Console.ResetColor();
            Console.Write(Text);
            Console.WriteLine();
        }
        public enum LogType
        {
            Info,
            Warning,
            Error
        }
    }
}
