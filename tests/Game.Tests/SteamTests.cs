using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SteamTests : GameTest
    {
        [Fact]
        public void NotStartedFromSteamQuitsTheGame()
        {
            Start("SteamSubscribe");
            Run("wait 0.1");

            Assert.Contains("Steamから起動されてないので再起動", Output.ToString());
            Assert.True(Application.HasQuit);
        }
    }
}
