using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Packs the wire structs (cts_*, stc_*, head_t, hb_t, waitcfg_t and the records that follow a
/// reply) to bytes and back. The layout is the one their comments give:
/// - public instance fields in declaration order (the order of their numbered suffixes), with no
///   padding between them;
/// - numbers little-endian: byte/sbyte/bool 1, short/ushort/char 2, int/uint/float 4,
///   long/ulong/double 8 bytes; an enum field takes the size of its underlying type;
/// - an array field numbered N (szName3, szHordeNick8...) holds a fixed number of elements given
///   by the struct's int constant numbered N-1 (nLen2 for szName3, nObjLen17 for szObjName18). A
///   shorter array is padded with zeros and a longer one cut when packing;
/// - a field of another struct or class type is packed in place, by the same rules.
/// The layout of each type is worked out once and kept.
/// </summary>
public class xd_pack
{
	//! One field of a wire layout.
	class Field
	{
		public FieldInfo info;
		public Type type;		//!< the field's type, or the element type of an array
		public int count;		//!< element count of an array field, -1 for a single value
		public int size;		//!< bytes of one value (or one element)
	}

	//! The fields of one type and their total size.
	class Layout
	{
		public Type type;
		public Field[] fields;
		public int size;
	}

	static ConcurrentDictionary<Type, Layout> s_layouts = new ConcurrentDictionary<Type, Layout>();

	/// <summary>
	/// Reads a T from data at offset.
	/// </summary>
	public static T ByteToStruct<T>(byte[] data, int offset = 0)
	{
		return (T)Read(GetLayout(typeof(T)), data, offset);
	}

	/// <summary>
	/// Reads count Ts that follow one another from data at offset.
	/// </summary>
	public static T[] ByteToStructArray<T>(byte[] data, int offset, int count)
	{
		Layout layout = GetLayout(typeof(T));
		T[] rst = new T[count];
		for (int i = 0; i < count; ++i)
		{
			rst[i] = (T)Read(layout, data, offset + i * layout.size);
		}
		return rst;
	}

	/// <summary>
	/// Packs obj to its wire bytes.
	/// </summary>
	public static byte[] StructToByte<T>(T obj)
	{
		Layout layout = GetLayout(typeof(T));
		byte[] buf = new byte[layout.size];
		Write(layout, obj, buf, 0);
		return buf;
	}

	/// <summary>
	/// The wire size of a type in bytes (xd_gameware.getsize).
	/// </summary>
	internal static int SizeOf(Type t)
	{
		return GetLayout(t).size;
	}

	//---------------------------------------------------
	// layout
	static Layout GetLayout(Type t)
	{
		Layout layout;
		if (s_layouts.TryGetValue(t, out layout))
		{
			return layout;
		}
		layout = BuildLayout(t, new HashSet<Type>());
		s_layouts[t] = layout;
		return layout;
	}

	static Layout BuildLayout(Type t, HashSet<Type> building)
	{
		if (!building.Add(t))
		{
			throw new InvalidOperationException("xd_pack: " + t.Name + " contains itself");
		}
		FieldInfo[] infos = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
		Array.Sort(infos, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken)); // declaration order

		// int constants numbered by position: nLen2, nObjLen17...
		Dictionary<int, int> lens = new Dictionary<int, int>();
		foreach (FieldInfo c in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (c.IsLiteral && c.FieldType == typeof(int))
			{
				int num = SuffixNumber(c.Name);
				if (num >= 0)
				{
					lens[num] = (int)c.GetRawConstantValue();
				}
			}
		}

		Layout layout = new Layout();
		layout.type = t;
		layout.fields = new Field[infos.Length];
		int size = 0;
		for (int i = 0; i < infos.Length; ++i)
		{
			FieldInfo fi = infos[i];
			Field f = new Field();
			f.info = fi;
			f.count = -1;
			f.type = fi.FieldType;
			if (fi.FieldType.IsArray)
			{
				f.type = fi.FieldType.GetElementType();
				int num = SuffixNumber(fi.Name);
				if (num < 1 || !lens.TryGetValue(num - 1, out f.count))
				{
					throw new InvalidOperationException("xd_pack: " + t.Name + "." + fi.Name
						+ " has no length constant numbered " + (num - 1));
				}
			}
			f.size = ValueSize(f.type, building);
			size += f.count < 0 ? f.size : f.size * f.count;
			layout.fields[i] = f;
		}
		layout.size = size;
		building.Remove(t);
		return layout;
	}

	//! The number that ends a name (szName3 -> 3), -1 when it ends with no digit.
	static int SuffixNumber(string name)
	{
		int i = name.Length;
		while (i > 0 && char.IsDigit(name[i - 1]))
		{
			--i;
		}
		if (i == name.Length)
		{
			return -1;
		}
		return int.Parse(name.Substring(i));
	}

	static int ValueSize(Type t, HashSet<Type> building)
	{
		if (t.IsEnum)
		{
			t = Enum.GetUnderlyingType(t);
		}
		switch (Type.GetTypeCode(t))
		{
		case TypeCode.Boolean:
		case TypeCode.Byte:
		case TypeCode.SByte:
			return 1;
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Char:
			return 2;
		case TypeCode.Int32:
		case TypeCode.UInt32:
		case TypeCode.Single:
			return 4;
		case TypeCode.Int64:
		case TypeCode.UInt64:
		case TypeCode.Double:
			return 8;
		case TypeCode.Object:
			if (!t.IsArray)
			{
				Layout nested;
				if (!s_layouts.TryGetValue(t, out nested))
				{
					nested = BuildLayout(t, building);
					s_layouts[t] = nested;
				}
				return nested.size;
			}
			break;
		}
		throw new InvalidOperationException("xd_pack: no wire form for " + t.Name);
	}

	//---------------------------------------------------
	// read
	static object Read(Layout layout, byte[] data, int offset)
	{
		object obj = Activator.CreateInstance(layout.type, true); // a struct stays boxed while its fields are set
		int pos = offset;
		foreach (Field f in layout.fields)
		{
			if (f.count < 0)
			{
				f.info.SetValue(obj, ReadValue(f.type, data, pos));
				pos += f.size;
			}
			else
			{
				Array arr = Array.CreateInstance(f.type, f.count);
				if (f.type == typeof(byte))
				{
					Array.Copy(data, pos, arr, 0, f.count);
				}
				else
				{
					for (int i = 0; i < f.count; ++i)
					{
						arr.SetValue(ReadValue(f.type, data, pos + i * f.size), i);
					}
				}
				f.info.SetValue(obj, arr);
				pos += f.size * f.count;
			}
		}
		return obj;
	}

	static object ReadValue(Type t, byte[] data, int pos)
	{
		Type vt = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
		object v;
		ReadOnlySpan<byte> s = new ReadOnlySpan<byte>(data, pos, data.Length - pos);
		switch (Type.GetTypeCode(vt))
		{
		case TypeCode.Boolean: v = data[pos] != 0; break;
		case TypeCode.Byte: v = data[pos]; break;
		case TypeCode.SByte: v = (sbyte)data[pos]; break;
		case TypeCode.Int16: v = BinaryPrimitives.ReadInt16LittleEndian(s); break;
		case TypeCode.UInt16: v = BinaryPrimitives.ReadUInt16LittleEndian(s); break;
		case TypeCode.Char: v = (char)BinaryPrimitives.ReadUInt16LittleEndian(s); break;
		case TypeCode.Int32: v = BinaryPrimitives.ReadInt32LittleEndian(s); break;
		case TypeCode.UInt32: v = BinaryPrimitives.ReadUInt32LittleEndian(s); break;
		case TypeCode.Single: v = BinaryPrimitives.ReadSingleLittleEndian(s); break;
		case TypeCode.Int64: v = BinaryPrimitives.ReadInt64LittleEndian(s); break;
		case TypeCode.UInt64: v = BinaryPrimitives.ReadUInt64LittleEndian(s); break;
		case TypeCode.Double: v = BinaryPrimitives.ReadDoubleLittleEndian(s); break;
		default:
			return Read(GetLayout(t), data, pos);
		}
		return t.IsEnum ? Enum.ToObject(t, v) : v;
	}

	//---------------------------------------------------
	// write
	static void Write(Layout layout, object obj, byte[] buf, int offset)
	{
		int pos = offset;
		foreach (Field f in layout.fields)
		{
			if (f.count < 0)
			{
				WriteValue(f.type, obj == null ? null : f.info.GetValue(obj), buf, pos);
				pos += f.size;
			}
			else
			{
				Array arr = obj == null ? null : (Array)f.info.GetValue(obj);
				int n = arr == null ? 0 : Math.Min(arr.Length, f.count); // cut to the length; the rest stays zero
				if (f.type == typeof(byte))
				{
					if (n > 0)
					{
						Array.Copy(arr, 0, buf, pos, n);
					}
				}
				else
				{
					for (int i = 0; i < n; ++i)
					{
						WriteValue(f.type, arr.GetValue(i), buf, pos + i * f.size);
					}
				}
				pos += f.size * f.count;
			}
		}
	}

	static void WriteValue(Type t, object v, byte[] buf, int pos)
	{
		if (v == null)
		{
			return; // an unset value (a null nested class) stays zero
		}
		Type vt = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
		Span<byte> s = new Span<byte>(buf, pos, buf.Length - pos);
		switch (Type.GetTypeCode(vt))
		{
		case TypeCode.Boolean: buf[pos] = (byte)((bool)v ? 1 : 0); break;
		case TypeCode.Byte: buf[pos] = Convert.ToByte(v); break;
		case TypeCode.SByte: buf[pos] = (byte)Convert.ToSByte(v); break;
		case TypeCode.Int16: BinaryPrimitives.WriteInt16LittleEndian(s, Convert.ToInt16(v)); break;
		case TypeCode.UInt16: BinaryPrimitives.WriteUInt16LittleEndian(s, Convert.ToUInt16(v)); break;
		case TypeCode.Char: BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)(char)v); break;
		case TypeCode.Int32: BinaryPrimitives.WriteInt32LittleEndian(s, Convert.ToInt32(v)); break;
		case TypeCode.UInt32: BinaryPrimitives.WriteUInt32LittleEndian(s, Convert.ToUInt32(v)); break;
		case TypeCode.Single: BinaryPrimitives.WriteSingleLittleEndian(s, (float)v); break;
		case TypeCode.Int64: BinaryPrimitives.WriteInt64LittleEndian(s, Convert.ToInt64(v)); break;
		case TypeCode.UInt64: BinaryPrimitives.WriteUInt64LittleEndian(s, Convert.ToUInt64(v)); break;
		case TypeCode.Double: BinaryPrimitives.WriteDoubleLittleEndian(s, (double)v); break;
		default:
			Write(GetLayout(t), v, buf, pos);
			break;
		}
	}
}
