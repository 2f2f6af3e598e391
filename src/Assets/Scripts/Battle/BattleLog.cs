/*
 * Writes per-frame debug lines for one battle to a file and offers static console logging. Every
 * LogFile overload prefixes the current battle.Frame and writes only while DebugOn is true. When
 * DebugOn is true, Init, which the constructor calls, names and opens the file and hooks the
 * game-result event so the log ends through Stop. The static helpers carry the DEBUG_LOG
 * condition, so calls to them are removed, arguments included, when that symbol is not defined.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

public class BattleLog
{
    private Battle battle;
    /// <summary>
    /// TextWriter.Null discards everything, so nothing is written until a file writer replaces it.
    /// </summary>
    private TextWriter writer = TextWriter.Null;

    public bool DebugOn;

    public BattleLog(Battle battle)
    {
        this.battle = battle;
        Init();
    }

    public void LogFile(bool value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    public void LogFile(float value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    public void LogFile(uint value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    public void LogFile(long value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    public void LogFile(int value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    public void LogFile(double value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    public void LogFile(object value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    public void LogFile(string value)
    {
        if (DebugOn)
        {
            writer.WriteLine("{0} :{1}", battle.Frame, value);
        }
    }

    /// <summary>
    /// Format overloads write "frame: " and then the formatted text, while the single-value
    /// overloads write "frame :value" through WriteLine.
    /// </summary>
    public void LogFile(string format, object arg0)
    {
        if (DebugOn)
        {
            writer.Write("{0}: ", battle.Frame);
            writer.Write(format, arg0);
            writer.Write("\n");
        }
    }

    public void LogFile(string format, params object[] arg)
    {
        if (DebugOn)
        {
            writer.Write("{0}: ", battle.Frame);
            writer.Write(format, arg);
            writer.Write("\n");
        }
    }

    public void LogFile(string format, object arg0, object arg1)
    {
        if (DebugOn)
        {
            writer.Write("{0}: ", battle.Frame);
            writer.Write(format, arg0, arg1);
            writer.Write("\n");
        }
    }

    public void LogFile(string format, object arg0, object arg1, object arg2)
    {
        if (DebugOn)
        {
            writer.Write("{0}: ", battle.Frame);
            writer.Write(format, arg0, arg1, arg2);
            writer.Write("\n");
        }
    }

    /// <summary>
    /// Puts the unit's Prop.ID after the frame, e.g. "57 : u12 " followed by the formatted text.
    /// </summary>
    public void LogFileUnit(Unit unit, string format, params object[] arg)
    {
        if (DebugOn)
        {
            writer.Write("{0} : u{1} ", battle.Frame, unit.Prop.ID);
            writer.Write(format, arg);
            writer.Write("\n");
        }
    }

    private void Init()
    {
        if (DebugOn)
        {
            battle.BattleEvent.GameResult += (ret) =>
            {
                LogFile("over " + ret);
                Stop();
            };

            // Reuses the battle's LogID or, if it is empty, makes one from the game clock and
            // stores it back, so the battle and its log share one ID.
            var logID = string.Empty;
            if (string.IsNullOrEmpty(battle.BattleInfo.LogID))
            {
                logID = GameTime.GameSystemTime.ToString();
                battle.BattleInfo.LogID = logID;
            }
            else
            {
                logID = battle.BattleInfo.LogID;
            }

            // The name is ID_uid with _rep added for replays: LogID 1234, uid 7 and a replay give
            // 1234_7_rep under the persistent data path.
            logID = logID + "_" + battle.BattleInfo.Playerinfo.uid;

            if (battle.BattleInfo.IsReplay)
            {
                logID += "_rep";
            }

            var fileName = Application.persistentDataPath + "/" + logID;

            XUtility.MakeDir(Path.GetDirectoryName(fileName));

            // An earlier log with the same name is deleted before the UTF-8 writer opens the file.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            writer = new StreamWriter(fileName, false, Encoding.UTF8);
            Debug("battle Log start-------------");
        }
    }

    /// <summary>
    /// Flushes and closes the file, then clears DebugOn so later LogFile calls skip the closed
    /// writer; a second Stop does nothing.
    /// </summary>
    public void Stop()
    {
        if (DebugOn)
        {
            writer.Flush();
            writer.Close();
            DebugOn = false;
            Log("battle Log stop++++++++++++++++");
        }
    }

    [Conditional("DEBUG_LOG")]
    public static void Log(object message)
    {
        Debug(message);
    }

    [Conditional("DEBUG_LOG")]
    public static void Info(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("DEBUG_LOG")]
    public static void Debug(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("DEBUG_LOG")]
    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    [Conditional("DEBUG_LOG")]
    public static void LogWarning(object message)
    {
        UnityEngine.Debug.LogWarning(message);
    }
}
