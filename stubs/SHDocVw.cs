// Stand-in for Internet Explorer's SHDocVw type library (Microsoft Internet Controls), compiled only
// where the OS is not Windows: just the member that EWebBrowser sets. On Windows the project has a
// COMReference to SHDocVw instead.
namespace SHDocVw
{
    public interface IWebBrowser2
    {
        bool Silent { get; set; }
    }
}
