using System.Drawing;
using System.Windows.Forms;
using CustomControl;

namespace UHFReader816Demo
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;

		private TextBox text_RDVersion, text_address, text_Serial, text_epc, maskadr_textbox, maskLen_textBox, maskData_textBox, text_WriteData, text_WordPtr, text_RWlen,
			text_AccessCode2, textBox_pc, Edit_AccessCode6, text_DestroyCode, text_AccessCode3, text_WriteEPC, text_AccessCode4;
		private ComboBox ComboBox_PowerDbm, ComboBox_dminfre, ComboBox_dmaxfre, comboBox_EPC, comboBox_account, comboBox_usetime;
		private RadioButton radioButton_band1, radioButton_band2, radioButton_band3, radioButton_band4, R_EPC, R_TID, R_User, C_Reserve, C_EPC, C_TID, C_User,
			P_kill, p_pass, P_EPC, P_TID, P_User, NoProtect2, Protect2, Always2, AlwaysNot2;
		private CheckBox CheckBox_SameFre, checkBox_mask, checkBox_pc, check_selecttag;
		private LogRichTextBox lrtxtLog;
		private Button btGetInformation, btDefault, btaddress, btFreq, BT_DBM, btSerial, btSelectTag, btRead, btWrite, btBlockWrite, btBlockErase,
			btSetProtectState, btDestroyCard, btWriteEPC_G2, btSetReadProtect_G2, btSetMultiReadProtect_G2, btExtRead, btExtWrite, btGetWorkTime, btSetWorkTime;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// 从左到右排列一行控件，字符串为标签
		private static void Row(Control parent, int y, params object[] items)
		{
			int x = 10;
			foreach (object item in items)
			{
				Control c = item as Control ?? new Label { Text = (string)item };
				if (c is Label || c is ButtonBase)
				{
					c.AutoSize = true;
					c.Size = c.PreferredSize;
				}
				c.Location = new Point(x, c is Label ? y + 3 : y);
				parent.Controls.Add(c);
				x += c.Width + 6;
			}
		}

		private static ComboBox List(int width, int count, int first, int selected)
		{
			ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = width };
			for (int i = first; i < first + count; i++) c.Items.Add(i);
			c.SelectedIndex = selected;
			return c;
		}

		private void InitializeComponent()
		{
			TabPage reader = new TabPage("读写器参数设置"), tag = new TabPage("EPC C1G2 标签测试");
			TabControl tabs = new TabControl { Bounds = new Rectangle(5, 5, 990, 420) };
			tabs.TabPages.AddRange(new[] { reader, tag });
			GroupBox band = new GroupBox { Text = "频段", Size = new Size(520, 50) }, mask = new GroupBox { Text = "掩码", Size = new Size(960, 50) },
				bank = new GroupBox { Text = "读写数据块", Size = new Size(960, 115) }, area = new GroupBox { Text = "保护区域", Size = new Size(470, 50) },
				type = new GroupBox { Text = "保护类型", Size = new Size(480, 50) };

			Row(reader, 15, "版本号:", text_RDVersion = new TextBox { ReadOnly = true, Width = 60 }, "序列号:", text_Serial = new TextBox { ReadOnly = true, Width = 90 },
				btGetInformation = new Button { Text = "获取读写器信息" }, btSerial = new Button { Text = "获取读写器序列号" }, btDefault = new Button { Text = "恢复读写器默认参数" });
			Row(reader, 55, "读写器地址(HEX):", text_address = new TextBox { Text = "00", Width = 40 }, btaddress = new Button { Text = "设置地址" },
				"功率(dBm):", ComboBox_PowerDbm = List(60, 31, 0, 30), BT_DBM = new Button { Text = "设置功率" });
			Row(reader, 95, band);
			Row(band, 18, radioButton_band1 = new RadioButton { Text = "中国频段2", Checked = true }, radioButton_band2 = new RadioButton { Text = "美国频段" },
				radioButton_band3 = new RadioButton { Text = "韩国频段" }, radioButton_band4 = new RadioButton { Text = "欧洲频段" });
			Row(reader, 160, "最低频率(信道):", ComboBox_dminfre = List(60, 64, 0, 0), "最高频率(信道):", ComboBox_dmaxfre = List(60, 64, 0, 19),
				CheckBox_SameFre = new CheckBox { Text = "单频点" }, btFreq = new Button { Text = "设置频率" });
			Row(reader, 200, "工作时间:", comboBox_account = List(60, 16, 0, 0), comboBox_usetime = List(60, 16, 1, 0), btGetWorkTime = new Button { Text = "读取工作时间" },
				btSetWorkTime = new Button { Text = "设置工作时间" });

			Row(tag, 10, "EPC号:", comboBox_EPC = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 }, btSelectTag = new Button { Text = "选择标签" },
				text_epc = new TextBox { Width = 260 }, check_selecttag = new CheckBox { Text = "对选中的标签操作" });
			Row(tag, 40, mask);
			Row(mask, 18, checkBox_mask = new CheckBox { Text = "使用掩码" }, R_EPC = new RadioButton { Text = "EPC区", Checked = true, Enabled = false },
				R_TID = new RadioButton { Text = "TID区", Enabled = false }, R_User = new RadioButton { Text = "用户区", Enabled = false },
				"起始位地址(HEX):", maskadr_textbox = new TextBox { Width = 50, Enabled = false }, "位长度(HEX):", maskLen_textBox = new TextBox { Width = 30, Enabled = false },
				"掩码数据(HEX):", maskData_textBox = new TextBox { Width = 260, Enabled = false });
			Row(tag, 95, bank);
			Row(bank, 18, C_Reserve = new RadioButton { Text = "保留区" }, C_EPC = new RadioButton { Text = "EPC区" }, C_TID = new RadioButton { Text = "TID区" },
				C_User = new RadioButton { Text = "用户区", Checked = true }, "起始地址(HEX):", text_WordPtr = new TextBox { Text = "0000", Width = 50 },
				"长度(字):", text_RWlen = new TextBox { Text = "4", Width = 40 }, "访问密码:", text_AccessCode2 = new TextBox { Text = "00000000", Width = 80 });
			Row(bank, 50, "数据(HEX):", text_WriteData = new TextBox { Width = 480 }, checkBox_pc = new CheckBox { Text = "写PC值" }, textBox_pc = new TextBox { Width = 50 });
			Row(bank, 80, btRead = new Button { Text = "读" }, btWrite = new Button { Text = "写" }, btBlockWrite = new Button { Text = "块写" },
				btBlockErase = new Button { Text = "块擦除" }, btExtRead = new Button { Text = "扩展读" }, btExtWrite = new Button { Text = "扩展写" });
			Row(tag, 215, area, type);
			Row(area, 18, P_kill = new RadioButton { Text = "销毁密码" }, p_pass = new RadioButton { Text = "访问密码" }, P_EPC = new RadioButton { Text = "EPC区" },
				P_TID = new RadioButton { Text = "TID区" }, P_User = new RadioButton { Text = "用户区", Checked = true });
			Row(type, 18, NoProtect2 = new RadioButton { Text = "可写", Checked = true }, Protect2 = new RadioButton { Text = "安全状态下可写" },
				Always2 = new RadioButton { Text = "永远可写" }, AlwaysNot2 = new RadioButton { Text = "永远不可写" });
			Row(tag, 275, "访问密码:", Edit_AccessCode6 = new TextBox { Text = "00000000", Width = 80 }, btSetProtectState = new Button { Text = "设置保护" },
				"销毁密码:", text_DestroyCode = new TextBox { Text = "00000000", Width = 80 }, btDestroyCard = new Button { Text = "销毁标签" });
			Row(tag, 310, "访问密码:", text_AccessCode3 = new TextBox { Text = "00000000", Width = 80 }, "EPC号(HEX):", text_WriteEPC = new TextBox { Width = 260 },
				btWriteEPC_G2 = new Button { Text = "写EPC号" });
			Row(tag, 345, "访问密码:", text_AccessCode4 = new TextBox { Text = "00000000", Width = 80 }, btSetReadProtect_G2 = new Button { Text = "设置单张读保护" },
				btSetMultiReadProtect_G2 = new Button { Text = "设置单张读保护(不需要EPC号)" });

			lrtxtLog = new LogRichTextBox { Bounds = new Rectangle(5, 430, 990, 285), ReadOnly = true };
			btGetInformation.Click += btGetInformation_Click;
			btDefault.Click += btDefault_Click;
			btaddress.Click += btaddress_Click;
			btFreq.Click += btFreq_Click;
			BT_DBM.Click += BT_DBM_Click;
			btSerial.Click += btSerial_Click;
			btSelectTag.Click += btSelectTag_Click;
			btRead.Click += btRead_Click;
			btWrite.Click += btWrite_Click;
			btBlockWrite.Click += btBlockWrite_Click;
			btBlockErase.Click += btBlockErase_Click;
			btSetProtectState.Click += btSetProtectState_Click;
			btDestroyCard.Click += btDestroyCard_Click;
			btWriteEPC_G2.Click += btWriteEPC_G2_Click;
			btSetReadProtect_G2.Click += btSetReadProtect_G2_Click;
			btSetMultiReadProtect_G2.Click += btSetMultiReadProtect_G2_Click;
			btExtRead.Click += btExtRead_Click;
			btExtWrite.Click += btExtWrite_Click;
			btGetWorkTime.Click += btGetWorkTime_Click;
			btSetWorkTime.Click += btSetWorkTime_Click;
			checkBox_mask.CheckedChanged += checkBox_mask_CheckedChanged;
			checkBox_pc.CheckedChanged += checkBox_pc_CheckedChanged;
			text_WriteData.TextChanged += text_WriteData_TextChanged;
			C_EPC.CheckedChanged += C_EPC_CheckedChanged;
			Load += Form1_Load;

			ClientSize = new Size(1000, 720);
			Controls.AddRange(new Control[] { tabs, lrtxtLog });
			Text = "UHFReader816 演示程序";
		}
	}
}
