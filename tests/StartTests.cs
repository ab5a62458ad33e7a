using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void QuickLoginOpensHubWithServerMoney()
    {
        GameHost.Login("start-test");
        Assert.Equal(SceneDataManager.Instance.loginData.GetCurrMoney().ToString(), GameHost.Text("playerMoney"));
        Assert.False(string.IsNullOrEmpty(SceneDataManager.Instance.loginData.user.token));
        Assert.NotNull(GameHost.server.FindUser(u => u.deviceId == "start-test"));
    }
}
