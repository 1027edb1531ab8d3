using System.Windows.Forms;

namespace MobileScan.Output
{
    /// <summary>
    /// The Windows Forms clipboard; must be used on the UI (STA) thread.
    /// </summary>
    public class WindowsClipBoard : IClipBoard
    {
        public string Text
        {
            get => Clipboard.GetText();
            set => Clipboard.SetText(value);
        }
    }
}
