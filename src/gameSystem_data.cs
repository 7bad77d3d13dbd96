using System;
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// セーブデータの詰め込みとファイル
	// Multi-byte values are little endian, low word first.
	//****************************************************************
	private void data_move_byte2byte(sbyte[] dst, sbyte[] src, int dst_ofs, int src_ofs, int num)
	{
		Array.Copy(src, src_ofs, dst, dst_ofs, num);
	}

	private void data_move_short2byte(sbyte[] dst, short[] src, int dst_ofs, int src_ofs, int num)
	{
		for (int i = 0; i < num; i++) {
			dst[dst_ofs + i * 2] = (sbyte)src[src_ofs + i];
			dst[dst_ofs + i * 2 + 1] = (sbyte)(src[src_ofs + i] >> 8);
		}
	}

	private void data_move_byte2short(short[] dst, sbyte[] src, int dst_ofs, int src_ofs, int num)
	{
		for (int i = 0; i < num; i++) {
			dst[dst_ofs + i] = (short)((byte)src[src_ofs + i * 2] | src[src_ofs + i * 2 + 1] << 8);
		}
	}

	private int bdat_get(GameLib app, sbyte[] buf, int ofs, int len)
	{
		int val = 0;
		for (int i = len - 1; i >= 0; i--) {
			val = val << 8 | (byte)buf[ofs + i];
		}
		return val;
	}

	private void bdat_set(GameLib app, sbyte[] buf, int ofs, int val, int len)
	{
		for (int i = 0; i < len; i++) {
			buf[ofs + i] = (sbyte)(val >> i * 8);
		}
	}

	// 32-bit values kept in two shorts: idx holds the low word, idx + 1 the high word.
	private int sint_get(GameLib app, short[] buf, int idx)
	{
		return sint_get2(app, buf, idx, idx + 1);
	}

	private void sint_set(GameLib app, short[] buf, int idx, int val)
	{
		sint_set2(app, buf, idx, idx + 1, val);
	}

	private void sint_add(GameLib app, short[] buf, int idx, int val)
	{
		sint_set(app, buf, idx, sint_get(app, buf, idx) + val);
	}

	// Sign of the stored value less val.
	private int sint_cmp(GameLib app, short[] buf, int idx, int val)
	{
		return sint_get(app, buf, idx).CompareTo(val);
	}

	// The same with the two words apart: lo holds the low word, hi the high word.
	private int sint_get2(GameLib app, short[] buf, int lo, int hi)
	{
		return (ushort)buf[lo] | buf[hi] << 16;
	}

	// The same with a third word above; values here stay below 2^31, where that word is 0.
	private int sint_get2(GameLib app, short[] buf, int lo, int hi, int top)
	{
		return sint_get2(app, buf, lo, hi);
	}

	private void sint_set2(GameLib app, short[] buf, int lo, int hi, int val)
	{
		buf[lo] = (short)val;
		buf[hi] = (short)(val >> 16);
	}

	private void sint_add2(GameLib app, short[] buf, int lo, int hi, int val)
	{
		sint_set2(app, buf, lo, hi, sint_get2(app, buf, lo, hi) + val);
	}

	// Bit num of the bit field in words shorts from base, low bit first.
	private int sint_bit_get(GameLib app, short[] buf, int base_idx, int words, int num)
	{
		return num < words * 16 && (buf[base_idx + num / 16] & 1 << num % 16) != 0 ? 1 : 0;
	}

	private void sint_bit_set(GameLib app, short[] buf, int base_idx, int words, int num, int val)
	{
		if (num < words * 16) {
			if (val != 0) {
				buf[base_idx + num / 16] |= (short)(1 << num % 16);
			} else {
				buf[base_idx + num / 16] &= (short)~(1 << num % 16);
			}
		}
	}

	// Writes size bytes of buf from ofs to save file idx; returns the size, or -1.
	private int data_idx_save(GameLib app, sbyte[] buf, int idx, int ofs, int size)
	{
		byte[] data = new byte[size];
		Buffer.BlockCopy(buf, ofs, data, 0, size);
		try {
			System.IO.File.WriteAllBytes(mem_path + "savedata" + idx, data);
		} catch (Exception) {
			return -1;
		}
		return size;
	}

	private int data_idx_save_short(GameLib app, short[] buf, int idx, int ofs, int num)
	{
		sbyte[] data = new sbyte[num * 2];
		data_move_short2byte(data, buf, 0, ofs, num);
		return data_idx_save(app, data, idx, 0, num * 2);
	}

	// Reads save file idx into buf, at most size bytes; returns the bytes read, or -1.
	private int data_idx_load(GameLib app, sbyte[] buf, int idx, int size)
	{
		byte[] data;
		try {
			data = System.IO.File.ReadAllBytes(mem_path + "savedata" + idx);
		} catch (Exception) {
			return -1;
		}
		size = Math.Min(size, data.Length);
		Buffer.BlockCopy(data, 0, buf, 0, size);
		return size;
	}

	// Reads data file name from Resources into buf at ofs, up to max; returns its length.
	private int file_read(string name, sbyte[] buf, int ofs, int max)
	{
		TextAsset t = Resources.Load(name) as TextAsset;
		if (t == null) {
			return 0;
		}
		int len = Math.Min(t.bytes.Length, max - ofs);
		Buffer.BlockCopy(t.bytes, 0, buf, ofs, len);
		return len;
	}

	private long currentTimeMillis()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}
}
