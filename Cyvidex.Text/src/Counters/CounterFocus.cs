namespace Cyvidex.Counters
{
    /// <summary>
    /// What a count looks at. First counts every token and Last each type once, so Tokens and
    /// First, and Types and Last, are the same value.
    /// </summary>
    public enum CounterFocus
    {
        Running,
        Tokens,
        Types,
        First = Tokens,
        Last = Types
    }
}
