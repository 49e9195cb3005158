// Stand-in for Telerik RadControls (not served): RadAjaxManager, AjaxRequestEventArgs,
// RadAjaxPanel, AjaxLoadingPanel, RadAjaxTimer and TickEventArgs. No partial rendering by
// default: ClientID.AjaxRequest(arg) and the timer's tick are ordinary postbacks. Given
// UpdatedControls (server IDs, comma separated), they instead post the form in the background and
// copy those elements (and the ViewState fields) from the answer into the page, then call the
// OnClientResponseEnd function.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    public class AjaxRequestEventArgs : EventArgs
    {
        public AjaxRequestEventArgs(string argument)
        {
            Argument = argument;
        }

        public string Argument { get; private set; }
    }

    public delegate void RadAjaxRequestEventHandler(object sender, AjaxRequestEventArgs e);

    public class TickEventArgs : EventArgs
    {
    }

    public delegate void TickEventHandler(object sender, TickEventArgs e);

    /// <summary>Shared parts of the manager and the timer: postback script and partial-update targets.</summary>
    public abstract class RadAjaxControl : Control, IPostBackEventHandler
    {
        public string UpdatedControls { get { return (string)ViewState["UpdatedControls"] ?? ""; } set { ViewState["UpdatedControls"] = value; } }
        public string OnClientResponseEnd { get { return (string)ViewState["OnClientResponseEnd"] ?? ""; } set { ViewState["OnClientResponseEnd"] = value; } }

        /// <summary>JavaScript array literal of the client IDs of UpdatedControls.</summary>
        protected string UpdatedClientIds()
        {
            List<string> ids = new List<string>();
            foreach (string id in UpdatedControls.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Control control = NamingContainer.FindControl(id) ?? Page.FindControl(id);
                ids.Add("'" + RadScript.Js(control != null ? control.ClientID : id) + "'");
            }
            return "[" + string.Join(",", ids.ToArray()) + "]";
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RadScript.Register(this);
        }

        public abstract void RaisePostBackEvent(string eventArgument);
    }

    /// <summary>Page script calls ClientID.AjaxRequest(arg) to raise AjaxRequest on the server.</summary>
    public class RadAjaxManager : RadAjaxControl
    {
        public event RadAjaxRequestEventHandler AjaxRequest;

        public override void RaisePostBackEvent(string eventArgument)
        {
            RadAjaxRequestEventHandler handler = AjaxRequest;
            if (handler != null)
            {
                handler(this, new AjaxRequestEventArgs(eventArgument ?? ""));
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<script type=\"text/javascript\">window['{0}'] = {{ AjaxRequest: function (a) {{ RadStub.partial('{1}', a, {2}, function () {{ var f = window['{3}']; if (f) f(); }}); }}, " +
                "AjaxRequestWithTarget: function (t, a) {{ __doPostBack(t, a); }} }};</script>",
                ClientID, RadScript.Js(UniqueID), UpdatedClientIds(), RadScript.Js(OnClientResponseEnd));
        }
    }

    /// <summary>Posts back every Interval milliseconds while running and raises Tick.</summary>
    public class RadAjaxTimer : RadAjaxControl
    {
        public int Interval { get { return (int)(ViewState["Interval"] ?? 1000); } set { ViewState["Interval"] = value; } }

        /// <summary>Whether the timer runs when the page first shows; Start() and Stop() change it.</summary>
        public bool AutoStart { get { return (bool)(ViewState["AutoStart"] ?? true); } set { ViewState["AutoStart"] = value; } }
        public event TickEventHandler Tick;

        public void Start()
        {
            AutoStart = true;
        }

        public void Stop()
        {
            AutoStart = false;
        }

        public override void RaisePostBackEvent(string eventArgument)
        {
            TickEventHandler handler = Tick;
            if (handler != null)
            {
                handler(this, new TickEventArgs());
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (AutoStart)
            {
                writer.Write("<script type=\"text/javascript\">RadStub.timer('{0}', {1}, {2}, '{3}');</script>",
                    RadScript.Js(UniqueID), Interval, UpdatedClientIds(), RadScript.Js(OnClientResponseEnd));
            }
        }
    }

    /// <summary>A plain div container (no partial updates).</summary>
    public class RadAjaxPanel : Panel
    {
        public string LoadingPanelID { get; set; }
    }

    /// <summary>Shown by the real control during callbacks; renders nothing here.</summary>
    public class AjaxLoadingPanel : Panel
    {
        public int Transparency { get; set; }
        protected override void Render(HtmlTextWriter writer) { }
    }
}
