/*
 * Runs UpdateChecker over a stub IDatabaseFunctions that reports only a stored version and whether
 * the database is empty. Each row checks the answer CanUpdateQuestion gives and checks that
 * CanUpdate agrees with it.
 */
using BridaZa.Database.Update;
using BridaZa.Stuff.Database;
using System;
using System.Collections.Generic;
using Xunit;

namespace BridaZa.Tests.Database
{
    public class UpdateCheckerTests
    {
        /// <summary>
        /// The program's required version comes from the real DatabaseFunctions. The rows expect it
        /// to be 100, since 100 answers EQUAL and 101 answers GREATER. Version 1 is too old to
        /// update and 70 can be updated. Version 0 can be updated only when the database is empty.
        /// </summary>
        [Theory]
        [InlineData(100, false, CanUpdateAnswers.NO_DBVER_EQUAL_APPVER)]
        [InlineData(101, false, CanUpdateAnswers.NO_DBVER_GREATER_APPVER)]
        [InlineData(1, false, CanUpdateAnswers.NO_DBVER_NOT_ALLOW)]
        [InlineData(0, false, CanUpdateAnswers.NO_DB_NOT_EMPTY)]
        [InlineData(0, true, CanUpdateAnswers.YES_DB_EMPTY)]
        [InlineData(70, false, CanUpdateAnswers.YES_DBVER_ALLOW)]
        public void AnswersFromTheStoredVersion(int dbVersion, bool empty, CanUpdateAnswers expected)
        {
            var checker = new UpdateChecker(new Functions(dbVersion, empty));
            Assert.Equal(expected, checker.CanUpdateQuestion());
            // CanUpdate must be true for exactly the answers whose names start with YES.
            Assert.Equal(expected.ToString().StartsWith("YES"), checker.CanUpdate());
        }

        /// <summary>
        /// Every member the checker shouldn't need throws, so a call to any of them fails the test.
        /// </summary>
        private class Functions : IDatabaseFunctions
        {
            private readonly int version; private readonly bool empty;
            public Functions(int version, bool empty) { this.version = version; this.empty = empty; }
            public bool IsDatabaseEmpty() => empty;
            public int GetDatabaseVersion() => version;
            /// <summary>
            /// A real DatabaseFunctions with a null connection is built only to read its constant
            /// required version.
            /// </summary>
            public int GetAppRequireVersion() => new BridaZa.Database.Functions.DatabaseFunctions(null).GetAppRequireVersion();
            public int GetMaxDocumentVersion() => throw new NotSupportedException();
            public bool IsDatabaseReadOnly() => throw new NotSupportedException();
            public bool HasUserPermissions() => throw new NotSupportedException();
            public string GetCurrentServerLogin() => throw new NotSupportedException();
            public DateTime GetUTCDateTime() => throw new NotSupportedException();
            public string GetMachineName() => throw new NotSupportedException();
            public (bool exists, bool hasPassword) HasAdminUser() => throw new NotSupportedException();
            public List<string> GetConnectedUsers(string uid = null) => throw new NotSupportedException();
        }
    }
}
