/*
 * Wraps text that contains a space in square brackets, so "Order Date" becomes "[Order Date]".
 */
using System;
using LanneZo;

namespace LanneZo
{
	internal class Helper
	{
		public static string	brackets(string sText)
		{
			string	s = "";
			bool	bBrackets = sText.IndexOf(' ') >= 0;
			if (bBrackets)		s += '[';
			s += sText;
			if (bBrackets)		s += ']';
			return s;
		}
	}
}
