/*
 * Plays the game end to end through a GameSession. Do sends timed commands such as wait, click,
 * press and show, and returns what they printed. Shown reads a UI label by its path, Eval runs a
 * static helper inside the game and returns its string, and Profile reads the saved player data.
 * Profile(...) seeds a fresh save folder that a session can start from. Distances and ThrowWhen
 * together time a throw against the turning board, sharing s_LastYaw across calls, while s_Done
 * carries callback results from one Eval to the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A level played from the start as a player would, and the rules' ways to win and lose.</summary>
    public class FightTests
    {
        const string Touch = "UI Root/TouchControl(Clone)";
        const string Notice = "UI Root/FightShow/Notice";
        const string Blood = "UI Root/BloodUIRoot/Blood";

        /// <summary>A fresh profile that has passed the given number of levels and owns these weapons.</summary>
        static string Profile(int passLevel, int weaponID = 1, int bullets = -1)
        {
            // A GUID in the folder name gives each call its own save folder, so tests never see
            // each other's profiles.
            string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            PlayerData data = new PlayerData { ID = 1, Coin = 1000, CurPassLevel = passLevel, CurWeaponID = weaponID, SettingFlag = 3 };
            data.OwnWeaponDict[1] = -1;
            // Weapon 1 is always owned; when weaponID is 1, this line rewrites that same key with
            // bullets.
            data.OwnWeaponDict[weaponID] = bullets;
            GameSession.SaveProfile(dataPath, data);
            return dataPath;
        }

        static string SceneName()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }

        /// <summary>The names of the weapons standing ready.</summary>
        static string Weapons()
        {
            // Gives an empty string when no Weapon stands under FightRoot, which the losing test
            // relies on.
            return string.Join(",", Array.ConvertAll(GameObject.Find("FightRoot").GetComponentsInChildren<Weapon>(), w => w.eType.ToString()));
        }

        /// <summary>
        /// Kept across Eval calls so that each frame can compare its yaw with the previous one; NaN
        /// means there is no earlier sample, so the first measured turn is 0.
        /// </summary>
        static float s_LastYaw = float.NaN;

        /// <summary>
        /// Inside the game: how close to the throw line of the first weapon the nearest obstacle and the
        /// nearest other monster will be when a bullet thrown now passes them ("-" before the weapons stand).
        /// </summary>
        static string Distances()
        {
            Weapon[] weapons = GameObject.Find("FightRoot").GetComponentsInChildren<Weapon>();
            Transform board = GameLogicSystem.GetInstance().Board.transform;
            float yaw = board.eulerAngles.y;
            // Wraps the yaw change into -180..180 so that crossing 0/360 is not read as a full
            // spin; for example, last 350 and now 10 gives (10-350+540)%360-180 = 20.
            float turn = float.IsNaN(s_LastYaw) ? 0f : (yaw - s_LastYaw + 540f) % 360f - 180f;
            s_LastYaw = yaw;
            if (weapons.Length == 0)
            {
                return "-";
            }
            Vector3 origin = weapons[0].transform.Find("Fire").position;
            Vector3 dir = weapons[0].transform.forward;
            // 99 stands for "none found", so a board with no obstacle never looks close to the
            // line.
            float obstacle = 99f, other = 99f;
            foreach (Monster monster in board.GetComponentsInChildren<Monster>())
            {
                Vector3 centre = monster.transform.position + Vector3.up * 0.5f;
                // Flight time assumes the bullet covers 20 units per second along the throw, plus
                // 0.04 s; a monster 4 units ahead gives 0.04+0.2 = 0.24 s.
                float time = 0.04f + Vector3.Dot(centre - origin, dir) / 20f;
                // The per-frame turn divided by the 0.02 s frame gives degrees per second; the
                // monster centre is swung about the board by that rate times the flight time. For
                // example, 1 degree per frame is 50 deg/s, which gives 12 degrees over 0.24 s.
                Vector3 v = board.position + Quaternion.Euler(0f, turn / 0.02f * time, 0f) * (centre - board.position) - origin;
                // The xz cross product with the unit forward gives the sideways distance from the
                // throw line, ignoring height.
                float distance = Mathf.Abs(dir.x * v.z - dir.z * v.x);
                if (monster.eGroup == MonsterGroup.Obstacle)
                {
                    obstacle = Mathf.Min(obstacle, distance);
                }
                else
                {
                    other = Mathf.Min(other, distance);
                }
            }
            return obstacle.ToString(CultureInfo.InvariantCulture) + " " + other.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Waits, a frame at a time, for a throw that passes the obstacle and the others as asked, then
        /// throws; the first frame only measures how fast the board turns.
        /// </summary>
        static void ThrowWhen(GameSession game, bool atObstacle)
        {
            // 3000 frames of 0.02 s cap the search at 60 seconds of game time.
            for (int frame = 0; frame < 3000; ++frame)
            {
                string[] parts = game.Eval(Distances).Split(' ');
                // Frame 0 is skipped because its turn is unmeasured (or stale from an earlier
                // call); a "-" reply has one part and is skipped too.
                if (frame > 0 && parts.Length == 2)
                {
                    float obstacle = float.Parse(parts[0], CultureInfo.InvariantCulture);
                    float other = float.Parse(parts[1], CultureInfo.InvariantCulture);
                    // Hitting the obstacle needs it within 0.25 and every other monster beyond
                    // 1.2; a clean miss needs both beyond 0.8.
                    if (atObstacle ? obstacle < 0.25f && other > 1.2f : obstacle > 0.8f && other > 0.8f)
                    {
                        game.Do("press " + Touch);
                        return;
                    }
                }
                game.Do("wait 0.02");
            }
            throw new Exception("no such throw came");
        }

        [Fact]
        public void StartLoadsTheFightAndAThrowHitsTheMonster()
        {
            using (GameSession game = new GameSession())
            {
                // The first wait lets the Main scene load and the second lets the Fight scene load
                // after Start.
                game.Do("wait 3", "click UI Root/Middle/StartGame", "wait 3");
                Assert.Equal("Fight", game.Eval(SceneName));
                Assert.Equal("Level 1-1", game.Shown(Notice));
                Assert.Equal("1", game.Shown(Blood));
                Assert.Equal("feibiao", game.Eval(Weapons));

                string output = game.Do("press " + Touch, "wait 1");
                // One hit halves the stage's blood, so two hits clear a stage, as the next test
                // shows.
                Assert.Equal("0.5", game.Shown(Blood));
                Assert.Contains("Vibrate", output);
                game.Do("wait 6");
                Assert.Contains(game.Shown("UI Root/BloodUIRoot/TalkBoard(Clone)/Label"), new[] { "You missed!", "Too slow!", "Is that all?" });
            }
        }

        [Fact]
        public void ClearingEveryStageWinsTheLevelAndItsAward()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("wait 3", "click UI Root/Middle/StartGame", "wait 3");
                game.Do("press " + Touch, "wait 1", "press " + Touch, "wait 0.5");
                Assert.Equal("0", game.Shown(Blood));
                game.Do("wait 1.5");
                Assert.Equal("Level 1-2", game.Shown(Notice));
                Assert.Equal("1", game.Shown(Blood));
                game.Do("press " + Touch, "wait 1", "press " + Touch, "wait 8");

                Assert.Equal("Level 1 Cleared", game.Shown("UI Root/Unit/Win/Title"));
                // The award of 120 is added to the seeded 1000, and the Video button doubles it to
                // 240, giving 1240.
                Assert.Equal("[b]120", game.Shown("UI Root/Unit/GetCoin"));
                PlayerData profile = game.Profile();
                Assert.Equal(1, profile.CurPassLevel);
                Assert.Equal(1120m, profile.Coin);
                Assert.True(profile.OwnWeaponDict.ContainsKey(11));
                Assert.Equal(11, profile.CurWeaponID);

                game.Do("click UI Root/Unit/Win/Video");
                Assert.Equal("[b]240", game.Shown("UI Root/Unit/GetCoin"));
                Assert.Equal(1240m, game.Profile().Coin);

                // After Next, the newly granted weapon 11 is the one that stands ready.
                game.Do("click UI Root/Unit/Win/Next", "wait 4");
                Assert.Equal("Level 2-1", game.Shown(Notice));
                Assert.Equal("liandao", game.Eval(Weapons));
            }
        }

        [Fact]
        public void HittingAnObstacleOrNothingLosesAndAVideoRevives()
        {
            using (GameSession game = new GameSession(Profile(1)))
            {
                game.Do("wait 3", "click UI Root/Middle/StartGame", "wait 3");
                Assert.Equal("Level 2-1", game.Shown(Notice));
                // Hitting the obstacle loses at once and clears the weapons; Video restores full
                // blood and a weapon.
                ThrowWhen(game, true);
                game.Do("wait 0.5");
                Assert.Equal("Failed", game.Shown("UI Root/Unit/Lose/Title"));
                Assert.Null(game.Shown("UI Root/Unit/Win/Title"));
                Assert.Equal(string.Empty, game.Eval(Weapons));

                game.Do("click UI Root/Unit/Lose/Video", "wait 0.1");
                Assert.Null(game.Shown("UI Root/Unit/Lose/Title"));
                Assert.Equal("1", game.Shown(Blood));
                Assert.Equal("feibiao", game.Eval(Weapons));

                ThrowWhen(game, false);
                game.Do("wait 0.5");
                // A miss is not judged after 0.5 s but is by 1 s, and losing leaves the coins at
                // 1000.
                Assert.Null(game.Shown("UI Root/Unit/Lose/Title"));
                game.Do("wait 0.5");
                Assert.Equal("Failed", game.Shown("UI Root/Unit/Lose/Title"));
                Assert.Equal(1000m, game.Profile().Coin);

                game.Do("click UI Root/Unit/Lose/Home", "wait 4");
                Assert.Equal("Main", game.Eval(SceneName));
                Assert.Equal("Level 2", game.Shown("UI Root/Top/Level"));
                Assert.Null(game.Shown(Notice));
                Assert.Equal("Power Lv.1", game.Shown("UI Root/Bottom/Bottom/PropText"));
                // One power upgrade costs 100 coins here, from 1000 down to 900.
                game.Do("click UI Root/Bottom/Bottom/UpLevelBtn");
                Assert.Equal("Power Lv.2", game.Shown("UI Root/Bottom/Bottom/PropText"));
                Assert.Equal(900m, game.Profile().Coin);
            }
        }

        [Fact]
        public void AWeaponThatRunsDryIsLockedAndWeaponOneTakesOver()
        {
            // Weapon 2 starts with 3 bullets; one throw leaves 2, and after the third the weapon
            // is removed and weapon 1 becomes current.
            using (GameSession game = new GameSession(Profile(0, 2, 3)))
            {
                game.Do("wait 3", "click UI Root/Middle/StartGame", "wait 3");
                Assert.Equal("futou", game.Eval(Weapons));
                game.Do("press " + Touch, "wait 1");
                Assert.Equal(2, game.Profile().OwnWeaponDict[2]);
                game.Do("press " + Touch, "wait 2", "press " + Touch, "wait 1");

                PlayerData profile = game.Profile();
                Assert.False(profile.OwnWeaponDict.ContainsKey(2));
                Assert.Equal(1, profile.CurWeaponID);
                Assert.Equal("feibiao", game.Eval(Weapons));
                game.Do("click UI Root/Bottom/ChangeWeapon");
                // Index [1] is read as weapon 2's shop item, which shows a Lock once the weapon is
                // lost.
                Assert.NotNull(game.Shown("UI Root/ShopUI/ItemContent/View/Table/WeaponUIItem(Clone)[1]/Lock"));
            }
        }

        [Fact]
        public void TheMultiShotVideoThrowsThreeAtOnce()
        {
            using (GameSession game = new GameSession())
            {
                // MultiWeapon replaces the single weapon with three, and the three remain for the
                // next stage.
                game.Do("wait 3", "click UI Root/Middle/StartGame", "wait 3", "click UI Root/Bottom/MultiWeapon", "wait 0.1");
                Assert.Equal("feibiao,feibiao,feibiao", game.Eval(Weapons));
                game.Do("press " + Touch, "wait 1");
                Assert.Equal("0.5", game.Shown(Blood));
                game.Do("press " + Touch, "wait 3");
                Assert.Equal("Level 1-2", game.Shown(Notice));
                Assert.Equal("feibiao,feibiao,feibiao", game.Eval(Weapons));
            }
        }

        /// <summary>Inside the game: stage 1 (one place on the board) with these monsters and hard stage, set turning.</summary>
        static string SetStage(int[] monsters, int hardStage)
        {
            StageDesc desc = TableMgr.GetInstance().GetStageDesc(1);
            desc.MonsterIDList = new List<int>(monsters);
            desc.HardStageList = new List<int> { hardStage };
            desc.HardStageOpenPercent = 1f;
            MonsterMoveBoard board = GameLogicSystem.GetInstance().Board;
            board.CreateMonster(desc);
            board.EnableTurn(true);
            // Returns the type of every monster actually placed, so a one-place stage shows how
            // many the board accepted.
            return string.Join(",", board.GetComponentsInChildren<Monster>().Select(m => m.eType.ToString()).ToArray());
        }

        static string TwoTypesOnePlace() { return SetStage(new[] { 1, 2 }, 0); }
        static string ObstacleAlone() { return SetStage(new[] { 5 }, 0); }
        static string StopEntry() { return SetStage(new[] { 1 }, -3); }

        static string Yaw()
        {
            return GameLogicSystem.GetInstance().Board.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture);
        }

        static string s_Done = string.Empty;

        /// <summary>Inside the game: a second stage wait before the first ends, a move that pitches past 90 degrees, and two damage labels at once.</summary>
        static string WaitTwicePitchUpAndShowDamage()
        {
            s_Done = string.Empty;
            GameLogicSystem.GetInstance().WaitStage(0.2f, () => { s_Done += "first wait,"; });
            GameLogicSystem.GetInstance().WaitStage(0.2f, () => { s_Done += "second wait,"; });
            new GameObject("Mover").AddComponent<MoveTool>().MoveTo(Vector3.zero, new Vector3(120f, 0f, 0f), 15f, 200f, 0f, () => { s_Done += "moved,"; });
            UIBlood.ShowDamage(12m, Vector3.zero);
            UIBlood.ShowDamage(7m, Vector3.zero);
            return s_Done;
        }

        static string Done()
        {
            return s_Done;
        }

        [Fact]
        public void TheBoardMovesAndWaitsKeepTheirRules()
        {
            using (GameSession game = new GameSession())
            {
                game.Do("wait 3", "click UI Root/Middle/StartGame", "wait 3");
                // With one place, only the first of the two listed types is placed.
                Assert.Equal("npc001", game.Eval(TwoTypesOnePlace));

                Assert.Equal("npc005", game.Eval(ObstacleAlone));
                string yaw = game.Eval(Yaw);
                Assert.DoesNotContain("Exception", game.Do("wait 0.5"));
                // A lone obstacle still lets the board turn, and without exceptions.
                Assert.NotEqual(yaw, game.Eval(Yaw));

                game.Eval(StopEntry);
                game.Do("wait 0.1");
                yaw = game.Eval(Yaw);
                game.Do("wait 1");
                // Hard stage -3 leaves the yaw unchanged over a full second.
                Assert.Equal(yaw, game.Eval(Yaw));

                // The empty result shows that no callback runs at the moment of the call.
                Assert.Equal(string.Empty, game.Eval(WaitTwicePitchUpAndShowDamage));
                game.Do("wait 1");
                // Only the second wait's callback fires, so a new stage wait replaces a pending
                // one, and the move past 90 degrees of pitch still completes.
                Assert.Equal("second wait,moved,", game.Eval(Done));
                string[] labels = game.Do("show").Split('\n').Where(l => l.Contains("Label: -")).ToArray();
                Assert.Equal(2, labels.Length);
                // Both damage labels exist at once under BloodUIRoot, rather than one replacing
                // the other.
                Assert.All(labels, l => Assert.StartsWith("UI Root/BloodUIRoot/", l));
            }
        }
    }
}
