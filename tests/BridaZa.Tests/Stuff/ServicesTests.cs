/*
 * Checks three services. The module collection refuses a second module with the same code and
 * version. A SynchronousEvent delivers inside Publish and refuses background-thread subscriptions.
 * A SessionDataStatus reads as granted or refused under the several enum names its callers
 * compare, and its message text follows from that.
 */
using System;
using BridaZa.ElementySystemu.Session;
using BridaZa.Stuff.PrismStuff.EventBases;
using BridaZa.Stuff.Services.Modules;
using BridaZa.Stuff.Services.Modules.Interfaces;
using BridaZa.Stuff.Services.Session;
using Prism.Events;
using Xunit;

namespace BridaZa.Tests.Stuff
{
    public class ServicesTests
    {
        /// <summary>
        /// A minimal module whose Name mirrors its Code; the test shows the collection tells
        /// modules apart by Code and Version.
        /// </summary>
        private class Module : IBridaZaModule
        {
            public string Code { get; set; }
            public string Name => Code;
            public int Version { get; set; }
        }

        [Fact]
        public void ModuleCollectionRefusesASecondModuleOfTheSameCodeAndVersion()
        {
            var modules = new BridaZaModuleCollection { new Module { Code = "KOZE", Version = 1 }, new Module { Code = "KOZE", Version = 2 } };
            // The same code with a different version is accepted. Repeating both code and version
            // throws a plain Exception, and the collection keeps its two modules.
            Assert.Throws<Exception>(() => modules.Add(new Module { Code = "KOZE", Version = 1 }));
            Assert.Equal(2, modules.Count);
        }

        [Fact]
        public void SynchronousEventReachesItsSubscriberWithinPublish()
        {
            var ev = new SynchronousEvent<string>();
            string got = null;
            ev.Subscribe(x => got = x);
            ev.Publish("open");
            Assert.Equal("open", got);
            // A subscription on a background thread is refused with InvalidOperationException,
            // while a default subscription receives the value before Publish returns.
            Assert.Throws<InvalidOperationException>(() => ev.Subscribe(x => { }, ThreadOption.BackgroundThread));
        }

        [Fact]
        public void ALockTheSessionTakesReadsAsGrantedUnderEveryNameItsCallersTest()
        {
            // The session's answers: a lock it takes now, one it already holds, one another user holds.
            var taken = new SessionDataStatus(SessionDataStatusEnum.Opened, "Jan Kowalski");
            var own = new SessionDataStatus(SessionDataStatusEnum.Open);
            var other = new SessionDataStatus(SessionDataStatusEnum.Busy, "Anna Nowak");

            // Organisational unit and patient deletion (OK), list of documents (LockedWorking), dictionaries (BlockedByOwner).
            Assert.True(taken.Status == SessionDataStatusEnum.OK && taken.Status == SessionDataStatusEnum.LockedWorking && taken.Status == SessionDataStatusEnum.BlockedByOwner);
            // Each chain of == holds only while these enum names compare equal, so every name a
            // caller tests for one outcome must share one value.
            Assert.True(own.Status == SessionDataStatusEnum.LockedByMyAppAddress && own.Status == SessionDataStatusEnum.LockedMe);
            Assert.True(other.Status == SessionDataStatusEnum.BlockedByAnotherUser && other.Status == SessionDataStatusEnum.Locked);
            // A granted lock shows no message; a refused one tells why.
            Assert.Equal(string.Empty, taken.GetMessage("Pacjent"));
            Assert.NotEqual(string.Empty, own.GetMessage("Pacjent"));
            // The refused lock's message carries the holder's name that was passed to the
            // constructor.
            Assert.Contains("Anna Nowak", other.GetMessage("Pacjent"));
        }
    }
}
