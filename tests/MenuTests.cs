/*
 * Plays the menus from the start, each test in a fresh GameSession whose game runs in a domain of
 * its own. Commands click UI paths, press keys or advance time, and the test then reads what the
 * show command prints, the profile saved on disk, or a value a static helper computes inside the
 * game through Eval. The helpers capture nothing because Eval hands them over to the game's
 * domain. Coin asserts chain from the 1000 coins a new profile shows, minus each price paid.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The menu screens, run from the start as a player would.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Path prefixes for the show output; Item names the cloned shop entries, and a "[n]"
        /// suffix picks one by position.
        /// </summary>
        const string Bottom = "UI Root/Bottom/Bottom/";
        const string Shop = "UI Root/ShopUI/";
        const string Item = Shop + "ItemContent/View/Table/WeaponUIItem(Clone)";

        /// <summary>
        /// Run through Eval, this returns the name of the first model under the menu's weapon
        /// holder, the weapon on show.
        /// </summary>
        static string Preview()
        {
            return UnityEngine.GameObject.Find("UIWeaponPos").transform.GetChild(0).name;
        }

        [Fact]
        public void StartFillsTheLoadingBarThenShowsTheMenu()
        {
            using (GameSession game = new GameSession())
            {
                // At 2.1 seconds loading is half done, so the label reads 50% and the bar 0.5; one
                // more second ends it, the label goes and the menu shows.
                game.Do("wait 2.1");
                Assert.Equal("Loading  50%", game.Shown("UILoading/Label"));
                Assert.Equal("0.5", game.Shown("UILoading/Container/Bar"));
                game.Do("wait 1");
                Assert.Null(game.Shown("UILoading/Label"));
                Assert.Equal("Level 1", game.Shown("UI Root/Top/Level"));
                // A new profile's 1000 coins read "1.00k", and Power is selected with its next
                // level priced 100.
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
                // Speed level 2 costs 100 of the 1000 coins, leaving 900, and the next Speed level
                // is priced 150.
                game.Do("click " + Bottom + "UpLevelBtn");
                Assert.Equal("Speed Lv.2", game.Shown(Bottom + "PropText"));
                Assert.Equal("900", game.Shown("UI Root/CoinBottom/CoinText"));
                Assert.Equal("150", game.Shown(Bottom + "UpLevelBtn/Money"));

                game.Do("click " + Bottom + "Offline");
                Assert.Equal("Offline Lv.1", game.Shown(Bottom + "PropText"));
                // Four Offline upgrades take 900 down to 87, so together they cost 813, and no
                // video board appeared because the coins covered each one.
                game.Do("click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn");
                Assert.Equal("Offline Lv.5", game.Shown(Bottom + "PropText"));
                Assert.Equal("87", game.Shown("UI Root/CoinBottom/CoinText"));
                Assert.Null(game.Shown("UI Root/VideoBoard/Label"));

                // A fifth Offline upgrade costs more than the 87 left, so the level stays at 5 and
                // the free-coin video board opens instead.
                game.Do("click " + Bottom + "UpLevelBtn");
                Assert.Equal("Offline Lv.5", game.Shown(Bottom + "PropText"));
                Assert.NotNull(game.Shown("UI Root/VideoBoard/Label"));

                // OK closes the board and grants 200 coins, taking 87 to 287.
                game.Do("click UI Root/VideoBoard/BtnOK");
                Assert.Null(game.Shown("UI Root/VideoBoard/Label"));
                Assert.Equal("287", game.Shown("UI Root/CoinBottom/CoinText"));
                // Profile waits for the game's background saves, so the levels and coins read back
                // match what is shown.
                PlayerData profile = game.Profile();
                Assert.Equal(2, profile.SpeedLevel);
                Assert.Equal(5, profile.OfflineCoinScaleLevel);
                Assert.Equal(287m, profile.Coin);
            }
        }

        /// <summary>
        /// Read through Eval, the settings container's vertical scale is 1 once the panel is open
        /// and 0 once it is closed.
        /// </summary>
        static string SettingScale()
        {
            return UnityEngine.GameObject.Find("UI Root").transform.Find("Setting/Container").localScale.y.ToString();
        }

        /// <summary>Inside the game: the volumes of the effect sources after two sounds overlap at volume 0.3.</summary>
        static string EffectVolumes()
        {
            // The expected "0.3,0.3" means each of the two overlapping plays got its own source
            // under SoundMusic at the volume set before them.
            SoundMgr.GetInstance().SetVoice(0.3f);
            SoundMgr.GetInstance().Play2DSound(AudioType.ShipMove, true);
            SoundMgr.GetInstance().Play2DSound(AudioType.ShipMove, true);
            SoundMgr.GetInstance().StopSound();
            return string.Join(",", UnityEngine.GameObject.Find("SoundMusic").GetComponentsInChildren<UnityEngine.AudioSource>().Select(s => s.volume.ToString()).ToArray());
        }

        static string QuitRequested()
        {
            return UnityEngine.EngineHost.QuitRequested.ToString();
        }

        /// <summary>Inside the game: the row ID a shop item of scene 2 stands for.</summary>
        static string SceneItemID()
        {
            // Builds a shop item for scene 2 under UI Root and returns its ItemID.
            return WeaponUIItem.Create(2, ShopItemState.Scene, UnityEngine.GameObject.Find("UI Root").transform).ItemID.ToString();
        }

        static string ShopPreview()
        {
            return UnityEngine.GameObject.Find("Shop3DItem(Clone)").transform.Find("ItemPos").GetChild(0).name;
        }

        /// <summary>The shop items shown locked.</summary>
        static int LockedCount(GameSession game)
        {
            // Checks the first 15 shop entries, and an entry counts as locked when its Lock child
            // shows any value.
            int count = 0;
            for (int i = 0; i < 15; ++i)
            {
                count += game.Shown(Item + "[" + i + "]/Lock") != null ? 1 : 0;
            }
            return count;
        }

        [Fact]
        public void SettingsPanelOpensClosesAndSavesTheToggles()
        {
            using (GameSession game = new GameSession())
            {
                // The extra 0.3 seconds let the opening finish, after which the container's scale
                // reads 1.
                game.Do("wait 3", "click UI Root/Setting", "wait 0.3");
                Assert.Equal("1", game.Eval(SettingScale));
                Assert.Equal("0.3,0.3", game.Eval(EffectVolumes));
                // After one click the Voice toggle shows "on" while the saved VoiceOpen is false,
                // and ShakeOpen keeps its default of true.
                game.Do("click UI Root/Setting/Container/Voice");
                Assert.Equal("on", game.Shown("UI Root/Setting/Container/Voice"));
                game.Do("click UI Root/Setting", "wait 0.3");
                Assert.Equal("0", game.Eval(SettingScale));
                PlayerData profile = game.Profile();
                Assert.False(profile.VoiceOpen);
                Assert.True(profile.ShakeOpen);

                // With the panel closed, both toggles still take the clicks, and each saved flag
                // flips.
                game.Do("click UI Root/Setting/Container/Shake", "click UI Root/Setting/Container/Voice");
                profile = game.Profile();
                Assert.True(profile.VoiceOpen);
                Assert.False(profile.ShakeOpen);
            }
        }

        [Fact]
        public void EscapeShowsTheExitBoardWhoseOkQuits()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("wait 3", "key Escape");
                Assert.NotNull(game.Shown("UI Root/MsgExitBoard/Label"));
                game.Do("click UI Root/MsgExitBoard/BtnCancel");
                Assert.Null(game.Shown("UI Root/MsgExitBoard/Label"));
                Assert.Equal("False", game.Eval(QuitRequested));
                // Cancel left the quit request false; OK on a reopened board sets it.
                game.Do("key Escape", "click UI Root/MsgExitBoard/BtnOK");
                Assert.Equal("True", game.Eval(QuitRequested));
            }
        }

        static string AwayOneHour()
        {
            // A new folder for each call keeps the profiles apart; it holds 1000 coins, one owned
            // weapon and a last-offline time an hour back, and the path is returned for
            // GameSession to read when it boots.
            string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            PlayerData data = new PlayerData { ID = 1, Coin = 1000, OfflineData = DateTime.Now.AddHours(-1) };
            data.OwnWeaponDict.Add(1, -1);
            GameSession.SaveProfile(dataPath, data);
            return dataPath;
        }

        [Fact]
        public void OfflineEarningsAreOfferedAfterTenMinutesAway()
        {
            using (GameSession game = new GameSession(AwayOneHour()))
            {
                game.Do("wait 3");
                // An hour away offers 121 coins, and the video button offers double that, 242.
                Assert.Equal("$ 121", game.Shown("UI Root/MsgOffline/Bottom/Coin"));
                Assert.Equal("$ 242", game.Shown("UI Root/MsgOffline/Bottom/BtnVedio/Coin"));
                // Taking the plain offer gives 1000 plus 121, which is 1121 and reads "1.12k".
                game.Do("click UI Root/MsgOffline/Bottom/BtnOK");
                Assert.Null(game.Shown("UI Root/MsgOffline/Bottom/Coin"));
                Assert.Equal("1.12k", game.Shown("UI Root/CoinBottom/CoinText"));
            }
            using (GameSession game = new GameSession(AwayOneHour()))
            {
                // Taking the video offer instead gives 1000 plus 242, which is 1242 and reads
                // "1.24k".
                game.Do("wait 3", "click UI Root/MsgOffline/Bottom/BtnVedio");
                Assert.Null(game.Shown("UI Root/MsgOffline/Bottom/Coin"));
                Assert.Equal("1.24k", game.Shown("UI Root/CoinBottom/CoinText"));
            }
            using (GameSession game = new GameSession())
            {
                game.Do("wait 3");
                Assert.Null(game.Shown("UI Root/MsgOffline/Bottom/Coin"));
            }
        }

        [Fact]
        public void ShopListsBuysAndUsesWeapons()
        {
            using (GameSession game = new GameSession())
            {
                // The shop's cost line shows the 1000 coins; entry 0, Dart, is owned, 9 of the 15
                // entries are locked and entry 10 has the default icon.
                game.Do("wait 3", "click UI Root/Bottom/ChangeWeapon");
                Assert.Equal("[b]1.00k", game.Shown(Shop + "CoinBottom/Cost"));
                Assert.Equal("[b]Dart", game.Shown(Shop + "IntroContent/Name"));
                Assert.Null(game.Shown(Item + "[0]/Lock"));
                Assert.Equal(9, LockedCount(game));
                Assert.Equal("WeaponDefault", game.Shown(Item + "[10]/Icon"));

                // Choosing locked entry 1 shows Axe with its stats, lock text, model preview and a
                // price of 500.
                game.Do("click " + Item + "[1]");
                Assert.Equal("[b]Axe", game.Shown(Shop + "IntroContent/Name"));
                Assert.Equal("Bullets: 3", game.Shown(Shop + "IntroContent/Desc1"));
                Assert.Equal("Speed: 20", game.Shown(Shop + "IntroContent/Desc2"));
                Assert.NotNull(game.Shown(Shop + "IntroContent/LockDesc"));
                Assert.Equal("futou(Clone)", game.Eval(ShopPreview));
                Assert.Equal("[b]500", game.Shown(Shop + "BtnLayer/BuyBtn/cost"));

                // Buying spends 500 of the 1000 and unlocks one entry, leaving 8 locked.
                game.Do("click " + Shop + "BtnLayer/BuyBtn");
                Assert.Equal("[b]500", game.Shown(Shop + "CoinBottom/Cost"));
                Assert.Equal(8, LockedCount(game));
                // The first unlocked entry after entry 0 is taken as the one just bought, rather
                // than assuming it is still at position 1.
                int bought = 1;
                while (game.Shown(Item + "[" + bought + "]/Lock") != null)
                {
                    bought++;
                }
                game.Do("click " + Item + "[" + bought + "]");
                Assert.Equal("Use", game.Shown(Shop + "BtnLayer/BuyBtn/Use"));
                game.Do("click " + Shop + "BtnLayer/BuyBtn");
                Assert.Null(game.Shown(Shop + "IntroContent/Name"));
                // Using it closes the shop and puts that weapon on the menu; entry n maps to
                // ObjType value n + 1, whose name the clone carries.
                Assert.Equal(((ObjType)(bought + 1)).ToString() + "(Clone)", game.Eval(Preview));
                Assert.Equal("500", game.Shown("UI Root/CoinBottom/CoinText"));

                // The shop's video button adds 300 coins, taking 500 to 800, and Back closes the
                // shop with that total carried over to the menu.
                game.Do("click UI Root/Bottom/ChangeWeapon", "click " + Shop + "BtnLayer/Video");
                Assert.Equal("[b]800", game.Shown(Shop + "CoinBottom/Cost"));
                game.Do("click " + Shop + "BackBtn");
                Assert.Null(game.Shown(Shop + "CoinBottom/Cost"));
                Assert.Equal("800", game.Shown("UI Root/CoinBottom/CoinText"));

                // A locked weapon chosen while the coins cover it cannot be bought once they no longer do.
                game.Do("click UI Root/Bottom/ChangeWeapon");
                // The first locked entry is selected and the shop is left, so the selection
                // outlasts the visit.
                int locked = 1;
                while (game.Shown(Item + "[" + locked + "]/Lock") == null)
                {
                    locked++;
                }
                game.Do("click " + Item + "[" + locked + "]", "click " + Shop + "BackBtn");
                // Three Power upgrades spend 475, taking 800 down to 325.
                game.Do("click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn", "click " + Bottom + "UpLevelBtn");
                // Pressing Buy on the kept selection changes nothing: the coins stay at 325 and 8
                // entries stay locked.
                game.Do("click UI Root/Bottom/ChangeWeapon", "click " + Shop + "BtnLayer/BuyBtn");
                Assert.Equal("[b]325", game.Shown(Shop + "CoinBottom/Cost"));
                Assert.Equal(8, LockedCount(game));
                Assert.Equal("2", game.Eval(SceneItemID));
            }
        }

        [Fact]
        public void ProfileIsSavedAndReadOnTheNextStart()
        {
            // Not wrapped in using, since Restart disposes this session before the new one boots.
            GameSession game = new GameSession();
            // Power level 2 costs 100 and one click flips Shake; buying Axe then takes 900 down to
            // 400.
            game.Do("wait 3", "click " + Bottom + "UpLevelBtn", "click UI Root/Setting/Container/Shake");
            game.Do("click UI Root/Bottom/ChangeWeapon", "click " + Item + "[1]", "click " + Shop + "BtnLayer/BuyBtn", "click " + Shop + "BackBtn");
            // Restart waits for pending saves and boots a new domain on the same folder, so
            // everything asserted below comes from the saved profile.
            using (game = game.Restart())
            {
                game.Do("wait 3");
                Assert.Equal("400", game.Shown("UI Root/CoinBottom/CoinText"));
                Assert.Equal("Power Lv.2", game.Shown(Bottom + "PropText"));
                Assert.Equal("on", game.Shown("UI Root/Setting/Container/Shake"));
                Assert.Equal("off", game.Shown("UI Root/Setting/Container/Voice"));
                game.Do("click UI Root/Bottom/ChangeWeapon");
                Assert.Equal(8, LockedCount(game));
                // The starting weapon plus the Axe make the two owned entries.
                Assert.Equal(2, game.Profile().OwnWeaponDict.Count);
            }
        }
    }
}
