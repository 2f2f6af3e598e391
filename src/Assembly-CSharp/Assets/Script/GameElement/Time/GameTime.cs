/*
 * Keeps a game timestamp in seconds as an offset from Time.realtimeSinceStartup, so that
 * GameSystemTime keeps advancing with real time after it has been set once. Setting stores the
 * value minus the whole seconds since startup and records the new reading in mLastHandleTime;
 * reading adds the current whole seconds back. Values that are not positive are only logged and
 * are never rejected. GetStandardTime fetches a timestamp as text from a fixed HTTP address and
 * parses it as an integer, returning 0 on a web error.
 */
using UnityEngine;
using System;
using System.Net;
using System.IO;
using System.Text;

public class GameTime {


    public static int mLastHandleTime = 0;

    public static int GameSystemTime {
        get {
            // Example: setting 1000 at 12.7 s stores 988; a read at 20.3 s gives 988 + 20 = 1008.
            // Both sides truncate, so the result can be off by up to a second.
            int gameSystemTime = msGameSystemTime + (int)Time.realtimeSinceStartup;
            try {
                // The exception is thrown and caught right here, so an invalid time is only logged
                // and is still returned.
                if (gameSystemTime <= 0) {
                    throw new System.Exception("Get game system time is invalid:" + gameSystemTime);
                }
            } catch (System.Exception e) {
                Debug.Log(e.Message);
            }
            return gameSystemTime;
        }

        set {
            try {

                Debug.Log("<color=yellow>SetSystemTime:" + value + "</color>");
                int gameSystemTime = value - (int)Time.realtimeSinceStartup;
                if (gameSystemTime <= 0) {
                    throw new System.Exception("Set game system time is invalid:" + gameSystemTime);
                }
            } catch (System.Exception e) {
                Debug.Log(e.Message);
            }
            Debug.Log("gameTime:" + value +"---" +Time.realtimeSinceStartup);
            // The offset is stored whatever the check above found.
            msGameSystemTime = value - (int)Time.realtimeSinceStartup;
            // This calls the getter right after storing, so mLastHandleTime equals value unless
            // realtimeSinceStartup crossed a whole second in between.
            GameTime.mLastHandleTime = GameSystemTime;
            
        }
    }

    static int msGameSystemTime;//原时间戳

    /// <summary>
    /// 将c# DateTime时间格式转换为Unix时间戳格式
    /// </summary>
    /// <param name="time"> 时间</param>
    /// <returns>int</returns>
    private static int ConvertDateTimeInt(System.DateTime time) {

        // The UTC epoch is shifted into local time, so the difference is Unix seconds only when
        // time is itself a local DateTime.
        DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        int result = (int)(time - dt).TotalSeconds;

        return result;
    }

    //网络时间
    public static int GetStandardTime() {
        string currentTime;
        WebRequest request = null;

        WebResponse response = null;

        try {

            request = WebRequest.Create("http://192.168.15.101/timestamp.php");

            request.Credentials = CredentialCache.DefaultCredentials;

            response = request.GetResponse();

            Stream stream = response.GetResponseStream();

            StreamReader reader = new StreamReader(stream, Encoding.UTF8);

            currentTime = reader.ReadToEnd();

            reader.Close();

            response.Close();
        }
        catch (WebException) {
            // A web failure returns 0, which cannot be told apart from a timestamp of 0; other
            // exception types are not caught here.
            return 0;
        }
        finally {
            if (response != null) response.Close();

            if (request != null) request.Abort();
        }

        // The response body must parse as a 32-bit integer, or int.Parse throws.
        return int.Parse(currentTime);
    }
}
