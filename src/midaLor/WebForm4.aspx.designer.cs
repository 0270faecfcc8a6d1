namespace midaLor
{
    public partial class WebForm4
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
