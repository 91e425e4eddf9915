namespace DalbeBex.Webservice
{
    /// <summary>
    /// Order statuses of the Solveno shop, as the shop sends them in order_status and dok_Status.
    /// </summary>
    public enum OrderStatus
    {
        Storno = 7,
        NowyWRealizacji = 8,
        Zrealizowane = 9,
        NowyPrzyjete = 10,
        Anulowane = 11,
        AnulowaneBrakTowaru = 12,
        AnulowaneUsuniete = 13,
        ZrealizowaneWyslane = 14,
        ZwroconeCzesciowo = 15,
        ZwroconeCalosc = 16,
        Oczekiwanie = 17,
        ZrealizowanePotwierdzoneSap = 18
    }
}
