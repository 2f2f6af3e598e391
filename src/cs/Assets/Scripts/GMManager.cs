/*
 * Keeps at most ten distinct commands, oldest first; recording an existing command again moves it
 * to the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SprotoType;

public class GMRecord
{
    public List<string> CMDList = new List<string>();

    public void Record(string cmd)
    {
        if (CMDList.Contains(cmd))
        {
            CMDList.Remove(cmd);
        }
        CMDList.Add(cmd);
        while (CMDList.Count > 10)
        {
            CMDList.RemoveAt(0);
        }
    }
}
