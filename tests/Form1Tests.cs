/*
 * Drives Form1 through its private fields, reached by reflection: tests type into text boxes, tick
 * boxes and radio buttons, pick list entries and click buttons, then check the last log line, its
 * colour and the fields the form fills in. xUnit builds a new class instance per test, so each
 * test starts on a freshly opened form and Dispose closes it. Read, Write and WriteEpcAndSelect
 * chain these steps, so a test names only the bank radio button, start word and data.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CustomControl;
using Xunit;

namespace UHFReader816Demo.Tests
{
	// Each test opens Form1 as Program does, on the simulated reader of stubs/, and works it as a user would.
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// 24 hex digits, so 12 bytes or 6 words; WriteEpcAndSelect writes it and the mask test
		/// also uses it as mask data.
		/// </summary>
		const string Epc = "112233445566778899AABBCC";
		Form1 form = Open(1);

		static Form1 Open(int port)
		{
			Form1 f = new Form1(port);
			// Show raises Load, which is wired to Form1_Load, so the port-open line is in the log
			// before any test step.
			f.Show();
			return f;
		}

		public void Dispose()
		{
			form.Dispose();
		}

		T Get<T>(string name)
		{
			// The name must match a Form1 field exactly, or GetField gives null and GetValue
			// throws; a wrong T throws InvalidCastException.
			return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		string Text(string name)
		{
			return Get<Control>(name).Text;
		}

		void Set(string name, string text)
		{
			Get<Control>(name).Text = text;
		}

		/// <summary>
		/// Only check boxes and radio buttons work here; any other control fails the cast.
		/// </summary>
		void Tick(string name, bool on = true)
		{
			Control c = Get<Control>(name);
			if (c is CheckBox) ((CheckBox)c).Checked = on;
			else ((RadioButton)c).Checked = on;
		}

		int Index(string name)
		{
			return Get<ComboBox>(name).SelectedIndex;
		}

		void Index(string name, int index)
		{
			// -1 clears the selection, and any other index outside the items throws
			// ArgumentOutOfRangeException.
			Get<ComboBox>(name).SelectedIndex = index;
		}

		LogRichTextBox Log
		{
			get { return Get<LogRichTextBox>("lrtxtLog"); }
		}

		// Shows the button's tab page, clicks it, and gives the last line of the log.
		string Click(string name)
		{
			Button button = Get<Button>(name);
			// Controls on a tab page that is not shown are not visible, and PerformClick does
			// nothing on a button that cannot be selected, so the button's page is brought forward
			// first.
			for (Control p = button; p != null; p = p.Parent)
				if (p is TabPage) ((TabControl)p.Parent).SelectedTab = (TabPage)p;
			button.PerformClick();
			// Throws if the log has no non-empty line.
			return Log.Lines.Last(l => l != "");
		}

		Color LastLineColor()
		{
			// Selects the first character of the last line. Example: "a\nbc\n" trims to "a\nbc",
			// the last '\n' is at 1, so the selection starts at 2, on 'b'; with a single line, -1
			// + 1 gives 0.
			Log.Select(Log.Text.TrimEnd().LastIndexOf('\n') + 1, 1);
			return Log.SelectionColor;
		}

		/// <summary>
		/// Bank is the name of one of the C_ radio buttons; a read that the log does not report as
		/// a success fails the test before the data is returned.
		/// </summary>
		string Read(string bank, string wordPtr, int words)
		{
			Tick(bank);
			Set("text_WordPtr", wordPtr);
			Set("text_RWlen", words.ToString());
			Assert.EndsWith("读标签成功 ", Click("btRead"));
			return Text("text_WriteData");
		}

		/// <summary>
		/// Asserts nothing, so callers check the returned line for either success or failure.
		/// </summary>
		string Write(string button, string bank, string wordPtr, string data)
		{
			Tick(bank);
			Set("text_WordPtr", wordPtr);
			Set("text_WriteData", data);
			return Click(button);
		}

		/// <summary>
		/// If the written EPC is not among comboBox_EPC's items, IndexOf gives -1 and nothing is
		/// selected.
		/// </summary>
		void WriteEpcAndSelect()
		{
			Set("text_WriteEPC", Epc);
			Assert.EndsWith("写EPC号成功 ", Click("btWriteEPC_G2"));
			Index("comboBox_EPC", Get<ComboBox>("comboBox_EPC").Items.IndexOf(Epc));
			Click("btSelectTag");
			Tick("check_selecttag");
		}

		[Fact]
		public void ReaderInformationIsShown()
		{
			Assert.EndsWith("打开端口COM1成功 ", Log.Lines[0]);
			Assert.EndsWith("获取读写器信息成功 ", Click("btGetInformation"));
			Assert.NotEqual(Color.Red, LastLineColor());
			Assert.Matches(@"^\d\d\.\d\d$", Text("text_RDVersion"));
			Assert.Equal("00", Text("text_address"));
			Assert.Equal(30, Index("ComboBox_PowerDbm"));
			Assert.True(Get<RadioButton>("radioButton_band2").Checked);
			// The stub reader starts at 0x31, whose low six bits are 49.
			Assert.Equal(49, Index("ComboBox_dmaxfre"));
		}

		[Fact]
		public void DefaultParametersAreSetAndShown()
		{
			Click("btDefault");
			// Skip(1) leaves out the port-open line, and Substring(9) drops the nine characters
			// that come before each message.
			Assert.Equal(new[] { "设置读写器地址成功 ", "设置功率成功 ", "设置频率成功 ", "设置最大询查时间成功 ", "获取读写器信息成功 " },
				Log.Lines.Skip(1).Where(l => l != "").Select(l => l.Substring(9)));
			Assert.Equal("00", Text("text_address"));
			Assert.Equal(26, Index("ComboBox_PowerDbm"));
			Assert.True(Get<RadioButton>("radioButton_band1").Checked);
			Assert.Equal(0, Index("ComboBox_dminfre"));
			Assert.Equal(19, Index("ComboBox_dmaxfre"));
		}

		[Fact]
		public void AddressIsSetThenShown()
		{
			Set("text_address", "05");
			Assert.EndsWith("设置读写器地址成功 ", Click("btaddress"));
			Set("text_address", "");
			Click("btGetInformation");
			Assert.Equal("05", Text("text_address"));
			// FF is refused as a new address and logged as a parameter error.
			Set("text_address", "FF");
			Assert.EndsWith("设置读写器地址失败，原因： 参数错误", Click("btaddress"));
		}

		[Fact]
		public void BandAndChannelsAreSet()
		{
			Tick("radioButton_band4");
			Index("ComboBox_dminfre", 3);
			Index("ComboBox_dmaxfre", 10);
			Assert.EndsWith("设置频率成功 ", Click("btFreq"));
			Tick("radioButton_band1");
			Click("btGetInformation");
			Assert.True(Get<RadioButton>("radioButton_band4").Checked);
			Assert.Equal(3, Index("ComboBox_dminfre"));
			Assert.Equal(10, Index("ComboBox_dmaxfre"));
			// A lowest channel of 11 above the highest of 10 is refused.
			Index("ComboBox_dminfre", 11);
			Assert.EndsWith("设置频率失败，原因： 参数错误", Click("btFreq"));
		}

		[Fact]
		public void PowerIsSet()
		{
			Index("ComboBox_PowerDbm", 12);
			Assert.EndsWith("设置功率成功 ", Click("BT_DBM"));
			Index("ComboBox_PowerDbm", 0);
			Click("btGetInformation");
			Assert.Equal(12, Index("ComboBox_PowerDbm"));
		}

		[Fact]
		public void SerialNumberIsShown()
		{
			Assert.EndsWith("获取读写器序列号成功 ", Click("btSerial"));
			Assert.Matches("^[0-9A-F]{8}$", Text("text_Serial"));
		}

		[Fact]
		public void WorkTimeIsSetThenRead()
		{
			Index("comboBox_account", 3);
			Index("comboBox_usetime", 4);
			Assert.EndsWith("设置成功 ", Click("btSetWorkTime"));
			Index("comboBox_account", 0);
			Index("comboBox_usetime", 0);
			Assert.EndsWith("读取成功 ", Click("btGetWorkTime"));
			Assert.Equal(3, Index("comboBox_account"));
			Assert.Equal(4, Index("comboBox_usetime"));
		}

		[Fact]
		public void EpcIsWrittenThenSelected()
		{
			WriteEpcAndSelect();
			Assert.Equal(Epc, Text("text_epc"));
			// The EPC starts at word 2 of the EPC bank, and 6 words give the 24 hex digits of Epc.
			Assert.Equal(Epc, Read("C_EPC", "0002", 6));
		}

		[Fact]
		public void SelectedTagIsWrittenAndRead()
		{
			WriteEpcAndSelect();
			Assert.EndsWith("写标签成功 ", Write("btWrite", "C_User", "0002", "12345678"));
			Assert.Equal("12345678", Read("C_User", "0002", 2));
		}

		[Fact]
		public void TagChosenByMaskIsWrittenAndRead()
		{
			WriteEpcAndSelect();
			Tick("checkBox_mask");
			Assert.True(Get<TextBox>("maskData_textBox").Enabled);
			Tick("R_EPC");
			// Bit 0x20 is bit 32, byte 4, where the EPC begins after two words; 0x60 bits are 96,
			// the 12 bytes of Epc.
			Set("maskadr_textbox", "0020");
			Set("maskLen_textBox", "60");
			Set("maskData_textBox", Epc);
			Assert.EndsWith("写标签成功 ", Write("btWrite", "C_User", "0000", "ABCD"));
			Assert.Equal("ABCD", Read("C_User", "0000", 1));
			Set("maskData_textBox", "FF");
			// One byte FF over the first 8 EPC bits does not match 0x11, so no tag answers.
			Set("maskLen_textBox", "08");
			Assert.EndsWith("写标签失败，原因： 无电子标签可操作", Write("btWrite", "C_User", "0000", "ABCD"));
		}

		[Fact]
		public void BlockIsWritten()
		{
			Assert.EndsWith("块写标签成功 ", Write("btBlockWrite", "C_User", "0000", "A1A2A3A4B1B2"));
			Assert.Equal("A1A2A3A4B1B2", Read("C_User", "0000", 3));
		}

		[Fact]
		public void BlockIsErased()
		{
			Write("btWrite", "C_User", "0000", "FFFFFFFFFFFF");
			// The earlier write was three words; erasing only the first two leaves the third as
			// FFFF.
			Set("text_RWlen", "2");
			Assert.EndsWith("块擦除成功 ", Click("btBlockErase"));
			Assert.Equal("00000000FFFF", Read("C_User", "0000", 3));
		}

		[Fact]
		public void ExtendedWriteThenRead()
		{
			Assert.EndsWith("扩展写标签成功 ", Write("btExtWrite", "C_User", "0010", "CAFEBABE"));
			Set("text_WriteData", "");
			Set("text_RWlen", "2");
			Assert.EndsWith("扩展读标签成功 ", Click("btExtRead"));
			Assert.Equal("CAFEBABE", Text("text_WriteData"));
			// "10" and "0010" name the same word, so an ordinary read sees what the extended write
			// stored.
			Assert.Equal("CAFEBABE", Read("C_User", "10", 2));
		}

		[Fact]
		public void EpcIsWrittenWithItsPcWord()
		{
			Tick("C_EPC");
			Tick("checkBox_pc");
			Set("text_WriteData", "AABBCCDDEEFF001122334455");
			// Ticking checkBox_pc with 6 words of data fills in the PC word and moves the start to
			// word 2: 6 << 11 is 0x3000.
			Assert.Equal("3000", Text("textBox_pc"));
			Assert.Equal("0002", Text("text_WordPtr"));
			Assert.EndsWith("写标签成功 ", Click("btWrite"));
			Tick("checkBox_pc", false);
			// Seven words from word 1 are the PC word followed by the 6 EPC words.
			Assert.Equal("3000AABBCCDDEEFF001122334455", Read("C_EPC", "0001", 7));
		}

		[Fact]
		public void UserBankLockedWritableInSecuredState()
		{
			// Puts a nonzero access password in reserved words 2 and 3, so locking with the
			// default all-zero password is refused.
			Write("btWrite", "C_Reserve", "0002", "12345678");
			Tick("P_User");
			Tick("Protect2");
			Assert.EndsWith("设置读写保护状态，原因： 访问密码错误", Click("btSetProtectState"));
			Set("Edit_AccessCode6", "12345678");
			Assert.EndsWith("设置读写保护状态成功 ", Click("btSetProtectState"));
			// With the access password left at 00000000 the tag is not secured, so the
			// secured-state lock refuses the write.
			Assert.EndsWith("写标签失败，原因： 返回错误=0x4(存储器锁定)", Write("btWrite", "C_User", "0000", "1111"));
			Set("text_AccessCode2", "12345678");
			Assert.EndsWith("写标签成功 ", Write("btWrite", "C_User", "0000", "1111"));
		}

		[Fact]
		public void KilledTagNoLongerAnswers()
		{
			WriteEpcAndSelect();
			// The kill password is still all zero; the next write sets it in reserved words 0 and
			// 1.
			Assert.EndsWith("销毁标签失败，原因： 销毁密码不能为全0", Click("btDestroyCard"));
			Write("btWrite", "C_Reserve", "0000", "87654321");
			Set("text_DestroyCode", "11111111");
			Assert.EndsWith("销毁标签失败，原因： 销毁密码错误", Click("btDestroyCard"));
			Set("text_DestroyCode", "87654321");
			Assert.EndsWith("销毁标签成功 ", Click("btDestroyCard"));
			// A killed tag is skipped when the reader looks for a tag.
			Assert.EndsWith("读标签失败，原因： 无电子标签可操作", Click("btRead"));
		}

		[Fact]
		public void ReadProtectedTagsNoLongerAnswer()
		{
			WriteEpcAndSelect();
			Assert.EndsWith("设置单张读保护成功 ", Click("btSetReadProtect_G2"));
			Assert.EndsWith("读标签失败，原因： 无电子标签可操作", Click("btRead"));
			// The stub field holds two tags, so this click protects the other tag and the next
			// finds none left.
			Assert.EndsWith("设置单张读保护(不需要EPC)成功 ", Click("btSetMultiReadProtect_G2"));
			Assert.EndsWith("设置单张读保护(不需要EPC)失败，原因： 无电子标签可操作", Click("btSetMultiReadProtect_G2"));
		}

		[Fact]
		public void TagFailuresAreLoggedWithTheirCause()
		{
			Set("text_AccessCode2", "11111111");
			Assert.EndsWith("写标签失败，原因： 访问密码错误", Write("btWrite", "C_User", "0000", "1111"));
			Set("text_AccessCode2", "00000000");
			Assert.EndsWith("写标签失败，原因： 返回错误=0x4(存储器锁定)", Write("btWrite", "C_TID", "0000", "1111"));
			// The user bank has 32 words, so four words (the default length) from word 0x20, 32,
			// lie outside it.
			Assert.EndsWith("读标签失败，原因： 返回错误=0x3(存储器超限或不被支持的PC值)", Write("btRead", "C_User", "0020", ""));
			Tick("check_selecttag");
			// An EPC that no tag carries.
			Set("text_epc", "000000000000000000000099");
			Assert.EndsWith("读标签失败，原因： 无电子标签可操作", Click("btRead"));
			Assert.Equal(Color.Red, LastLineColor());
		}

		[Fact]
		public void EmptyFieldSendsNothing()
		{
			int lines = Log.Lines.Length;
			Set("text_WordPtr", "");
			Click("btRead");
			Click("btExtWrite");
			Set("text_WordPtr", "0000");
			Set("text_AccessCode2", "123");
			Click("btBlockErase");
			// An empty word address and a three-digit access password are refused before anything
			// is sent or logged.
			Assert.Equal(lines, Log.Lines.Length);
		}

		[Fact]
		public void UnopenedReaderGivesCommunicationError()
		{
			form.Dispose();
			// Port 0 fails to open, so every later command is logged as a communication error.
			form = Open(0);
			Assert.EndsWith("打开端口COM0失败，原因： 无效端口", Log.Lines[0]);
			Assert.EndsWith("获取读写器信息失败，原因： 通讯错误", Click("btGetInformation"));
			Assert.Equal(Color.Red, LastLineColor());
			Assert.EndsWith("写标签失败，原因： 通讯错误", Write("btWrite", "C_User", "0000", "1111"));
		}
	}
}
