namespace LormeMex.Exceptions
{
  /// <summary>
  /// An exception that occurs when no iPods were found
  /// by iTunes.
  /// </summary>
  public class IPodNotFoundException : BaseCalrivioTransLibException
  {
    /// <summary>
    /// Creates a new instance of the <see cref="IPodNotFoundException"/>
    /// class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public IPodNotFoundException(string message) : base(message)
    {
        // Fixed label for this kind of error, kept apart from the per-instance message.
        Category = "iPod could not be found";
    }
  }
}
