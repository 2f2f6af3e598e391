/*
 * Hooks Firebase Cloud Messaging events in Awake and subscribes to the gameplay topic. It keeps
 * the latest registration token in m_token for other code to read; received messages are only
 * logged.
 */
using Firebase.Messaging;
using UnityEngine;

public class NotificationManager : MonoBehaviour {

    private string topic = "/topics/gameplay";

    /// <summary>
    /// Stays empty until a token event arrives, and each later token overwrites it.
    /// </summary>
    public string m_token = string.Empty;

    private static NotificationManager mInstance = null;

    public static NotificationManager Ins
    {
        get
        {
            return mInstance;
        }
    }

    public void Awake () {
        mInstance = this;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;

        FirebaseMessaging.Subscribe(this.topic);
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        Debug.Log("Received Registration Token: " + token.Token);

        this.m_token = token.Token;
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
        Debug.Log("OnMessageReceived");
    }
}
