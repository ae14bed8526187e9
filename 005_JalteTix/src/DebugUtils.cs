/*
 * Builds an indented text picture of the current call chain, starting at the entry point and
 * working down toward the caller.
 */
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace JalteTix
{
    class DebugUtils
    {
        public static void WriteLine(string message)
        {
        }

        private static string GetStackTraceString()
        {
            StackTrace trace = new StackTrace();
            StackFrame[] frames = trace.GetFrames();

            StringBuilder sb = new StringBuilder();
            int indentChars = 0;
            bool foundCallingMethod = false;
            MethodInfo callingMethod = Assembly.GetEntryAssembly().EntryPoint;
            // Walks the frames from the outermost one (the last index) inward and stops at index
            // 2. This leaves out this method's own frame at index 0 and its caller at index 1.
            for (int i = frames.Length - 1; i >= 2; i--)
            {
                MethodBase m = frames[i].GetMethod();

                // Frames above the entry assembly's entry point are skipped; once that point is
                // met, it and every deeper frame are printed.
                if (!foundCallingMethod && m == callingMethod)
                {
                    foundCallingMethod = true;
                }

                if (foundCallingMethod)
                {
                    string line = $"{m.DeclaringType.FullName}.{m.Name}";
                    // The post-increment indents each line one space more than the line before it:
                    // the first line gets 0 spaces, the second 1, the third 2.
                    sb.AppendLine(line.PadLeft(line.Length + indentChars++));
                }
            }

            return sb.ToString();
        }
    }
}
