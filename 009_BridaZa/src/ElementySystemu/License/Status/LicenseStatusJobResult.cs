namespace BridaZa.ElementySystemu.License.Status
{
    /// <summary>
    /// The final outcome of a licence job.
    /// </summary>
    public enum LicenseStatusJobResult
    {
        None,
        Finished, //! zadanie wykonane poprawnie
        Interrupted //! zadanie wstrzymane lub zrezygnowano w momencie wykonywanej awarii, lub nieaktualnny job
    }
}
