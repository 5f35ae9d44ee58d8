// Stand-in for the maker's reader SDK (UHF.RWDev): every call goes to the simulated reader in UHF.Classes.
using System;
using System.Linq;
using UHF.Classes;

namespace UHF
{
	public delegate void SearchCallBack();

	public static class RWDev
	{
		static Reader reader;
		static int openHandle;

		public static int OpenComPort(int port, ref byte comAdr, ref int portHandle)
		{
			// In this stub any port from 1 upward opens with no device present; the SDK call fails
			// when no reader answers on the port.
			if (port < 1) return 0x38;
			reader = new Reader();
			portHandle = openHandle = openHandle + 1;
			comAdr = reader.Address;
			return 0;
		}

		static int Check(ref byte adr, int handle)
		{
			if (reader == null || handle != openHandle || adr != reader.Address && adr != 0xFF) return 0x30;
			adr = reader.Address;
			return 0;
		}

		// Finds the tag, checks a password that is not all zero against its access password, and hands on whether it is secured.
		static int TagJob(ref byte adr, int handle, byte[] epc, byte eNum, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, Func<Tag, bool, int> job)
		{
			int ret = Check(ref adr, handle);
			if (ret != 0) return ret;
			Tag tag = reader.Find(epc, eNum, maskMem, maskAdr, maskLen, maskData);
			if (tag == null) return 0xFB;
			byte[] access = tag.Password(2);
			bool secured = access.All(b => b == 0);
			if (password != null && password.Any(b => b != 0))
			{
				if (!password.SequenceEqual(access)) return 0x05;
				secured = true;
			}
			ret = job(tag, secured);
			if (ret == 0xFC) errorcode = tag.Error;
			return ret;
		}

		public static int GetReaderInformation(ref byte adr, byte[] versionInfo, ref byte readerType, ref byte freBand, ref byte dmaxfre, ref byte dminfre, ref byte powerdBm, ref byte beepEn, ref byte scanTime, ref byte ant, ref byte auxInterface, ref byte auxInterfaceBaudRate, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret != 0) return ret;
			reader.Version.CopyTo(versionInfo, 0);
			// These four values are fixed in this stub, whereas the SDK reports them from the
			// connected reader.
			readerType = 0x16;
			freBand = 0x02;
			beepEn = 1;
			ant = 1;
			dmaxfre = reader.MaxFre;
			dminfre = reader.MinFre;
			powerdBm = reader.Power;
			scanTime = reader.ScanTime;
			return 0;
		}

		public static int SetAddress(ref byte adr, byte newAdr, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret != 0) return ret;
			if (newAdr == 0xFF) return 0xFF;
			adr = reader.Address = newAdr;
			return 0;
		}

		public static int SetRfPower(ref byte adr, byte power, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret != 0) return ret;
			if (power > 30) return 0xFF;
			reader.Power = power;
			return 0;
		}

		public static int SetRegion(ref byte adr, byte dmaxfre, byte dminfre, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret != 0) return ret;
			int band = (dmaxfre & 0xC0) >> 4 | dminfre >> 6;
			if (band < 1 || band > 4 || (dminfre & 0x3F) > (dmaxfre & 0x3F)) return 0xFF;
			reader.MaxFre = dmaxfre;
			reader.MinFre = dminfre;
			return 0;
		}

		public static int SetInventoryScanTime(ref byte adr, byte scanTime, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret == 0) reader.ScanTime = scanTime;
			return ret;
		}

		public static int GetSeriaNo(ref byte adr, byte[] seriaNo, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret == 0) reader.Serial.CopyTo(seriaNo, 0);
			return ret;
		}

		public static int SetWorkTime(ref byte adr, byte account, byte useTime, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret != 0) return ret;
			reader.Account = account;
			reader.UseTime = useTime;
			return 0;
		}

		public static int GetWorkTime(ref byte adr, ref byte account, ref byte useTime, int handle)
		{
			int ret = Check(ref adr, handle);
			if (ret != 0) return ret;
			account = reader.Account;
			useTime = reader.UseTime;
			return 0;
		}

		public static int ReadData_G2(ref byte adr, byte[] epc, byte eNum, byte mem, byte wordPtr, byte num, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, byte[] data, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) => t.Read(mem, wordPtr, num, data));
		}

		public static int ExtReadData_G2(ref byte adr, byte[] epc, byte eNum, byte mem, byte[] wordPtr, byte num, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, byte[] data, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) => t.Read(mem, wordPtr[0] << 8 | wordPtr[1], num, data));
		}

		public static int WriteData_G2(ref byte adr, byte[] epc, byte wNum, byte eNum, byte mem, byte wordPtr, byte[] wdt, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) => t.Write(mem, wordPtr, wNum, wdt, s));
		}

		public static int BlockWrite_G2(ref byte adr, byte[] epc, byte wNum, byte eNum, byte mem, byte wordPtr, byte[] wdt, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, int handle)
		{
			return WriteData_G2(ref adr, epc, wNum, eNum, mem, wordPtr, wdt, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, handle);
		}

		public static int ExtWriteData_G2(ref byte adr, byte[] epc, byte wNum, byte eNum, byte mem, byte[] wordPtr, byte[] wdt, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) => t.Write(mem, wordPtr[0] << 8 | wordPtr[1], wNum, wdt, s));
		}

		public static int BlockErase_G2(ref byte adr, byte[] epc, byte eNum, byte mem, byte wordPtr, byte num, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) => t.Write(mem, wordPtr, num, null, s));
		}

		public static int WriteEPC_G2(ref byte adr, byte[] password, byte[] epc, byte wNum, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, null, 0, password, 0, null, 0, null, ref errorcode, (t, s) => t.WriteEpc(epc, wNum, s));
		}

		// select: 0 kill password, 1 access password, 2 EPC, 3 TID, 4 user; setprotect: 0 writable, 1 always writable, 2 writable in secured state, 3 never writable
		public static int Lock_G2(ref byte adr, byte[] epc, byte eNum, byte select, byte setprotect, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) =>
			{
				if (!s) return 0x05;
				t.Locks[select] = setprotect;
				return 0;
			});
		}

		public static int KillTag_G2(ref byte adr, byte[] epc, byte eNum, byte[] killPassword, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, null, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) => t.Kill(killPassword));
		}

		public static int SetPrivacyByEPC_G2(ref byte adr, byte[] epc, byte eNum, byte[] password, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData, ref int errorcode, int handle)
		{
			return TagJob(ref adr, handle, epc, eNum, password, maskMem, maskAdr, maskLen, maskData, ref errorcode, (t, s) =>
			{
				if (!s) return 0x05;
				t.Protected = true;
				return 0;
			});
		}

		public static int SetPrivacyWithoutEPC_G2(ref byte adr, byte[] password, ref int errorcode, int handle)
		{
			return SetPrivacyByEPC_G2(ref adr, null, 0, password, 0, null, 0, null, ref errorcode, handle);
		}
	}
}
