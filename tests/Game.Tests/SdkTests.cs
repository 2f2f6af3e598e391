// Sign-in and billing through the game's own code (LoadingController, AccountSystem, FBManager, GPManager,
// PaymentSystem, PaymentManager) on the platform SDK stand-ins, which grant no login and bill nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // the engine stand-in is static: tests that step it run one at a time
    [Collection("Engine")]
    public class SdkTests : EngineTest
    {
        /// <summary>
        /// Online, so the login stage signs in rather than taking the offline path, and with the
        /// version check off, so no HTTP request is made before login.
        /// </summary>
        public SdkTests()
        {
            Setting.OffLine = false;
            Setting.NoCheckVersion = true;
        }

        // the main scene as far as the login path goes: GameApp's components in its order (ResManager, SaveManager, the SDK
        // managers, AccountSystem) and the loading panel, whose serialized fields the engine stand-in fills as a scene's
        static LoadingController StartLoginPath(int savedAccountType)
        {
            LoadingController loading = null;
            SceneManager.RegisterScene("main", () =>
            {
                GameObject app = new GameObject("GameApp");
                app.AddComponent<ResManager>();
                app.AddComponent<SaveManager>();
                app.AddComponent<FBManager>();
                app.AddComponent<GPManager>();
                app.AddComponent<AccountSystem>();
                loading = new GameObject("Loading").AddComponent<LoadingController>();
            });
            SceneManager.LoadScene("main");
            // Awake, then Start wires the login buttons
            EngineLoop.Step(0.02f);
            Assert.NotNull(loading);
            // Set after the scene's Awake and before NextStage, which reads the saved account type
            // to choose the login.
            SaveManager.Instance.m_setting.AccountType = savedAccountType;
            // Hidden first, so a later assert that it is active shows the login stage itself
            // opened it.
            loading.m_obj_login.SetActive(false);

            // resources are loaded: the next stage logs the saved account in
            LoadingController.m_current_stage = LoadingStage.LoadResources;
            // NextStage is private, so reflection runs one stage step directly instead of loading
            // real resources.
            typeof(LoadingController).GetMethod("NextStage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loading, null);
            Assert.Equal(LoadingStage.LoginAccount, LoadingController.m_current_stage);
            return loading;
        }

        [Fact]
        public void AGuestWhoPressesFacebookLoginStaysOnTheLoginChoice()
        {
            // a player who logged out (AccountSystem.ClearLoginInfo) is offered the login choice
            LoadingController loading = StartLoginPath(-1);
            Assert.True(loading.m_obj_login.activeSelf);

            loading.m_button_facebook.onClick.Invoke();
            EngineLoop.Step(0.02f);

            // the Facebook login ends cancelled: the choice is offered again and nothing was logged in or saved
            Assert.True(loading.m_obj_login.activeSelf);
            Assert.Equal(LoadingStage.LoginAccount, LoadingController.m_current_stage);
            Assert.False(FBManager.Ins.IsLogin);
            Assert.True(string.IsNullOrEmpty(FBManager.Ins.m_user_id));
            Assert.NotEqual(AccountType.Facebook, AccountSystem.Instance.m_account_type);
            Assert.Equal(0, SaveManager.Instance.m_setting.LoginFB);
            Assert.Empty(EngineLoop.exceptions);
        }

        [Fact]
        public void APlayerSavedAsGooglePlayIsOfferedTheLoginChoiceWhenSignInFails()
        {
            LoadingController loading = StartLoginPath(2);

            Assert.True(loading.m_obj_login.activeSelf);
            Assert.False(GPManager.Ins.IsLogin());
            Assert.NotEqual(AccountType.GooglePlay, AccountSystem.Instance.m_account_type);
            Assert.Equal(LoadingStage.LoginAccount, LoadingController.m_current_stage);
        }

        // the main scene as far as a purchase goes: the UI (no panels loaded), the network (not connected), the player,
        // the store bridge and PaymentSystem; PaymentSystem.InitPayment asks the store for the shop's RMB products
        static PaymentSystem StartPayment(string productId)
        {
            PaymentSystem payment = null;
            SceneManager.RegisterScene("main", () =>
            {
                GameObject app = new GameObject("GameApp");
                app.AddComponent<UIManager>();
                app.AddComponent<NetManager>();
                app.AddComponent<PlayerSystem>();
                app.AddComponent<PaymentManager>();
                payment = app.AddComponent<PaymentSystem>();
            });
            SceneManager.LoadScene("main");
            EngineLoop.Step(0.02f);
            Assert.NotNull(payment);
            // The callback only records whether the store bridge initialized; it lands within the
            // next frame, which the assert after the step relies on.
            PaymentManager.Ins.InitializePurchasing(new List<string> { productId }, ok => payment.m_can_purchase = ok);
            EngineLoop.Step(0.02f);
            Assert.True(payment.m_can_purchase);
            return payment;
        }

        [Fact]
        public void APurchaseThroughPaymentSystemEndsUnpaid()
        {
            PaymentSystem payment = StartPayment("gem_pack_1");
            int answers = 0;

            // answers counts every reply. The network is not connected, so the server's order
            // answer is fed in by hand on the next line.
            payment.Pay("gem_pack_1", response => answers++);
            // the server's answer to CreatePayOrder hands the order to the store
            payment.SCCreatePayOrder(new SprotoType.CreatePayOrder.response { payload = "order-1" });
            EngineLoop.Run(0.5f, 0.02f);

            // the store bills nothing: no receipt, nothing for the server to credit
            Product product = PaymentManager.Ins.m_products["gem_pack_1"];
            Assert.False(product.hasReceipt);
            // Zero answers means no receipt reached the server for crediting.
            Assert.Equal(0, answers);
        }

        [Fact]
        public void OnlyAPurchaseTheStoreApprovedGetsAReceipt()
        {
            PaymentSystem payment = StartPayment("gem_pack_1");
            TestStore.ApproveNextPurchase("gem_pack_1");

            payment.Pay("gem_pack_1");
            payment.SCCreatePayOrder(new SprotoType.CreatePayOrder.response { payload = "order-2" });
            EngineLoop.Run(0.5f, 0.02f);

            Product product = PaymentManager.Ins.m_products["gem_pack_1"];
            Assert.True(product.hasReceipt);
        }
    }
}
