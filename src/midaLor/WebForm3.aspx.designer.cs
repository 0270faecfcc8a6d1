namespace midaLor
{
    public partial class WebForm3
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
