/*
 * Bridges Unity and Android through either the current player activity or any named Java class,
 * each call doing nothing off Android. Video loading is forwarded to the activity, and in the
 * editor the result is reported to PlatformAssistant.inst at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Android交互类，UnityCall包含从Unity调用Android，AndroidCall包含从Android调用Unity
public class AndroidAssistant
{
	//Andorid反射类名以及Activity名
	private const string ANDROID_CLASS = "com.unity3d.player.UnityPlayer";
	private const string ANDROID_ACTIVITY = "currentActivity";

	//从调用方转换为可用的HashMap
	private static AndroidJavaObject ToJavaHashMap(Dictionary<string,string>dic)
	{
		var hashMap = new AndroidJavaObject("java.util.HashMap");
		// The put method ID is looked up once and reused for every entry; the args array is
		// refilled for each entry.
		IntPtr method_Put = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", 
			"(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
		object[] args = new object[2];
		foreach(KeyValuePair<string,string>item in dic)
		{
			// Each key and value becomes its own Java string, disposed after put because the map
			// holds its own Java references; an empty dictionary yields an empty map.
			using(AndroidJavaObject k = new AndroidJavaObject("java.lang.String",item.Key))
			{
				using(AndroidJavaObject v = new AndroidJavaObject("java.lang.String",item.Value))
				{
					args[0] = k;
					args[1] = v;
					AndroidJNI.CallObjectMethod(hashMap.GetRawObject(),
						method_Put, AndroidJNIHelper.CreateJNIArgArray(args));
				}
			}
		}
		// The caller owns the returned Java map and is responsible for disposing it.
		return hashMap;
	}

	#region Unity方法区
	//调用Android端方法
	public static void UnityCallAndroid(string method, params object[] args)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			using(AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>(ANDROID_ACTIVITY))
				{
					// A missing activity turns the call into a silent no-op.
					if (jo == null) return;
					jo.Call(method, args);	
				}
			}
		}
	}

	public static void CallAndroidStatic(string className,string method, params object[] args)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			using(AndroidJavaClass jc = new AndroidJavaClass(className))
			{
				jc.CallStatic(method, args);
			}
		}
	}

	//获取应用程序的版本名
	public static string GetVersionName()
	{
		// Returned unchanged on any platform other than Android.
		string name = "0.0.0";
		if(Application.platform == RuntimePlatform.Android)
		{
			using(AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>(ANDROID_ACTIVITY))
				{
					name = jo.Call<string>("getVersionName");
				}
			}
		}
		return name;
	}

	#endregion

	#region Video广告区域
	//加载广告视频
	public static void LoadVideo()
	{
		UnityCallAndroid("LoadVideo");
		if (Application.platform == RuntimePlatform.WindowsEditor 
			|| Application.platform == RuntimePlatform.OSXEditor)
		{
			// Needs PlatformAssistant.inst already set by its Awake; reports the video as not
			// ready.
			PlatformAssistant.inst.OnVideoReady(false);
		}
	}

	//播放广告视频
	public static void PlayVideo()
	{
		UnityCallAndroid("PlayVideo");
	}

	#endregion
}
