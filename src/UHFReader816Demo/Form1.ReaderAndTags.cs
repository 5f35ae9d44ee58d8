/*
 * Drives a UHF reader from the main form's buttons and checkboxes through UHF.RWDev calls. It
 * reads the reader's settings back into the controls and writes its address, power, frequency
 * range and scan time. It also reads, writes, erases, locks, kills and read-protects tags. Most
 * tag handlers build the same inputs from shared controls: either a mask (Num 0xFF plus memory
 * area, address, length and data) or an optional EPC from text_epc whose word count becomes Num,
 * then a bank and a hex password stored in the shared fPassWord. Each call passes the shared
 * fComAdr by reference and leaves its status in fCmdRet; a nonzero status is logged and ends the
 * handler, and 0xFC also reports ferrorcode. The PC handlers keep textBox_pc and text_WordPtr in
 * step with text_WriteData.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using UHF;
using UHF.Classes;
using Microsoft.Win32;
using CustomControl;

namespace UHFReader816Demo
{
	/// <summary>
	/// Form1 的摘要说明。
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{

		/// <summary>
		/// Reads the reader's settings in one GetReaderInformation call and spreads them over the
		/// form: version, power, address, band button and the two channel combos. On failure it
		/// logs and returns; the version box is already cleared, and every other control is left as
		/// it was.
		/// </summary>
		private void btGetInformation_Click(object sender, System.EventArgs e)
		{
			byte ReaderType = 0;
			// Two bytes shown as two decimal fields, each padded to two digits; for example {3, 7}
			// is shown as "03.07".
			byte[] VersionInfo=new byte[2];
			byte FreBand = 0;
			byte dmaxfre = 0;
			byte dminfre = 0;
			byte power = 0;
			byte BeepEn = 0;
			byte ScanTime=0;
			byte Ant=0;
		    byte AuxInterface=0;
            byte AuxInterfaceBaudRate=0;


			text_RDVersion.Text="";//清除所有显示，准备接收信息
			// TickCount is sampled before the call so that CommunicationTime holds the elapsed
			// milliseconds; it is only updated when the call succeeds.
			int intCmmTime=System.Environment.TickCount;
			fCmdRet = UHF.RWDev.GetReaderInformation(ref fComAdr, VersionInfo, ref ReaderType, ref FreBand, ref dmaxfre, ref dminfre,ref power, ref BeepEn, ref ScanTime, ref Ant, ref AuxInterface, ref AuxInterfaceBaudRate, frmcomportindex);
			if (fCmdRet!=0)
			{
				string strLog = "获取读写器信息失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
				return;
			}

			CommunicationTime=System.Environment.TickCount-intCmmTime;
			text_RDVersion.Text=Convert.ToString(VersionInfo[0],10).PadLeft(2,'0')+"."+Convert.ToString(VersionInfo[1],10).PadLeft(2,'0');//版本
            // The power byte is used directly as the list index, so item n of ComboBox_PowerDbm
            // must read n, because BT_DBM_Click parses the item text back as a decimal byte. A
            // power beyond the list makes the setter throw.
            ComboBox_PowerDbm.SelectedIndex=Convert.ToInt32(power);//功率
			// Shows the address as two hex digits, the format that btaddress_Click parses back
			// with base 16. fComAdr is read after the call because it is passed by ref.
			text_address.Text=Convert.ToString(fComAdr,16).PadLeft(2,'0');//地址
			// The band number is spread over the top two bits of both bytes: bits 7-6 of dmaxfre
			// become bits 3-2, and bits 7-6 of dminfre become bits 1-0. For example, dmaxfre 0x13
			// and dminfre 0x40 give 0 | 1 = 1. btFreq_Click packs the bytes the same way.
			byte region = Convert.ToByte(((dmaxfre & 0xc0) >> 4) | (dminfre >> 6));


            // Each band turns the low six bits, a channel index, into base plus index times step;
            // for example, US index 10 gives 902.75 + 10*0.5 = 907.75. A region outside 1-4 leaves
            // the band buttons and the previous fdminfre and fdmaxfre untouched.
            switch (region)
			{
				case 0x01:	//Chinese band 2
					radioButton_band1.Checked = true;
					fdminfre = 920.125 + (dminfre & 0x3F) * 0.25;
					fdmaxfre = 920.125 + (dmaxfre & 0x3F) * 0.25;
					break;
				case 0x02:	//US band
					radioButton_band2.Checked = true;
					fdminfre = 902.75 + (dminfre & 0x3F) * 0.5;
					fdmaxfre = 902.75 + (dmaxfre & 0x3F) * 0.5;
					break;
				case 0x03:	//Korean band
					radioButton_band3.Checked = true;
					fdminfre = 917.1 + (dminfre & 0x3F) * 0.2;
					fdmaxfre = 917.1 + (dmaxfre & 0x3F) * 0.2;
					break;
				case 0x04:	//EU band
					radioButton_band4.Checked = true;
					fdminfre = 865.1 + (dminfre & 0x3F) * 0.2;
					fdmaxfre = 865.1 + (dmaxfre & 0x3F) * 0.2;
					break;
			}
			// This only ever clears the same-frequency box; when the two ends match, the box is
			// left as it was rather than set.
			if (fdmaxfre != fdminfre)
			{
				CheckBox_SameFre.Checked = false;
			}



			// The raw channel index becomes the combo index, so each list must hold more items
			// than the highest index the reader reports, or the setter throws.
			ComboBox_dminfre.SelectedIndex = Convert.ToInt32(dminfre & 0x3F);
			ComboBox_dmaxfre.SelectedIndex = Convert.ToInt32(dmaxfre & 0x3F);
	
			string strLog1 = "获取读写器信息成功 ";
			WriteLog(lrtxtLog,strLog1,0);
		} //获取读写器信息

		/// <summary>
		/// Restores defaults with four independent calls: address 0, power 0x1A, frequency bytes
		/// 0x13/0x40 and scan time 10. A failure is logged but does not stop the later calls, and
		/// the form is then refreshed from the reader.
		/// </summary>
		private void btDefault_Click(object sender, System.EventArgs e)
		{
			byte adr, power;
			// Decoded as in btGetInformation_Click: region ((0x13 & 0xC0) >> 4) | (0x40 >> 6) = 1,
			// with channels 0 to 19, giving 920.125 up to 920.125 + 19*0.25 = 924.875.
			byte dminfre = 0x40;
			byte dmaxfre = 0x13;
			 adr = 0;
			power = 0x1A;//默认
			byte intscantime=10;
			
			fCmdRet = UHF.RWDev.SetAddress(ref fComAdr,adr,frmcomportindex);   //地址
			
			if(fCmdRet!=0)
			{	
				string strLog = "设置读写器地址失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
			}
			else
			{
				string strLog = "设置读写器地址成功 ";
				WriteLog(lrtxtLog,strLog,0);
			}


			fCmdRet = UHF.RWDev.SetRfPower(ref fComAdr, power, frmcomportindex);      //功率
			if(fCmdRet!=0)
			{	
				string strLog = "设置功率失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
			}
			else
			{
				string strLog = "设置功率成功 ";
				WriteLog(lrtxtLog,strLog,0);
			}



            fCmdRet = UHF.RWDev.SetRegion(ref fComAdr, dmaxfre, dminfre, frmcomportindex);   //设置频段
			if(fCmdRet!=0)
			{	
				string strLog = "设置频率失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
			}
			else
			{
				string strLog = "设置频率成功 ";
				WriteLog(lrtxtLog,strLog,0);
			}
			fCmdRet = UHF.RWDev.SetInventoryScanTime(ref fComAdr, intscantime, frmcomportindex);
			if(fCmdRet != 0)
			{
				string strLog = "设置最大询查时间失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
			}
			else
			{
				string strLog = "设置最大询查时间成功 ";
				WriteLog(lrtxtLog,strLog,0);
			}

			// Passing null works because that handler reads neither argument; it reloads every
			// shown setting, including the address the first call just changed.
			btGetInformation_Click(null,null);
		}

		
		private void btaddress_Click(object sender, System.EventArgs e)
		{
			// Parsed as hex, matching how btGetInformation_Click shows it; non-hex text or a value
			// above FF throws before any reader call.
			byte adr = System.Convert.ToByte(text_address.Text,16);

			fCmdRet=UHF.RWDev.SetAddress(ref fComAdr,adr,frmcomportindex);
			if (fCmdRet!=0)
			{
				string strLog = "设置读写器地址失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
			}
			else
			{
				string strLog = "设置读写器地址成功 ";
				WriteLog(lrtxtLog,strLog,0);
			}

		}

		/// <summary>
		/// Packs the selected band and the two channel indexes into the pair of bytes that
		/// btGetInformation_Click decodes.
		/// </summary>
		private void btFreq_Click(object sender, System.EventArgs e)
		{
			byte dminfre,dmaxfre;       //设置最大与最小频率
			// Stays 2 when no band button is checked; otherwise the last checked button in this
			// order wins.
			int nRevalue = 0x02;
			if(this.radioButton_band1.Checked) nRevalue = 1;
			if(this.radioButton_band2.Checked) nRevalue = 2;
			if(this.radioButton_band3.Checked) nRevalue = 3;
			if(this.radioButton_band4.Checked) nRevalue = 4;
			// Bits 1-0 of the band go into the top bits of the minimum byte and bits 3-2 into the
			// top bits of the maximum byte. For example, band 4 with channels 3 and 14 gives
			// dminfre = 0x00|3 = 0x03 and dmaxfre = (0x04<<4)|14 = 0x4E.
			dminfre = System.Convert.ToByte(((nRevalue&0x03)<<6)|(ComboBox_dminfre.SelectedIndex&0x3F));
			dmaxfre = System.Convert.ToByte(((nRevalue&0x0C)<<4)|(ComboBox_dmaxfre.SelectedIndex&0x3F));
			
			fCmdRet = UHF.RWDev.SetRegion(ref fComAdr, dmaxfre,dminfre,frmcomportindex);
			if(fCmdRet!=0)
			{
				string strLog = "设置频率失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
			}
			else
			{
				string strLog = "设置频率成功 ";
				WriteLog(lrtxtLog,strLog,0);
			}     
		}

		private void BT_DBM_Click(object sender, System.EventArgs e)
        {
            // Parses the visible item text as a decimal byte, so an entry that is not a number
            // from 0 to 255 throws before the call.
            byte power = System.Convert.ToByte(ComboBox_PowerDbm.Text);            //功率

            fCmdRet = UHF.RWDev.SetRfPower(ref fComAdr, power, frmcomportindex);
			if(fCmdRet!=0)
			{
				string strLog = "设置功率失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
			}
			else
			{
				string strLog = "设置功率成功 ";
				WriteLog(lrtxtLog,strLog,0);
			}	
		}



		private void btBaudRate_Click(object sender, System.EventArgs e)
		{           
			

		}

		private void btSerial_Click(object sender, System.EventArgs e)
		{
			// Four bytes shown as hex through ByteArrayToHexString; the box is cleared first, so a
			// failure leaves it empty.
			byte[] pSnr=new byte[4];
			text_Serial.Text="";
			fCmdRet=UHF.RWDev.GetSeriaNo(ref fComAdr,pSnr,frmcomportindex);//序列号
			if (fCmdRet!=0)
			{
				string strLog = "获取读写器序列号失败，原因： " + GetReturnCodeDesc(fCmdRet);
				WriteLog(lrtxtLog,strLog,1);
				return;
			}
			text_Serial.Text=ByteArrayToHexString(pSnr);//序列号
			string strLog1 = "获取读写器序列号成功 ";
			WriteLog(lrtxtLog,strLog1,0);
		}

		private void btMDVersion_Click(object sender, System.EventArgs e)
		{
		}

		private void Button_Beep_Click(object sender, System.EventArgs e)
		{
		}


		private void Button_SetGPIO_Click(object sender, System.EventArgs e)
		{

			
			
		}


		private void Button_GetGPIO_Click(object sender, System.EventArgs e)
		{
	
		}

		private void btSelectTag_Click(object sender, System.EventArgs e)
		{
			// text_epc holds the EPC that the tag handlers use when check_selecttag is checked and
			// the mask is off.
			text_epc.Text=comboBox_EPC.Text;
		}

		private void checkBox_mask_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the enabled state changes here; the handlers read checkBox_mask.Checked
			// themselves to choose mask mode.
			if(checkBox_mask.Checked)
			{
				maskadr_textbox.Enabled=true;
				maskLen_textBox.Enabled=true;
				maskData_textBox.Enabled=true;
				R_EPC.Enabled=true;
				R_TID.Enabled=true;
				R_User.Enabled=true;
			}
			else
			{
				maskadr_textbox.Enabled=false;
				maskLen_textBox.Enabled=false;
				maskData_textBox.Enabled=false;
				R_EPC.Enabled=false;
				R_TID.Enabled=false;
				R_User.Enabled=false;
			}
		}

		/// <summary>
		/// Reads RWLen words from one bank into text_WriteData. The tag is picked by mask or by the
		/// optional EPC, then up to ten ReadData_G2 attempts are made, stopping at the first
		/// success.
		/// </summary>
		private void btRead_Click(object sender, System.EventArgs e)
		{
			byte Wordptr,Num;
			byte Bank=0;


			string str = "";
			byte[] EPC,Data;

			byte Maskmem=0;
			byte[] Maskadr = new byte[2];
			byte Masklen=0;
			byte[] Maskdat = new byte[100];
			
			// Cleared before any check, so an early return or a failed read leaves the box empty.
			// Clearing it also fires text_WriteData_TextChanged, which, with zero length, can set
			// the PC box to 0000.
			text_WriteData.Text="";
			

			
		
			// In mask mode, all three mask boxes must be non-empty or the handler silently
			// returns. Num becomes 0xFF and the EPC stays empty, so the mask rather than an EPC
			// picks the tag.
			if(checkBox_mask.Checked)
			{
                if (maskadr_textbox.Text == "" || maskLen_textBox.Text == "" || maskData_textBox.Text == "")
                {
					return;
				}
				
				Num=0xFF;
				

				// Later checks override earlier ones, so User wins if several are checked; with
				// none checked, Maskmem stays 0.
				if(R_EPC.Checked)
				{
					Maskmem=1;
				}
				if(R_TID.Checked)
				{
					Maskmem=2;
				}
				if(R_User.Checked)
				{
					Maskmem=3;
				}

				// Maskadr and Maskdat come from hex text; Masklen is one hex byte, so "20" gives
				// 32.
				Maskadr=HexStringToByteArray(maskadr_textbox.Text );
				Masklen=System.Convert.ToByte(maskLen_textBox.Text , 16);
				Maskdat=HexStringToByteArray(maskData_textBox.Text );
				


			}
			else
			{
				if(check_selecttag.Checked)
				{
					str=text_epc.Text ;
				}
				else
				{
					str="";
				}
				// Num is the EPC length in 16-bit words of four hex characters each, using integer
				// division: 24 characters give 6 and an empty string gives 0.
				Num = System.Convert.ToByte(str.Length/4);
			}

		
            EPC = HexStringToByteArray(str);
			

			// Bank defaults to 0 and the last checked box wins, giving 0 to 3 for C_Reserve,
			// C_EPC, C_TID and C_User.
			if(C_Reserve.Checked)
			{
				Bank=0;
			}
			if(C_EPC.Checked)
			{
				Bank=1;
			}
			if(C_TID.Checked)
			{
				Bank=2;
			}
			if (C_User.Checked)
			{
				Bank=3;
			}
			// A missing pointer or length, or a password that is not exactly eight characters,
			// ends the handler without a message.
			if (text_WordPtr.Text ==""||text_RWlen.Text=="" || text_AccessCode2.Text.Length != 8)
                return;
            Wordptr = System.Convert.ToByte(text_WordPtr.Text, 16);
			// Unlike the hex word pointer, the length is parsed as decimal, so "10" means ten
			// words.
			Byte RWLen=System.Convert.ToByte(text_RWlen.Text);
			

            // fPassWord is a shared field that every handler here overwrites just before its own
            // call, so none relies on a value left by another.
            fPassWord = HexStringToByteArray(text_AccessCode2.Text);

			// The 320-byte buffer holds at most 160 words; the copy below takes RWLen*2 bytes from
			// it, so an RWLen above 160 makes Array.Copy throw.
			Data=new byte[320];
			int i;
			for(i=0;i<10;i++)
			{
				fCmdRet = UHF.RWDev.ReadData_G2(ref fComAdr, EPC, Num, Bank, Wordptr, RWLen,fPassWord,Maskmem,Maskadr,Masklen,Maskdat,Data,ref ferrorcode,frmcomportindex);
				if(fCmdRet==0) break;
			}

			if (fCmdRet!=0)
			{
				string strErr= "";

				// Status 0xFC carries a separate code in ferrorcode, which is logged in hex with
				// its description; any other nonzero status is described from fCmdRet alone.
				if(fCmdRet== 0xFC)
				{
					strErr = "读标签失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "读标签失败，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}
			
			
			// Each word is two bytes, so RWLen 4 copies 8 bytes and shows 16 hex characters.
			byte[] data=new byte[RWLen*2];

            System.Array.Copy(Data, data, RWLen * 2);

            text_WriteData.Text = ByteArrayToHexString(data);
			string strLog2 = "读标签成功 ";
			WriteLog(lrtxtLog,strLog2,0);

            
		}


        /// <summary>
        /// Writes the hex words in text_WriteData to the chosen bank. The selection, bank and
        /// password are built as in btRead_Click, and WriteData_G2 is tried up to ten times.
        /// </summary>
        private void btWrite_Click(object sender, System.EventArgs e)
        {
            byte Wordptr, Writedatalen, Num;
            byte Bank = 0;

            string str = "";
            byte[] EPC;

            byte Maskmem = 0;
            byte[] Maskadr = new byte[2];
            byte Masklen = 0;
            byte[] Maskdat = new byte[100];

            if (checkBox_mask.Checked)
            {
                if (maskadr_textbox.Text == "" || maskLen_textBox.Text == "" || maskData_textBox.Text == "")
                    return;

                Num = 0xff;

                if (R_EPC.Checked)
                { Maskmem = 1; }
                if (R_TID.Checked)
                {
                    Maskmem = 2;
                }
                if (R_User.Checked)
                {
                    Maskmem = 3;
                }

                Maskadr = HexStringToByteArray(maskadr_textbox.Text);
                Masklen = System.Convert.ToByte(maskLen_textBox.Text, 16);
                Maskdat = HexStringToByteArray(maskData_textBox.Text);
            }
            else
            {
                if (check_selecttag.Checked)
                {
                    str = text_epc.Text;
                }
                else
                {
                    str = "";
                }
                Num = System.Convert.ToByte(str.Length / 4);
            }


            EPC = HexStringToByteArray(str);

            if (C_Reserve.Checked)
            {
                Bank = 0;
            }
            if (C_EPC.Checked)
            {
                Bank = 1;
            }
            if (C_TID.Checked)
            {
                Bank = 2;
            }
            if (C_User.Checked)
            {
                Bank = 3;
            }
            if (text_WordPtr.Text == "" || text_AccessCode2.Text.Length != 8)
                return;
            string str1 = text_WriteData.Text;
            // The data must be whole words: a length of zero or one that is not a multiple of four
            // shows a message and stops.
            if (str1.Length % 4 != 0 || str1.Length == 0)
            {
                MessageBox.Show("以字为单位输入.", "写");
                return;
            }

            // For example, "12345678" gives Writedatalen 2 and four data bytes.
            Writedatalen = System.Convert.ToByte(str1.Length / 4);
            byte[] Writedata = HexStringToByteArray(str1);
            Wordptr = System.Convert.ToByte(text_WordPtr.Text, 16);

            fPassWord = HexStringToByteArray(text_AccessCode2.Text);

            //修改EPC号的PC值
            if (checkBox_pc.Checked && C_EPC.Checked)
            {
                // With the PC option on and the EPC bank chosen, the typed pointer is replaced by
                // word 1 and the text of textBox_pc is put before the data, adding one word. For
                // example, PC "3000" with six data words writes seven words from word 1.
                Wordptr = 1;
                Writedatalen = System.Convert.ToByte(str1.Length / 4 + 1);
                Writedata = HexStringToByteArray(textBox_pc.Text + str1);
            }

            int i;
            // The loop stops at the first zero status; after ten failures, fCmdRet holds the
            // status of the last attempt.
            for (i = 0; i < 10; i++)
            {
                fCmdRet = UHF.RWDev.WriteData_G2(ref fComAdr, EPC, Writedatalen, Num, Bank, Wordptr, Writedata, fPassWord, Maskmem, Maskadr, Masklen, Maskdat, ref ferrorcode, frmcomportindex);
                if (fCmdRet == 0) break;

            }

            if (fCmdRet != 0)
            {
                string strErr = "";

                if (fCmdRet == 0xFC)
                {
                    strErr = "写标签失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode, 16) + "(" + GetErrorCodeDesc(ferrorcode) + ")";
                }
                else
                {
                    strErr = "写标签失败，原因： " + GetReturnCodeDesc(fCmdRet);
                }
                WriteLog(lrtxtLog, strErr, 1);
                return;
            }

            string strLog2 = "写标签成功 ";
            WriteLog(lrtxtLog, strLog2, 0);

        }


        /// <summary>
        /// Turning PC mode on with the EPC bank fixes the pointer box at 0002, makes it read-only
        /// and fills textBox_pc from the current data length. Turning it off only unlocks the
        /// pointer box and keeps its text.
        /// </summary>
        private void checkBox_pc_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkBox_pc.Checked && C_EPC.Checked)
            {
                text_WordPtr.Text = "0002";
                text_WordPtr.ReadOnly = true;
                int num;
                int dataLen = text_WriteData.Text.Length;

                if (dataLen % 4 == 0)
                {
                    num = dataLen / 4;
                    // The word count is kept to six bits and shifted so that, with "00" appended,
                    // it sits from bit 11 up in the PC value: 6 words give 6<<3 = 0x30, shown as
                    // "3000". Counts of 32 or more give three hex digits, so 32 is shown as
                    // "10000".
                    num = (num & 0x3F) << 3;
                    textBox_pc.Text = Convert.ToString(num, 16).PadLeft(2, '0') + "00";
                }

            }
            else
            {
                text_WordPtr.ReadOnly = false;
            }
        }

        /// <summary>
        /// Keeps the PC box in step while typing: in PC mode with the EPC bank and whole-word data,
        /// it applies the same formula as checkBox_pc_CheckedChanged, and partial words keep the
        /// last value.
        /// </summary>
        private void text_WriteData_TextChanged(object sender, System.EventArgs e)
        {
            int num;
            int dataLen = text_WriteData.Text.Length;

            if (checkBox_pc.Checked && dataLen % 4 == 0 && C_EPC.Checked)
            {

                num = dataLen / 4;
                num = (num & 0x3F) << 3;
                textBox_pc.Text = Convert.ToString(num, 16).PadLeft(2, '0') + "00";

            }
        }

        /// <summary>
        /// Only locks or unlocks the pointer box; textBox_pc is not recomputed here, so it still
        /// reflects the last data length the other two handlers saw.
        /// </summary>
        private void C_EPC_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkBox_pc.Checked && C_EPC.Checked)
            {
                text_WordPtr.Text = "0002";
                text_WordPtr.ReadOnly = true;
            }
            else
            {
                text_WordPtr.ReadOnly = false;
            }
        }

        /// <summary>
        /// Uses the same inputs and PC handling as btWrite_Click, but sends them with
        /// BlockWrite_G2, again retried up to ten times.
        /// </summary>
        private void btBlockWrite_Click(object sender, System.EventArgs e)
        {
            byte Wordptr,Writedatalen,Num;
            byte Bank=0;

			string str = "";
			byte[] EPC;

            byte Maskmem = 0;
            byte[] Maskadr = new byte[2];
            byte Masklen = 0;
            byte[] Maskdat = new byte[100];
			
			if(checkBox_mask.Checked)
			{
                if (maskadr_textbox.Text == "" || maskLen_textBox.Text == "" || maskData_textBox.Text == "")
					return;
				
				Num=0xff;
				
				if(R_EPC.Checked){ Maskmem=1;}
				if(R_TID.Checked){Maskmem=2;}
				if(R_User.Checked){Maskmem=3;}

				Maskadr=HexStringToByteArray(maskadr_textbox.Text );
				Masklen=System.Convert.ToByte(maskLen_textBox.Text , 16);
				Maskdat=HexStringToByteArray(maskData_textBox.Text );
			}
			else
			{
				if(check_selecttag.Checked)
				{
					str=text_epc.Text ;
				}
				else
				{
					str="";
				}
				Num = System.Convert.ToByte(str.Length/4);
			}

		
			EPC=HexStringToByteArray(str);
			

			if(C_Reserve.Checked)
			{
				Bank=0;
			}
			if(C_EPC.Checked)
			{
				Bank=1;
			}
			if(C_TID.Checked)
			{
				Bank=2;
			}
			if (C_User.Checked)
			{
				Bank=3;
			}
			if (text_WordPtr.Text ==""||text_AccessCode2.Text.Length != 8)
                return;
            string str1 = text_WriteData.Text;
			if(str1.Length%4!=0 || str1.Length==0)
			{
				MessageBox.Show("以字为单位输入.","写");
				return;
			}

			Writedatalen=System.Convert.ToByte(str1.Length/4);
			byte[] Writedata = HexStringToByteArray(str1);
			Wordptr = System.Convert.ToByte(text_WordPtr.Text, 16);

            fPassWord = HexStringToByteArray(text_AccessCode2.Text);
			
			//修改EPC号的PC值
			if (checkBox_pc.Checked && C_EPC.Checked)
            {
                Wordptr = 1;
                Writedatalen = System.Convert.ToByte(str1.Length / 4 + 1);
                Writedata = HexStringToByteArray(textBox_pc.Text + str1);

            }

			int i;
			for(i=0;i<10;i++)
			{
                fCmdRet = UHF.RWDev.BlockWrite_G2(ref fComAdr, EPC, Writedatalen, Num, Bank, Wordptr, Writedata, fPassWord, Maskmem, Maskadr, Masklen, Maskdat, ref ferrorcode, frmcomportindex);
                if (fCmdRet == 0) break;
				
			}

			if (fCmdRet!=0)
			{
				string strErr= "";

				if(fCmdRet== 0xFC)
				{
					strErr = "块写标签失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "块写标签失败，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}
			
			

			string strLog2 = "块写标签成功 ";
			WriteLog(lrtxtLog,strLog2,0);
        }

        /// <summary>
        /// Erases erasedatalen words from the chosen bank with a single BlockErase_G2 attempt and
        /// no retry. The selection, bank and password inputs are built as in btRead_Click.
        /// </summary>
        private void btBlockErase_Click(object sender, System.EventArgs e)
        {

            byte Wordptr,erasedatalen,Num;
            byte Bank=0;

            string str = "";
            byte[] EPC;

            byte Maskmem = 0;
            byte[] Maskadr = new byte[2];
            byte Masklen = 0;
            byte[] Maskdat = new byte[100];
			
			// Clearing the data box also runs text_WriteData_TextChanged, which can reset
			// textBox_pc to 0000 in PC mode.
			text_WriteData.Text="";
			
			if(checkBox_mask.Checked)
			{
                if (maskadr_textbox.Text == "" || maskLen_textBox.Text == "" || maskData_textBox.Text == "")
					return;
				
				Num=0xff;
				
				if(R_EPC.Checked){ Maskmem=1;}
				if(R_TID.Checked){Maskmem=2;}
				if(R_User.Checked){Maskmem=3;}

				Maskadr=HexStringToByteArray(maskadr_textbox.Text );
				Masklen=System.Convert.ToByte(maskLen_textBox.Text , 16);
				Maskdat=HexStringToByteArray(maskData_textBox.Text );
			}
			else
			{
				if(check_selecttag.Checked)
				{
					str=text_epc.Text ;
				}
				else
				{
					str="";
				}
				Num = System.Convert.ToByte(str.Length/4);
			}

		
			EPC=HexStringToByteArray(str);
			

			if(C_Reserve.Checked)
			{
				Bank=0;
			}
			if(C_EPC.Checked)
			{
				Bank=1;
			}
			if(C_TID.Checked)
			{
				Bank=2;
			}
			if (C_User.Checked)
			{
				Bank=3;
			}
			if (text_WordPtr.Text ==""||text_RWlen.Text==""||text_AccessCode2.Text.Length != 8)
                return;
            Wordptr = System.Convert.ToByte(text_WordPtr.Text, 16);
			// Parsed as decimal, like the read length, while the pointer is parsed as hex.
			erasedatalen= System.Convert.ToByte(text_RWlen.Text);

            fPassWord = HexStringToByteArray(text_AccessCode2.Text);

            fCmdRet = UHF.RWDev.BlockErase_G2(ref fComAdr, EPC, Num, Bank, Wordptr, erasedatalen, fPassWord, Maskmem, Maskadr, Masklen, Maskdat, ref ferrorcode, frmcomportindex);

			if (fCmdRet!=0)
			{
				string strErr= "";

				if(fCmdRet== 0xFC)
				{
					strErr = "块擦除失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "块擦除失败，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}

			string str2 = "块擦除成功 ";
			WriteLog(lrtxtLog,str2,0);
		
		}

		/// <summary>
		/// Sets the protection state of one memory area with Lock_G2. Mask input is checked more
		/// strictly here: the address must be four characters, the length two, and the data
		/// non-empty and of even length, with a message on failure.
		/// </summary>
		private void btSetProtectState_Click(object sender, System.EventArgs e)
		{

			byte mem=0,Select=0;
			string str = "";
			byte Num;

            byte Maskmem = 0;
            byte[] Maskadr = new byte[2];
            byte Masklen = 0;
            byte[] Maskdat = new byte[100];

			if(checkBox_mask.Checked)
			{
                if (maskadr_textbox.Text.Length != 4 || maskLen_textBox.Text.Length != 2 || maskData_textBox.Text.Length % 2 != 0 || maskData_textBox.Text.Length == 0)
				{
					MessageBox.Show("掩码数据不正确！","错误提示");
					return;
				}

				Num=0xFF;

				if(R_EPC.Checked)
				{
					Maskmem=1;
				}
				if(R_TID.Checked)
				{
					Maskmem=2;
				}
				if(R_User.Checked)
				{
					Maskmem=3;
				}

				Maskadr=HexStringToByteArray(maskadr_textbox.Text );
				Masklen=System.Convert.ToByte(maskLen_textBox.Text , 16);
				Maskdat=HexStringToByteArray(maskData_textBox.Text );
			
			}
			else
			{

				if(check_selecttag.Checked)
				{
					str=text_epc.Text ;
				}
				else
				{
					str="";
				}
				Num = System.Convert.ToByte(str.Length/4);
			}

		
			byte[] EPC = HexStringToByteArray(str);

			// The password here comes from Edit_AccessCode6 instead of text_AccessCode2 and must
			// be exactly eight characters.
			if(Edit_AccessCode6.Text.Length != 8)
			{
				MessageBox.Show("访问密码小于8，重新输入！","信息提示");
				return;
			}

            fPassWord = HexStringToByteArray(Edit_AccessCode6.Text);

			// Unlike the bank boxes, these use else-if, so the first checked box wins: P_kill 0,
			// p_pass 1, P_EPC 2, P_TID 3, P_User 4; with none checked, mem stays 0.
			if(P_kill.Checked)
			{
				mem = 0;
			}
			else if(p_pass.Checked)
			{
				mem = 1;
			}
			else if(P_EPC.Checked)
			{
				mem = 2;
			}
			else if(P_TID.Checked)
			{
				mem = 3;
			}
			else if (P_User.Checked)
			{
				mem = 4;
			}

		
			
			// The Select codes do not follow button order: NoProtect2 0, Protect2 2, Always2 1,
			// AlwaysNot2 3. The last two ask for confirmation first, and Cancel returns before
			// anything is sent; with none checked, Select stays 0.
			if(NoProtect2.Checked)
			{
				Select=0;
			}
			else if (Protect2.Checked)
			{
				Select = 2;
				
			}
			else if( Always2.Checked )
			{
				Select = 1;
                if (MessageBox.Show(this, "确定要设置为永久开发吗", "信息提示", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
				{
					return;
				}
			}
			else if( AlwaysNot2.Checked )
			{
				Select = 3;
                if (MessageBox.Show(this, "确定要设置为永久锁定吗？", "信息提示", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
				{
					return;
				}
			}

            fCmdRet = UHF.RWDev.Lock_G2(ref fComAdr, EPC, Num, mem, Select, fPassWord, Maskmem, Maskadr, Masklen, Maskdat, ref ferrorcode, frmcomportindex);

			if (fCmdRet!=0)
			{
				string strErr= "";

				if(fCmdRet== 0xFC)
				{
					strErr = "设置读写保护状态，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "设置读写保护状态，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}
			
			string str2 = "设置读写保护状态成功 ";
			WriteLog(lrtxtLog,str2,0);
			
		}

		/// <summary>
		/// Sends KillTag_G2 once for the tag picked by mask or EPC, using the password in
		/// text_DestroyCode; the mask checks match btSetProtectState_Click.
		/// </summary>
		private void btDestroyCard_Click(object sender, System.EventArgs e)
		{
			string str = "";
			byte Num;

            byte Maskmem = 0;
            byte[] Maskadr = new byte[2];
            byte Masklen = 0;
            byte[] Maskdat = new byte[100];

			if(checkBox_mask.Checked)
			{
                if (maskadr_textbox.Text.Length != 4 || maskLen_textBox.Text.Length != 2 || maskData_textBox.Text.Length % 2 != 0 || maskData_textBox.Text.Length == 0)
				{
					MessageBox.Show("掩码数据不正确！","错误提示");
					return;
				}

				Num=0xFF;

				if(R_EPC.Checked)
				{
					Maskmem=1;
				}
				if(R_TID.Checked)
				{
					Maskmem=2;
				}
				if(R_User.Checked)
				{
					Maskmem=3;
				}

				Maskadr=HexStringToByteArray(maskadr_textbox.Text );
				Masklen=System.Convert.ToByte(maskLen_textBox.Text , 16);
				Maskdat=HexStringToByteArray(maskData_textBox.Text );
			
			}
			else
			{

				if(check_selecttag.Checked)
				{
					str=text_epc.Text ;
				}
				else
				{
					str="";
				}
				Num = System.Convert.ToByte(str.Length/4);
			}

		
			byte[] EPC = HexStringToByteArray(str);

			if(text_DestroyCode.Text.Length != 8)
			{
				MessageBox.Show("访问密码小于8，重新输入！","信息提示");
				return;
			}

            fPassWord = HexStringToByteArray(text_DestroyCode.Text);

            fCmdRet = UHF.RWDev.KillTag_G2(ref fComAdr, EPC, Num, fPassWord, Maskmem, Maskadr, Masklen, Maskdat, ref ferrorcode, frmcomportindex);

			if (fCmdRet!=0)
			{
				string strErr= "";

				if(fCmdRet== 0xFC)
				{
					strErr = "销毁标签失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "销毁标签失败，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}


			string str2 = "销毁标签成功 ";
			WriteLog(lrtxtLog,str2,0);
		}

		/// <summary>
		/// Writes a new EPC with WriteEPC_G2, which takes no EPC or mask selection. The password
		/// check here is only a minimum of eight characters, unlike the exact-length checks
		/// elsewhere.
		/// </summary>
		private void btWriteEPC_G2_Click(object sender, System.EventArgs e)
		{

			if (text_AccessCode3.Text.Length < 8)
			{
				MessageBox.Show("访问密码小于8位！请重新输入！!", "信息提示");
				return;
			}
			
			if (text_WriteEPC.Text.Length %4 !=0 ||text_WriteEPC.Text.Length ==0)
					{
						MessageBox.Show( "请输入以字为单位的16进制数！'+#13+#10+'例如：1234、12345678!","信息提示");
						return;
					}

            // The word count comes from the hex length, so 24 characters give 6.
            byte WLen = System.Convert.ToByte(text_WriteEPC.Text.Length / 4);

            byte[] Data = HexStringToByteArray(text_WriteEPC.Text);

            fPassWord = HexStringToByteArray(text_AccessCode3.Text);

            fCmdRet = UHF.RWDev.WriteEPC_G2(ref fComAdr, fPassWord,Data,WLen,ref ferrorcode, frmcomportindex);

			if (fCmdRet!=0)
			{
				string strErr= "";

				if(fCmdRet== 0xFC)
				{
					strErr = "写EPC号失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "写EPC号失败，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}

			// On success the new EPC is added to comboBox_EPC unless that exact text is already an
			// item, so it can then be picked through btSelectTag_Click.
			if(comboBox_EPC.Items .IndexOf (text_WriteEPC.Text )==-1)
			{
				comboBox_EPC.Items .Add(text_WriteEPC.Text);
			}

			string str2 = "写EPC号成功 ";
			WriteLog(lrtxtLog,str2,0);
		
		
		}

		/// <summary>
		/// Read-protects one tag with SetPrivacyByEPC_G2, using the same mask checks as
		/// btSetProtectState_Click and the password in text_AccessCode4.
		/// </summary>
		private void btSetReadProtect_G2_Click(object sender, System.EventArgs e)
		{
			string str = "";
			byte Num;

            byte Maskmem = 0;
            byte[] Maskadr = new byte[2];
            byte Masklen = 0;
            byte[] Maskdat = new byte[100];

			if(checkBox_mask.Checked)
			{
                if (maskadr_textbox.Text.Length != 4 || maskLen_textBox.Text.Length != 2 || maskData_textBox.Text.Length % 2 != 0 || maskData_textBox.Text.Length == 0)
				{
					MessageBox.Show("掩码数据不正确！","错误提示");
					return;
				}

				Num=0xFF;

				if(R_EPC.Checked)
				{
					Maskmem=1;
				}
				if(R_TID.Checked)
				{
					Maskmem=2;
				}
				if(R_User.Checked)
				{
					Maskmem=3;
				}

				Maskadr=HexStringToByteArray(maskadr_textbox.Text );
				Masklen=System.Convert.ToByte(maskLen_textBox.Text , 16);
				Maskdat=HexStringToByteArray(maskData_textBox.Text );
			
			}
			else
			{

				if(check_selecttag.Checked)
				{
					str=text_epc.Text ;
				}
				else
				{
					str="";
				}
				Num = System.Convert.ToByte(str.Length/4);
			}

		
			byte[] EPC = HexStringToByteArray(str);

			if(text_AccessCode4.Text.Length != 8)
			{
				MessageBox.Show("访问密码小于8，重新输入！","信息提示");
				return;
			}

            fPassWord = HexStringToByteArray(text_AccessCode4.Text);

            fCmdRet = UHF.RWDev.SetPrivacyByEPC_G2(ref fComAdr, EPC, Num, fPassWord, Maskmem, Maskadr, Masklen, Maskdat, ref ferrorcode, frmcomportindex);

			if (fCmdRet!=0)
			{
				string strErr= "";

				if(fCmdRet== 0xFC)
				{
					strErr = "设置单张读保护失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "设置单张读保护失败，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}


			string str2 = "设置单张读保护成功 ";
			WriteLog(lrtxtLog,str2,0);

		}

		/// <summary>
		/// Uses the same password box as btSetReadProtect_G2_Click, but SetPrivacyWithoutEPC_G2
		/// takes neither an EPC nor a mask, so no selection inputs are built.
		/// </summary>
		private void btSetMultiReadProtect_G2_Click(object sender, System.EventArgs e)
		{

			if(text_AccessCode4.Text.Length != 8)
			{
				MessageBox.Show("访问密码必须是8位！请重新输入！","信息提示");
				return;
			
			}

            fPassWord = HexStringToByteArray(text_AccessCode4.Text);

            fCmdRet = UHF.RWDev.SetPrivacyWithoutEPC_G2(ref fComAdr, fPassWord, ref ferrorcode,frmcomportindex);

			if (fCmdRet!=0)
			{
				string strErr= "";

				if(fCmdRet== 0xFC)
				{
					strErr = "设置单张读保护(不需要EPC号)失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode,16)+"(" + GetErrorCodeDesc(ferrorcode)+")";
				}
				else
				{
					strErr = "设置单张读保护(不需要EPC)失败，原因： " + GetReturnCodeDesc(fCmdRet);
				}
				WriteLog(lrtxtLog,strErr,1);
				return;
			}


			string str2 = "设置单张读保护(不需要EPC)成功 ";
			WriteLog(lrtxtLog,str2,0);
		}
		
	}

}
