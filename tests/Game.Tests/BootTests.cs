using Xunit;

namespace Game.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void BootShowsTheMainMenu()
        {
            Assert.Equal(GameStatus.MainMenu, Game.status);
            Assert.True(Game.menusUiManager.mainMenuObjects[0].activeInHierarchy);
        }
    }
}
