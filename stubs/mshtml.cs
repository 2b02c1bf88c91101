// Stand-in for Internet Explorer's MSHTML type library (namespace mshtml), compiled only where the
// OS is not Windows: just the members that mainFrame calls. On Windows the project references the
// primary interop assembly Microsoft.mshtml instead. Nothing here renders or runs a page.
namespace mshtml
{
    public interface IHTMLWindow2
    {
        object execScript(string code, string language);
        void scrollTo(int x, int y);
    }

    public interface HTMLDocument
    {
        IHTMLWindow2 parentWindow { get; }
    }
}
