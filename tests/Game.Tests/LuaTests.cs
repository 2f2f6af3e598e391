// The client's Lua: ClientConfig.lua read through CLZF2 and run by XLua, its ConfigCall functions,
// the account file read as a Lua table, and GM console commands; all through the game's own code.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using XLua;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class LuaTests : EngineTest
	{
		// LuaManager as GameApp adds it (after ResManager): its Awake starts LoadConfig, which reads the file in a frame
		internal static LuaManager LoadLuaManager()
		{
			GameObject app = new GameObject("GameApp");
			app.AddComponent<ResManager>();
			LuaManager lua = app.AddComponent<LuaManager>();
			// The one frame is the one LoadConfig reads the file in. Every caller uses
			// ConfigLuaTable or ConfigCall straight after this returns.
			EngineLoop.Step(0.02f);
			return lua;
		}

		[Fact]
		public void ClientConfigLoadsThroughClzf2WithEveryFunction()
		{
			LuaManager lua = LoadLuaManager();

			Assert.NotNull(lua.ConfigLuaTable);
			string[] functions = { "RenameCost", "worker_price", "GetStardust", "PveCampaignScore", "PveEndlessScore",
				"ResetFeature", "TimeCostCrystal", "SplashTreasureSlot", "BuyTreasureSlot" };
			foreach (string name in functions)
			{
				Assert.NotNull(lua.ConfigLuaTable.Get<LuaFunction>(name));
			}

			// the shipped compressed file is its committed source, as LzfPack makes it
			byte[] packed = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, Setting.ConfigLuaFileName));
			string source = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "ClientConfig.lua.txt"));
			Assert.Equal(source, Encoding.UTF8.GetString(CLZF2.Decompress(packed)));
		}

		[Fact]
		public void FinishNowCostGrowsWithTheTimeLeft()
		{
			LoadLuaManager();

			// The expected costs fit one crystal per started minute: 60 s costs 1, 61 s costs 2,
			// and 3601 s (an hour and a second) costs 61.
			Assert.Equal(0, Common.TimeToCrystal(0));
			Assert.Equal(1, Common.TimeToCrystal(60));
			Assert.Equal(2, Common.TimeToCrystal(61));
			Assert.Equal(61, Common.TimeToCrystal(3601));
		}

		[Fact]
		public void RenameIsFreeOnceThenCostsMoreEachTime()
		{
			LuaManager lua = LoadLuaManager();

			object[] first = lua.ConfigCall("RenameCost", 0);
			object[] third = lua.ConfigCall("RenameCost", 2);
			object[] late = lua.ConfigCall("RenameCost", 40);

			// Element 1 is the cost for the number of renames already done: 0 at the first, 200 at
			// the third and 500 at the forty-first. Element 0 does not change.
			Assert.Equal(0L, (long)first[1]);
			Assert.Equal(200L, (long)third[1]);
			Assert.Equal(500L, (long)late[1]);
			Assert.Equal((long)first[0], (long)third[0]);
		}

		[Fact]
		public void LocalAccountFileIsReadAsALuaTable()
		{
			LoadLuaManager();
			XTable account = new XTable();
			account["UserId"] = 4242L;
			account["CheckString"] = "auditcheckstring";
			// The file is written first because AccountSystem's fields are checked right after
			// AddComponent, with no frame between.
			XFile.CreatePersisitentFile("AccountInfo.data", account.ToString());

			AccountSystem accounts = new GameObject("Accounts").AddComponent<AccountSystem>();

			Assert.Equal(4242, accounts.m_user_id);
			Assert.Equal("auditcheckstring", accounts.m_token);
			Assert.Equal("4242", accounts.m_account_id);
		}

		[Fact]
		public void GmCommandRunsAndIsRememberedAcrossStarts()
		{
			GMSystem gm = new GameObject("GM").AddComponent<GMSystem>();
			int before = Setting.AppointTowerID;
			try
			{
				gm.DoString("AppointTowerId(7)");
				Assert.Equal(7, Setting.AppointTowerID);
				Assert.Throws<LuaException>(() => gm.DoString("NoSuchCommand(1)"));
				// quitting destroys the objects: GMSystem saves its record then
				Application.Quit();
				Application.quitRequested = false;
				EngineLoop.Step(0.02f);

				GMSystem next = new GameObject("GM2").AddComponent<GMSystem>();
				Assert.Contains("AppointTowerId(7)", next.GMRecord.CMDList);
				// A command is recorded even when it throws, and the last one run is last in the
				// list.
				Assert.Equal("NoSuchCommand(1)", next.GMRecord.CMDList[next.GMRecord.CMDList.Count - 1]);
				next.OnDestroy();
			}
			finally
			{
				// Setting is static, so the tower id is put back for the tests that follow.
				Setting.AppointTowerID = before;
			}
		}
	}
}
