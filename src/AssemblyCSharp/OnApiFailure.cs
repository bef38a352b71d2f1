namespace AssemblyCSharp
{
    /// <summary>
    /// Receives the error text when a RestClient request fails.
    /// </summary>
    public delegate void OnApiFailure(string error);
}
