// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject), playing the device and
// the store behind the game's activity. Its answers come back the way UnitySendMessage sends them:
// to the "nativeManager" object, on the next frame.
//   getUdid: setUdid with a device id (derived from the machine name), then setCountryCode with the
//            machine's two-letter country.
//   buyItem: the store answers onPuchasesError (not paid), or onPuchasesComplete when a test has set
//            AndroidJavaObject.StorePaid.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Set by tests only: whether the store's purchases are paid.
		public static bool StorePaid;

		protected string mClassName;

		public AndroidJavaObject(string className, params object[] args) { mClassName = className; }

		public T GetStatic<T>(string fieldName)
		{
			if (mClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new Exception("java.lang.NoSuchFieldError: " + mClassName + "." + fieldName);
		}

		public void Call(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "getUdid":
					UnitySendMessage("nativeManager", "setUdid", DeviceId());
					UnitySendMessage("nativeManager", "setCountryCode", Country());
					break;
				case "buyItem":
					UnitySendMessage("nativeManager", StorePaid ? "onPuchasesComplete" : "onPuchasesError", args[0].ToString());
					break;
				default:
					throw new Exception("java.lang.NoSuchMethodError: " + methodName);
			}
		}

		public void Dispose() { }

		static void UnitySendMessage(string objectName, string methodName, string message)
		{
			Engine.Post(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go == null) Debug.LogError("SendMessage: object " + objectName + " not found!");
				else go.SendMessage(methodName, message);
			});
		}

		static string DeviceId()
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
			return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
		}

		static string Country()
		{
			string code = "";
			try { code = RegionInfo.CurrentRegion.TwoLetterISORegionName; } catch (Exception) { }
			// "IV" is the invariant culture's region, not a country.
			return code.Length == 2 && code != "IV" ? code : "US";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
