/*
 * Type-by-type helpers on boxed column values for running aggregates: SetZero gives a typed zero,
 * Add builds a total, Divide turns a total and a count into an average, and IsLessThan and
 * IsMoreThan compare candidates for an extreme. Null and DBNull mean no value throughout, so
 * totals and extremes can begin as null and take the first real value.
 */
using System;
using System.Diagnostics;

namespace LanneZo.Report
{
	internal class AggregateObject
	{
		public	static	void	SetZero(Type type, ref object o)
		{
			// Types not listed below leave the result null; at most one branch matches.
			o = null;
			if (type == typeof(bool))		o = false;
			if (type == typeof(byte))		o = (byte)   0;
			if (type == typeof(char))		o = '\0';
			if (type == typeof(DateTime))	o = new DateTime(0);
			if (type == typeof(decimal))	o = new decimal(0);
			if (type == typeof(double))		o = (double) 0;
			if (type == typeof(Guid))		o = Guid.Empty;
			if (type == typeof(short))		o = (short)  0;
			if (type == typeof(int))		o = 0;
			if (type == typeof(long))		o = (long)   0;
			if (type == typeof(IntPtr))		o = (IntPtr) 0;
			if (type == typeof(sbyte))		o = (sbyte)  0;
			if (type == typeof(float))		o = (float)  0;
			if (type == typeof(string))		o = "";
			if (type == typeof(TimeSpan))	o = new TimeSpan(0);
			if (type == typeof(ushort))		o = (ushort) 0;
			if (type == typeof(uint))		o = (uint)   0;
			if (type == typeof(ulong))		o = (ulong)  0;
			if (type == typeof(UIntPtr))	o = (UIntPtr)0;
		}

		/// <summary>
		/// A null or unlisted value is left unchanged, while the Type overload yields null.
		/// </summary>
		public	static	void	SetZero(ref object o)
		{
			if (o is bool)		o = false;
			if (o is byte)		o = (byte)   0;
			if (o is char)		o = '\0';
			if (o is DateTime)	o = new DateTime(0);
			if (o is decimal)	o = new decimal(0);
			if (o is double)	o = (double) 0;
			if (o is Guid)		o = Guid.Empty;
			if (o is short)		o = (short)  0;
			if (o is int)		o = 0;
			if (o is long)		o = (long)   0;
			if (o is IntPtr)	o = (IntPtr) 0;
			if (o is sbyte)		o = (sbyte)  0;
			if (o is float)		o = (float)  0;
			if (o is string)	o = "";
			if (o is TimeSpan)	o = new TimeSpan(0);
			if (o is ushort)	o = (ushort) 0;
			if (o is uint)		o = (uint)   0;
			if (o is ulong)		o = (ulong)  0;
			if (o is UIntPtr)	o = (UIntPtr)0;
		}

		public	static	void	Add(ref object o, object p)
		{
			// A missing total adopts the incoming value, so no zero start is needed. A missing
			// incoming value leaves the total alone.
			if (o == null || o is DBNull)
			{
				o = p;
				return;
			}
			if (p == null || p is DBNull)
				return;
			// Sums of short, byte, sbyte and ushort values are added as ints, so they don't wrap,
			// and an int total accepts such values. Any other mix of types fails the assert below,
			// and unboxing to the wrong type throws InvalidCastException.
			if (o is int && (p is short || p is byte || p is sbyte || p is ushort))
				o = (int)o + Convert.ToInt32(p);
			else
			{
				Debug.Assert(o.GetType() == p.GetType());
				// C# adds byte, short, sbyte and ushort as int, so those branches store an int:
				// byte 200 plus byte 100 becomes int 300. Bool, char, DateTime, Guid, string and
				// the pointer types return here and keep the first value.
				if (o is bool)			return;
				else if (o is byte)		o = (byte)  o + (byte)  p;
				else if (o is char)		return;
				else if (o is DateTime)	return;
				else if (o is decimal)	o = (decimal)o + (decimal)p;
				else if (o is double)	o = (double) o + (double) p;
				else if (o is Guid)		return;
				else if (o is short)	o = (short) o + (short) p;
				else if (o is int)		o = (int)   o + (int)   p;
				else if (o is long)		o = (long)  o + (long)  p;
				else if (o is IntPtr)	return;
				else if (o is sbyte)	o = (sbyte) o + (sbyte) p;
				else if (o is float)	o = (float) o + (float) p;
				else if (o is string)	return;
				else if (o is TimeSpan)	o = (TimeSpan)o + (TimeSpan)p;
				else if (o is ushort)	o = (ushort)o + (ushort)p;
				else if (o is uint)		o = (uint)  o + (uint)  p;
				else if (o is ulong)	o = (ulong) o + (ulong) p;
				else if (o is UIntPtr)	return;
				else
					Debug.Assert(false);
			}
			// A byte, sbyte or ushort total that fits its column's type keeps that type; a larger
			// total stays an int.
			if (o is int && p is byte && (int)o <= byte.MaxValue)		o = (byte)  (int)o;
			// An sbyte total can be negative, so both bounds are checked. Short has no such step,
			// so a short total stays an int after its first addition.
			if (o is int && p is sbyte && (int)o >= sbyte.MinValue && (int)o <= sbyte.MaxValue)	o = (sbyte) (int)o;
			if (o is int && p is ushort && (int)o <= ushort.MaxValue)	o = (ushort)(int)o;
		}

		/// <summary>
		/// Divides a total by a count. Null, DBNull or a zero count returns null. Integer types
		/// truncate, so an int 7 over 2 gives 3, and a TimeSpan is divided too. Other non-numeric
		/// values are returned unchanged.
		/// </summary>
		public	static	object	Divide(object o, int p)
		{
			if (o == null || o is DBNull)
			{
				// Both guards assert in debug builds and return null in release builds.
				Debug.Assert(false);
				return null;
			}
			if (p == 0)
			{
				Debug.Assert(false);
				return null;
			}
			if (o is bool)		return o;
			if (o is byte)		return (byte)((byte) o / p);
			if (o is char)		return o;
			if (o is DateTime)	return o;
			// Decimal, double and float keep the fraction: decimal 7 over 2 gives 3.5.
			if (o is decimal)	return (decimal)o / (decimal)p;
			if (o is double)	return (double) o / p;
			if (o is Guid)		return o;
			if (o is short)		return (short)((short)o / p);
			if (o is int)		return (int)  o / p;	// Can't divide up because that will result in an overflow errror on the expression evaluation
			if (o is long)		return (long) o / p;
			if (o is IntPtr)	return o;
			if (o is sbyte)		return (sbyte)((sbyte)o / p);
			if (o is float)		return (float)o / p;
			if (o is string)	return o;
			// Ticks divide as integers. 90 minutes over 4 gives exactly 22.5 minutes, while a tick
			// count that p does not divide loses its remainder.
			if (o is TimeSpan)	return new TimeSpan(((TimeSpan)o).Ticks / p);
			if (o is ushort)	return (ushort)((ushort)o / p);
			// uint divided by int is computed as long and then cast back to uint. ulong needs the
			// count cast to ulong first.
			if (o is uint)		return (uint)((uint)o / p);
			if (o is ulong)		return (ulong)o / (ulong)p;
			if (o is UIntPtr)	return o;
			Debug.Assert(false);
			return null;
		}

		public	static	bool	IsLessThan(object o, object p)
		{
			// Two missing values are unordered. A present value counts as less than a missing one,
			// so a running minimum that starts null takes the first real value.
			if (o == null || o is DBNull)
				if (p == null || p is DBNull)
					return false;
			if (o == null || o is DBNull)
				return false;
			if (p == null || p is DBNull)
				return true;

			Debug.Assert(o.GetType() == p.GetType());
			// Unordered types (bool, Guid, string and the pointer types) always compare false, so
			// they never replace the current extreme.
			if (o is bool)		return false;
			if (o is byte)		return (byte)   o < (byte)   p;
			if (o is char)		return (char)   o < (char)   p;
			if (o is DateTime)	return (DateTime)o < (DateTime)p;
			if (o is decimal)	return (decimal)o < (decimal)p;
			if (o is double)	return (double) o < (double) p;
			if (o is Guid)		return false;
			if (o is short)		return (short)  o < (short)  p;
			if (o is int)		return (int)    o < (int)    p;
			if (o is long)		return (long)   o < (long)   p;
			if (o is IntPtr)	return false;
			if (o is sbyte)		return (sbyte)  o < (sbyte)  p;
			if (o is float)		return (float)  o < (float)  p;
			if (o is string)	return false;
			if (o is TimeSpan)	return (TimeSpan)o < (TimeSpan)p;
			if (o is ushort)	return (ushort) o < (ushort) p;
			if (o is uint)		return (uint)   o < (uint)   p;
			if (o is ulong)		return (ulong)  o < (ulong)  p;
			if (o is UIntPtr)	return false;
			Debug.Assert(false);
			return false;
		}

		public	static	bool	IsMoreThan(object o, object p)
		{
			if (o == null || o is DBNull)
				if (p == null || p is DBNull)
					return false;
			// As in IsLessThan, a present value counts as more than a missing one, so a running
			// maximum that starts null takes the first real value.
			if (o == null || o is DBNull)
				return false;
			if (p == null || p is DBNull)
				return true;

			Debug.Assert(o.GetType() == p.GetType());
			if (o is bool)		return false;
			if (o is byte)		return (byte)  o > (byte)  p;
			if (o is char)		return (char)  o > (char)  p;
			if (o is DateTime)	return (DateTime)o > (DateTime)p;
			if (o is decimal)	return (decimal)o > (decimal)p;
			if (o is double)	return (double)o > (double)p;
			if (o is Guid)		return false;
			if (o is short)		return (short) o > (short) p;
			if (o is int)		return (int)   o > (int)   p;
			if (o is long)		return (long)  o > (long)  p;
			if (o is IntPtr)	return false;
			if (o is sbyte)		return (sbyte) o > (sbyte) p;
			if (o is float)		return (float) o > (float) p;
			if (o is string)	return false;
			if (o is TimeSpan)	return (TimeSpan)o > (TimeSpan)p;
			if (o is ushort)	return (ushort)o > (ushort)p;
			if (o is uint)		return (uint)  o > (uint)  p;
			if (o is ulong)		return (ulong) o > (ulong) p;
			if (o is UIntPtr)	return false;
			Debug.Assert(false);
			return false;
		}
	}
}
