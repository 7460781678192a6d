namespace Atom.Mvp
{
    /// <summary>
    /// Order in which subscribers of one MVP message are called: Highest first, Lowest last.
    /// Subscribers of equal priority are called in subscription order.
    /// </summary>
    public enum MsgPriority
    {
        Lowest = 0,
        Normal = 1,
        High = 2,
        Highest = 3
    }
}
