using System.Collections.Generic;
using System.Text;

namespace Pelnevia.Framework.Helper
{
    /// <summary>
    /// Lends reusable string builders, to build log and save texts without new garbage each time:
    /// <see cref="GetStringBuilder"/> lends an empty builder, <see cref="GetResultAndReleaseStringBuilder"/> returns the text
    /// of the builder lent last and takes it back. Lendings may nest; they are given back in reverse order.
    /// </summary>
    public static class StringConcatenator
    {
        private static readonly Stack<StringBuilder> s_lent = new Stack<StringBuilder>();
        private static readonly Stack<StringBuilder> s_free = new Stack<StringBuilder>();

        public static StringBuilder GetStringBuilder()
        {
            StringBuilder builder = s_free.Count > 0 ? s_free.Pop() : new StringBuilder(256);
            builder.Length = 0;
            s_lent.Push(builder);
            return builder;
        }

        public static string GetResultAndReleaseStringBuilder()
        {
            StringBuilder builder = s_lent.Pop();
            string result = builder.ToString();
            s_free.Push(builder);
            return result;
        }
    }
}
