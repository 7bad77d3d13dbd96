/*
 * Handles equipment changes, list cursors, quest lists and status gauges for a game whose state
 * lives in the short arrays app.scr_hensu and app.scr_flg, indexed by fixed offsets plus a
 * character or item number. item_soubi_sub writes new equipment into a slot, rebuilds the
 * accessory-linked values, calls all_stat_add and then moves items between the slot and the held
 * lists. The item_csr_ctrl methods pack a cursor index and a first-visible index into a
 * two-element array, let item_csr_move_sub edit it from the joypad bits, and copy it back.
 * set_quest_list fills app.have_item_list, which get_quest_no_end_num searches, and the draw
 * methods turn values into gauge widths for draw_ptn_sub and SprReq.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Equips slot mode of character soubi_chr. The new value comes from item_no when ini_soubi is
	/// negative, otherwise from ini_soubi. When any bit under mask 0xF000 is set, the low 12 bits
	/// are an item number that is briefly put into the held weapon list so the high byte of its
	/// entry can be read. list_mode 0 also updates the held items or counts, and list_mode 2 clears
	/// the old weapon's work data in mode 0.
	/// </summary>
	private void item_soubi_sub(gameSystem.GameLib app, int mode, int item_no, int soubi_chr, int ini_soubi, int hp_mode, int list_mode)
	{
		int item_type = this.item_type_tbl[this.soubi_type_tbl[mode]];
		int old_ext = 0;
		// The two tables form pairs by index: acc_idx_tbl bases step by soubi_chr * 3, three
		// shorts per character, and acc_val_tbl bases step by soubi_chr.
		int[] acc_idx_tbl = new int[]{873, 874};
		int[] acc_val_tbl = new int[]{848, 856};
		int soubi_no;
		int idx;
		if (ini_soubi < 0)
		{
			soubi_no = item_no;
		}
		else if ((ini_soubi & 61440) != 0)
		{
			idx = this.add_have_wep_item(app, ini_soubi & 4095, 0, new short[0]);
			// Moves the high byte of the held entry at 1700 + idx up to bits 16-23, above the
			// 12-bit item number. For example, entry 0x0500 with ini_soubi 0xF03C gives 0x5003C.
			soubi_no = ((app.scr_hensu[1700 + idx] & 65280) << 8 | (ini_soubi & 4095));
			// After this, ini_soubi holds only the item number, so it is not negative and the
			// later ini_soubi < 0 checks treat it as a preset rather than a pick from the held
			// list.
			ini_soubi &= 4095;
			// Paired with the add_have_wep_item call above; the entry is only needed long enough
			// to read its high byte.
			this.del_have_wep_item(app, idx, 1);
		}
		else
		{
			soubi_no = ini_soubi;
		}
		// soubi_full keeps the full value, including bits 16 and up. soubi_no is cut to 16 bits,
		// so only soubi_full still carries the extra byte that is stored below for mode 0.
		int soubi_full = soubi_no;
		soubi_no &= 65535;
		// The previous slot value and, in mode 0, the extra word at 1694 + soubi_chr are saved
		// before overwriting, so list_mode 0 and 2 can still return or clear the old weapon.
		int old_soubi = app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr];
		if (mode == 0)
		{
			old_ext = app.scr_hensu[1694 + soubi_chr];
		}
		// 9999 unequips: the slot becomes -1, which the old_soubi >= 0 checks below treat as
		// empty.
		if (soubi_no == 9999)
		{
			app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] = -1;
			if (mode == 0)
			{
				app.scr_hensu[1694 + soubi_chr] = 0;
			}
		}
		else
		{
			app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] = (short)soubi_no;
			if (mode == 0)
			{
				// Stores bits 16 and up of soubi_full. With 0x5003C this stores 5, while the slot
				// itself gets 0x003C.
				app.scr_hensu[1694 + soubi_chr] = (short)(soubi_full >> 16 & 65535);
			}
		}
		// For item type 4, each linked pair is first reset to -1 and 0, then rebuilt from the
		// accessory slots soubi_idx_tbl[2] and soubi_idx_tbl[3].
		if (item_type == 4)
		{
			// The index here is soubi_type_tbl[mode] - 2, and acc_idx_tbl has two entries, so
			// this branch only indexes within range when that type is 2 or 3.
			if (app.scr_hensu[acc_idx_tbl[this.soubi_type_tbl[mode] - 2] + soubi_chr * 3] != -1)
			{
				// Called only when the linked entry was set before the loop below clears it.
				this.chr_skl_pos_dat_reset(app, soubi_chr);
			}
			idx = 0;
			while (idx < 2)
			{
				app.scr_hensu[acc_idx_tbl[idx] + soubi_chr * 3] = -1;
				app.scr_hensu[acc_val_tbl[idx] + soubi_chr] = 0;
				idx++;
			}
			for (int j = 0; j < 2; j++)
			{
				int acc_no = app.scr_hensu[this.soubi_idx_tbl[2 + j] + soubi_chr];
				// Items 243 and 247 fill both pairs with the indices 0 to 2 that differ from the
				// value at 872 + soubi_chr * 3, each paired with item_dat_tbl[acc_no][2]. For
				// example, a value of 1 there gives indices 0 and 2.
				if (acc_no == 243 || acc_no == 247)
				{
					int cnt = 0;
					idx = 0;
					while (idx < 3)
					{
						if (app.scr_hensu[872 + soubi_chr * 3] != idx)
						{
							app.scr_hensu[acc_idx_tbl[cnt] + soubi_chr * 3] = (short)idx;
							app.scr_hensu[acc_val_tbl[cnt] + soubi_chr] = this.item_dat_tbl[acc_no][2];
							cnt++;
						}
						idx++;
					}
				}
				else if (acc_no >= 240 && acc_no <= 246)
				{
					app.scr_hensu[acc_val_tbl[j] + soubi_chr] = this.item_dat_tbl[acc_no][2];
					app.scr_hensu[acc_idx_tbl[j] + soubi_chr * 3] = this.item_dat_tbl[acc_no][1];
				}
			}
		}
		// Runs after the slots and pairs are written, so the stats are built from the new
		// equipment.
		this.all_stat_add(app, soubi_chr, hp_mode);
		if (list_mode == 0)
		{
			if (mode == 0)
			{
				// Only an item picked from the held list, where ini_soubi is negative, is taken
				// out of it.
				if (ini_soubi < 0 && soubi_no != 9999)
				{
					// The lookup key is bits 16-23 of soubi_full placed at 0xFF00, combined with the
					// low byte of soubi_no - 60. For example, soubi_full = 0x30050 gives 0x0300 |
					// 0x20 = 0x0320.
					this.del_have_wep_item(app, this.get_have_wep_list_idx(app, soubi_full >> 8 & 65280 | (soubi_no - 60 & 255)), 1);
				}
				// Returns the replaced weapon to the held list with its extra byte back in bits
				// 16-23, the same packing used for soubi_full. A slot whose extra word is 0 is not
				// returned.
				if (old_soubi >= 0 && old_ext > 0)
				{
					this.add_have_wep_item(app, (old_ext & 255) << 16 | old_soubi, 1, new short[0]);
				}
			}
			else
			{
				// Outside mode 0, scr_flg from 660 holds one count per item number. The old item's
				// count goes up, and the new item's count goes down when it was picked from the
				// list.
				if (old_soubi >= 0)
				{
					app.scr_flg[660 + old_soubi]++;
				}
				if (ini_soubi < 0 && soubi_no != 9999)
				{
					app.scr_flg[660 + soubi_no]--;
				}
			}
		}
		else if (list_mode == 2 && mode == 0)
		{
			if (old_soubi >= 0 && old_ext > 0)
			{
				this.wep_work_clr(app, old_ext);
			}
		}
	}
	/// <summary>
	/// Returns a table value chosen by item range: 60-179 read wep_str_tbl and 180-239 read
	/// amr_def_tbl, each indexed from 0, so item 185 reads amr_def_tbl[5]. Any other number returns
	/// 0.
	/// </summary>
	private int get_soubi_dat(gameSystem.GameLib app, int item_no)
	{
		int result = 0;
		if (item_no >= 60 && item_no < 180)
		{
			result = this.wep_str_tbl[item_no - 60];
		}
		else if (item_no >= 180 && item_no < 240)
		{
			result = this.amr_def_tbl[item_no - 180];
		}
		return result;
	}
	private void opt_csr_ctrl(gameSystem.GameLib app, int dsp_max, int max)
	{
		// The cursor is passed relative to selOptSta, and the second element is always 0. The top
		// offset returned by item_csr_move_sub is therefore added back onto selOptSta.
		int[] array = new int[]{app.selOpt - app.selOptSta, app.selOptSta - app.selOptSta};
		app.item_csr_mode = 0;
		this.item_csr_move_sub(app, array, dsp_max, max, 1);
		app.selOpt = array[0] + app.selOptSta;
		app.selOptSta = array[1] + app.selOptSta;
	}
	/// <summary>
	/// Single lists (retu 1) use cursor mode 0, which wraps to the other end. Grids use mode 1,
	/// where item_csr_move_sub wraps the cursor within its row.
	/// </summary>
	private void item_csr_ctrl(gameSystem.GameLib app, int dsp_max, int max, int retu)
	{
		int[] array = new int[]{app.itemIdx, app.itemIdxSta};
		if (retu == 1)
		{
			app.item_csr_mode = 0;
		}
		else
		{
			app.item_csr_mode = 1;
		}
		this.item_csr_move_sub(app, array, dsp_max, max, retu);
		app.itemIdx = array[0];
		app.itemIdxSta = array[1];
	}
	/// <summary>
	/// Same as item_csr_ctrl, except grids use mode 2. In that mode the bit 1 and bit 8 moves stop
	/// at the visible window instead of scrolling it.
	/// </summary>
	private void item_csr_ctrl2(gameSystem.GameLib app, int dsp_max, int max, int retu)
	{
		int[] array = new int[]{app.itemIdx, app.itemIdxSta};
		if (retu == 1)
		{
			app.item_csr_mode = 0;
		}
		else
		{
			app.item_csr_mode = 2;
		}
		this.item_csr_move_sub(app, array, dsp_max, max, retu);
		app.itemIdx = array[0];
		app.itemIdxSta = array[1];
	}
	/// <summary>
	/// Runs the mode-2 move. If the first visible index changed, itemIdx and itemIdxSta are not
	/// copied back; a page slide or a flick jump starts instead. The new values are copied back
	/// only when neither a page change nor a scroll key applies.
	/// </summary>
	private void item_csr_ctrl3(gameSystem.GameLib app, int dsp_max, int max, int retu)
	{
		int[] array = new int[]{app.itemIdx, app.itemIdxSta};
		if (retu == 1)
		{
			app.item_csr_mode = 0;
		}
		else
		{
			app.item_csr_mode = 2;
		}
		this.item_csr_move_sub(app, array, dsp_max, max, retu);
		if (app.itemIdxSta != array[1])
		{
			if ((app.joyCnt & 128L) != 0L)
			{
				// A page is dsp_max * retu entries. With dsp_max 3, retu 4 and itemIdxSta 24 the
				// page is 2, so a slide starts; on page 0, menu_flick_set targets the last page,
				// (max - 1) / 12.
				if (app.itemIdxSta / (dsp_max * retu) > 0)
				{
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = 1;
					app.itemIdx++;
				}
				else
				{
					this.menu_flick_set(app, (max - 1) / (dsp_max * retu), app.itemIdx, dsp_max * retu, 1);
					app.menu_flick_jump_csr = app.menu_flick_jump_idx + app.itemIdx + 1;
				}
			}
			else if ((app.joyCnt & 64L) != 0L)
			{
				if (app.itemIdxSta / (dsp_max * retu) < (max - 1) / (dsp_max * retu))
				{
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = -1;
					app.itemIdx--;
				}
				else
				{
					this.menu_flick_set(app, 0, app.itemIdx, dsp_max * retu, 1);
					app.menu_flick_jump_csr = app.itemIdx % (dsp_max * retu) - 1;
				}
			}
		}
		else if ((app.joyTrg & _KEY_DIR_SC_UP) != 0L)
		{
			if (app.itemIdxSta / (dsp_max * retu) > 0)
			{
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			}
			else
			{
				this.menu_flick_set(app, (max - 1) / (dsp_max * retu), app.itemIdx, dsp_max * retu, 1);
			}
		}
		else if ((app.joyTrg & _KEY_DIR_SC_DN) != 0L)
		{
			if (app.itemIdxSta / (dsp_max * retu) < (max - 1) / (dsp_max * retu))
			{
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			}
			else
			{
				this.menu_flick_set(app, 0, app.itemIdx, dsp_max * retu, 1);
			}
		}
		else
		{
			app.itemIdx = array[0];
			app.itemIdxSta = array[1];
		}
	}
	/// <summary>
	/// Edits csr in place: csr[0] is the cursor index and csr[1] the first visible index, with
	/// dsp_max rows of retu columns shown. Wrapping follows app.item_csr_mode: 0 wraps to the other
	/// end, 1 wraps within the row, and 2 keeps the bit 1 and bit 8 moves inside the window. Sound
	/// 21 plays only when csr[0] changes. A max of 0 or less returns without change.
	/// </summary>
	private void item_csr_move_sub(gameSystem.GameLib app, int[] csr, int dsp_max, int max, int retu)
	{
		int num = csr[0];
		if (max <= 0)
		{
			return;
		}
		int num2;
		int num3;
		if (retu == 1)
		{
			num2 = max;
			num3 = (int)app.joyTrg;
		}
		else
		{
			// num2 rounds max up to whole rows, so max 10 with retu 4 gives 12. Single lists page
			// on joyTrg and grids on joyCnt.
			num2 = (max + (retu - 1)) / retu * retu;
			num3 = (int)app.joyCnt;
		}
		// Bit 1 steps back one row of retu entries and bit 8 steps forward. They are tested before
		// the paging bits, so they take priority when several bits are set.
		if ((app.joyCnt & 1L) != 0L)
		{
			if (app.item_csr_mode == 2)
			{
				csr[0] -= retu;
				if (csr[0] < csr[1])
				{
					csr[0] += retu;
				}
			}
			else
			{
				csr[0] -= retu;
				if (csr[0] < csr[1])
				{
					csr[1] -= retu;
					if (csr[1] < 0)
					{
						if (max <= dsp_max * retu)
						{
							csr[1] = 0;
						}
						else
						{
							csr[1] = num2 - dsp_max * retu;
						}
						if (app.item_csr_mode == 0)
						{
							csr[0] = max - 1;
						}
						else
						{
							// Mode 1 keeps the column. For example, with max 10, retu 4 and a
							// window of 8, index 2 steps to -2, adds num2 12 to reach 10, and
							// since that is not below max it drops one row to 6.
							csr[0] += num2;
							if (csr[0] >= max)
							{
								csr[0] -= retu;
							}
						}
					}
				}
			}
		}
		else if ((app.joyCnt & 8L) != 0L)
		{
			csr[0] += retu;
			if (csr[0] >= csr[1] + dsp_max * retu)
			{
				if (app.item_csr_mode == 2)
				{
					csr[0] -= retu;
				}
				else if (max <= dsp_max * retu)
				{
					if (csr[0] >= max)
					{
						if (app.item_csr_mode == 0)
						{
							csr[0] = 0;
						}
						else
						{
							csr[0] %= retu;
						}
					}
					else
					{
						csr[0] %= max;
					}
				}
				else
				{
					// Scrolls the window by one row. Passing the last window, or the end of the
					// list, returns both indices to the top.
					csr[1] += retu;
					if (csr[1] > num2 - dsp_max * retu || csr[0] >= max)
					{
						csr[1] = 0;
						if (app.item_csr_mode == 0)
						{
							csr[0] = 0;
						}
						else
						{
							csr[0] %= retu;
						}
					}
				}
			}
			else if (app.item_csr_mode == 2)
			{
				if (csr[0] >= max)
				{
					csr[0] -= retu;
				}
			}
			else if (csr[0] >= max)
			{
				if (app.item_csr_mode == 0)
				{
					csr[0] = 0;
				}
				else
				{
					csr[0] %= retu;
				}
				csr[1] = 0;
			}
			else
			{
				csr[0] %= max;
			}
		}
		else if ((num3 & 128L) != 0L)
		{
			if (retu == 1)
			{
				// Single lists page by dsp_max, clamped to the list. The cursor moves to the new
				// top only when the window actually moved.
				if (max > dsp_max)
				{
					int num4 = csr[1];
					csr[1] -= dsp_max;
					if (csr[1] < 0)
					{
						csr[1] = 0;
					}
					if (num4 != csr[1])
					{
						csr[0] = csr[1];
					}
				}
			}
			else if (app.item_csr_mode == 0)
			{
				csr[0]--;
				if (csr[0] < csr[1])
				{
					csr[1] -= retu;
					if (csr[1] < 0)
					{
						if (num2 <= dsp_max * retu)
						{
							csr[1] = 0;
						}
						else
						{
							csr[1] = num2 - dsp_max * retu;
						}
						csr[0] = max - 1;
					}
				}
			}
			else if (app.item_csr_mode == 1)
			{
				// In mode 1 the paging bits move one column within the current row (num4),
				// wrapping to the other end of the row. For example, index 4 with retu 4 goes to
				// 7, or to 5 if max is 6.
				int num4 = csr[0] / retu;
				csr[0]--;
				if (csr[0] < 0 || csr[0] / retu != num4)
				{
					csr[0] += retu;
					while (csr[0] >= max)
					{
						csr[0]--;
					}
				}
			}
			else
			{
				// In the remaining mode, stepping left out of the row moves to the previous page,
				// keeping the row position and landing on its last column. From the first page it
				// goes to the last page.
				int num4 = csr[0] / retu;
				csr[0]--;
				if (csr[0] < 0 || csr[0] / retu != num4)
				{
					csr[0]++;
					if (max <= dsp_max * retu)
					{
						csr[0] += retu - 1;
						if (csr[0] >= max)
						{
							csr[0] = max - 1;
						}
					}
					else if (csr[1] - dsp_max * retu < 0)
					{
						// Starts the last page. max 20 with pages of 8 gives 16; when max is a
						// whole number of pages, such as 16, the last page starts at 8 instead.
						csr[1] = max / (dsp_max * retu) * (dsp_max * retu);
						if (csr[1] == max)
						{
							csr[1] = max - dsp_max * retu;
							csr[0] += (max - dsp_max * retu) / (dsp_max * retu) * (dsp_max * retu);
						}
						else
						{
							csr[0] += max / (dsp_max * retu) * (dsp_max * retu);
						}
						csr[0] += retu - 1;
						if (csr[0] >= max)
						{
							csr[0] = max - 1;
						}
					}
					else
					{
						csr[1] -= dsp_max * retu;
						csr[0] -= dsp_max * retu;
						csr[0] += retu - 1;
					}
				}
			}
		}
		else if ((num3 & 64L) != 0L)
		{
			if (retu == 1)
			{
				if (max > dsp_max)
				{
					int num4 = csr[1];
					csr[1] += dsp_max;
					if (csr[1] + dsp_max > max)
					{
						csr[1] -= csr[1] + dsp_max - max;
					}
					if (num4 != csr[1])
					{
						csr[0] = csr[1];
					}
				}
			}
			else if (app.item_csr_mode == 0)
			{
				csr[0]++;
				if (csr[0] >= csr[1] + dsp_max * retu)
				{
					if (max < dsp_max * retu)
					{
						csr[0] %= max;
					}
					else
					{
						csr[1] += retu;
						if (csr[1] > num2 - dsp_max * retu)
						{
							csr[1] = 0;
							csr[0] = 0;
						}
					}
				}
				else if (csr[0] == max)
				{
					csr[0] = 0;
					csr[1] = 0;
				}
				else
				{
					csr[0] %= max;
				}
			}
			else if (app.item_csr_mode == 1)
			{
				int num4 = csr[0] / retu;
				csr[0]++;
				if (csr[0] / retu != num4)
				{
					csr[0] -= retu;
				}
				else if (csr[0] >= max)
				{
					csr[0] = num4 * retu;
				}
			}
			else
			{
				// Stepping right out of the row moves to the first column on the next page, or on
				// page 0 from the last page. If that lands at or past max, it goes to the start of
				// the last row.
				int num4 = csr[0] / retu;
				csr[0]++;
				if (csr[0] / retu != num4)
				{
					csr[0]--;
					if (max <= dsp_max * retu)
					{
						csr[0] -= retu - 1;
						if (csr[0] >= max)
						{
							csr[0] = max - 1;
						}
					}
					else if (csr[1] + dsp_max * retu >= max)
					{
						csr[1] = 0;
						csr[0] %= dsp_max * retu;
						csr[0] -= retu - 1;
					}
					else
					{
						csr[1] += dsp_max * retu;
						csr[0] += dsp_max * retu;
						csr[0] -= retu - 1;
						if (csr[0] >= max)
						{
							csr[0] = (max - 1) / retu * retu;
						}
					}
				}
				else if (csr[0] >= max)
				{
					// Stepping right past max inside a row goes back to that row's first column.
					// On a paged list it also moves to the same row position on page 0.
					if (max <= dsp_max * retu)
					{
						csr[0] = num4 * retu;
					}
					else
					{
						csr[1] = 0;
						csr[0] = num4 * retu;
						csr[0] %= dsp_max * retu;
					}
				}
			}
		}
		if (num != csr[0])
		{
			this.snd_req_sub(app, 21, 1);
		}
	}
	/// <summary>
	/// Mode 0 covers the first 96 entries of quest_narabi_tbl, and any other mode covers the rest.
	/// In mode 0, a quest flagged 1 whose next entry is flagged 2 is first raised to 2. The list
	/// then holds, in table order, each quest in range whose flag at 400 + quest is nonzero.
	/// </summary>
	private void set_quest_list(gameSystem.GameLib app, int mode)
	{
		int num = 0;
		int i = 96;
		int num2;
		if (mode != 0)
		{
			num = 96;
			i = this.quest_narabi_tbl.Length;
		}
		else
		{
			num2 = num;
			while (num2 < i - 1)
			{
				if (app.scr_flg[400 + this.quest_narabi_tbl[num2]] == 1 && app.scr_flg[400 + this.quest_narabi_tbl[num2 + 1]] == 2)
				{
					app.scr_flg[400 + this.quest_narabi_tbl[num2]] = 2;
				}
				num2++;
			}
		}
		// num3 ends at the last nonzero position, so the fill loop stops there. With nothing
		// flagged it stays at num, and only that entry is checked.
		int num3 = 0;
		num2 = num;
		while (num2 < i)
		{
			if (app.scr_flg[400 + this.quest_narabi_tbl[num2]] != 0)
			{
				num3 = num2;
			}
			num2++;
		}
		app.have_item_list_max = 0;
		num2 = num;
		while (num2 < num3 + 1)
		{
			if (app.scr_flg[400 + this.quest_narabi_tbl[num2]] != 0)
			{
				short[] have_item_list = app.have_item_list;
				short num4 = app.have_item_list_max;
				app.have_item_list_max = (short)(num4 + 1);
				have_item_list[num4] = this.quest_narabi_tbl[num2];
			}
			num2++;
		}
	}
	/// <summary>
	/// Uses the same range and the same mode 0 promotion as set_quest_list. flg 0 counts flags
	/// equal to 2; any other flg counts all nonzero flags.
	/// </summary>
	private short get_quest_num(gameSystem.GameLib app, int flg, int mode)
	{
		short num = 0;
		int i = 0;
		int j = 96;
		int num2;
		if (mode != 0)
		{
			i = 96;
			j = this.quest_narabi_tbl.Length;
		}
		else
		{
			num2 = i;
			while (num2 < j - 1)
			{
				if (app.scr_flg[400 + this.quest_narabi_tbl[num2]] == 1 && app.scr_flg[400 + this.quest_narabi_tbl[num2 + 1]] == 2)
				{
					app.scr_flg[400 + this.quest_narabi_tbl[num2]] = 2;
				}
				num2++;
			}
		}
		num2 = i;
		while (num2 < j)
		{
			if (flg == 0)
			{
				if (app.scr_flg[400 + this.quest_narabi_tbl[num2]] == 2)
				{
					num += 1;
				}
			}
			else if (app.scr_flg[400 + this.quest_narabi_tbl[num2]] != 0)
			{
				num += 1;
			}
			num2++;
		}
		return num;
	}
	/// <summary>
	/// Finds the nearest have_item_list entry whose quest flag is 1, searching before now_csr when
	/// vec is 0 and after it otherwise, then wrapping to the other end. The wrapped search can
	/// return now_csr itself. Returns -1 when nothing matches.
	/// </summary>
	private short get_quest_no_end_num(gameSystem.GameLib app, int flg, int now_csr, int vec)
	{
		short result = -1;
		int num;
		if (vec == 0)
		{
			for (num = now_csr - 1; num >= 0; num--)
			{
				if (app.scr_flg[400 + app.have_item_list[num]] == 1)
				{
					result = (short)num;
					break;
				}
			}
			// num drops below 0 only when the first search found nothing, because break leaves num
			// at the hit.
			if (num < 0)
			{
				for (num = app.have_item_list_max - 1; num >= 0; num--)
				{
					if (app.scr_flg[400 + app.have_item_list[num]] == 1)
					{
						result = (short)num;
						break;
					}
				}
			}
		}
		else
		{
			for (num = now_csr + 1; num < app.have_item_list_max; num++)
			{
				if (app.scr_flg[400 + app.have_item_list[num]] == 1)
				{
					result = (short)num;
					break;
				}
			}
			if (num >= app.have_item_list_max)
			{
				for (num = 0; num < app.have_item_list_max; num++)
				{
					if (app.scr_flg[400 + app.have_item_list[num]] == 1)
					{
						result = (short)num;
						break;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Adds up map_item_max_tbl[map] entries 0 to pla - 1, so pla 0 gives 0; get_map_item_cnt reads
	/// entry pla alone.
	/// </summary>
	private int get_map_item_num(gameSystem.GameLib app, int map, int pla)
	{
		int num = 0;
		for (int i = 0; i < pla; i++)
		{
			num += this.map_item_max_tbl[map][i];
		}
		return num;
	}
	private int get_map_item_cnt(gameSystem.GameLib app, int map, int pla)
	{
		int num = this.map_item_max_tbl[map][pla];
		return num;
	}
	/// <summary>
	/// For each of six positions at 269 holding a member, hits all members when idx is negative or
	/// only the member equal to idx. Members with bit 0x4000 set at 864 + member are skipped. Each
	/// hit is dmg percent of chr_para_get parameter 8, at least 1; for example, 250 at dmg 10 takes
	/// 25. Returns the number of members hit.
	/// </summary>
	private int party_dmg(gameSystem.GameLib app, int idx, int dmg)
	{
		int num = 0;
		for (int i = 0; i < 6; i++)
		{
			int num2 = app.scr_hensu[269 + i];
			if (num2 >= 0)
			{
				if (idx == num2 || idx < 0)
				{
					if ((app.scr_hensu[864 + num2] & 16384) == 0)
					{
						int num3 = this.chr_para_get(app, num2, 8);
						num3 = num3 * dmg / 100;
						if (num3 == 0)
						{
							num3 = 1;
						}
						this.sint_add2(app, app.scr_hensu, 394 + num2, 1115 + num2, num3 * -1);
						if (this.sint_get2(app, app.scr_hensu, 394 + num2, 1115 + num2) <= 0)
						{
							// The value kept across 394 + member and 1115 + member is floored at
							// 1, so this never brings it to 0.
							this.sint_set2(app, app.scr_hensu, 394 + num2, 1115 + num2, 1);
						}
						num++;
					}
				}
			}
		}
		return num;
	}
	/// <summary>
	/// A positive gain is doubled once for each of three equipment checks that pass, up to eight
	/// times, so 5 becomes 40. A negative num is applied unchanged. Equipment is checked on the
	/// btl_narabi_idx_get index, while the gauge uses chr; the gauge at 800 + chr is clamped
	/// between 0 and the limit at 792 + chr.
	/// </summary>
	private void chr_bskill_gauge_add(gameSystem.GameLib app, int chr, int num)
	{
		if (num > 0)
		{
			int chr2 = this.btl_narabi_idx_get(app, chr);
			if (this.chr_soubi_chk(app, chr2, 100) != 0 || this.chr_soubi_chk(app, chr2, 130) != 0 || this.chr_soubi_chk(app, chr2, 160) != 0)
			{
				num += num;
			}
			if (this.chr_soubi_chk(app, chr2, 218) != 0 || this.chr_soubi_chk(app, chr2, 219) != 0 || this.chr_soubi_chk(app, chr2, 220) != 0)
			{
				num += num;
			}
			if (this.chr_soubi_chk(app, chr2, 70) != 0)
			{
				num += num;
			}
		}
		app.scr_hensu[800 + chr] += (short)num;
		if (app.scr_hensu[800 + chr] > app.scr_hensu[792 + chr])
		{
			app.scr_hensu[800 + chr] = app.scr_hensu[792 + chr];
		}
		else if (app.scr_hensu[800 + chr] < 0)
		{
			app.scr_hensu[800 + chr] = 0;
		}
	}
	private void stat_gage_draw2(gameSystem.GameLib app, int num, int num_max, int x, int y, int col)
	{
		int[] array = new int[]{252, 254, 252};
		int[] array2 = new int[]{253, 255, 253};
		// The fill is a percentage of num_max. A nonzero value at 1 percent or less shows as 2, so
		// 3 of 400 still shows, and a full value shows as 100.
		int num2 = num * 100 / num_max;
		if (num > 0 && num2 <= 1)
		{
			num2 = 2;
		}
		else if (num_max == num)
		{
			num2 = 100;
		}
		this.draw_ptn_sub(app, array[col], x, y, 100, 100, 0);
		this.draw_ptn_sub(app, array2[col], x + 3, y, num2, 100, 0);
	}
	private void stat_gage_draw(gameSystem.GameLib app, long num, long num_max, int x, int y, int col)
	{
		int[,] array = new int[,]
		{
			{
				217,
				218
			},
			{
				219,
				220
			},
			{
				-1,
				-1
			},
			{
				222,
				221
			},
			{
				264,
				265
			}
		};
		this.draw_ptn(app, array[col, 0], x, y);
		// When num_max is 0 or less, only the frame pattern is drawn.
		if (num_max > 0L)
		{
			if (col != 4)
			{
				long num2 = num * 100L / num_max;
				if (num > 0L && num2 <= 1L)
				{
					num2 = 2L;
				}
				else if (num_max == num)
				{
					num2 = 100L;
				}
				this.draw_ptn_sub(app, array[col, 1], x + 3, y, (int)num2, 100, 0);
			}
			else
			{
				// For col 4, the fill is clipped to a width taken from entry 2 of the pattern's
				// four all_ptn values, scaled in 16.16 fixed point. With a width of 200, num 250
				// and num_max 1000, this gives 49.
				int num3 = array[col, 1] * 4;
				long num2 = app.all_ptn[num3 + 2] * 65536 / num_max;
				num2 = num2 * num / 65536L;
				if (num > 0L && num2 == 0L)
				{
					num2 = 2L;
				}
				else if (num_max == num)
				{
					num2 = app.all_ptn[num3 + 2];
				}
				if (num != 0L)
				{
					this.SprReq(this.shared_data.all_img[app.all_idx[array[col, 1]]], x, y, app.all_ptn[num3], app.all_ptn[num3 + 1], (int)num2, app.all_ptn[num3 + 3], 0, 0, 100, 100, 0, -1, 0);
				}
			}
		}
	}
	/// <summary>
	/// Draws a white box, a black inner box, then a fill whose width is num / num_max of wid - 2,
	/// scaled in 16.16 fixed point. With wid 300, num 5 and num_max 10, the fill is 149. Marker
	/// pattern 210 is drawn at the fill end even when num is 0.
	/// </summary>
	private void vol_gage_draw(gameSystem.GameLib app, int num, int num_max, int x, int y, int wid)
	{
		int[] array = new int[]
		{
			16777143,
			16630018,
			16477186,
			9437194
		};
		this.__setColor(app, 16777215);
		this._fillRect(x + 1, y + 1, wid, 42);
		this.__setColor(app, 0);
		this._fillRect(x + 2 + 1, y + 2 + 1, wid - 4, 38);
		wid -= 2;
		x++;
		y++;
		if (num_max > 0)
		{
			int num2 = wid * 65536 / num_max;
			num2 = num2 * num / 65536;
			if (num > 0 && num2 == 0)
			{
				num2 = 2;
			}
			else if (num_max == num)
			{
				num2 = wid;
			}
			if (num != 0)
			{
				int num3 = 384;
				this.SprReq(this.shared_data.all_img[app.all_idx[96]], x, y, app.all_ptn[num3], app.all_ptn[num3 + 1], num2, app.all_ptn[num3 + 3], 0, 0, 100, 100, 0, -1, 0);
			}
			this.draw_ptn(app, 210, x + num2 - 35, y - 12);
		}
	}
	/// <summary>
	/// Draws four panel positions 200 apart, starting at 380 - 100 * (players - 1), so three
	/// players start at 180. Mode 1 draws only filled positions and other nonzero modes draw all
	/// four. Mode 0 adds highlight, lock window and key areas.
	/// </summary>
	private void party_stat_draw(gameSystem.GameLib app, int cur, int _lock, int mode, int key_req, int ofs_y)
	{
		int num = 0;
		if (app.show_chr_sel == 0)
		{
			if ((app.mnuFlg & 532496) != 0)
			{
				if (app.selMnu == 0 || app.selMnu == 6)
				{
					return;
				}
			}
		}
		if (app.battle_flg && app.mnuFlg == 0)
		{
			num = this.screen_ofy;
		}
		else if ((app.mnuFlg & 16) != 0 && app.selMnu == 17)
		{
			num = -100;
		}
		int num2 = 380 - 100 * (this.player_num_get(app) - 1);
		int num3 = 4;
		for (int i = 0; i < num3; i++)
		{
			int num4 = app.scr_hensu[269 + i];
			int xx = num2 + i * 200;
			int yy = 544 + num + ofs_y;
			if (mode != 0)
			{
				if (mode == 1)
				{
					int flip = 0;
					if (num4 >= 0)
					{
						this.ply_stat_one_draw(app, xx, yy, i, 5, flip);
					}
				}
				else
				{
					int flip = 0;
					this.ply_stat_one_draw(app, xx, yy, i, 5, flip);
				}
			}
			else if (num4 >= 0)
			{
				int flip = 0;
				int num5 = 100;
				if (i == _lock)
				{
					// The locked panel is highlighted only when cur equals it. Other panels are
					// highlighted when cur equals them or when cur is 99, which highlights every
					// unlocked panel.
					if (cur >= 0 && i == cur)
					{
						flip = 1;
						num5 = this.icade_col_par_get();
					}
				}
				else if (cur >= 0)
				{
					if (i == cur || cur == 99)
					{
						flip = 1;
						num5 = this.icade_col_par_get();
					}
				}
				int val = 1383516;
				int c = (val * 100 + 58982) / 65535;
				this.draw_ptn_sub2(app, 251, xx, yy, c, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				this.ply_stat_one_draw(app, xx, yy, i, 5, flip);
				if (i == _lock)
				{
					this.window_draw(app, xx, yy, 90, 90, 256, 11, 100);
				}
				if (key_req != 0)
				{
					this.sys_key_req(27 + i, xx, yy, 190, 90, 1, 2);
				}
			}
		}
	}
	/// <summary>
	/// Mode 1 highlights the first entry of the action queue, or none while btl_scr_ofs_x differs
	/// from btl_scr_ofs_x_sub or that entry is not below btl_ply_max. Other modes use
	/// app.selCurPos.
	/// </summary>
	private void ply_stat_one_draw_sub(gameSystem.GameLib app, int xx, int yy, int mode)
	{
		int num;
		int num2;
		if (mode == 1)
		{
			num = app.btl_act_que_tbl[0];
			if (this.shared_data.btl_scr_ofs_x != this.shared_data.btl_scr_ofs_x_sub || app.btl_act_que_tbl[0] >= app.btl_ply_max)
			{
				num = -1;
			}
			num2 = 4;
		}
		else
		{
			num = app.selCurPos;
			num2 = 4;
		}
		if (mode != 1)
		{
			for (int i = 0; i < num2; i++)
			{
				int flip = 0;
				short num3 = app.scr_hensu[269 + i];
				int y = num3;
				int num5;
				int num6;
				// Mode 7 lays panels out across 230 apart, mode 2 puts them all at 0,0, and other
				// modes stack them 144 apart.
				if (mode == 7)
				{
					num5 = xx + i * 230;
					num6 = yy;
				}
				else if (mode == 2)
				{
					num5 = (num6 = 0);
				}
				else
				{
					num5 = xx;
					num6 = yy + i * 144;
					if (y >= 0)
					{
						if (i == num && mode != 7 && mode != 8)
						{
							flip = 1;
						}
					}
				}
				if (y >= 0)
				{
					this.ply_stat_one_draw(app, num5, num6, i, mode, flip);
				}
			}
		}
		else
		{
			// Battle panels are drawn in two passes at 210 spacing, first as draw mode 1 and then
			// as 12, so every mode-12 layer covers every mode-1 layer. In phase 6, target_set_chk
			// decides the highlight.
			for (int i = 0; i < num2; i++)
			{
				int flip = 0;
				int num5 = xx + i * 210;
				int num6 = yy;
				bool flag = false;
				if (app.btl_pha == 6)
				{
					if (this.target_set_chk(app, i) != 0)
					{
						flag = true;
					}
				}
				else if (i == num && i < app.btl_ply_max && app.act_chr_flg)
				{
					flag = true;
				}
				if (flag)
				{
					flip = 1;
				}
				if (app.scr_hensu[269 + i] >= 0)
				{
					this.ply_stat_one_draw(app, num5, num6, i, 1, flip);
				}
			}
			for (int i = 0; i < num2; i++)
			{
				int flip = 0;
				int num5 = xx + i * 210;
				int num6 = yy;
				if (app.scr_hensu[269 + i] >= 0)
				{
					bool flag = false;
					if (app.btl_pha == 6)
					{
						if (this.target_set_chk(app, i) != 0)
						{
							flag = true;
						}
					}
					else if (i == num && i < app.btl_ply_max && app.act_chr_flg)
					{
						flag = true;
					}
					if (flag)
					{
						flip = 1;
					}
					this.ply_stat_one_draw(app, num5, num6, i, 12, flip);
				}
			}
		}
		// Counted down once per call, and only while not_flip_cnt is 0.
		if (app.ply_stat_draw_flg > 0 && app.not_flip_cnt == 0)
		{
			app.ply_stat_draw_flg--;
		}
	}
}
