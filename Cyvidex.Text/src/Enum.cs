namespace Cyvidex
{
    /// <summary>
    /// Parses the enum value or values that a string names, such as "IgnoreCase, Multiline".
    /// </summary>
    public static class Enum<T> where T : struct
    {
        public static T Parse(string value)
        {
            return (T)System.Enum.Parse(typeof(T), value);
        }
    }
}
