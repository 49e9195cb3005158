/*
 * Sets up an options page: before init it takes the theme from a "Theme" cookie, on first load it
 * turns off applying in the email, archive and schedule option controls for users below admin, and
 * on a postback whose argument is "CheckupScheduleRefresh" it refreshes the schedule control once
 * the base postback handling has run.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;

public partial class Option_OptionsEn : System.Web.UI.Page
{
	/// <summary>
	/// Hides the inherited member with a typed cast, which throws if the application instance is of
	/// another type.
	/// </summary>
	protected new ASP.global_asax ApplicationInstance {
		get {
			return (ASP.global_asax)Context.ApplicationInstance;
		}
	}

	protected new System.Web.Profile.DefaultProfile Profile {
		get {
			return (System.Web.Profile.DefaultProfile)Context.Profile;
		}
	}

	protected void Page_PreInit (object sender, EventArgs e)
	{
		// Theme can only be set in PreInit; a request without a "Theme" cookie keeps the configured theme.
		HttpCookie themeCookie = Request.Cookies["Theme"];
		if (themeCookie != null)
			Page.Theme = themeCookie.Value;
	}




	protected void Page_Load (object sender, EventArgs e)
	{
		if (! IsPostBack) {
			this.InitUiByRole ();
		}
	}

	// 根据不同权限来屏蔽客户端按钮
	private void InitUiByRole ()
	{
		// 如果不是超级管理员 (super) 则做屏蔽操作
		if (WebUser.CurrentUser.Role != WebUser.AdminInfo.AdminRole.Admin) {
			PoEmail1.ApplyDisabled = true;
			PoArchive1.ApplyDisabled = true;
			PoSchedule1.ApplyDisabled = true;
		}
	}




	protected override void RaisePostBackEvent (System.Web.UI.IPostBackEventHandler source, string eventArgument)
	{
		base.RaisePostBackEvent (source, eventArgument);

		// Any other argument, null included, matches no case and adds nothing after the base
		// handling.
		switch (eventArgument) {
		// 刷新计划任务 (因为初始化加载计划任务的时间较长,所以需显示在页面加载后才重新触发查询)
		case "CheckupScheduleRefresh":
			this.PoSchedule1.Refresh ();
			break;
		}
	}

}
