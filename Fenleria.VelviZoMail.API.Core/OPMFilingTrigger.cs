namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// The Outlook task pane button that started the filing tool.
    /// </summary>
    public enum OPMFilingTrigger
    {
        OutlookSelectedCustomTaskPaneButtonTrigger,
        OutlookSelectionCustomTaskPaneButtonTrigger,
        Other
    }
}
