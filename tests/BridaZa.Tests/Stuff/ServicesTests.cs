using System;
using BridaZa.Stuff.PrismStuff.EventBases;
using BridaZa.Stuff.Services.Modules;
using BridaZa.Stuff.Services.Modules.Interfaces;
using Prism.Events;
using Xunit;

namespace BridaZa.Tests.Stuff
{
    public class ServicesTests
    {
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
            Assert.Throws<InvalidOperationException>(() => ev.Subscribe(x => { }, ThreadOption.BackgroundThread));
        }
    }
}
