/*
 * Forwards status queries, clicks and mission completion to a Java singleton. Off Android the
 * constructor skips the Java lookup, and every method returns early or returns the naked status,
 * so the unset Java reference is never called.
 */
using UnityEngine;

public class GGGiftizPluginAndroid : GGGiftizPlugin { 
    AndroidJavaObject javaInstance;
    private static GGGiftizPlugin instance_;

    public GGGiftizPluginAndroid () {
		if (Application.platform != RuntimePlatform.Android)
			return;

        AndroidJavaClass jc = new AndroidJavaClass("com.oblador.unityutil.GGGiftizPlugin");
        javaInstance = jc.CallStatic<AndroidJavaObject>("instance");
        // Only the class handle is released here; javaInstance is kept until Dispose.
        jc.Dispose();
	}

    public static new string ButtonInvisible {get{ return "ButtonInvisible";}}
    public static new string ButtonBadge{get{ return "ButtonBadge";}}
    public static new string ButtonNaked{get{ return "ButtonNaked";}}
    public static new string ButtonWarning{get{ return "ButtonWarning";}}

    /// <summary>
    /// This property hides the base one and caches in its own field, so it and
    /// GGGiftizPlugin.instance each create their own object.
    /// </summary>
    public static new GGGiftizPlugin instance { 
        get { 
            if (instance_ == null) {
               instance_ = new GGGiftizPluginAndroid();
            }
            return instance_;
        }
    }

    public override string GetButtonStatus () {
        if (Application.platform != RuntimePlatform.Android)
             return GGGiftizPlugin.ButtonNaked; 
        return javaInstance.Call<string> ("getButtonStatus");
    }

    public override void ButtonClicked () {
        if (Application.platform != RuntimePlatform.Android)
            return;
        javaInstance.Call("buttonClicked");
    }


    public override void MissionComplete () {
        if (Application.platform != RuntimePlatform.Android)
            return;
        javaInstance.Call("missionComplete");
    }

    public void Dispose () {
        if (Application.platform != RuntimePlatform.Android)
            return;
        javaInstance.Dispose();
    }
}
