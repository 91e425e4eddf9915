namespace DalbeBex.Webservice.Json.Szkolenia
{
    /// <summary>
    /// One training sign-up as the trainings web service sends it in JSON: the course start date
    /// and the form data the attendee filled in.
    /// </summary>
    public class Attendee
    {
        public string TuitionStartDate { get; set; }
        public AttendeeParams Params { get; set; }
    }

    /// <summary>
    /// Form data of a sign-up: the course's Subiekt symbol and price, the attendee's address and
    /// phone, the buyer and recipient of a company invoice, and the attendee's comment.
    /// </summary>
    public class AttendeeParams
    {
        public string SubiektSymbol { get; set; }
        public decimal Price { get; set; }
        public string Phone { get; set; }
        public string Comment { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public bool InvoiceCompanyRequired { get; set; }
        public string BuyerCompanyName { get; set; }
        public string BuyerVatId { get; set; }
        public string BuyerAddress { get; set; }
        public string BuyerCity { get; set; }
        public string BuyerPostalCode { get; set; }
        public string RecipientCompanyName { get; set; }
        public string RecipientAddress { get; set; }
        public string RecipientCity { get; set; }
        public string RecipientPostalCode { get; set; }
    }
}
