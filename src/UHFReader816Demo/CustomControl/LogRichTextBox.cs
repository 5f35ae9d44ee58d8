using System.Windows.Forms;

namespace CustomControl
{
	/// <summary>
	/// 日志显示控件
	/// </summary>
	public class LogRichTextBox : RichTextBox
	{
	}
}
