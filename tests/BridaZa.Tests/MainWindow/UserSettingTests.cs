/*
 * Checks that a user setting written with ToText reads back through Convert as the same type, a
 * list included.
 */
using System.Collections.Generic;
using BridaZa.Authentication.Users;
using Xunit;

namespace BridaZa.Tests.MainWindow
{
    /// <summary>A user's setting reads back as the type it was stored as.</summary>
    public class UserSettingTests
    {
        [Fact]
        public void StoredValuesReadBackAsTheirTypes()
        {
            Assert.Equal(2.5m, UserSetting.Convert<decimal>(UserSetting.ToText(2.5m)));
            Assert.True(UserSetting.Convert<bool>(UserSetting.ToText(true)));
            Assert.Equal(new List<int> { 1, 2 }, UserSetting.Convert<List<int>>(UserSetting.ToText(new List<int> { 1, 2 })));
            // Null text reads back as the type's default, 0 here.
            Assert.Equal(0L, UserSetting.Convert<long>(null));
        }
    }
}
