using System.Resources;

namespace Resources
{
	/// <summary>
	/// The application's resources (Welteno.resx beside this file, built into the assembly), typed.
	/// </summary>
	public class Welteno
	{
		private static readonly ResourceManager resources = new ResourceManager("Resources.Welteno", typeof(Welteno).Assembly);

		private static string Get(string key)
		{
			return resources.GetString(key);
		}

		public static string ApplicationName
		{
			get { return Get("ApplicationName"); }
		}

		/// <summary>{0} is the counter's description, {1} its unit.</summary>
		public static string CounterTooltip
		{
			get { return Get("CounterTooltip"); }
		}

		public static string InvalidPassword
		{
			get { return Get("InvalidPassword"); }
		}
	}
}
