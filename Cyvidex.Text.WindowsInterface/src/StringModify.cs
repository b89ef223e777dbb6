namespace Cyvidex.Text
{
    public static class StringModify
    {
        /// <summary>
        /// Replaces the character within the string itself, and returns that same string.
        /// </summary>
        public static unsafe string Replace(string text, char oldChar, char newChar)
        {
            fixed (char* pointer = text)
            {
                for (int i = 0; i < text.Length; i++)
                    if (pointer[i] == oldChar)
                        pointer[i] = newChar;
            }
            return text;
        }
    }
}
