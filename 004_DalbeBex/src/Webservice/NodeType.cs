namespace DalbeBex.Webservice
{
    public enum NodeType
    {
        /// <summary>
        /// none must stay first so a default-initialized value is zero.
        /// </summary>
        none, // default can't be changed without define errors
        non_imported_order,
        waiting_for_lic_agreement_order,
        to_status_synchronize,
        // Kinds of order-server node, by its state: payment request, licence request.
        TypeZgloszeniePlatnosci,
        TypeZgloszenieLicencji,
        TypeUnknown
    }
}
