using BridaZa.Database.Connection;
using Xunit;

namespace BridaZa.Tests.Start
{
    /// <summary>
    /// The second check of ConnectionViewModel: a server that does not answer fails the check and
    /// hands its error on for the "no connection" message.
    /// </summary>
    public class ConnectionCheckTests
    {
        [Fact]
        public void ServerThatDoesNotAnswerFailsWithItsError()
        {
            var properties = new ConnectionProperties(false, "127.0.0.1,1", "bridaza", false, "sa", "x", 2, 2, null, null);
            var checker = new ConnectionChecker(new ConnectionStringFactory(properties));

            Assert.False(checker.CheckConnectionToServer());
            Assert.False(string.IsNullOrEmpty(checker.ErrorMessage));
        }
    }
}
