/*
 * Groups factory methods returning the contractor, Szpieg, PwDane and SlownikWlasny facades,
 * together with a readable and writable connection string.
 */
namespace DalbeBex.Database.Insert.Gt
{
    public interface IDatabaseFacade
    {
        IKontrahenciFacade KontrachenciFacade();
        ISzpiegFacade SzpiegFacade();
        IPwDaneFacade PwDaneFacade();
        ISlownikWlasnyFacade SlownikWlasnyFacade();
        string ConnectionString { set; get; }
    }
}
