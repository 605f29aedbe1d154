// Stand-in for the AspNetPager paging control: keeps CurrentPageIndex (from 1), PageSize and
// RecordCount across postbacks, renders a link that posts back for each page, and on a click
// sets CurrentPageIndex and raises PageChanged.
using System;
using System.Web.UI;

namespace StubControls
{
    public class AspNetPager : Control, IPostBackEventHandler
    {
        public event EventHandler PageChanged;

        public int PageSize
        {
            get { return ViewState["PageSize"] == null ? 10 : (int)ViewState["PageSize"]; }
            set { ViewState["PageSize"] = value; }
        }

        public int CurrentPageIndex
        {
            get { return ViewState["CurrentPageIndex"] == null ? 1 : (int)ViewState["CurrentPageIndex"]; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int RecordCount
        {
            get { return ViewState["RecordCount"] == null ? 0 : (int)ViewState["RecordCount"]; }
            set { ViewState["RecordCount"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, "");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            int pages = (RecordCount + PageSize - 1) / PageSize;
            for (int i = 1; i <= pages; i++)
            {
                if (i == CurrentPageIndex)
                    writer.Write("<span>" + i + "</span> ");
                else
                    writer.Write("<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()) + "\">" + i + "</a> ");
            }
        }

        /// <summary>
        /// Only PageChanged is raised; the real AspNetPager first raises a cancellable PageChanging
        /// carrying the new index.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            CurrentPageIndex = int.Parse(eventArgument);
            if (PageChanged != null)
                PageChanged(this, EventArgs.Empty);
        }
    }
}
