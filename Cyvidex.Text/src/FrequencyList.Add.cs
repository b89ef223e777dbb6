namespace Cyvidex.Text
{
    partial class FrequencyList
    {
        /// <summary>
        /// Pins the text and adds it through <see cref="Add(char*, int)"/>.
        /// </summary>
        public unsafe void Add(string text)
        {
            fixed (char* pointer = text)
            {
                Add(pointer, text.Length);
            }
        }
    }
}
