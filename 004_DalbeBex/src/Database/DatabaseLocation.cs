/*
 * Names the two places a database can be: local or server.
 */
using System.Windows;
using System.Data.SQLite;
using DalbeBex.Webservice;

namespace DalbeBex.Database
{
    public enum DatabaseLocation { Local, Server }
}
