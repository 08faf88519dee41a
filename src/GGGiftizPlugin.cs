/*
 * Base plugin with inert defaults: the status is always the naked value, and clicks and
 * completions do nothing. The lazily created shared instance is the Android subclass.
 */
using UnityEngine;

public class GGGiftizPlugin { 
    private static GGGiftizPlugin instance_;

    public GGGiftizPlugin () {
    }

    /// <summary>
    /// These are the status values compared against what GetButtonStatus returns.
    /// </summary>
    public static string ButtonInvisible {get{ return "ButtonInvisible";}}
    public static string ButtonBadge{get{ return "ButtonBadge";}}
    public static string ButtonNaked{get{ return "ButtonNaked";}}
    public static string ButtonWarning{get{ return "ButtonWarning";}}

    public static GGGiftizPlugin instance { 
        get { 
            if (instance_ == null) {
               instance_ = new GGGiftizPluginAndroid();
            }
            return instance_;
        }
    }

    public virtual string GetButtonStatus () {
        return GGGiftizPlugin.ButtonNaked;
    }

    public virtual void ButtonClicked () {
    }

    public virtual void MissionComplete () {
    }
}
