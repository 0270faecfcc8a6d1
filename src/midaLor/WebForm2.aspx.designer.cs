namespace midaLor
{
    public partial class WebForm2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtWords;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCount;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCount;
    }
}
