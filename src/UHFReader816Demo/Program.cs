/*
 * Runs Form1 with the first argument read as an integer, else 1.
 */
using System;
using System.Windows.Forms;

namespace UHFReader816Demo
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new Form1(args.Length > 0 ? Convert.ToInt32(args[0]) : 1));
		}
	}
}
