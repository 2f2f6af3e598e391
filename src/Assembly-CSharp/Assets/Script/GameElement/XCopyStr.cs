/*
 * Gets a Java object from a static getInstance call through AndroidJavaClass and passes the text
 * to its onClickCopy method.
 */
using System.Security.Cryptography;
using System.Timers;
using UnityEngine;

public class  XCopyStr
{

    public static void CopyText(string strText)
    {
        AndroidJavaClass copyBuffer = new AndroidJavaClass("com.asshole.CopyBuffer");
        AndroidJavaObject _copybuffer = copyBuffer.CallStatic<AndroidJavaObject>("getInstance", "strText");

        _copybuffer.Call("onClickCopy", strText);

    }
}
