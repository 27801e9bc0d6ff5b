namespace Inspector.Common
{
	/// <summary>One shared instance of T, made on first use.</summary>
	public class Singleton<T> where T : class, new()
	{
		private static T _instance;

		public static T Instance => _instance ?? (_instance = new T());
	}
}
