/*
 * Battle helpers that read and update the shared GameLib battle state: they clear flag bits, show
 * pending reflected damage once, get an effect-space position as a Vector3, work out a skill's hit
 * count from skill table columns and HP/SP digits, and decide whether a status effect lands.
 * btl_status_set first passes the chance through btl_status_rnd_get and then rolls srnd against
 * the adjusted value.
 */
using UnityEngine;

public partial class gameSystem
{
	private void ref_ere_del(GameLib app, int idx)
	{
		app.btl_chr_flg[idx] &= ~(0x2000|0x4000|0x200000);
		app.btl_chr_flg2[idx] &= ~0x4000;
	}

	private void ref_dam_set(GameLib app, int idx)
	{
		// The dam_ref_flg check stops a second display while the flag stays set, because this
		// method sets the flag and then zeroes the pending amount.
		if ((!app.dam_ref_flg) && app.ref_dam_pt != 0)
		{
			// The amount is negated before damage_counter_stop and negated again after it, so the
			// stored value keeps its original sign.
			app.ref_dam_pt = damage_counter_stop(app,app.ref_dam_pt * -1,0) * -1;
			dam_draw_req(app,app.btl_act_que_tbl[0],app.ref_dam_pt,8,14,3);
			app.dam_ref_flg = true;
			app.ref_dam_pt = 0;
		}
	}

	private Vector3 tag_pos_vec_get(GameLib app, int idx)
	{
		// efe_pos_set writes into app.efe_pos, so the caller's effect position is saved here and
		// restored after the vector is read.
		int[] save_pos = new int[] {
			app.efe_pos[0],
			app.efe_pos[1],
			app.efe_pos[2]
		};
		
		efe_pos_set(app,idx,0);
		// Positions are stored as hundredths, so a stored 250 becomes 2.5.
		Vector3 vec3 = new Vector3(app.efe_pos[0] / 100f, app.efe_pos[1] / 100f, app.efe_pos[2] / 100f);
		
		app.efe_pos[0] = save_pos[0];
		app.efe_pos[1] = save_pos[1];
		app.efe_pos[2] = save_pos[2];
		return vec3;
	}

	private int skl_atk_num_get(GameLib app, int skl_no, int hp, int sp, int mode)
	{
		int num = skill_data_tbl[skl_no][11];
		if (skill_data_tbl[skl_no][8] == 120
			|| skill_data_tbl[skl_no][9] == 120
			|| skill_data_tbl[skl_no][8] == 114)
		{
			if (mode == 0)
			{
				// When column 13 is 99 the count is random from 3 to 5; otherwise 0 to column 13
				// is added to column 11, so 2 and 2 give 2 to 4.
				if (skill_data_tbl[skl_no][13] == 99)
					num = 3 + srnd(app) % 3;
				else
					num += srnd(app) % (skill_data_tbl[skl_no][13] + 1);
			}
			else
			{
				// Mode 1 gives the fixed low count, and any mode other than 0 or 1 gives the
				// highest count.
				if (mode == 1)
				{
					if (skill_data_tbl[skl_no][13] == 99)
					{
						num = 3;
					}
				}
				else
				{
					if (skill_data_tbl[skl_no][13] == 99)
					{
						num = 5;
					}
					else
					{
						num += skill_data_tbl[skl_no][13];
					}
				}
			}
			if (skill_data_tbl[skl_no][8] == 114)
			{
				// The bonus is added before the cap, so column 12 bounds the total.
				num += app.scr_hensu[738 + app.scr_hensu[269 + app.btl_act_que_tbl[0]]] / 2;
				if (num > skill_data_tbl[skl_no][12])
				{
					num = skill_data_tbl[skl_no][12];
				}
			}
		}
		else
		{
			if (skill_data_tbl[skl_no][8] == 172)
			{
				if (skill_data_tbl[skl_no][11] == 0)
				{
					// Column 11 picks which HP digit is used and its multiplier, e.g. HP 347 with
					// column 11 equal to 1 gives 4 * 10 = 40.
					num = hp % 10;
				}
				else
				{
					if (skill_data_tbl[skl_no][11] == 1)
					{
						num = hp % 100 / 10 * 10;
					}
					else
					{
						if (skill_data_tbl[skl_no][11] == 2)
						{
							num = hp % 100 / 10 * 15;
						}
						else
						{
							if (skill_data_tbl[skl_no][11] == 3)
							{
								num = hp % 100 / 10 * 20;
							}
							else
							{
								if (skill_data_tbl[skl_no][11] == 4)
								{
									num = hp % 100 / 10 + skill_data_tbl[skl_no][13];
								}
								else
								{
									if (skill_data_tbl[skl_no][11] == 5)
									{
										num = hp % 100 / 10;
									}
									else
									{
										if (skill_data_tbl[skl_no][11] == 6)
										{
											num = hp % 100 / 10 * 3;
										}
										else
										{
											if (skill_data_tbl[skl_no][11] == 7)
											{
												num = hp % 100 / 10 * 6;
											}
											else
											{
												if (skill_data_tbl[skl_no][11] == 8)
												{
													num = hp % 1000 / 100 * 10;
												}
												else
												{
													num = hp % 1000 / 100 * 2;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// A zero or negative digit result still yields one hit.
				if (num <= 0)
				{
					num = 1;
				}
			}
			else
			{
				if (skill_data_tbl[skl_no][8] == 188)
				{
					num = sp % 100 / 10;
				}
				else
				{
					if (skill_data_tbl[skl_no][8] == 163)
					{
						if (app.Attack_Target >= app.btl_ply_max)
						{
							num = living_chr_get(app,1);
						}
						else
						{
							num = living_chr_get(app,0);
						}
					}
				}
			}
		}
		if (skill_data_tbl[skl_no][8] == 164)
		{
			// The living count is taken for the target's side and reduced by one when the acting
			// character is on that same side.
			if (app.Attack_Target >= app.btl_ply_max && !app.bcombo_ply_flg)
			{
				num = living_chr_get(app, 1);
				if (app.btl_act_que_tbl[0] >= app.btl_ply_max)
				{
					num--;
				}
			}
			else
			{
				num = living_chr_get(app, 0);
				if (app.btl_act_que_tbl[0] < app.btl_ply_max)
				{
					num--;
				}
			}
		}
		// A count of zero becomes one.
		if (num == 0)
		{
			num = 1;
		}
		return num;
	}

	private int btl_status_rnd_get(GameLib app, int idx, int status_idx, int rnd)
	{
		// A chance of 200 skips the equipment checks and the cap of 10; equipment 249 halves the
		// chance, e.g. 60 becomes 30.
		if (rnd != 200)
		{
			if (chr_soubi_chk(app,idx,249) != 0)
			{
				rnd >>= 1;
			}
			if (status_idx == 13 && chr_soubi_chk(app,idx,214) != 0)
			{
				rnd = 0;
			}
			if (chr_soubi_chk(app,idx,114) != 0 || chr_soubi_chk(app,idx,250) != 0)
			{
				rnd = 0;
			}
		}
		// Enemy slots follow the player slots, so idx - btl_ply_max indexes the monster tables.
		if (idx >= app.btl_ply_max)
		{
			if (!app.btl_esc_flg && rnd != 200 && rnd > 10)
			{
				rnd = 10;
			}
			// Enemies flagged with 256 in column 21 are immune unless their number is from
			// 218 to 224.
			if ((app.monster_dat_tbl[idx - app.btl_ply_max][21] & 256) != 0
				&& (app.btl_emy_no[idx - app.btl_ply_max] < 218 || app.btl_emy_no[idx - app.btl_ply_max] >= 225))
			{
				rnd = 0;
			}
			else if (app.btl_emy_no[idx - app.btl_ply_max] == 999 || app.btl_emy_no[idx - app.btl_ply_max] == 999 || app.btl_emy_no[idx - app.btl_ply_max] == 999 || app.btl_emy_no[idx - app.btl_ply_max] == 305)
			{
				rnd = 0;
			}
			// leader_kouka 9 zeroes the chance for every enemy, even a chance of 200.
			if (app.leader_kouka == 9)
			{
				rnd = 0;
			}
		}
		return rnd;
	}

	private void btl_status_set(GameLib app, int idx, int status_idx, int rnd)
	{
		rnd = btl_status_rnd_get(app,idx,status_idx,rnd);
		// A roll below rnd sets bit 1 << status_idx, e.g. 0x2000 for status 13, and marks the
		// attack as a hit.
		if (srnd(app) % 100 < rnd)
		{
			btl_stat_flg_set(app,idx,1 << status_idx,0);
			app.attack_hit_flg = true;
		}
	}}
