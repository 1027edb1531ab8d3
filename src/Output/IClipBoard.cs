/*
 * Clipboard abstraction that exposes its text as one read-write string.
 */
namespace MobileScan.Output
{
    public interface IClipBoard
    {
        string Text { get; set; }
    }
}
