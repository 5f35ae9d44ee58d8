using System;
using System.Windows.Forms;
using CustomControl;
using System.Net.Sockets;
using UHF;

namespace UHFReader816Demo
{
    public partial class Form1 : Form
    {
        public class ctcplist
        {
            public Socket[] tempSocket = new Socket[100];
            public string[] ip = new string[100];
            public int[] port = new int[100];

            public ctcplist()
            {

            }
        }
        public static byte antinfo = 0;
        private static SearchCallBack searchCallBack = new SearchCallBack(searchCB);

        private delegate void WriteLogUnSafe(LogRichTextBox logRichTxt, String strLog, int nType);


        private void btExtRead_Click(object sender, EventArgs e)
        {
            byte Target;
            byte ENum = 0;
            byte MemBank = 0;
            byte[] wordptr = new byte[2];
            string LenStr = "";
            byte[] Numinventory_data = new byte[320];
            byte maskflag = 0;
            byte[] maskadr = new byte[2];
            byte masklen = 0;
            byte[] maskdata = new byte[100];

            text_WriteData.Text = "";
            if (checkBox1.Checked)
            {
                if (maskadr_textbox.Text == "" || maskLen_textBox.Text == "" || maskData_textBox.Text == "")
                {

                    return;
                }
                Target = 0xFF;
                if (R_EPC.Checked) maskflag = 0x01;
                if (R_TID.Checked) maskflag = 0x02;
                if (R_User.Checked) maskflag = 0x03;
                maskadr = HexStringToByteArray(maskadr_textbox.Text);
                masklen = Convert.ToByte(maskLen_textBox.Text, 16);
                maskdata = HexStringToByteArray(maskData_textBox.Text);
            }
            else
            {
                if (check_selecttag.Checked) LenStr = text_epc.Text;
                else LenStr = "";
                Target = Convert.ToByte(LenStr.Length / 4);
            }
            byte[] Num_data = new byte[Target * 2];
            Num_data = HexStringToByteArray(LenStr);
            if (C_Reserve.Checked) MemBank = 0x00;
            if (C_EPC.Checked) MemBank = 0x01;
            if (C_TID.Checked) MemBank = 0x02;
            if (C_User.Checked) MemBank = 0x03;
            if (text_WordPtr.Text == "" || text_RWlen.Text == "" || text_AccessCode2.Text.Length != 8)
            {

                return;
            }
            wordptr = HexStringToByteArray(text_WordPtr.Text);
            ENum = Convert.ToByte(text_RWlen.Text);
            fPassWord = HexStringToByteArray(text_AccessCode2.Text);
            int t;
            for (t = 0; t < 10; t++)
            {
                fCmdRet = RWDev.ExtReadData_G2(ref fComAdr, Num_data, Target, MemBank, wordptr, ENum, fPassWord, maskflag, maskadr, masklen, maskdata, Numinventory_data, ref ferrorcode, frmcomportindex);
                if (fCmdRet == 0x00)
                    break;
            }
            if (fCmdRet != 0)
            {
                string strException = "";

                if (fCmdRet == 0xFC)
                {
                    strException = "扩展读标签失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode, 16) + "(" + GetErrorCodeDesc(ferrorcode) + ")";
                }
                else
                    strException = "扩展读标签失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strException, 1);
                return;
            }
            
            byte[] copy_Numinventory_data = new byte[ENum * 2];
            Array.Copy(Numinventory_data, copy_Numinventory_data, ENum * 2);
            text_WriteData.Text = ByteArrayToHexString(copy_Numinventory_data);

            string strLog = "扩展读标签成功 ";

            WriteLog(lrtxtLog, strLog, 0);
        }

        private void btExtWrite_Click(object sender, EventArgs e)
        {
            byte Target;
            byte WordCnt = 0;
            byte MemBank = 0;
            string LenStr = "";
            byte[] wordptr = new byte[2];
            byte maskflag = 0;
            byte[] maskadr = new byte[2];
            byte masklen = 0;
            byte[] maskdata = new byte[100];

            if (checkBox1.Checked)
            {
                if (maskadr_textbox.Text == "" || maskLen_textBox.Text == "" || maskData_textBox.Text == "")
                {
                    return;
                }
                Target = 0xFF;
                if (R_EPC.Checked) maskflag = 0x01;
                if (R_TID.Checked) maskflag = 0x02;
                if (R_User.Checked) maskflag = 0x03;
                maskadr = HexStringToByteArray(maskadr_textbox.Text);
                masklen = Convert.ToByte(maskLen_textBox.Text, 16);
                maskdata = HexStringToByteArray(maskData_textBox.Text);
            }
            else
            {
                if (check_selecttag.Checked) LenStr = text_epc.Text;
                else LenStr = "";
                Target = Convert.ToByte(LenStr.Length / 4);
            }
            byte[] Num_data = new byte[Target * 2];
            Num_data = HexStringToByteArray(LenStr);

            if (C_Reserve.Checked) MemBank = 0x00;
            if (C_EPC.Checked) MemBank = 0x01;
            if (C_TID.Checked) MemBank = 0x02;
            if (C_User.Checked) MemBank = 0x03;
            if (text_WordPtr.Text == "" || text_AccessCode2.Text.Length != 8)
            {
                return;
            }

            string temp_string = text_WriteData.Text;
            if ((temp_string.Length % 4) != 0 || temp_string.Length == 0)
            {
                MessageBox.Show("以字为单位输入.", "写");
                return;
            }
            WordCnt = Convert.ToByte((temp_string.Length / 4));
            byte[] writedata = new byte[(WordCnt) * 2 + 1];
            writedata = HexStringToByteArray(temp_string);
            wordptr = HexStringToByteArray(text_WordPtr.Text);
            fPassWord = HexStringToByteArray(text_AccessCode2.Text);

            if (checkBox_pc.Checked && C_EPC.Checked)
            {
                wordptr = HexStringToByteArray("0001");
                WordCnt = Convert.ToByte(temp_string.Length / 4 + 1);
                writedata = HexStringToByteArray(textBox_pc.Text + temp_string);
            }

            int t;
            for (t = 0; t < 10; t++)
            {
                fCmdRet = RWDev.ExtWriteData_G2(ref fComAdr, Num_data, WordCnt, Target, MemBank, wordptr, writedata, fPassWord,maskflag, maskadr, masklen, maskdata, ref ferrorcode, frmcomportindex);
                if (fCmdRet == 0x00)
                    break;
            }
            if (fCmdRet != 0)
            {
                string strException = "";

                if (fCmdRet == 0xFC)
                {
                    strException = "扩展写标签失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode, 16) + "(" + GetErrorCodeDesc(ferrorcode) + ")";
                }
                else
                    strException = "扩展写标签失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strException, 1);
                return;
            }
            string strLog = "扩展写标签成功 ";
            WriteLog(lrtxtLog, strLog, 0);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            byte account = 0;
            byte usetime = 0;

            account = Convert.ToByte(comboBox1.SelectedIndex);
            usetime = Convert.ToByte(comboBox2.SelectedIndex + 1);
            fCmdRet = RWDev.SetWorkTime(ref fComAdr, account, usetime, frmcomportindex);
            if (fCmdRet != 0)
            {
                string strLog = "";
                strLog = "设置失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strLog, 1);
                return;
            }
            string strLog1 = "设置成功 ";
            WriteLog(lrtxtLog, strLog1, 0);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            byte account = 0;
            byte usetime = 0;
            fCmdRet = RWDev.GetWorkTime(ref fComAdr, ref account, ref usetime, frmcomportindex);
            if (fCmdRet != 0)
            {
                string strLog = "";
                strLog = "读取失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strLog, 1);
                return;
            }
            comboBox1.SelectedIndex = account;
            comboBox2.SelectedIndex = usetime - 1;

            string strLog1 = "读取成功 ";
            WriteLog(lrtxtLog, strLog1, 0);
        }


      
    }
}
