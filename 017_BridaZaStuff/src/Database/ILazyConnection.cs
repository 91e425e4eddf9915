/*
 * A disposable connection with explicit open, close, transaction and pool-clearing control.
 */
using BridaZa.Stuff.Providers.Database;
using System;
using System.Data;

namespace BridaZa.Stuff.Database
{
   public interface ILazyConnection : IConnectionParameters, IDisposable
    {
        ConnectionState State { get; }
        void Open();
        void Close();
        /// <summary>
        /// If no isolation level is passed, IsolationLevel.Unspecified is used.
        /// </summary>
        void BeginTransaction(IsolationLevel iso = IsolationLevel.Unspecified);
        void CommitTransaction();
        void RollbackTransaction();
        void ClearPool();
    }
}
