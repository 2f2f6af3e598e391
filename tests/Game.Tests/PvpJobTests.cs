// The PvP arena and replay jobs (J33-J40, J42, J45) through the game's own code: the offline start as the Player
// runs it, then the user's clicks, and the server's replies and pushes handed to the client's own dispatch.
using System.Collections.Generic;
using System.IO;
using Player;
using SprotoType;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class PvpJobTests : EngineTest
    {
        bool m_OffLine = Setting.OffLine, m_NoCheck = Setting.NoCheckVersion;

        public override void Dispose()
        {
            Setting.OffLine = m_OffLine;
            Setting.NoCheckVersion = m_NoCheck;
            base.Dispose();
        }

        // the offline start to the Main screen as the Player runs it, then the message handlers GameApp adds online
        static void StartGame()
        {
            Scenes.Register();
            SceneManager.LoadScene("launch");
            EngineLoop.Step(Scenes.FrameTime());
            Scenes.PressStart(new Commands(new StringWriter()), true);
            for (int i = 0; i < 300 && Scenes.Starting("offline"); i++) EngineLoop.Step(Scenes.FrameTime());
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Main));
            NetManager.Instance.InitMsgHandler();
        }

        static void Steps(int n)
        {
            for (int i = 0; i < n; i++) EngineLoop.Step(Scenes.FrameTime());
        }

        static void Reply(S2C id, Sproto.SprotoTypeBase body)
        {
            NetManager.Instance.mNetClient.DispatchMessage((int)id, body);
        }

        static T Panel<T>(UIPanel panel) where T : UIController
        {
            return UIManager.GetUI<T>(panel);
        }

        static pvp.PvpCountryRank Rank(int rank, int uid, int medal)
        {
            return new pvp.PvpCountryRank { rank = rank, player = new player.BasicPlayer { uid = uid, name = "p" + uid, medal = medal } };
        }

        [Fact]
        public void PvpButtonOpensTheArenaWithOwnMedalAndTheRankReplyFillsTheRanking()
        {
            StartGame();
            Panel<MainController>(UIPanel.Main).m_button_openPvp.onClick.Invoke();
            Steps(2);

            PvpController pvp = Panel<PvpController>(UIPanel.Pvp);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Pvp));
            Assert.Equal(PlayerSystem.Instance.m_player.m_medal.ToString(), pvp.MedalNumber.text);

            Reply(S2C.PvpRank, new PvpRank.response
            {
                current_season_timeleft = 3600,
                self_rankinfo = Rank(7, PlayerSystem.Instance.m_player.m_player_id, 3000),
                all_rankinfo = new List<pvp.PvpCountryRank> { Rank(1, 5, 4000), Rank(2, 6, 3500) },
            });
            Assert.True(pvp.RankView.activeSelf);
            Assert.Equal("7", pvp.Text_SelfRank.text);
            Assert.True(pvp.Rank1.gameObject.activeSelf);
            Assert.Equal(3600, PvpSystem.Instance.SeasonTimeLeft);
            Assert.Empty(EngineLoop.exceptions);
        }
    }
}
