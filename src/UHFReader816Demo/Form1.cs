/*
 * A desktop form that opens a serial port to a tag reader when it loads. Its buttons then run
 * extended reads and writes of tag memory banks, and get or set a work-time setting. Every device
 * call goes through the static RWDev methods. Each call reuses the reader address fComAdr and the
 * port handle frmcomportindex, which OpenComPort fills in during Form1_Load. The read and write
 * handlers build the same tag selection, retry up to ten times, and turn failure codes into text.
 * Each outcome goes to the log box through WriteLog.
 */
using System;
using System.Windows.Forms;
using CustomControl;
using System.Net.Sockets;
using UHF;

namespace UHFReader816Demo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds three parallel 100-slot arrays (socket, IP string and port), meant to be indexed
        /// together.
        /// </summary>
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

        /// <summary>
        /// Has the same signature as WriteLog, so WriteLog can pass itself to Control.Invoke when
        /// called from a non-UI thread.
        /// </summary>
        private delegate void WriteLogUnSafe(LogRichTextBox logRichTxt, String strLog, int nType);
        /// <summary>
        /// Holds the result code of the most recent RWDev call and is shared by all handlers; 0
        /// means success.
        /// </summary>
        private int fCmdRet = 0;
        /// <summary>
        /// Passed by ref to every RWDev call, so the value OpenComPort returns is reused later; it
        /// starts at 0xFF.
        /// </summary>
        private byte fComAdr = 0xFF;
        /// <summary>
        /// Port handle set by OpenComPort and passed as the last argument of every later device
        /// call.
        /// </summary>
        private int frmcomportindex;
        private int fComPort;
        /// <summary>
        /// Four-byte access password, replaced from the access-code box before each extended read
        /// or write.
        /// </summary>
        private byte[] fPassWord = new byte[4];
        /// <summary>
        /// Tag-side error code filled in by the extended calls; it is only reported when fCmdRet is
        /// 0xFC.
        /// </summary>
        private int ferrorcode;
        private double fdminfre;
        private double fdmaxfre;
        private int CommunicationTime;

        /// <summary>
        /// Only stores the COM port number; the port is opened later in Form1_Load.
        /// </summary>
        public Form1(int port)
        {
            InitializeComponent();
            fComPort = port;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // On success, fComAdr and frmcomportindex identify the opened reader for all later
            // button handlers.
            fCmdRet = RWDev.OpenComPort(fComPort, ref fComAdr, ref frmcomportindex);
            if (fCmdRet != 0)
            {
                string strLog = "打开端口COM" + fComPort + "失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strLog, 1);
                return;
            }
            string strLog1 = "打开端口COM" + fComPort + "成功 ";
            WriteLog(lrtxtLog, strLog1, 0);
        }

        /// <summary>
        /// Appends a timestamped line to the log box, colouring it red when nType is 1 and in the
        /// box's default colour otherwise. Off the UI thread it re-enters itself through Invoke,
        /// which blocks until the append finishes.
        /// </summary>
        private void WriteLog(LogRichTextBox logRichTxt, String strLog, int nType)
        {
            if (logRichTxt.InvokeRequired)
            {
                logRichTxt.Invoke(new WriteLogUnSafe(WriteLog), logRichTxt, strLog, nType);
                return;
            }
            int start = logRichTxt.TextLength;
            logRichTxt.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + strLog + "\n");
            // Selecting only the text just appended means the colour change leaves earlier lines
            // as they were.
            logRichTxt.Select(start, logRichTxt.TextLength - start);
            logRichTxt.SelectionColor = nType == 1 ? System.Drawing.Color.Red : logRichTxt.ForeColor;
            // Collapses the selection to the end, so the next append starts uncoloured and the
            // scroll lands on the newest line.
            logRichTxt.Select(logRichTxt.TextLength, 0);
            logRichTxt.ScrollToCaret();
        }

        /// <summary>
        /// Parses two hex digits per byte, so "0A1B" becomes {0x0A, 0x1B}. An empty string gives an
        /// empty array, an odd trailing digit is dropped by the integer division, and a non-hex
        /// pair throws FormatException.
        /// </summary>
        private static byte[] HexStringToByteArray(string s)
        {
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            return buffer;
        }

        /// <summary>
        /// BitConverter yields "0A-1B"; stripping the dashes gives "0A1B", the inverse of
        /// HexStringToByteArray.
        /// </summary>
        private static string ByteArrayToHexString(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }

        /// <summary>
        /// Maps a reader return code to a display message; any code not listed falls through to the
        /// generic unknown-error text.
        /// </summary>
        private static string GetReturnCodeDesc(int cmdRet)
        {
            switch (cmdRet)
            {
                case 0x00: return "操作成功";
                case 0x01: return "询查时间结束前返回";
                case 0x02: return "指定的询查时间溢出";
                case 0x03: return "本条消息之后，还有消息";
                case 0x04: return "读写模块存储空间已满";
                case 0x05: return "访问密码错误";
                case 0x09: return "销毁密码错误";
                case 0x0A: return "销毁密码不能为全0";
                case 0x0B: return "电子标签不支持该命令";
                case 0x0C: return "对该命令，访问密码不能为全0";
                case 0x0D: return "电子标签已经被设置了读保护";
                case 0x0E: return "电子标签没有被设置读保护";
                case 0x10: return "有字节空间被锁定，写入失败";
                case 0x11: return "不能锁定";
                case 0x12: return "已经锁定，不能再次锁定";
                case 0x13: return "参数保存失败";
                case 0x14: return "无法调整";
                case 0xFA: return "有电子标签，但通信不畅，无法操作";
                case 0xFB: return "无电子标签可操作";
                case 0xFC: return "电子标签返回错误代码";
                case 0xFD: return "命令长度错误";
                case 0xFE: return "不合法的命令";
                case 0xFF: return "参数错误";
                case 0x30: return "通讯错误";
                case 0x31: return "CRC校验错误";
                case 0x32: return "返回数据长度有错误";
                case 0x33: return "通讯繁忙";
                case 0x34: return "繁忙，指令正在执行";
                case 0x35: return "端口已打开";
                case 0x36: return "端口已关闭";
                case 0x37: return "无效句柄";
                case 0x38: return "无效端口";
                default: return "未知错误";
            }
        }

        /// <summary>
        /// Used only for a 0xFC result; it maps the error code the tag itself reported.
        /// </summary>
        private static string GetErrorCodeDesc(int errorCode)
        {
            switch (errorCode)
            {
                case 0x00: return "其它错误";
                case 0x03: return "存储器超限或不被支持的PC值";
                case 0x04: return "存储器锁定";
                case 0x0B: return "电源不足";
                case 0x0F: return "非特定错误";
                default: return "未知错误";
            }
        }

        private static void searchCB()
        {
        }


        private void btExtRead_Click(object sender, EventArgs e)
        {
            byte Target;
            byte RWLen = 0;
            byte MemBank = 0;
            byte[] wordptr = new byte[2];
            string str = "";
            byte[] Data = new byte[320];
            byte maskflag = 0;
            byte[] maskadr = new byte[2];
            byte masklen = 0;
            byte[] maskdata = new byte[100];

            // Clearing the output first means a failed read leaves the data box empty instead of
            // showing stale data.
            text_WriteData.Text = "";
            if (checkBox_mask.Checked)
            {
                // An empty mask field aborts silently, with no log entry.
                if (maskadr_textbox.Text == "" || maskLen_textBox.Text == "" || maskData_textBox.Text == "")
                {

                    return;
                }
                // In mask mode, Target 0xFF marks mask selection and str stays empty, so EPC
                // becomes a zero-length array. If several region boxes are checked, the last check
                // wins.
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
                if (check_selecttag.Checked) str = text_epc.Text;
                else str = "";
                // Target is the EPC length in 16-bit words, at four hex digits per word. For
                // example, a 24-digit EPC gives 6, and an unchecked select box gives 0.
                Target = Convert.ToByte(str.Length / 4);
            }
            byte[] EPC = HexStringToByteArray(str);
            // If no bank is checked, MemBank keeps 0; if several are checked, the later assignment
            // wins.
            if (C_Reserve.Checked) MemBank = 0x00;
            if (C_EPC.Checked) MemBank = 0x01;
            if (C_TID.Checked) MemBank = 0x02;
            if (C_User.Checked) MemBank = 0x03;
            // The access code must be exactly 8 hex digits, which become the 4 password bytes.
            if (text_WordPtr.Text == "" || text_RWlen.Text == "" || text_AccessCode2.Text.Length != 8)
            {

                return;
            }
            wordptr = HexStringToByteArray(text_WordPtr.Text);
            // The word count is parsed as decimal, while the word pointer and mask length are
            // parsed as hex.
            RWLen = Convert.ToByte(text_RWlen.Text);
            fPassWord = HexStringToByteArray(text_AccessCode2.Text);
            int t;
            // Tries up to ten times and stops at the first success. After the loop, fCmdRet holds
            // the result of the last attempt.
            for (t = 0; t < 10; t++)
            {
                fCmdRet = RWDev.ExtReadData_G2(ref fComAdr, EPC, Target, MemBank, wordptr, RWLen, fPassWord, maskflag, maskadr, masklen, maskdata, Data, ref ferrorcode, frmcomportindex);
                if (fCmdRet == 0x00)
                    break;
            }
            if (fCmdRet != 0)
            {
                string strException = "";

                // 0xFC means the tag answered with its own error, which is shown in hex alongside
                // its description.
                if (fCmdRet == 0xFC)
                {
                    strException = "扩展读标签失败，原因： 返回错误=0x" + Convert.ToString(ferrorcode, 16) + "(" + GetErrorCodeDesc(ferrorcode) + ")";
                }
                else
                    strException = "扩展读标签失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strException, 1);
                return;
            }
            
            // Only RWLen words are meaningful in the 320-byte reply buffer. For example, RWLen 4
            // copies 8 bytes, shown as 16 hex digits; RWLen up to 160 fits the buffer.
            byte[] data = new byte[RWLen * 2];
            Array.Copy(Data, data, RWLen * 2);
            text_WriteData.Text = ByteArrayToHexString(data);

            string strLog = "扩展读标签成功 ";

            WriteLog(lrtxtLog, strLog, 0);
        }

        /// <summary>
        /// Builds the same selection as the extended read, then writes whole words from the data
        /// box to the chosen bank.
        /// </summary>
        private void btExtWrite_Click(object sender, EventArgs e)
        {
            byte Target;
            byte WordCnt = 0;
            byte MemBank = 0;
            string str = "";
            byte[] wordptr = new byte[2];
            byte maskflag = 0;
            byte[] maskadr = new byte[2];
            byte masklen = 0;
            byte[] maskdata = new byte[100];

            if (checkBox_mask.Checked)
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
                if (check_selecttag.Checked) str = text_epc.Text;
                else str = "";
                Target = Convert.ToByte(str.Length / 4);
            }
            byte[] EPC = HexStringToByteArray(str);

            if (C_Reserve.Checked) MemBank = 0x00;
            if (C_EPC.Checked) MemBank = 0x01;
            if (C_TID.Checked) MemBank = 0x02;
            if (C_User.Checked) MemBank = 0x03;
            if (text_WordPtr.Text == "" || text_AccessCode2.Text.Length != 8)
            {
                return;
            }

            string temp_string = text_WriteData.Text;
            // Data must be a non-empty whole number of words. For example, "12345678" is two
            // words, while "123" is rejected with a message box.
            if ((temp_string.Length % 4) != 0 || temp_string.Length == 0)
            {
                MessageBox.Show("以字为单位输入.", "写");
                return;
            }
            // For example, 8 hex digits give WordCnt 2 and a 4-byte writedata array.
            WordCnt = Convert.ToByte(temp_string.Length / 4);
            byte[] writedata = HexStringToByteArray(temp_string);
            wordptr = HexStringToByteArray(text_WordPtr.Text);
            fPassWord = HexStringToByteArray(text_AccessCode2.Text);

            // With the PC option on the EPC bank, the write starts at word 1 and the PC box text
            // is prepended. WordCnt counts that PC as one word, so PC "3000" plus 8 data digits
            // gives WordCnt 3.
            if (checkBox_pc.Checked && C_EPC.Checked)
            {
                wordptr = HexStringToByteArray("0001");
                WordCnt = Convert.ToByte(temp_string.Length / 4 + 1);
                writedata = HexStringToByteArray(textBox_pc.Text + temp_string);
            }

            int t;
            // Same ten-attempt retry as the read, and again the last attempt's code decides what
            // is logged.
            for (t = 0; t < 10; t++)
            {
                fCmdRet = RWDev.ExtWriteData_G2(ref fComAdr, EPC, WordCnt, Target, MemBank, wordptr, writedata, fPassWord,maskflag, maskadr, masklen, maskdata, ref ferrorcode, frmcomportindex);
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

        private void btSetWorkTime_Click(object sender, EventArgs e)
        {
            // The account byte is the combo index itself, while usetime is shifted by one, so
            // index 0 sends 1.
            byte account = Convert.ToByte(comboBox_account.SelectedIndex);
            byte usetime = Convert.ToByte(comboBox_usetime.SelectedIndex + 1);
            fCmdRet = RWDev.SetWorkTime(ref fComAdr, account, usetime, frmcomportindex);
            if (fCmdRet != 0)
            {
                string strLog = "设置失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strLog, 1);
                return;
            }
            string strLog1 = "设置成功 ";
            WriteLog(lrtxtLog, strLog1, 0);
        }

        private void btGetWorkTime_Click(object sender, EventArgs e)
        {
            byte account = 0;
            byte usetime = 0;
            // The reader fills account and usetime by ref; both are only applied to the combos
            // when the call returns 0.
            fCmdRet = RWDev.GetWorkTime(ref fComAdr, ref account, ref usetime, frmcomportindex);
            if (fCmdRet != 0)
            {
                string strLog = "读取失败，原因： " + GetReturnCodeDesc(fCmdRet);
                WriteLog(lrtxtLog, strLog, 1);
                return;
            }
            comboBox_account.SelectedIndex = account;
            // Reverses the shift used when setting, so a stored usetime of 1 selects index 0.
            comboBox_usetime.SelectedIndex = usetime - 1;

            string strLog1 = "读取成功 ";
            WriteLog(lrtxtLog, strLog1, 0);
        }


      
    }
}
