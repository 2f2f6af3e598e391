/*
 * Forwards network log output to Debuger and checks message types against a private list that is
 * never filled, so IsBlocking always returns false.
 */
using System;
using System.Collections.Generic;
using Sproto;
using UnityEngine;

public class NetLog
{
    private static List<Type> BlockingMessageType = new List<Type>();

    public static void Log(object message)
    {
        Debuger.Log(message);
    }

    public static void LogError(object message)
    {
        Debuger.LogError(message);
    }

    public static bool IsBlocking(Type message_type)
    {
        return BlockingMessageType.Contains(message_type);
    }
}
