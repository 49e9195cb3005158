using System.Web;

namespace Resources
{
	/// <summary>
	/// The site's global resources (App_GlobalResources/Welteno.resx), typed.
	/// </summary>
	public class Welteno
	{
		private static string Get(string key)
		{
			return (string)HttpContext.GetGlobalResourceObject("Welteno", key);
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
