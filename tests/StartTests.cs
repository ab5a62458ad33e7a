using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void QuickLoginOpensHubWithServerMoney()
    {
        GameHost.Boot();
        Assert.True(GameHost.RunUntil(() => Program.Find<Button>("quickLogin") != null
            && SceneDataManager.Instance != null && SceneDataManager.Instance.isConfigLoadOver), "login button and config");
        Toggle agree = Program.Find<Toggle>("agreeToggle");
        if (agree != null && !agree.isOn)
        {
            GameHost.Tap("agreeToggle");
        }
        Assert.Equal("tapped quickLogin", GameHost.Tap("quickLogin"));

        Text money = null;
        bool inHub = GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene"
            && SceneDataManager.Instance.loginState == LoginState.HaveLogin
            && (money = Program.Find<Text>("LevelScene/playerMoney")) != null
            && money.text == SceneDataManager.Instance.loginData.GetCurrMoney().ToString());
        Assert.True(inHub, "hub with money, last text: " + (money == null ? "none" : money.text));
        Assert.False(string.IsNullOrEmpty(SceneDataManager.Instance.loginData.user.token));
    }
}
