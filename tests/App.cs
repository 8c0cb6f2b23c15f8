namespace BraveNix.Tests
{
    /// <summary>
    /// The app as start.sh runs it.
    /// </summary>
    public static class App
    {
        public const string Url = "http://127.0.0.1:8080/";
    }
}
