namespace AssemblyCSharp
{
    /// <summary>
    /// Receives the back end's reply text when a RestClient request succeeds.
    /// </summary>
    public delegate void OnApiSuccess(string JsonResponce);
}
