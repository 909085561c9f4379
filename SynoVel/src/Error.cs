namespace SynoVel
{
    /// <summary>
    /// Result of a call that reports failure by value; the detail is read through IEnableError.
    /// </summary>
    public enum Error
    {
        Ok,
        Unknown
    }

    /// <summary>
    /// The error of the last call, and its detail.
    /// </summary>
    public interface IEnableError
    {
        Error LastError { get; }
        string LastErrorDetail { get; }
    }
}
