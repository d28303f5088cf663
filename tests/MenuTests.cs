using System;
using Xunit;

namespace Tests
{
    /// <summary>The menu screens, run from the start as a player would.</summary>
    public class MenuTests
    {
        const string Bottom = "UI Root/Bottom/Bottom/";
        const string Shop = "UI Root/ShopUI/";
        const string Item = Shop + "ItemContent/View/Table/WeaponUIItem(Clone)";

        static string Preview()
        {
            return UnityEngine.GameObject.Find("UIWeaponPos").transform.GetChild(0).name;
        }

        [Fact]
        public void StartFillsTheLoadingBarThenShowsTheMenu()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("wait 2.1");
                Assert.Equal("Loading  50%", game.Shown("UILoading/Label"));
                Assert.Equal("0.5", game.Shown("UILoading/Container/Bar"));
                game.Do("wait 1");
                Assert.Null(game.Shown("UILoading/Label"));
                Assert.Equal("Level 1", game.Shown("UI Root/Top/Level"));
                Assert.Equal("1.00k", game.Shown("UI Root/CoinBottom/CoinText"));
                Assert.Equal("feibiao(Clone)", game.Eval(Preview));
                Assert.Equal("Power Lv.1", game.Shown(Bottom + "PropText"));
                Assert.Equal("Damage 10", game.Shown(Bottom + "PropContent"));
                Assert.Equal("100", game.Shown(Bottom + "UpLevelBtn/Money"));
            }
        }

        [Fact]
        public void UpgradesSpendCoinsAndTooFewCoinsOfferTheFreeCoinVideo()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("wait 3", "click " + Bottom + "Speed");
                Assert.Equal("Speed Lv.1", game.Shown(Bottom + "PropText"));
                Assert.Equal("Speed 100.00%", game.Shown(Bottom + "PropContent"));
                game.Do("click " + Bottom + "UpLevelBtn");
                Assert.Equal("Speed Lv.2", game.Shown(Bottom + "PropText"));
                Assert.Equal("900", game.Shown("UI Root/CoinBottom/CoinText"));
                Assert.Equal("150", game.Shown(Bottom + "UpLevelBtn/Money"));

                game.Do("click " + Bottom + "Offline");
                Assert.Equal("Offline Lv.1", game.Shown(Bottom + "PropText"));
                game.Do("click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn");
                Assert.Equal("Offline Lv.5", game.Shown(Bottom + "PropText"));
                Assert.Equal("87", game.Shown("UI Root/CoinBottom/CoinText"));
                Assert.Null(game.Shown("UI Root/VideoBoard/Label"));

                game.Do("click " + Bottom + "UpLevelBtn");
                Assert.Equal("Offline Lv.5", game.Shown(Bottom + "PropText"));
                Assert.NotNull(game.Shown("UI Root/VideoBoard/Label"));

                game.Do("click UI Root/VideoBoard/BtnOK");
                Assert.Null(game.Shown("UI Root/VideoBoard/Label"));
                Assert.Equal("287", game.Shown("UI Root/CoinBottom/CoinText"));
                PlayerData profile = game.Profile();
                Assert.Equal(2, profile.SpeedLevel);
                Assert.Equal(5, profile.OfflineCoinScaleLevel);
                Assert.Equal(287m, profile.Coin);
            }
        }
    }
}
