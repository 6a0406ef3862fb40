// Stand-in for the Unity engine: the Android Java bridge, which a desktop player never reaches; every use throws.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Every constructor and Java call here throws PlatformNotSupportedException, and Dispose does
	/// nothing, whereas Unity's classes create and call Java objects on Android.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw Unsupported();
		}

		protected AndroidJavaObject()
		{
		}

		protected static Exception Unsupported()
		{
			return new PlatformNotSupportedException("Android bridge on a desktop player");
		}

		public void Call(string methodName, params object[] args) { throw Unsupported(); }
		public T Call<T>(string methodName, params object[] args) { throw Unsupported(); }
		public void CallStatic(string methodName, params object[] args) { throw Unsupported(); }
		public T CallStatic<T>(string methodName, params object[] args) { throw Unsupported(); }
		public T GetStatic<T>(string fieldName) { throw Unsupported(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw Unsupported();
		}
	}
}
