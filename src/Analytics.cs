/*
 * Wraps a third-party analytics agent behind a lazily created singleton that survives scene loads.
 * The first read of instance builds a GameObject carrying this component. Unity then calls Start,
 * which opens a session and subscribes to the notification center, while the pause and quit
 * callbacks end and reopen sessions. The other public methods turn game moments into named events,
 * attaching string-to-string parameter dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analytics : MonoBehaviour
{
    private static Analytics instance_;
    private static GameObject instanceGameObject_;
    public static Analytics instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a new
            // holder object would be created in that case.
            if (instance_ == null) {
                instanceGameObject_ = new GameObject("Analytics");
                DontDestroyOnLoad(instanceGameObject_);
                instance_ = instanceGameObject_.AddComponent<Analytics>();
            }
            return instance_;
        }
    }

    /// <summary>
    /// Virtual, so a subclass can supply its own key; both places that open a session read it.
    /// </summary>
    public virtual string apiKey
    {
        get {
            return "YOUR_FLURRY_API_KEY";
        }
    }

    void Start() {
        Debug.Log("Flurry on start");
        FlurryAgent.Instance.onStartSession(this.apiKey);
        // 30000 milliseconds is 30 seconds.
        FlurryAgent.Instance.setContinueSessionMillis(30000);
        GGNotificationCenter.instance.onMessage += OnNotificationMessage;
    }

    void OnApplicationPause(bool pauseStatus) {
        Debug.Log("Flurry on pause " + pauseStatus);
        // Pausing ends the session and resuming starts a new one with the same key.
        if (!pauseStatus) {
            FlurryAgent.Instance.onStartSession(this.apiKey);
        } else {
            FlurryAgent.Instance.onEndSession();
        }
    }

    void OnApplicationQuit() {
        Debug.Log("Flurry on quit");
        FlurryAgent.Instance.onEndSession();
    }

    public void ReportScreen(string screenName)
    {
        FlurryAgent.Instance.logEvent("Screen." + screenName);
    }

    public void PlayerReachedNewRank()
    {
        var player = PlayerSettings.instance;
        FlurryAgent.Instance.logEvent("Player.NewRankReached", new Dictionary<string, string>()
            {
                {"rank", player.Rank().ToString()}, 
                {"gamesPlayed", player.TotalGamesPlayed().ToString()},
            });
    }
    
    public void LeagueGameStart(LeagueController league)
    {
        FlurryAgent.Instance.logEvent("League.GameStart", new Dictionary<string, string>()
            {
                {"game", league.CurrentMatch().ToString()},
                {"Days", league.DaysSinceLeagueStart().ToString()},
            });
    }

    public void ReportLeagueFinish(int rank, LeagueController league)
    {
        var player = PlayerSettings.instance;
        FlurryAgent.Instance.logEvent("League.Finished", new Dictionary<string, string>()
            {
                {"rank", rank.ToString()},
                {"gamesPlayed", player.TotalGamesPlayed().ToString()},
                {"DaysTookToComplete", league.DaysSinceLeagueStart().ToString()},
            });
    }

    public void ReportMatchStart(string difficulty)
    {
        Dictionary<string,string> dict = new Dictionary<string, string>();
        dict.Add("difficulty", difficulty);
        // Logged under the same event name that ReportScreen("Game") produces, but with the
        // difficulty attached.
        FlurryAgent.Instance.logEvent("Screen.Game", dict);
    }

    public void OnNotificationMessage(string message)
    {
        // Any other message is ignored.
        if (message == GGSupportMenu.RateSuccessNotification) {
            FlurryAgent.Instance.logEvent("Rate.Success");
        }
    }

    public void OnRateDialogClosed(bool success)
    {
        // bool.ToString gives "True" or "False" as the parameter value.
        FlurryAgent.Instance.logEvent("Rate.DialogClosed", new Dictionary<string, string>()
            {
                {"success", success.ToString()},
            });
    }
}
