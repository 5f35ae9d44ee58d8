// Stand-in for the maker's reader SDK and the reader: the simulated reader and the EPC C1 Gen2 tags in its field.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UHF.Classes
{
	public class Reader
	{
		public byte Address, Power = 30, MaxFre = 0x31, MinFre = 0x80, ScanTime = 30, Account, UseTime = 1;
		public byte[] Serial = new byte[4], Version = { 2, 8 };
		public List<Tag> Tags = new List<Tag> { new Tag(1), new Tag(2) };

		public Reader()
		{
			// Each Reader gets a new random serial, so in this stub the serial changes with every
			// OpenComPort, unlike a real reader's fixed serial.
			new Random().NextBytes(Serial);
		}

		// ENum 0xFF: the mask; 1 or more: the tag with that EPC; 0: the first tag that answers.
		public Tag Find(byte[] epc, byte eNum, byte maskMem, byte[] maskAdr, byte maskLen, byte[] maskData)
		{
			return Tags.FirstOrDefault(t => !t.Killed && !t.Protected &&
				(eNum == 0xFF ? t.Matches(maskMem, maskAdr[0] << 8 | maskAdr[1], maskLen, maskData)
				: eNum == 0 || t.Epc.SequenceEqual(epc.Take(eNum * 2))));
		}
	}

	public class Tag
	{
		// banks in bytes: 0 reserved (kill, access password), 1 EPC (CRC, PC, EPC), 2 TID, 3 user
		public byte[][] Banks = { new byte[8], new byte[66], new byte[12], new byte[64] };
		// areas: kill password, access password, EPC, TID, user; 0 writable, 1 always writable, 2 writable in secured state, 3 never writable
		public byte[] Locks = { 0, 0, 0, 3, 0 };
		public bool Killed, Protected;
		public int Error;

		public Tag(byte n)
		{
			Banks[1][2] = 0x30;
			Banks[1][4] = 0xE2;
			Banks[1][15] = n;
			Banks[2][0] = 0xE2;
			Banks[2][1] = 0x80;
			Banks[2][11] = n;
		}

		public byte[] Epc
		{
			get { return Banks[1].Skip(4).Take((Banks[1][2] >> 3) * 2).ToArray(); }
		}

		public bool Matches(int mem, int bitAdr, int bitLen, byte[] data)
		{
			byte[] bank = Banks[mem];
			if (bitAdr + bitLen > bank.Length * 8) return false;
			for (int i = 0; i < bitLen; i++)
			{
				int a = bitAdr + i;
				if ((bank[a >> 3] >> (7 - (a & 7)) & 1) != (data[i >> 3] >> (7 - (i & 7)) & 1)) return false;
			}
			return true;
		}

		public byte[] Password(int word)
		{
			return Banks[0].Skip(word * 2).Take(4).ToArray();
		}

		int Fail(int error)
		{
			Error = error;
			return 0xFC;
		}

		bool Outside(int mem, int ptr, int num)
		{
			return ptr + num > Banks[mem].Length / 2;
		}

		public int Read(int mem, int ptr, int num, byte[] data)
		{
			if (Outside(mem, ptr, num)) return Fail(0x03);
			Array.Copy(Banks[mem], ptr * 2, data, 0, num * 2);
			return 0;
		}

		// data null: erase
		public int Write(int mem, int ptr, int num, byte[] data, bool secured)
		{
			if (Outside(mem, ptr, num)) return Fail(0x03);
			for (int w = ptr; w < ptr + num; w++)
			{
				byte lk = Locks[mem == 0 ? w / 2 : mem + 1];
				if (lk == 3 || lk == 2 && !secured) return Fail(0x04);
			}
			if (data == null) Array.Clear(Banks[mem], ptr * 2, num * 2);
			else Array.Copy(data, 0, Banks[mem], ptr * 2, num * 2);
			return 0;
		}

		public int WriteEpc(byte[] epc, int num, bool secured)
		{
			byte[] data = new byte[num * 2 + 2];
			data[0] = (byte)(num << 3 | Banks[1][2] & 7);
			data[1] = Banks[1][3];
			Array.Copy(epc, 0, data, 2, num * 2);
			return Write(1, 1, num + 1, data, secured);
		}

		public int Kill(byte[] password)
		{
			if (password.All(b => b == 0)) return 0x0A;
			if (!password.SequenceEqual(Password(0))) return 0x09;
			Killed = true;
			return 0;
		}
	}
}
