// The local saves written with LitJson (settings, mails, endless card sets, the data update list, the guide file),
// written and read back through the game's own code in the persistent folder.
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests in the "Game" collection run one at a time, which these tests need because they change
	/// static values such as GameTime.GameSystemTime and Setting.repVersion and share the
	/// persistent folder.
	/// </summary>
	[Collection("Game")]
	public class SaveTests : EngineTest
	{
		/// <summary>
		/// Each call makes a new GameApp object with a new SaveManager, and the tests treat it as a
		/// fresh start of the game that reads back what an earlier SaveManager saved.
		/// </summary>
		private static SaveManager StartSaveManager()
		{
			return new GameObject("GameApp").AddComponent<SaveManager>();
		}

		[Fact]
		public void SettingsAreSavedAndReadBackAtTheNextStart()
		{
			SaveManager save = StartSaveManager();
			save.m_setting.AccountType = 2;
			save.m_setting.LoginGP = 1;
			save.m_setting.QualityLevel = 2;
			save.m_setting.BattleMusicOn = false;
			save.m_setting.BattleSoundOn = true;
			save.m_setting.Guide = "guide-3";
			save.m_setting.GidSave = 3;
			save.m_setting.NoticeDay = 17;
			save.m_setting.RateStar = 4;
			// The assertions below read these values from a second SaveManager, so the values must
			// reach the saved file.
			save.Save();

			SaveManager next = StartSaveManager();

			Assert.Equal(2, next.m_setting.AccountType);
			Assert.Equal(1, next.m_setting.LoginGP);
			Assert.Equal(2, next.m_setting.QualityLevel);
			Assert.False(next.m_setting.BattleMusicOn);
			Assert.True(next.m_setting.BattleSoundOn);
			Assert.Equal("guide-3", next.m_setting.Guide);
			Assert.Equal(3, next.m_setting.GidSave);
			Assert.Equal(17, next.m_setting.NoticeDay);
			Assert.Equal(4, next.m_setting.RateStar);
			// Language is never set here, so this checks only that its value survives the round
			// trip.
			Assert.Equal(save.m_setting.Language, next.m_setting.Language);
		}

		[Fact]
		public void SavedMailsComeBackWithoutExpiredOrRepeatedOnes()
		{
			// With the game time at 1000000, a mail expiring at 5 is already past its expiry and
			// one expiring at 2000000000 is not.
			GameTime.GameSystemTime = 1000000;
			SaveManager save = StartSaveManager();
			save.m_mails = new MailsSave();
			save.m_mails.mails.Add(Mail("m1", 2000000000));
			// The same id twice is expected to come back as a single mail.
			save.m_mails.mails.Add(Mail("m1", 2000000000));
			save.m_mails.mails.Add(Mail("old", 5));
			save.SaveMails();

			// MailSystem loads the saved mails as it starts, after PlayerSystem
			GameObject app = save.gameObject;
			app.AddComponent<PlayerSystem>();
			app.AddComponent<MailSystem>();

			// The duplicate and the expired mail must be gone from the SaveManager's list as well
			// as from MailSystem's dictionary.
			Assert.Single(SaveManager.Instance.m_mails.mails);
			MailSave mail = SaveManager.Instance.m_mails.mails[0];
			Assert.Equal("m1", mail.id);
			Assert.Equal("gm", mail.sender);
			Assert.Equal("title m1", mail.title);
			Assert.Equal("content m1", mail.content);
			// sendts is kept as written, even though it lies before the game time set above.
			Assert.Equal(900000, mail.sendts);
			Assert.Equal(2000000000, mail.expirets);
			Assert.True(MailSystem.Instance.m_mails.ContainsKey("m1"));
			Assert.False(MailSystem.Instance.m_mails.ContainsKey("old"));
		}

		/// <summary>
		/// Title and content are built from the id, so "m1" gives "title m1" and "content m1", as
		/// checked in the mail test.
		/// </summary>
		private static MailSave Mail(string id, int expirets)
		{
			MailSave mail = new MailSave();
			mail.id = id;
			mail.sender = "gm";
			mail.title = "title " + id;
			mail.content = "content " + id;
			mail.sendts = 900000;
			mail.expirets = expirets;
			return mail;
		}

		[Fact]
		public void EndlessCardSetIsKeptUntilTheDataVersionChanges()
		{
			string before = Setting.repVersion;
			try
			{
				// A set saved under repVersion "7" comes back while the version stays "7", and is
				// null once the version becomes "8".
				Setting.repVersion = "7";
				SaveManager save = StartSaveManager();
				save.GetEndlessCardSet(901);
				CardSetModel team = new CardSetModel();
				team.m_hero = 3;
				team.m_towers = new List<int> { 11, 12 };
				save.SetEndlessCardSet(901, team);

				CardSetModel back = StartSaveManager().GetEndlessCardSet(901);
				Assert.NotNull(back);
				Assert.Equal(3, back.m_hero);
				Assert.Equal("11,12", string.Join(",", back.m_towers));

				Setting.repVersion = "8";
				Assert.Null(StartSaveManager().GetEndlessCardSet(901));
			}
			finally
			{
				// Restores the static value so that later tests see the version they started with.
				Setting.repVersion = before;
			}
		}

		[Fact]
		public void DataUpdateListIsSavedWithItsFileList()
		{
			LoginManager login = new GameObject("GameApp").AddComponent<LoginManager>();
			login.DataList = new DataUpdateList();
			login.DataList.version = "1.0.3";
			login.DataList.cversion_max = "1.0.0.9";
			login.DataList.root_url = "http://127.0.0.1/data/";
			login.DataList.data["maps~map1.bytes"] = "0123abcd";
			login.SaveDataList();

			// read back as LoginManager.LoadDataVersion reads data_list.dat
			DataUpdateList back = JsonMapper.ToObject<DataUpdateList>(XFile.LoadPersisitentFile("data_list.dat"));
			login.DataList = null;

			Assert.Equal("1.0.3", back.version);
			Assert.Equal("1.0.0.9", back.cversion_max);
			// rep_version is never set, and it is expected back as an empty string rather than
			// null.
			Assert.Equal(string.Empty, back.rep_version);
			Assert.Equal("http://127.0.0.1/data/", back.root_url);
			Assert.Equal("0123abcd", back.data["maps~map1.bytes"]);
		}

		[Fact]
		public void GuideFileReadsIntoGuideConfigAndWritesBack()
		{
			// guide.dat as GuideManager.LoadGuide reads it
			string text = "{\"names\":[\"first battle\"],\"guides\":[{\"id\":1,\"trigger\":2,\"trigger_p\":\"10101\",\"skip\":0,\"skip_p\":\"\","
				+ "\"steps\":[{\"t\":3,\"s\":1,\"p\":\"0.5\"},{\"t\":4,\"s\":2,\"p\":\"true\"}]}]}";

			// The text is parsed, written back to JSON and parsed again, so the checks below cover
			// the write as well as the read.
			GuideConfig config = JsonMapper.ToObject<GuideConfig>(JsonMapper.ToJson(JsonMapper.ToObject<GuideConfig>(text)));

			Assert.Equal("first battle", config.names[0]);
			GuideModel guide = config.guides.First();
			Assert.Equal(1, guide.id);
			Assert.Equal(2, guide.trigger);
			Assert.Equal("10101", guide.trigger_p);
			Assert.Equal(2, guide.steps.Count());
			Assert.Equal("true", guide.steps.Last().p);
			// t is cast to int for the comparison, so the 4 from the text must survive both
			// passes.
			Assert.Equal(4, (int)guide.steps.Last().t);
		}
	}
}
