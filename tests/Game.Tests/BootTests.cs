using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    public BootTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    [Fact]
    public void Boot_copies_the_game_data_and_drives_the_loading_bar()
    {
        GameHost.Boot();
        TestWorld.RunUntil(() => UIGeneralUnit.Singleton.HeadingLoadingBar.fillAmount >= 0.7f, 300);

        // CopyStreamAssets put the stage scripts where the game reads them.
        Assert.True(File.Exists(Common.GameDataPath + "Script/game/SceneInfo.csv"));
        // The bar passed the native power-on step, and its text is the truncated percentage.
        UIGeneralUnit ui = UIGeneralUnit.Singleton;
        Assert.True(ui.HeadingLoadingBar.fillAmount >= 0.7f);
        Assert.Equal((int)(ui.HeadingLoadingBar.fillAmount * 100) + "%", ui.HeadingLoadingBarPersent.text);
        // The tip comes from the loading-tips config.
        Assert.Contains(GameConfig.Singleton.LoadingPageTipsConfig.mainloadingTips, t => t.tip == ui.HeadingLoadingTips.text);
    }
}
